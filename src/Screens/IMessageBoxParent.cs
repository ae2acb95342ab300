/*
 * Callback that receives a message box answer as a button index and the box's id.
 */
namespace PeltaLio.Screens
{
    public interface IMessageBoxParent
    {        
        void SetMessageBoxAnswer(int button, string messageBoxId);
    }
}
