/*
 * Once the base Show has hidden the other screens and shown this one, it spawns `particles` wheel
 * particles at the screen's centre. Each particle gets a random sprite, moves outward for a
 * duration of 1.0 and then destroys itself at the end of its sequence.
 */
using System;
using Dorletra.Application.Entities;
using UnityEngine;

namespace Dorletra.Application
{
    /// <summary>
    /// The wheel screen. On show it bursts wheel particles, each with a random sprite.
    /// </summary>
    public class ScreenWheel : Screen
    {
        [Header("Wheel settings")]
        public int particles;

        public double distance;

        public ScreenWheel()
            : base()
        {
        }

        public override void Show(Action callback = null)
        {
            base.Show(callback);

            for (int i = 0; i < particles; i++)
            {
                WheelParticle particle = controller.elements.wheelParticle.Create() as WheelParticle;
                // The angle is drawn between 0 and 2π, and its cosine and sine scaled by
                // `distance` give the move offset, so every particle covers the same distance in
                // its own direction.
                double angle = Math.Random(0.0, 2.0 * System.Math.PI);

                particle.SetParent(this);
                particle.SetPosition(0.0, 0.0, 0.0);
                particle.SetSprite();
                particle.Sequence(
                    particle.MoveBy(1.0, Math.Cos(angle) * distance, Math.Sin(angle) * distance, 0.0),
                    particle.Finish(delegate () { particle.Destroy(); })
                );
            }
        }
    }
}
