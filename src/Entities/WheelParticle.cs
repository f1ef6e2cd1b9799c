/*
 * Picks the look of a wheel particle entity: SetSprite() chooses one sprite at random from the
 * configured list.
 */
using Dorletra.Application.Misc;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dorletra.Application.Entities
{
    public class WheelParticle : Entity
    {
        [Header("WheelParticle sprites")]
        public List<Sprite> sprites;

        public WheelParticle()
            : base()
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public virtual void SetSprite()
        {
            // A new random pick is made on every call, so calling this again can change the sprite
            // that is shown.
            this.SetSprite(sprites.Random());
        }
    }
}
