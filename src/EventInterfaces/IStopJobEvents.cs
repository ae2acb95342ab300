/*
 * Declares stop-job handlers. A message box answer arrives either as a button index or as a
 * message box id, and completion can be toggled.
 */
namespace PeltaLio.EventInterfaces
{
    public interface IStopJobEvents
    {
        void OnCancelAnswered(int button);
        void OnCancelPressed();
        /// <summary>
        /// One call carries good and rejected quantities, duration, bin location code, comment, and
        /// the book-and-stay and job-completed flags.
        /// </summary>
        void OnDoneClick(decimal quantity, decimal rejectedQuantity, bool isBookAndStay, decimal duration, string binLocation, string comment, bool isJobCompleted);
        void OnLoad();
        void OnOKansweredForWarningResultedUserQuery(string messageBoxId);
        void OnTimeOut();
        void OnUnload();
        void OnActivate();
        /// <summary>
        /// Takes whether setup time is added, the job time in seconds and the quantity.
        /// </summary>
        void CalculateJobStartDate(bool addSetupTime, decimal jobTimeInSeconds, decimal quantity);
        bool OnBinLocationValidate(string binLocation);
        void OnBinLocationCFLClicked();
        void OnCompletedChanged(bool value);
    }
}
