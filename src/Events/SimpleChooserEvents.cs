/*
 * Shows a generic pick list for a parent screen. The opener passes the parent, the items, the
 * focused item, the kind and an id through OnSetup, which must run before loading because OnLoad
 * and OnActivate hand those values to the screen. Search text filters the items by code or name.
 * Picking an item returns it with the id to the parent's OnItemReceivedFromChooser and closes the
 * chooser. For serial shipping containers, New generates an entry and adds it to the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BXPPSMobilePDCData;
using PeltaLio.Screens;
using AppLogicBaseCustomization;
using PeltaLio.EventInterfaces;

namespace PeltaLio.Events
{
    public class SimpleChooserEvents : EventsBase, ISimpleChooserEvents
    {
        protected String ChooserID { get; set; }
        
        [CustomExposedProperty("SelectedItem")]
        protected Object FocusedItem { get; set; }
        
        protected IList DataSource { get; set; }
        
        protected SimpleChooserKind ChooserKind { get; set; }
        
        protected IChooserParent ParentScreen { get; set; }
        
        protected ISimpleChooserScreen Screen
        {
            get
            {
                return (ISimpleChooserScreen)base.Screen;
            }
        }
        public SimpleChooserEvents(ISimpleChooserScreen simpleChooserScreen) : base(simpleChooserScreen)
        {   
        }
        public override void OnLoad()
        {
            try
            {
                // The screen gets its items and focus before base.OnLoad runs.
                Screen.SetDefaults(DataSource, FocusedItem, ChooserKind);
                base.OnLoad();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        public void OnActivate()
        {
            try
            {
                Screen.SetDefaults(DataSource, FocusedItem, ChooserKind);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        public override void OnUnload()
        {
            base.OnUnload();
        }
        public override void OnTimeOut()
        {
            base.OnTimeOut();
        }
        public void OnDataSelected(object item)
        {
            try
            {
                // A null pick shows a message and keeps the chooser open.
                if (item == null)
                {
                    ShowErrorMessage("YouShouldPickAnItemFirst");
                    return;
                }

                // The parent is notified before the chooser closes, and the id tells it which
                // field the item belongs to.
                ParentScreen.OnItemReceivedFromChooser(ChooserID, item);

                Screen.Close();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        public void OnCancelPressed()
        {
            Screen.Close();
        }

        public void OnSetup(IChooserParent parentScreen, IList dataSource, Object focusedItem, SimpleChooserKind kind, String id)
        {
            ParentScreen = parentScreen;
            DataSource = dataSource;
            FocusedItem = focusedItem;
            ChooserKind = kind;
            ChooserID = id;
        }

        public void OnSearchTextChanged(String text)
        {
            try
            {
                if (String.IsNullOrEmpty(text))
                {
                    // Empty text shows the whole list again, focused on its first item, or on
                    // nothing when the list is empty.
                    Screen.SetFilteredList(DataSource, DataSource.Count == 0 ? null : DataSource[0], ChooserKind);
                }
                else
                {
                    List<ISimpleChooserItem> resultList = new List<ISimpleChooserItem>();
                    // Matching ignores case: the text and each item's code and name are
                    // upper-cased with the invariant culture, so "ab" matches the code "XAB1" or
                    // the name "Cab".
                    text = text.ToUpperInvariant();
                    // The foreach casts each item to ISimpleChooserItem, so an item of another
                    // type throws into the catch.
                    foreach (ISimpleChooserItem item in DataSource)
                    {
                        if (item.UICode.ToUpperInvariant().Contains(text) || item.UIName.ToUpperInvariant().Contains(text))
                        {
                            resultList.Add(item);
                        }
                    }
                    Screen.SetFilteredList(resultList, resultList.Count == 0 ? null : resultList[0], ChooserKind);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        public void OnNewPressed()
        {
            // Other kinds ignore the button.
            if (ChooserKind == SimpleChooserKind.SerialShippingContainer)
            {
                SerialShippingContainer ssc = AL.GenerateSSCC();
                // The new container is added to the list object the parent passed in and becomes
                // the focused item; OnLoad then refills the screen with it.
                DataSource.Add(ssc);
                FocusedItem = ssc;
                OnLoad();
            }
        }
    }
}
