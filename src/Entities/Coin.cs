/*
 * Makes a coin bob in place from the moment it is created, and keeps its own colour instead of
 * taking the shared element colour that Element applies each frame.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace Dorletra.Application.Entities
{
    public class Coin : Element
    {
        [Serializable]
        public struct AudioSources
        {
            public AudioSource coin;
        }

        [Header("Audio sources references")]
        public AudioSources audioSources;

        public Coin()
            : base()
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            // Each leg moves 0.4 units on y over 0.5 s, so one up-and-down pair has zero net
            // offset and repeating it with Loops() never drifts the coin away from where it was
            // created.
            Spawn(
                Sequence
                    (
                        MoveBy(0.5, 0.0, 0.4, 0.0).SetEase(Ease.InOutSine),
                        MoveBy(0.5, 0.0, -0.4, 0.0).SetEase(Ease.InOutSine),
                        Loops()
                    )
            );
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// This empty override replaces Element.UpdateColor, so the per-frame recolour in
        /// Element.Update leaves the coin's colour untouched.
        /// </summary>
        protected override void UpdateColor()
        {
        }
    }
}
