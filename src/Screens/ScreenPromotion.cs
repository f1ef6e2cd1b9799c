using System;
using UnityEngine;

namespace Dorletra.Application
{
    /// <summary>
    /// A promotion, shown at most once from start when one is set up.
    /// </summary>
    public class ScreenPromotion : Screen
    {
        [Header("Promotion settings")]
        public bool active;

        protected bool shown;

        public ScreenPromotion()
            : base()
        {
        }

        public virtual bool State()
        {
            return active && !shown;
        }

        public override void Show(Action callback = null)
        {
            shown = true;
            base.Show(callback);
        }
    }
}
