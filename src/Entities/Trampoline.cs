/*
 * Adds only a child node reference to Element, keeping the default colour, culling and hooks;
 * Element's TRAMPOLINE dispatch hands this component to other elements that touch it.
 */
using Dorletra.Application.Misc;
using UnityEngine;

namespace Dorletra.Application.Entities
{
    public class Trampoline : Element
    {
        [Header("Trampoline references")]
        public Node element;

        public Trampoline()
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
    }
}
