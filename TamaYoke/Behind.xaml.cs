/*
 * Hosts one scene at a time as its Content and drives it: each rendered frame calls the current
 * scene's update, and the change methods replace the scene, which scenes trigger by casting their
 * Parent to Behind. It starts on the Title scene.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TamaYoke
{
    public partial class Behind : UserControl
    {
        IScene scene;
        public Behind()
        {
            InitializeComponent();
            if (Content == null)
            {
                scene = new Title();
                Content = scene as UserControl;
            }
            // Rendering fires once per drawn frame, so scene speed is tied to the 60 frame
            // MaxFrameRate set in App.
            CompositionTarget.Rendering += CompositionTarget_Rendering;
            
        }

        void CompositionTarget_Rendering(object sender, System.EventArgs e)
        {
            scene.update();
        }

        public void changeTitle()
        {
            scene = new Title();
            Content = scene as UserControl;
        }

        public void changeIngame()
        {
            scene = new Ingame();
            Content = scene as UserControl;
        }

        public void changeGameover(int score)
        {
            scene = new Gameover(score);
            Content = scene as UserControl;
        }

        public void changeScore(int score)
        {
            scene = new Score(score);
            Content = scene as UserControl;
        }
    }
}
