/*
 * Callbacks fired by the main menu's buttons and its load and unload.
 */
namespace PeltaLio.EventInterfaces {
	public interface IMainMenuEvents {
		void OnLoad();
		void OnPDCPressed();
		void OnPTMPressed();
		void OnQCPressed();
		void OnUnload();
		void OnPMPressed();
		void OnWCJPressed();
		void OnWCTPressed();
		void OnSimplePDCPressed();
	}
}
