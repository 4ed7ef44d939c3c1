/*
 * Game state passed to every act: the canvas they draw on, the player, bullet_count and the list
 * of running acts.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace SilverlightApplication9
{
    class GlobalParts
    {
        public Canvas root;
        public Player player;
        public int bullet_count;
        public List<Act> acts = new List<Act>();
    }
}
