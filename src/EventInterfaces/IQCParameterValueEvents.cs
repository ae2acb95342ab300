/*
 * Declares QC parameter value handlers: modify, set next, focus changes, activation, cancel,
 * time-out and lifecycle.
 */
namespace PeltaLio.EventInterfaces
{
    public interface IQCParameterValueEvents
    {
        void OnActivate();

        void OnCancelPressed();

        void OnLoad();

        void OnModifyPressed();

        void OnTimeOut();

        void OnUnload();

        void OnFocusedChanged(object item);

        void OnSetNextPressed();
    }
}
