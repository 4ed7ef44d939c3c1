/*
 * Runs one round of the dodging game. Each frame it moves the player toward the last mouse
 * position and moves and hit-tests every bullet. After a 120-frame ready period it also raises the
 * score and difficulty, spawns aimed bullets and Homing acts, and runs the act list shared through
 * GlobalParts. Any hit hands the score to Behind's game-over scene.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Input;
namespace TamaYoke
{
    public partial class Ingame : UserControl , IScene
    {
        /// <summary>
        /// This matches the player's start point, so the player stays put until the mouse first
        /// moves.
        /// </summary>
        Point mousePosition = new Point(256,280);
        List<Bullet> bullets = new List<Bullet>();
        Player player;
        GlobalParts G;
        int score = 0;
        int time = 0;
        int interval = 30;
        double bullet_speed = 4.0;

        public Ingame()
        {
            InitializeComponent();
            player = new Player(LayoutRoot);
            G = new GlobalParts { root = LayoutRoot, player = player };
            G.acts.Add(new SequenceGenerator(G));
            LayoutRoot.Cursor = Cursors.Stylus;
            LayoutRoot.MouseMove += LayoutRoot_MouseMove;
        }

        void LayoutRoot_MouseMove(object sender, MouseEventArgs e)
        {
             mousePosition = e.GetPosition(null);
        }

        public void update()
        {
            player.update(mousePosition);
            for (int i = 0; i < bullets.Count; i++)
            {
                bullets[i].update();
                // A non-empty list means the player's position point lies inside this bullet's
                // image.
                var hits = VisualTreeHelper.FindElementsInHostCoordinates(player.position, bullets[i].image) as List<UIElement>;
                if( hits.Count != 0)
                {
                    (Parent as Behind).changeGameover(score);
                    break;
                }
                if ( bullets[i].delete)
                {
                    LayoutRoot.Children.Remove(bullets[i].image);
                    bullets.RemoveAt(i);
                    // Step back so the element that shifted into slot i is not skipped.
                    i--;
                }
            }

            if ( time > 120 )
            {
                ready_text.Visibility = Visibility.Collapsed;
                if ( time % 60 == 0 )
                {
                    score += 10;
                    score_text.Text = score.ToString();
                }
                if ( time % 120 == 0)
                {
                    bullet_speed += 0.25;
                    if ( interval > 4)
                        interval--;
                }
                // On the same frame this runs after the 120-frame rise. At time 3600, 29 rises
                // have taken speed from 4 to 11.25, which drops to 5.25, and interval, long since
                // at its floor of 4, resets to 15.
                if (time % 3600 == 0)
                {
                    bullet_speed -= 6;
                    interval = 15;
                }
                
                if ( time % interval == 0 )
                {
                    Bullet bullet = new Bullet(LayoutRoot, player.position, bullet_speed);
                    bullets.Add(bullet);
                }

                if ( time % 600 == 0 )
                {
                    G.acts.Add(new Homing(G, 256, 0, 8));
                }
                for (int i = 0; i < G.acts.Count; i++)
                {
                    G.acts[i].Action();
                    if ( G.acts[i].isCol(player) )
                    {
                        (Parent as Behind).changeGameover(score);
                        break;
                    }
                    if ( G.acts[i].Delete() )
                    {
                        G.acts.RemoveAt(i);
                        i--;
                    }
                }
            }
            time++;
        }
    }
}
