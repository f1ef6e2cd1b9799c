/*
 * Places scenery under the environment's parent node at a slightly random height, and tints its
 * child node with the environment's background colour on every frame.
 */
using DG.Tweening;
using Dorletra.Application.Misc;
using System;
using UnityEngine;

namespace Dorletra.Application.Entities
{
    public class Decoration : Element
    {
        [Header("Decoration references")]
        public Node element;

        public Decoration()
            : base()
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            this.SetParent(controller.environment.parent, false);
            // The height is Random(-0.01, top), where top is Random(0.05, 0.07) when
            // Probably(20.0) passes and 0.02 otherwise, so only some decorations get the taller
            // range.
            element.Create(true).SetPosition(0.0, Math.Random(-0.01, Math.Probably(20.0) ? Math.Random(0.05, 0.07) : 0.02), 0.0);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void UpdateColor()
        {
            element.SetColor(controller.environment.GetBackgroundColor());
        }
    }
}
