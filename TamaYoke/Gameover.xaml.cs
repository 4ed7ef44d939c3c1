/*
 * Counts frames after the game ends: the score text appears on frame 30, and once the count passes
 * 240 it asks the parent Behind to open the Score scene.
 */
using System.Windows.Controls;

namespace TamaYoke
{
    public partial class Gameover : UserControl , IScene
    {
        int score;
        int time = 0;
        public Gameover(int score)
        {
            InitializeComponent();
            this.score = score;
        }

        public void update()
        {
            if (time == 30)
            {
                textBlock1.Text = "スコア　" + score.ToString() + "点";
            }
            // After about four seconds it opens the Score screen with the score.
            if ( time > 240)
            {
                (Parent as Behind).changeScore(score);
            }
            time++;
        }
    }
}
