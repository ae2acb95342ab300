using System;

using BLServicesBaseInterfaces;
using BXPPSMobilePDCServices;

namespace PeltaLio
{
	/// <summary>
	/// Wraps one backend call: creating it suspends the screen and disposing it resumes it, so use
	/// it in a using block so the screen is resumed even when the call throws.
	/// </summary>
	public class PDCService : IDisposable
	{
		public IPDCServices Instance { get; private set; }

		public PDCService()
		{
			// Suspend comes before the service lookup, so if GetCurrentService throws, the
			// constructor fails, Dispose never runs and the screen stays suspended.
			AppLogic.Me.UIConnector.SuspendUI();
			Instance = BLServicesFactory.GetCurrentService(AppLogic.Me.BLServerCfg, AppLogic.Me.UIConnector.DemoMode);
		}

		public void Dispose()
		{
			// Only resumes the screen; Instance is not released or cleared here.
			AppLogic.Me.UIConnector.ResumeUI();
		}
	}
}
