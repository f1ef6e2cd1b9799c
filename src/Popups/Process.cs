using System;
using UnityEngine;

namespace Dorletra.Application.Popups
{
    /// <summary>
    /// A busy popup: it closes itself when the work is done and calls back true.
    /// </summary>
    public class Process : Popup
    {
        public enum Type { PROMOTION }

        [Header("Process settings")]
        public double duration;

        [HideInInspector]
        public Type type;

        public Process()
            : base()
        {
        }

        public virtual void Show(Type type, Action<bool> callback, string data)
        {
            this.type = type;
            Open(delegate () { callback(true); });
            Sequence(
                Delay(duration),
                Finish(delegate () { Close(); })
            );
        }
    }
}
