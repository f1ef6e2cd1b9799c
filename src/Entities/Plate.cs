/*
 * Builds one standard track segment. On creation it moves under the environment parent, destroys
 * its built-in trampoline and boost children, and picks a texture. Both texture and colour depend
 * on controller flags: isChr is checked first, then isSlopeMode for the texture, with the
 * environment's plate index and the shared element colour as fallbacks. Colliders, speed and index
 * work as in FinishPlate.
 */
using DG.Tweening;
using Dorletra.Application.Misc;
using UnityEngine;

namespace Dorletra.Application.Entities
{
    public class Plate : Element
    {
        [Header("Plate references")]
        public Trampoline trampoline;

        public Boost boost;

        [Header("Plate references")]
        public BoxCollider collider1;

        public BoxCollider collider2;

        protected double speed;

        protected int index;

        public Plate()
            : base()
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            this.SetParent(controller.environment.parent, false);
            
            // Both references are destroyed on every creation, so a freshly created plate carries
            // neither a trampoline nor a boost.
            trampoline.Destroy(true);
            boost.Destroy(true);

            UpdateTexture();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public virtual void EnableColliders(int index)
        {
            collider1.enabled = true;
            // With index = 2 both colliders span two plate lengths from local z = 0 and are
            // centred at one length; collider1 sits 0.8 lower than collider2.
            collider1.center = new Vector3(0.0f, -0.8f, Generators.Plate.Length * index / 2.0f);
            collider1.size = new Vector3(6.0f, 2.0f, Generators.Plate.Length * index);

            collider2.enabled = true;
            collider2.center = new Vector3(0.0f, -0.0f, Generators.Plate.Length * index / 2.0f);
            collider2.size = new Vector3(6.0f, 2.0f, Generators.Plate.Length * index);

        }

        public virtual void DisableColliders()
        {
            collider1.enabled = false;
            collider2.enabled = false;
        }

        public virtual void SetSpeed(double speed)
        {
            this.speed = speed;
        }

        public virtual double GetSpeed()
        {
            return speed;
        }
        
        public virtual void SetIndex(int index)
        {
            this.index = index;
        }

        public virtual int GetIndex()
        {
            return index;
        }

        /// <summary>
        /// isChr takes priority over isSlopeMode: when both are set, the fixed isChr texture is
        /// used. Only when neither is set does the texture follow
        /// controller.environment.index.plate.
        /// </summary>
        protected virtual void UpdateTexture()
        {
            if (controller.isChr)
            {
                this.SetTexture("Plates/2027");
            }
            else
            {
                if (controller.isSlopeMode)
                {
                    this.SetTexture("Plates/2026");
                }
                else
                {
                    this.SetTexture("Plates/" + controller.environment.index.plate);
                }
            }
        }

        protected override void Update()
        {
            base.Update();

            collider1.center = new Vector3(collider1.center.x, collider1.center.y, collider1.center.z);

            collider2.center = new Vector3(collider2.center.x, collider2.center.y, collider2.center.z);
        }

        /// <summary>
        /// With isChr set, the plate is coloured controller.chrColor on every frame instead of the
        /// shared element colour from Element.UpdateColor.
        /// </summary>
        protected override void UpdateColor()
        {
            if (controller.isChr)
            {
                this.SetColor(controller.chrColor);
            }
            else
            {
                base.UpdateColor();
            }
        }

    }
}
