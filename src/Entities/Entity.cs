/*
 * Adds a Controller reference to Node, so every subclass can reach shared game state and
 * subsystems.
 */
using Dorletra.Application.Misc;
using UnityEngine;

namespace Dorletra.Application.Entities
{
    public class Entity : Node
    {
        [Header("Entity references")]
        public Controller controller;

        public Entity()
            : base()
        {
        }
    }
}
