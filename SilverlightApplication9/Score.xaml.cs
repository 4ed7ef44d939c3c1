/*
 * Shows the final score and posts the player's name and comment to a remote high-score service.
 * The submit button checks the name, registIt sends an asynchronous form POST, and
 * GetResponseCallback reads a rank from the reply. A positive rank is passed to a JavaScript
 * function in the hosting page. The other button asks the parent Behind control to return to the
 * title.
 */
using System;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Browser;

namespace SilverlightApplication9
{
    public partial class Score : UserControl , TamaYoke.IScene
    {
        int score;
        public Score(int score_in)
        {
            InitializeComponent();
            score = score_in;
            // Zero-padded to five digits, e.g. 42 shows as 00042.
            ScoreText.Text = score.ToString("00000");
        }

        public void update()
        {

        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // A blank or whitespace-only name shows a message and sends nothing.
            if (NameText.Text.Trim() == "")
            {
                MessageText.Text = "お名前を入力してください.";
                return;
            }
            registIt();
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            // The cast throws if this control is not hosted directly in a Behind.
            Behind me = (Behind)Parent;
            me.changeTitle();
        }

        private void registIt()
        {
            Uri src = new Uri("http://highscores.example/bullet/svregist.php");
            WebClient webClient = new WebClient();
            webClient.Encoding = Encoding.UTF8;
            webClient.Headers["content-type"]="application/x-www-form-urlencoded";
            
            // Form body with pt, nm and ct fields; name and comment are URL-encoded so characters
            // such as & cannot split the fields.
            string post = "pt=" + score.ToString() + "&nm=" +
                HttpUtility.UrlEncode(NameText.Text) + "&ct=" + HttpUtility.UrlEncode(CommentText.Text);
             // Attached before the upload starts so the reply reaches GetResponseCallback.
             webClient.UploadStringCompleted +=new UploadStringCompletedEventHandler(GetResponseCallback);

             webClient.UploadStringAsync(src, "POST", post);
        }

        private void GetResponseCallback(object sender, UploadStringCompletedEventArgs e)
        {

            // ここから先が、回答結果の処理となる
            if (e.Error != null)
            {
                MessageBox.Show("通信エラー:" + e.Error);
                return;
            }

              string s = e.Result;
              string s2 = "0";

          // The greedy pattern takes everything from the first { to the last } on a line, and the
          // braces are then stripped; e.g. a reply containing {3} gives 3. With no match s2 stays
          // 0, and nothing further happens.
          Regex _r = new Regex("{.*}");
          MatchCollection _mc = _r.Matches(s);

          foreach (Match _m in _mc)
          {
              s2 = _m.ToString();

              s2 = s2.Substring( 1, s2.Length-2 );
          }

          int jun = int.Parse(s2);
          if (jun > 0)
          {
              callJS(jun);
          }
        }

        void callJS(int jun)
        {
            // Calls the page's gotoRegist script function with the rank and the entered name.
            HtmlPage.Window.Invoke("gotoRegist", jun.ToString(), NameText.Text );

        }
    }
}
