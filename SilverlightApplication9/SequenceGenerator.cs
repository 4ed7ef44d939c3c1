/*
 * Spawns waves of descending enemies that fire sideways bullets. SequenceGenerator alternates
 * between two steps: Action_1 flips the side and picks a spawn column, and Action_2 releases eight
 * enemies, one every 41 frames, before handing back. Each Enemy adds its bullets to the shared
 * acts list and bumps the shared bullet_count, whose parity sets each bullet's vertical
 * acceleration.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace SilverlightApplication9
{
    class SequenceGenerator : Act
    {
        private GlobalParts _G;
        private int wait1;
        private int wait2;
        private int gen_x;
        private int direction;
        private delegate void Actfunc();
        private Actfunc a_func;
        public bool deleted;

        public SequenceGenerator(GlobalParts _G_in)
        {
            _G = _G_in;
            a_func = Action_1;
            wait1 = wait2 = 0;
            gen_x = 40;
            // Starts at -1 so the first flip gives 1 and the first wave spawns at x 40.
            direction = -1;
        }
        public void Action()
        {
            a_func();
        }
        private void Action_1()
        {
            direction = -direction;
            // Direction 1 spawns at the left column 40, and direction -1 at the right column 560.
            if (direction > 0) gen_x = 40;
            else gen_x = (600 - 40);

            a_func = Action_2;
            wait1 = wait2 = 0;
        }
        private void Action_2()
        {
            Enemy bul1;
            // Every 41st frame an enemy is placed at the top of the column, moving down at 2 and
            // carrying the wave's direction.
            if ((wait1 += 1) > 40)
            {
                bul1 = new Enemy(_G, gen_x, 0, 4, 5 );
                _G.bullet_count += 1;
                bul1.vy = 2;
                bul1.direction = direction;
                bul1.setColor(Color.FromArgb(0xff, 0, 0xcc, 0xff));
                _G.acts.Add(bul1);
                // On the eighth enemy wait2 exceeds 7, and control returns to Action_1 for a wave
                // from the other side.
                if ((wait2 += 1) > 7)
                {
                    a_func = Action_1;
                    wait1 = wait2 = 0;
                }
                wait1 = 0;
            }
        }
        public bool isCol(Player player)
        {
            return false;   // dummy
        }

        public bool Delete()
        {
            return deleted;
        }
    }

    class Enemy : Bullet
    {
        private int wait1;
        public int direction;

        public Enemy(GlobalParts _G_in, double x0, double y0, double r0, int fig = 0) : base(_G_in, x0, y0, r0, fig)
        {
            direction = 1;
            wait1 = 0;
        }
        public override void Action()
        {
            Bullet bul1;
            // Every 31st frame fires a bullet from the enemy's current position, moving sideways
            // at 2 in the wave's direction.
            if ((wait1 += 1) > 30)
            {
                bul1 = new Bullet(_G, x, y, 4, 0);
                _G.bullet_count += 1;
                // After the increment, an odd count gives ay -0.01 and an even count +0.01, so
                // successive bullets curve in alternate vertical directions.
                bul1.ay = (1 - 2 * (_G.bullet_count % 2)) * 0.01;
                bul1.vx = direction * 2;
                _G.acts.Add(bul1);
                wait1 = 0;
            }
            // The inherited Bullet behaviour runs every frame, after any firing.
            base.Action();
        }
    }
}
