// Stand-in for Silverlight's System.Windows.Controls: the elements the pages' XAML and code use.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class UIElementCollection : Collection<UIElement>
    {
        readonly UIElement owner;
        internal UIElementCollection(UIElement owner) { this.owner = owner; }
        /// <summary>
        /// Adding an element that already has a parent just moves its Parent here, whereas
        /// Silverlight throws InvalidOperationException.
        /// </summary>
        protected override void InsertItem(int i, UIElement e) { e.Parent = owner; base.InsertItem(i, e); }
        protected override void RemoveItem(int i) { this[i].Parent = null; base.RemoveItem(i); }
    }

    public class Panel : UIElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; }
        public Brush Background { get; set; }
        internal override IEnumerable<UIElement> Kids => Children;
    }

    public class Grid : Panel { }
    public class StackPanel : Panel { }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = new(), TopProperty = new();
        public static void SetLeft(UIElement e, double v) => e.SetValue(LeftProperty, v);
        public static void SetTop(UIElement e, double v) => e.SetValue(TopProperty, v);
    }

    public class Control : UIElement
    {
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
    }

    public class ContentControl : Control { public object Content { get; set; } }
    public class Label : ContentControl { }

    public class Button : ContentControl
    {
        public event EventHandler<RoutedEventArgs> Click;
        internal override void OnClick() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public class TextBox : Control { public string Text { get; set; } = ""; }

    public class UserControl : Control
    {
        UIElement content;
        public UIElement Content
        {
            get => content;
            set { if (content != null) content.Parent = null; content = value; if (value != null) value.Parent = this; }
        }
        internal override IEnumerable<UIElement> Kids => content == null ? base.Kids : new[] { content };
    }

    public class TextBlock : UIElement
    {
        public string Text { get; set; }
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
    }

    public class Image : UIElement
    {
        public ImageSource Source { get; set; }
        public Stretch Stretch { get; set; }
    }
}

namespace System.Windows.Shapes
{
    public class Shape : UIElement { public Media.Brush Fill { get; set; } }
    public class Ellipse : Shape { }
    public class Rectangle : Shape { }
}
