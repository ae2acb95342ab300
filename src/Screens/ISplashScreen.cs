namespace PeltaLio.Screens
{
    /// <summary>
    /// Contract of the splash screen. The logic calls nothing of its own on it.
    /// </summary>
    public interface ISplashScreen : IBXPPSMobilePDCScreenBase
    {
    }
}
