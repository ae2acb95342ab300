/*
 * Declares splash handlers for load, unload and the point at which the splash finishes.
 */
namespace PeltaLio.EventInterfaces
{
    public interface ISplashEvents
    {
        void OnFinished();

        void OnLoad();

        void OnUnload();
    }
}
