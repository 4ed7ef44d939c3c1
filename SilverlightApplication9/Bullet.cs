/*
 * A round or square shape moving over the shared canvas. Each Action adds acceleration to
 * velocity, then velocity to position, and flags the shape once it leaves the 600 by 480 field.
 * isCol flags it when it comes within reach of the player, and Delete then takes a flagged shape
 * off the canvas.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SilverlightApplication9
{
    class Bullet : Act
    {
        protected GlobalParts _G;
        public Shape obj;
        public double r, x, y, vx, vy, ax, ay;
        protected bool deleted;

        public Bullet(GlobalParts _G_in, double x0, double y0, double r0, int fig)
        {
            r = r0;
            if (fig == 0) obj = new Ellipse();
            else obj = new Rectangle();
            _G = _G_in;
            deleted = false;
            x = x0;
            y = y0;
            vx = vy = 0;
            ax = ay = 0;
            obj.Width = 2 * r0;
            obj.Height = 2 * r0;
            setColor( Color.FromArgb( 0xff, 0xff, 0, 0xff ) );
            Canvas.SetLeft(obj, x);
            Canvas.SetTop(obj, y);
            _G.root.Children.Add(obj);
        }

        public void setColor( Color c )
        {
            SolidColorBrush F = new SolidColorBrush( c );
            obj.Fill = F ;
        }

        public virtual void Action()
        {
            // Velocity changes before position. With ax 0.5 from rest, x moves 0.5 on the first
            // call and 1.0 on the second.
            vx += ax;
            vy += ay;
            x += vx;
            y += vy;

            if (x <= 0 || x >= 600) deleted = true;
            if (y <= 0 || y >= 480) deleted = true;

            obj.SetValue(Canvas.LeftProperty, x - r);
            obj.SetValue(Canvas.TopProperty, y - r);
        }

        /// <summary>
        /// It hits when (x+r, y+r) lies within 16 of the player's position, since 16² = 256. For
        /// example, dx 10 and dy 12 give 244, which is a hit. A hit also flags the bullet for
        /// Delete.
        /// </summary>
        public bool isCol( Player player )
        {
            double dx = x+r - player.position.X;
            double dy = y+r - player.position.Y;
            if (dx * dx + dy * dy <= 256)
            {
                deleted = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// It returns the flag so the caller can drop a removed bullet from its own list as well.
        /// </summary>
        public bool Delete()
        {
            if (deleted)
            {
                _G.root.Children.Remove(obj);
            }
            return deleted;
        }
    }
}
