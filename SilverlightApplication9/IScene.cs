/*
 * Contract for a scene object driven through a single main handler call.
 */
namespace SilverlightApplication9
{
    interface IScene
    {
        void MainHandler();
    }
}
