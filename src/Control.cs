/*
 * Steers the ball sideways from pointer movement. Each GAME update that runs with the button held
 * and no pause shifts the ball's x by the pointer's x change since the previous held update, times
 * sensitivity. The menu, lose and finish hooks and every menu update clear the drag flag, so a new
 * touch starts without a jump.
 */
using UnityEngine;

namespace Dorletra.Application
{
    /// <summary>
    /// The touch area. During GAME a held, moving pointer steers the ball sideways. Its colour is
    /// the colour the elements take.
    /// </summary>
    public class Control : Entities.Entity
    {
        [Header("Control settings")]
        public double sensitivity;

        protected bool drag;

        protected Vector3 pointer;

        public Control()
            : base()
        {
        }

        public virtual void OnMenu()
        {
            drag = false;
        }

        public virtual void OnLose()
        {
            drag = false;
        }

        public virtual void OnFinish()
        {
            drag = false;
        }

        public virtual void UpdateMenu()
        {
            drag = false;
        }

        public virtual void UpdateGame()
        {
            if (!controller.IsPause() && Input.GetMouseButton(0))
            {
                // The first held update only records the pointer. For example, after that, a move
                // from x 0 to x 100 with sensitivity 0.05 shifts the ball by 5.
                if (drag)
                {
                    Vector3 position = controller.character.GetPosition();
                    controller.character.SetPosition(position.x + (Input.mousePosition.x - pointer.x) * sensitivity, position.y, position.z);
                }
                drag = true;
                pointer = Input.mousePosition;
            }
            else
            {
                drag = false;
            }
        }
    }
}
