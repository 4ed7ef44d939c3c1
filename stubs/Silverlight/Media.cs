// Stand-in for Silverlight's System.Windows.Media and System.Windows.Input: brushes, images, the frame event,
// hit testing and mouse events. Nothing is drawn.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Buffers.Binary;

namespace System.Windows.Media
{
    public record struct Color(byte A, byte R, byte G, byte B)
    {
        public static Color FromArgb(byte a, byte r, byte g, byte b) => new(a, r, g, b);
    }

    public class Brush { }
    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color c) { Color = c; }
        public Color Color { get; }
    }

    public enum Stretch { None, Fill }
    public class ImageSource { }

    public static class CompositionTarget
    {
        internal static EventHandler Handlers;
        public static event EventHandler Rendering { add => Handlers += value; remove => Handlers -= value; }
    }

    public static class VisualTreeHelper
    {
        // The subtree's elements whose bounds hold the point, topmost first.
        public static IEnumerable<UIElement> FindElementsInHostCoordinates(Point p, UIElement subtree)
        {
            var hits = new List<UIElement>();
            Collect(p, subtree, hits);
            hits.Reverse();
            return hits;
        }

        /// <summary>
        /// Bounds here are only the summed Canvas offsets plus the set Width and Height, or a
        /// bitmap's pixel size, since nothing is laid out. An element left at NaN size never hits.
        /// </summary>
        static void Collect(Point p, UIElement e, List<UIElement> hits)
        {
            var at = Position(e);
            var (w, h) = (e.Width, e.Height);
            if (e is Controls.Image { Source: Imaging.BitmapImage b } && double.IsNaN(w)) (w, h) = (b.PixelWidth, b.PixelHeight);
            if (p.X >= at.X && p.X < at.X + w && p.Y >= at.Y && p.Y < at.Y + h) hits.Add(e);
            foreach (var k in e.Kids.ToList()) Collect(p, k, hits);
        }

        // Canvas position summed over the element and its parents.
        internal static Point Position(UIElement e)
        {
            // Offsets add up over every ancestor, whether it is a canvas or not. Silverlight
            // applies Canvas.Left and Top only to a Canvas's children.
            var at = new Point();
            for (; e != null; e = e.Parent)
            {
                at.X += e.GetValue(Controls.Canvas.LeftProperty) as double? ?? 0;
                at.Y += e.GetValue(Controls.Canvas.TopProperty) as double? ?? 0;
            }
            return at;
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        // Pixel size from the PNG file's header, beside the program by its relative Uri.
        public BitmapImage(Uri uri)
        {
            var head = new byte[24];
            using (var f = File.OpenRead(Path.Combine(AppContext.BaseDirectory, uri.OriginalString))) f.ReadExactly(head);
            PixelWidth = BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(16));
            PixelHeight = BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(20));
        }
        public int PixelWidth { get; }
        public int PixelHeight { get; }
    }
}

namespace System.Windows.Input
{
    public class Cursor { }
    public static class Cursors { public static readonly Cursor Hand = new(), Stylus = new(); }

    public class MouseEventArgs : EventArgs
    {
        internal Point At;
        public Point GetPosition(UIElement relativeTo)
        {
            var o = relativeTo == null ? new Point() : Media.VisualTreeHelper.Position(relativeTo);
            return new Point(At.X - o.X, At.Y - o.Y);
        }
    }
    public class MouseButtonEventArgs : MouseEventArgs { }
}
