/*
 * Contract for per-frame game objects: move, test player collision, report removal.
 */
using System;

namespace SilverlightApplication9
{
    interface Act
    {
        void Action();
        bool isCol(Player player);
        bool Delete();
    }
}
