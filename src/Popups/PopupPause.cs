namespace Dorletra.Application
{
    /// <summary>
    /// The pause popup. Closing it resumes the game.
    /// </summary>
    public class PopupPause : Popup
    {
        public PopupPause()
            : base()
        {
        }

        public virtual void Show()
        {
            Open(delegate () { controller.Resume(); });
        }
    }
}
