/*
 * Provides the base for track generators: it holds a build position, resets it to the origin, and
 * reports whether it still needs to build. Create does nothing here.
 */
using UnityEngine;

namespace Dorletra.Application.Generators
{
    public class Components : MonoBehaviour
    {
        [Header("Component references")]
        public Controller controller;

        [Header("Component settings")]
        public bool active;

        public Vector3 position;

        public Components()
            : base()
        {
        }

        public virtual void Reset()
        {
            this.position.x = 0.0f;
            this.position.y = 0.0f;
            this.position.z = 0.0f;
        }

        public virtual void Create()
        {
        }

        public virtual bool State()
        {
            // True while active and position.z is less than generator.distance ahead of the
            // camera, measured relative to the environment parent. Example: camera z 30, parent z
            // 10 and distance 50 keep building until z reaches 70.
            return active && (position.z - (controller.cameras.main.transform.position.z - controller.environment.parent.transform.position.z) < controller.generator.distance);
        }

        public virtual Vector3 GetPosition()
        {
            return position;
        }
    }
}
