/*
 * A magenta ball chases the player for a fixed number of frames, then flies straight on. The
 * constructor places an ellipse on the shared root canvas. Action runs whichever step delegate is
 * current: Action_1 re-aims every frame and later swaps itself for Action_2. Leaving the 600 by
 * 480 field or touching the player sets the deleted flag, and Delete then takes the ellipse off
 * the canvas.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SilverlightApplication9
{
    class Homing : Act
    {
        private GlobalParts _G;
        public Ellipse obj;
        public double r, x, y, vx, vy, ax, ay;
        protected bool deleted;
        private delegate void Actfunc();
        /// <summary>
        /// Current per-frame step; it starts as Action_1 and is replaced once by Action_2.
        /// </summary>
        private Actfunc a_func;
        private int wait1;

        public Homing(GlobalParts _G_in, double x0, double y0, double r0 )
        {        
            r = r0;
            obj = new Ellipse(); 
            _G = _G_in;
            deleted = false;
            x = x0;
            y = y0;
            vx = vy = 0;
            ax = ay = 0;       
            obj.Width = 2* r0;
            obj.Height = 2 * r0;
            setColor( Color.FromArgb( 0xff, 0xff, 0, 0xff ) );
            Canvas.SetLeft(obj, x);
            Canvas.SetTop(obj, y);   
            _G.root.Children.Add(obj);
            a_func = Action_1;
            wait1 = 0;
        }

        public void setColor( Color c )
        {   
            SolidColorBrush F = new SolidColorBrush( c );
            obj.Fill = F ;
        }

        public void Action()
        {
            a_func();
        }

        private void Action_1()
        {          
            // Aims at the player at a fixed speed of 3 per frame; e.g. dx 30 and dy 40 give d 50,
            // so vx is 1.8 and vy is 2.4.
            double dx = _G.player.position.X - x;
            double dy = _G.player.position.Y - y;
            double d = Math.Sqrt(dx * dx + dy * dy);
            // Clamping d keeps the division finite when the ball sits on the player.
            if (d < 0.1) d = 0.1;
            vx = 3 * dx / d;
            vy = 3 * dy / d;
            x += vx;
            y += vy;

            if (x <= 0 || x >= 600  ) deleted = true;
            if (y <= 0 || y >= 480  ) deleted = true;

            obj.SetValue(Canvas.LeftProperty, x - r);
            obj.SetValue(Canvas.TopProperty, y - r);

            // The counter reaches 121 on the 121st call, which switches to straight flight and
            // turns the ball cyan.
            if ((wait1 += 1) > 120)
            {
                a_func = Action_2;
                setColor(Color.FromArgb(0xff,  0, 0xff, 0xff));
                wait1 = 0;
            }
        }

        private void Action_2()
        {
            // Keeps the last homing velocity, changed only by ax and ay, which start at zero and
            // are not altered in this class.
            vx += ax;
            vy += ay;
            x += vx;
            y += vy;

            if (x <= 0 || x >= 600) deleted = true;
            if (y <= 0 || y >= 480) deleted = true;

            obj.SetValue(Canvas.LeftProperty, x - r);
            obj.SetValue(Canvas.TopProperty, y - r);
        }

        public bool isCol( Player player )
        {
            double dx = x+r - player.position.X;
            double dy = y+r - player.position.Y;
            // 256 is 16 squared, so a hit means the two points are within 16 pixels; a hit also
            // marks the ball for removal.
            if (dx * dx + dy * dy <= 256)
            {
                deleted = true;
                return true;
            }
            return false;
        }

        public bool Delete()
        {
            // The ellipse is removed only when flagged, and the flag is returned so the caller can
            // see the removal.
            if (deleted)
            {                
                _G.root.Children.Remove(obj);
            }
            return deleted;
        }
    }
}
