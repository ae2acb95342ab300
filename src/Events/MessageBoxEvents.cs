/*
 * Carries a message box's content from setup to display and sends the answer back. OnSetup stores
 * the parent, type, text, three button captions and an id. OnLoad hands these to the screen, and
 * OnButtonPressed closes the box and reports the pressed button together with the stored id to the
 * parent. OnSetup has to run before OnLoad, otherwise SetCaptions receives null strings and the
 * default MessageType.
 */
using System;

using BXPPSMobilePDCData;

namespace PeltaLio.Events
{
    public class MessageBoxEvents : EventsBase, PeltaLio.EventInterfaces.IMessageBoxEvents
    {
        #region Attributi

        /// <summary>
        /// Set only by OnSetup. It receives the answer in OnButtonPressed.
        /// </summary>
        protected PeltaLio.Screens.IMessageBoxParent ParentScreen { get; set; }
        protected PeltaLio.Screens.MessageType MessageType { get; set; }
        protected string Message { get; set; }
        protected string Button1Caption { get; set; }
        protected string Button2Caption { get; set; }
        protected string Button3Caption { get; set; }
        /// <summary>
        /// Returned unchanged with the answer, so a parent that raises several boxes can tell which
        /// one was answered.
        /// </summary>
        protected string Id { get; set; }
        protected PeltaLio.Screens.IMessageBoxScreen Screen { get { return (PeltaLio.Screens.IMessageBoxScreen)base.Screen; } }

        #endregion

        #region Costruttore

        public MessageBoxEvents(PeltaLio.Screens.IMessageBoxScreen messageBoxScreen)
            : base(messageBoxScreen)
        {
        }
        #endregion

        #region EventsBase
        public override void OnLoad()
        {
            try {
                base.OnLoad();
                Screen.SetCaptions(MessageType, Message, Button1Caption, Button2Caption, Button3Caption);
            } catch(Exception ex) { UI.HandleException(ex); }
        }

        public override void OnUnload()
        {
            try {
                base.OnUnload();
            } catch(Exception ex) { UI.HandleException(ex); }
        }
        #endregion

        #region IMessageBoxEvents

        public void OnButtonPressed(int buttonID)
        {
            try {
                // The box is closed before the answer is delivered. If SetMessageBoxAnswer throws,
                // the box is already gone and the exception goes to UI.HandleException.
                Screen.CloseScreen();
                ParentScreen.SetMessageBoxAnswer(buttonID, Id);
            } catch(Exception ex) { UI.HandleException(ex); }
        }

        public void OnSetup(PeltaLio.Screens.IMessageBoxParent parentScreen, PeltaLio.Screens.MessageType messageType, string message,
            string button1Caption, string button2Caption, string button3Caption, string id)
        {
            ParentScreen = parentScreen;
            MessageType = messageType;
            Message = message;
            Button1Caption = button1Caption;
            Button2Caption = button2Caption;
            Button3Caption = button3Caption;
            Id = id;
        }
        #endregion
    }
}
