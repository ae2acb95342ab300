/*
 * Declares a chooser screen contract whose two members each take an untyped list, an item to focus
 * and a SimpleChooserKind.
 */
using System.Collections;

namespace PeltaLio.Screens
{
    public interface ISimpleChooserScreen : IBXPPSMobilePDCScreenBase, AppLogicBaseInterfaces.IMScreenServices, AppLogicBaseCustomization.IMScreenCustomizationServices
    {
		void SetDefaults(IList dataSource, object focusedItem, SimpleChooserKind kind);
		void SetFilteredList(IList dataSource, object focusedItem, SimpleChooserKind kind);
    }
}
