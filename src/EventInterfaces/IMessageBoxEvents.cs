/*
 * Callbacks for a message box that is set up with its parent, type, text, up to three captions and
 * an id.
 */
using PeltaLio.Screens;

namespace PeltaLio.EventInterfaces {
	public interface IMessageBoxEvents {
		void OnButtonPressed(int buttonID);
		void OnLoad();
		void OnSetup(IMessageBoxParent parentScreen, MessageType messageType, string message, string button1Caption, string button2Caption, string button3Caption, string id);
		void OnTimeOut();
		void OnUnload();
	}
}
