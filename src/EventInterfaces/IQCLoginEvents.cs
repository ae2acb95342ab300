/*
 * Declares QC login handlers: a scanned inspector ID, normal and forced login, clearing the
 * employee, main menu, and lifecycle.
 */
namespace PeltaLio.EventInterfaces
{
    public interface IQCLoginEvents
    {
        void OnActivate();
        void OnButtonLoginPressed();
        void OnButtonMainMenuPressed();
        void OnClearEmployee();
        void OnForceButtonLoginPressed();
        void OnInspectorIDScanned(string inspectorID);
        void OnLoad();
        void OnUnload();
    }
}
