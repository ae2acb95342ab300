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
			// The service is looked up before the screen is suspended: if GetCurrentService throws,
			// the constructor fails, Dispose never runs, and the screen must not stay suspended.
			Instance = BLServicesFactory.GetCurrentService(AppLogic.Me.BLServerCfg, AppLogic.Me.UIConnector.DemoMode);
			AppLogic.Me.UIConnector.SuspendUI();
		}

		public void Dispose()
		{
			// Only resumes the screen; Instance is not released or cleared here.
			AppLogic.Me.UIConnector.ResumeUI();
		}
	}
}
