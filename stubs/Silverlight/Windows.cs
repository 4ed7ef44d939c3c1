// Stand-in for Silverlight's System.Windows: the application, the element tree and the page's dispatcher.
// No rendering and no layout: elements keep the values the program sets, for the host in Plugin.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Controls;
using System.Windows.Input;

namespace System.Windows
{
    public class DependencyProperty { }

    public class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object> values = new();
        public void SetValue(DependencyProperty p, object v) => values[p] = v;
        /// <summary>
        /// An unset property gives null here, not the property's default as in Silverlight, where
        /// Canvas.Left defaults to 0.
        /// </summary>
        public object GetValue(DependencyProperty p) => values.GetValueOrDefault(p);
    }

    public enum Visibility { Visible, Collapsed }

    public struct Point
    {
        public double X { get; set; }
        public double Y { get; set; }
        public Point(double x, double y) { X = x; Y = y; }
    }

    public class UIElement : DependencyObject
    {
        public string Name { get; set; }
        public UIElement Parent { get; internal set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public Visibility Visibility { get; set; }
        public Cursor Cursor { get; set; }
        public event EventHandler<MouseEventArgs> MouseMove;
        public event EventHandler<MouseButtonEventArgs> MouseLeftButtonUp;
        internal void OnMouseMove(MouseEventArgs e) => MouseMove?.Invoke(this, e);
        internal virtual void OnClick() => MouseLeftButtonUp?.Invoke(this, new MouseButtonEventArgs());
        internal virtual IEnumerable<UIElement> Kids => Enumerable.Empty<UIElement>();

        public object FindName(string name) =>
            Name == name ? this : Kids.Select(k => k.FindName(name)).FirstOrDefault(f => f != null);
    }

    public class RoutedEventArgs : EventArgs { }
    public class StartupEventArgs : EventArgs { }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; internal set; }
        public bool Handled { get; set; }
    }

    public class Settings { public int MaxFrameRate { get; set; } = 60; }
    public class SilverlightHost { public Settings Settings { get; } = new(); }

    public class Application
    {
        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; } = new();

        internal void OnStartup() => Startup?.Invoke(this, new StartupEventArgs());
        internal void OnExit() => Exit?.Invoke(this, EventArgs.Empty);

        // An exception no handler marks Handled stops the plug-in.
        internal void OnUnhandled(Exception e)
        {
            var args = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = e };
            UnhandledException?.Invoke(this, args);
            if (!args.Handled) ExceptionDispatchInfo.Throw(e);
        }

        // Builds a component's tree from its XAML, embedded by Silverlight.targets.
        public static void LoadComponent(object component, string xaml) => Silverlight.Xaml.Load(component, xaml);
    }

    public class Dispatcher
    {
        public void BeginInvoke(Action a) => Silverlight.Plugin.Queue.Enqueue(a);
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new();
        public Dispatcher Dispatcher { get; } = new();
    }

    public static class MessageBox
    {
        /// <summary>
        /// It prints the message instead of showing a modal dialog.
        /// </summary>
        public static void Show(string message) => Console.WriteLine(message);
    }
}
