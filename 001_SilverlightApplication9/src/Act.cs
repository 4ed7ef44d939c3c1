using System;

namespace SilverlightApplication9
{
    interface Act
    {
        void Action();
        bool isCol(Hikaru h1);
        bool Delete();
    }
}
