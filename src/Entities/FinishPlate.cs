/*
 * Builds the finishing section of the track. On creation it moves under the environment parent and
 * takes the texture for the environment's current plate index. Two box colliders, 6 wide and 2
 * high, are stretched along z to cover a run of plate lengths when enabled, and are switched off
 * together. Speed and index are plain stored values that other code sets and reads.
 */
using DG.Tweening;
using Dorletra.Application.Misc;
using UnityEngine;

namespace Dorletra.Application.Entities
{
    public class FinishPlate : Element
    {
        [Header("Plate references")]
        public BoxCollider collider1;

        public BoxCollider collider2;

        protected double speed;

        protected int index;

        public FinishPlate()
            : base()
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            this.SetParent(controller.environment.parent, false);

            UpdateTexture();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public virtual void EnableColliders(int index)
        {
            collider1.enabled = true;
            // The colliders start at local z = 0 and reach Length × index; with index = 3 each is
            // 3 lengths deep and centred at 1.5 lengths. collider1 sits 0.8 below collider2. An
            // index of 0 gives zero depth.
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
        
        protected virtual void UpdateTexture()
        {
            this.SetTexture("Plates/" + controller.environment.index.plate);
        }

        protected override void Update()
        {
            base.Update();

            collider1.center = new Vector3(collider1.center.x, collider1.center.y, collider1.center.z);

            collider2.center = new Vector3(collider2.center.x, collider2.center.y, collider2.center.z);
        }
    }
}
