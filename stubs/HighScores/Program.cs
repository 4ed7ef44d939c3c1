// Stand-in for the high score server at http://highscores.example/bullet/svregist.php, which can't be had here.
// Listens at the port given on the command line; the program reaches it through HTTP_PROXY=http://127.0.0.1:PORT,
// so the requests name the server's own host, which the wildcard prefix accepts.
// A POST of the form fields pt (score), nm (name) and ct (comment) keeps the entry in memory and answers
// its rank among all kept entries, 1 for the highest score, in braces: {2}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;

var entries = new List<(int pt, string nm, string ct)>();
var listener = new HttpListener();
listener.Prefixes.Add("http://*:" + args[0] + "/");
listener.Start();
Console.WriteLine("listening on port " + args[0]);
while (true)
{
    var context = listener.GetContext();
    var answer = "";
    if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath == "/bullet/svregist.php")
    {
        var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
        var pt = int.Parse(form["pt"]);
        entries.Add((pt, form["nm"], form["ct"]));
        answer = "{" + (1 + entries.Count(e => e.pt > pt)) + "}";
        Console.WriteLine(answer + " " + form["nm"] + " " + pt);
    }
    else context.Response.StatusCode = 404;
    try
    {
        using (var w = new StreamWriter(context.Response.OutputStream)) w.Write(answer);
    }
    catch (HttpListenerException e) { Console.WriteLine(e.Message); } // the page left before the answer
}
