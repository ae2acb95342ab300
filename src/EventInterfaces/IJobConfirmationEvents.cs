/*
 * Callbacks for confirming a job: approve, reject, finish, cancel and starting a job part.
 */
namespace PeltaLio.EventInterfaces {
	public interface IJobConfirmationEvents {
		void OnApprovePressed();
		void OnCancelPressed();
		void OnDonePressed();
		void OnLoad();
		void OnRejectPressed();
		void OnStartJobPart(int button);
		void OnTimeOut();
		void OnUnload();
	}
}
