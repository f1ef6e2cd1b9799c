using System;
using UnityEngine;

namespace Dorletra.Application
{
    /// <summary>
    /// Shows a new ball or plate. Without an id it shows a random item of the type.
    /// </summary>
    public class PopupNewBall : Popup
    {
        [HideInInspector]
        public Item.Type type;

        [HideInInspector]
        public int id;

        public PopupNewBall()
            : base()
        {
        }

        public virtual void Show(Item.Type type, Action callback, int id = 0)
        {
            this.type = type;
            this.id = id != 0 ? id : controller.controllers.store.GetRandomIndex(type, false);
            Open(callback);
        }
    }
}
