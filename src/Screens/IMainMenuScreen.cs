/*
 * Lets the main menu enable or disable its seven menu groups in one call.
 */
namespace PeltaLio.Screens
{
    public interface IMainMenuScreen : IBXPPSMobilePDCScreenBase
    {
        void EnableMenus(bool ptm, bool pdc, bool qc, bool pm, bool wcj, bool wct, bool spdc);
    }
}
