using System;

namespace Dorletra.Application
{
    /// <summary>
    /// A popup over the screens. Closing it (its OK button) hides it and runs its callback.
    /// </summary>
    public class Popup : Entities.Entity
    {
        protected Action callback;

        public Popup()
            : base()
        {
        }

        protected virtual void Open(Action callback)
        {
            this.callback = callback;
            Create(true);
        }

        public virtual void Close()
        {
            Action callback = this.callback;
            this.callback = null;
            Destroy(true);
            if (callback != null)
            {
                callback();
            }
        }
    }
}
