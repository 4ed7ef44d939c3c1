using System;

namespace SilverlightApplication9
{
    interface Act
    {
        void Action();
        bool isCol(Player h1);
        bool Delete();
    }
}
