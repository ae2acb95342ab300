/*
 * Declares the handlers of a generic chooser. OnSetup hands over the parent to answer, an untyped
 * list as data source, the item to focus, a kind and an id. Search text, selection, new, cancel
 * and lifecycle events follow.
 */
using System.Collections.Generic;

namespace PeltaLio.EventInterfaces
{
    public interface ISimpleChooserEvents
    {
        void OnActivate();
        void OnCancelPressed();

        void OnDataSelected(object item);

        void OnLoad();

        void OnNewPressed();

        void OnSearchTextChanged(string text);

        /// <summary>
        /// The parent is typed as IChooserParent, whose OnItemReceivedFromChooser takes the same
        /// pair of string id and object item.
        /// </summary>
        void OnSetup(PeltaLio.Screens.IChooserParent parentScreen, System.Collections.IList dataSource, object focusedItem, SimpleChooserKind kind, string id);
        
        void OnTimeOut();

        void OnUnload();
    }
}
