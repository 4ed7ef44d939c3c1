/*
 * The title scene's left-button-up handler asks the parent Behind to switch to Ingame, and its
 * per-frame update does nothing.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace TamaYoke
{
    public partial class Title : UserControl , IScene
    {
        public Title()
        {
            InitializeComponent();
        }
        private void label2_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (Parent as Behind).changeIngame();
        }

        public void update()
        {
        }
    }

}
