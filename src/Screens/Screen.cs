using System;
using UnityEngine;

namespace Dorletra.Application
{
    /// <summary>
    /// A full screen. One screen is visible at a time: showing one hides the one shown before.
    /// </summary>
    public class Screen : Entities.Entity
    {
        public Screen()
            : base()
        {
        }

        public virtual void Show(Action callback = null)
        {
            foreach (Transform child in transform.parent)
            {
                Screen screen = child.GetComponent<Screen>();
                if (screen != null && screen != this && screen.states.create)
                {
                    screen.Hide();
                }
            }
            Create(true);
            if (callback != null)
            {
                callback();
            }
        }

        public virtual void Hide(Action callback = null)
        {
            Destroy(true);
            if (callback != null)
            {
                callback();
            }
        }
    }
}
