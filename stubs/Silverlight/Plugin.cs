// Stand-in for the Silverlight plug-in: it starts the App, drives its frames and reads typed input,
// and builds each page's elements from its embedded XAML. Also the page's window (System.Windows.Browser).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;

namespace Silverlight
{
    public class Plugin
    {
        internal static readonly ConcurrentQueue<Action> Queue = new();
        readonly Application app;

        class PageContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Queue.Enqueue(() => d(state));
        }

        public Plugin(Application app)
        {
            this.app = app;
            CompositionTarget.Handlers = null;
            Queue.Clear();
            app.OnStartup();
        }

        // Reads typed commands until the input ends.
        public static void Run(Application app)
        {
            var plugin = new Plugin(app);
            for (string line; (line = Console.ReadLine()) != null;) plugin.Do(line);
            app.OnExit();
        }

        public void Do(string line)
        {
            SynchronizationContext.SetSynchronizationContext(new PageContext());
            var w = line.Trim().Split(' ', 3);
            switch (w[0])
            {
                // Frames run only during a wait, unlike the plug-in's steady Rendering ticks. For
                // example, wait 0.25 at the default 60 frames a second raises Rendering 15 times,
                // drains the dispatcher queue after each frame and sleeps to keep to real time.
                case "wait":
                    var rate = app.Host.Settings.MaxFrameRate;
                    var clock = Stopwatch.StartNew();
                    for (int f = 1; f <= Math.Round(Number(w[1]) * rate); f++)
                    {
                        Guard(() => CompositionTarget.Handlers?.Invoke(null, EventArgs.Empty));
                        RunQueued();
                        var ahead = f * 1000 / rate - clock.ElapsedMilliseconds;
                        if (ahead > 0) Thread.Sleep((int)ahead);
                    }
                    break;
                case "move":
                    var args = new MouseEventArgs { At = new Point(Number(w[1]), Number(w[2])) };
                    var e = VisualTreeHelper.FindElementsInHostCoordinates(args.At, app.RootVisual).FirstOrDefault();
                    for (; e != null; e = e.Parent) { var to = e; Guard(() => to.OnMouseMove(args)); }
                    break;
                case "click":
                    Guard(() => Find(w[1]).OnClick());
                    break;
                case "type":
                    ((TextBox)Find(w[1])).Text = w.Length > 2 ? w[2] : "";
                    break;
                case "show":
                    Show(app.RootVisual, "");
                    break;
                default:
                    Console.WriteLine("? wait S | move X Y | click NAME | type NAME TEXT | show");
                    break;
            }
            RunQueued();
        }

        internal static double Number(string s) => double.Parse(s, CultureInfo.InvariantCulture);

        UIElement Find(string name) =>
            app.RootVisual.FindName(name) as UIElement ?? throw new ArgumentException("no element " + name);

        void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { app.OnUnhandled(e); }
        }

        void RunQueued()
        {
            while (Queue.TryDequeue(out var a)) Guard(a);
        }

        static void Show(UIElement e, string indent)
        {
            var line = indent + e.GetType().Name + (e.Name == null ? "" : " " + e.Name);
            if (e.GetValue(Canvas.LeftProperty) != null || e.GetValue(Canvas.TopProperty) != null)
            {
                var at = VisualTreeHelper.Position(e);
                line += string.Format(CultureInfo.InvariantCulture, " ({0:0},{1:0})", at.X, at.Y);
            }
            var text = e switch { TextBlock t => t.Text, TextBox b => b.Text, ContentControl c => c.Content as string, _ => null };
            if (text != null) line += " \"" + text + "\"";
            if (e.Visibility == Visibility.Collapsed) line += " hidden";
            Console.WriteLine(line);
            foreach (var k in e.Kids) Show(k, indent + "  ");
        }
    }

    static class Xaml
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        internal static void Load(object component, string xaml)
        {
            using var s = component.GetType().Assembly.GetManifestResourceStream(xaml);
            Fill(component, XElement.Load(s), component);
        }

        // Sets the attributes the code relies on, hooks events to the component's methods, adds the children.
        static void Fill(object o, XElement x, object component)
        {
            foreach (var a in x.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                var (name, v, t) = (a.Name.LocalName, a.Value, o.GetType());
                if (a.Name.Namespace == X)
                {
                    if (name == "Name") ((UIElement)o).Name = v;
                }
                else if (name.StartsWith("Canvas."))
                    ((UIElement)o).SetValue(name == "Canvas.Left" ? Canvas.LeftProperty : Canvas.TopProperty, Plugin.Number(v));
                else if (t.GetEvent(name) is { } ev)
                    ev.AddEventHandler(o, Delegate.CreateDelegate(ev.EventHandlerType, component, v));
                else if (t.GetProperty(name) is { CanWrite: true } p)
                    p.SetValue(o, Value(p.PropertyType, v));
            }
            // Property elements, whose names contain a dot, are skipped, so anything the XAML sets
            // that way stays unset here, unlike with Silverlight's parser.
            foreach (var c in x.Elements().Where(c => !c.Name.LocalName.Contains('.')))
            {
                var child = (UIElement)Activator.CreateInstance(typeof(Canvas).Assembly.GetType("System.Windows.Controls." + c.Name.LocalName, true));
                Fill(child, c, component);
                if (o is Panel panel) panel.Children.Add(child);
                else ((UserControl)o).Content = child;
            }
        }

        static object Value(Type t, string v)
        {
            if (t == typeof(double)) return Plugin.Number(v);
            if (t.IsEnum) return Enum.Parse(t, v);
            if (t == typeof(Cursor)) return typeof(Cursors).GetField(v).GetValue(null);
            if (t != typeof(Brush)) return v;
            var c = System.Drawing.Color.FromName(v);
            return new SolidColorBrush(Color.FromArgb(c.A, c.R, c.G, c.B));
        }
    }
}

namespace System.Windows.Browser
{
    public class HtmlWindow
    {
        /// <summary>
        /// Eval and Invoke print the script or the call instead of running JavaScript in the page,
        /// as Silverlight's HtmlWindow does.
        /// </summary>
        public void Eval(string script) => Console.WriteLine(script);
        public void Invoke(string name, params object[] args) => Console.WriteLine(name + "(" + string.Join(", ", args) + ")");
    }

    public static class HttpUtility
    {
        public static string UrlEncode(string s) => System.Net.WebUtility.UrlEncode(s);
    }

    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new();
    }
}
