/*
 * Scenes implement update, which Behind calls once per rendered frame.
 */
namespace TamaYoke
{
    interface IScene
    {
        void update();
    }
}
