/*
 * Declares a message box that shows a typed, translated message and up to three buttons labelled
 * by text IDs.
 */
namespace PeltaLio.Screens
{
    public interface IMessageBoxScreen : IBXPPSMobilePDCScreenBase
    {
        void SetCaptions(MessageType messageType, string messageTranslated, string button1TextID, string button2TextID, string button3TextID);
        void CloseScreen();
    }
}
