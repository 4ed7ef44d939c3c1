/*
 * The player's sprite chases the mouse at up to 20 units per frame and snaps onto it once it is
 * within 10 units on both axes. The image is drawn 16 units left of and above position.
 */
using System.Windows.Media.Imaging;
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace TamaYoke
{
    public class Player
    {
        public Point position{get;private set;}
        Image image;
        double speed = 20;
        int threshold = 10;

        public Player( Canvas LayoutRoot)
        {
            position = new Point(256,280);
            BitmapImage bitmap = new BitmapImage(new Uri("Images/player.png", UriKind.Relative));
            image = new Image();
            image.Source = bitmap;
            image.Stretch = Stretch.None;
            Canvas.SetLeft(image, position.X - 16 );
            Canvas.SetTop(image, position.Y - 16 );
            //親要素にimageを入れ込む
            LayoutRoot.Children.Add(image);
        }

        public void update(Point mousePosition)
        {
            var x = mousePosition.X - position.X;
            var y = mousePosition.Y - position.Y;

            // E.g. from (256,280) with the mouse at (271,280), a gap of 15, it steps to 276 and
            // overshoots. On the next frame the gap is -5, so it snaps.
            if ( Math.Abs(x) <= threshold && Math.Abs(y) <= threshold )
            {
                position = mousePosition;
            }
            else
            {
                x = mousePosition.X - position.X;
                y = mousePosition.Y - position.Y;
                var angle = Math.Atan2(y, x);
                position = new Point(position.X + Math.Cos(angle) * speed, position.Y + Math.Sin(angle) * speed);
            }
            Canvas.SetLeft(image, position.X - 16 );
            Canvas.SetTop(image, position.Y - 16 );
        }
    }
}
