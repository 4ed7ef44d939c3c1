/*
 * A falling shot that spawns just above the field at a random x and gets a fixed velocity aimed at
 * where the player was at spawn time. Each update moves it in a straight line until it leaves the
 * field, then it flags itself so its owner can remove it.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace TamaYoke
{
    public class Bullet
    {
        Point position;
        public Image image{get; private set;}
        public bool delete {get; private set;}
        Point force;

        public Bullet(Canvas LayoutRoot, Point playerPosition, double speed)
        {
            Random random = new Random();
            position = new Point(random.Next(0, 512),-20);

            var x = playerPosition.X - position.X;
            var y = playerPosition.Y - position.Y;
            double angle = Math.Atan2(y, x);

            // The unit direction is scaled by speed, so the bullet moves speed units per frame;
            // e.g. from (0,-20) toward (256,280) at speed 4 the step is about (2.60, 3.04).
            force.X = Math.Cos(angle) * speed;
            force.Y = Math.Sin(angle) * speed;

            BitmapImage bitmap = new BitmapImage(new Uri("Images/bullet.png", UriKind.Relative));
            image = new Image();
            image.Source = bitmap;
            image.Stretch = Stretch.None;

            Canvas.SetLeft(image, position.X );
            Canvas.SetTop(image, position.Y );

            //親要素にimageを入れ込む
            LayoutRoot.Children.Add(image);
        }

        public void update()
        {
            position.X += force.X;
            position.Y += force.Y;
            Canvas.SetLeft(image, position.X);
            Canvas.SetTop(image, position.Y);
            if (position.Y > 460 || position.X < -20 || position.X > 532)
            {
                delete = true;
            }
        }
    }
}
