/*
 * Callback for any screen that opens a chooser, receiving the chooser id and the untyped chosen
 * item.
 */
namespace PeltaLio.Screens
{
    public interface IChooserParent
    {
        void OnItemReceivedFromChooser(string id, object item);
    }
}
