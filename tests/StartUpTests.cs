/*
 * Checks start-up against the in-memory server. The test UI becomes the logic's connector and the
 * splash screen opens. An unreachable server is reported through HandleException. A server whose
 * minor version differs from the client's stops start-up with a ServerException.
 */
using System.Linq;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using Xunit;

namespace PeltaLio.Tests
{
	public class StartUpTests
	{
		[Fact]
		public void StartUpReachesTheSplashScreen()
		{
			TestUI ui = TestUI.Start();

			Assert.Same(ui, AppLogic.Me.UIConnector);
			Assert.True(AppLogic.Me.Configuration.PDCEnabled);
			Assert.True(ui.Opened<ISplashScreen>());
		}

		[Fact]
		public void AServerThatCannotBeReachedIsReportedAndTheScreenIsResumed()
		{
			TestUI ui = TestUI.Start();
			ui.Events<ISplashEvents>().OnFinished();
			AppLogic.Me.BLServerCfg.ServerURL = "no server";

			ui.Events<ILoginEvents>().OnEmployeeIDScanned("7");

			Assert.StartsWith("Exception: ", ui.Messages.Single());
			// Zero means every SuspendUI was matched by a ResumeUI despite the failure.
			Assert.Equal(0, ui.Suspended);
		}

		[Fact]
		public void AServerOfAnotherMinorVersionStopsWithTheVersionMessage()
		{
			var ex = Assert.Throws<ServerException>(() => TestUI.Start(server => server.AdminInfo.ServerVersionMinor = 1));

			Assert.Contains("Server version (1.1.0.0) is not compatible with client version (1.0.0.0)", ex.Message);
		}
	}
}
