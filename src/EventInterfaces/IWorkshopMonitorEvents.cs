/*
 * Declares workshop monitor handlers: refreshing records, focus changes, logout, time-out and
 * lifecycle.
 */
namespace PeltaLio.EventInterfaces
{
    public interface IWorkshopMonitorEvents
    {
        void OnLoad();

        void OnTimeOut();

        void OnRefreshRecords();

        void OnLogoutPressed();

        void OnUnload();

        void OnFocusedChanged(object item);
    }
}
