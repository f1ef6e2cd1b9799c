/*
 * Drives track building. Each child transform holds a Generators.Components, and on every menu or
 * game frame UpdateComponents calls Create on each one until none reports State() as true.
 * Positions are reset only on certain transitions, read from controller.previous.
 */
using Dorletra.Application.Entities;
using Dorletra.Application.Generators;
using System;
using UnityEngine;

namespace Dorletra.Application
{
    public class Generator : Entities.Entity
    {
        [Serializable]
        public struct Components
        {
            public Generators.Plate plate;
        }

        [Header("Generator refrences")]
        public Components components;

        [Header("Generator settings")]
        public float distance;

        public Generator()
            : base()
        {
        }

        public virtual void OnMenu()
        {
            // Generation restarts only when controller.previous is GAME, FINISH, NONE or PROMOTION.
            switch (controller.previous)
            {
                case Controller.State.GAME:
                case Controller.State.FINISH:
                case Controller.State.NONE:
                case Controller.State.PROMOTION:
                    Reset();
                    break;
            }
        }

        /// <summary>
        /// Entering the game resets generation only after FINISH or REVIVE; other previous states
        /// keep the current positions.
        /// </summary>
        public virtual void OnGame()
        {
            switch (controller.previous)
            {
                case Controller.State.FINISH:
                case Controller.State.REVIVE:
                    Reset();
                    break;
            }
        }

        public virtual void Reset()
        {
            // Every child must carry a Generators.Components; GetComponent returns null for a
            // child without one, and Reset is then called on null.
            foreach (Transform child in transform)
                child.GetComponent<Generators.Components>().Reset();
        }

        public virtual void UpdateMenu()
        {
            UpdateComponents();
        }

        public virtual void UpdateGame()
        {
            UpdateComponents();
        }

        /// <summary>
        /// Keeps sweeping all children until a full pass finds none whose State() is true after
        /// Create. The loop ends only because each active component's Create advances position.z
        /// until State() returns false.
        /// </summary>
        public virtual void UpdateComponents()
        {
            bool looped = false;

            while (!looped)
            {
                looped = true;

                for (int i = 0; i < transform.childCount; i++)
                {
                    Generators.Components component = transform.GetChild(i).GetComponent<Generators.Components>();

                    component.Create();

                    if (component.State())
                    {
                        looped = false;
                    }
                }
            }
        }
    }
}
