/*
 * Serves as the base for track pieces and pickups. It turns Unity's physics callbacks into typed
 * hooks and removes elements the character has left behind. Each collision or trigger callback
 * reads the other object's tag and calls the matching virtual hook with that object's component,
 * so a subclass overrides only the pairs it needs. Unknown tags are ignored, and every hook is
 * empty here. Each frame, Update recolours the element and, in the GAME state, destroys it and its
 * Node children once it is 100 units behind the character.
 */
using DG.Tweening;
using Dorletra.Application.Misc;
using UnityEngine;

namespace Dorletra.Application.Entities
{
    public class Element : Entity
    {
        public Element()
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

        protected override void OnBecameInvisible()
        {
        }

        protected override void OnBecameVisible()
        {
        }

        /// <summary>
        /// The component handed to a hook comes from GetComponent on the tagged object, so it is
        /// null when an object has the tag but lacks that component type; overrides that
        /// dereference it depend on tags and components matching.
        /// </summary>
        protected virtual void OnCollisionEnter(Collision collision)
        {
            switch (collision.gameObject.tag)
            {
                case "CHARACTER": OnCollisionEnterWithCharacter(collision, collision.gameObject.GetComponent<Character>()); break;
                case "PLATE": OnCollisionEnterWithPlate(collision, collision.gameObject.GetComponent<Plate>()); break;
                case "TRAMPOLINE": OnCollisionEnterWithTrampoline(collision, collision.gameObject.GetComponent<Trampoline>()); break;
            }
        }

        protected virtual void OnCollisionExit(Collision collision)
        {
            switch (collision.gameObject.tag)
            {
                case "CHARACTER": OnCollisionExitWithCharacter(collision, collision.gameObject.GetComponent<Character>()); break;
                case "PLATE": OnCollisionExitWithPlate(collision, collision.gameObject.GetComponent<Plate>()); break;
                case "TRAMPOLINE": OnCollisionExitWithTrampoline(collision, collision.gameObject.GetComponent<Trampoline>()); break;
            }
        }

        /// <summary>
        /// Plates are the only tag reported while a contact persists; every other tag gets no stay
        /// hook.
        /// </summary>
        protected virtual void OnCollisionStay(Collision collision)
        {
            switch (collision.gameObject.tag)
            {
                case "PLATE": OnCollisionStayWithPlate(collision, collision.gameObject.GetComponent<Plate>()); break;
            }
        }

        /// <summary>
        /// Triggers and collisions cover different tags: boosts, coins and the finish plate reach
        /// an element only through trigger hooks, characters only through collision hooks, and
        /// plates and trampolines through both.
        /// </summary>
        protected virtual void OnTriggerEnter(Collider collider)
        {
            switch (collider.gameObject.tag)
            {
                case "PLATE": OnTriggerEnterWithPlate(collider, collider.gameObject.GetComponent<Plate>()); break;
                case "TRAMPOLINE": OnTriggerEnterWithTrampoline(collider, collider.gameObject.GetComponent<Trampoline>()); break;
                case "BOOST": OnTriggerEnterWithBoost(collider, collider.gameObject.GetComponent<Boost>()); break;
                case "COIN": OnTriggerEnterWithCoin(collider, collider.gameObject.GetComponent<Coin>()); break;
                case "FINISH": OnTriggerEnterWithFinishPlate(collider, collider.gameObject.GetComponent<FinishPlate>()); break;
            }
        }

        protected virtual void OnTriggerExit(Collider collider)
        {
            switch (collider.gameObject.tag)
            {
                case "PLATE": OnTriggerExitWithPlate(collider, collider.gameObject.GetComponent<Plate>()); break;
                case "TRAMPOLINE": OnTriggerExitWithTrampoline(collider, collider.gameObject.GetComponent<Trampoline>()); break;
                case "BOOST": OnTriggerExitWithBoost(collider, collider.gameObject.GetComponent<Boost>()); break;
                case "COIN": OnTriggerExitWithCoin(collider, collider.gameObject.GetComponent<Coin>()); break;
                case "FINISH": OnTriggerExitWithFinishPlate(collider, collider.gameObject.GetComponent<FinishPlate>()); break;
            }
        }

        /// <summary>
        /// Boost is the only tag reported while a trigger overlap persists, which is what lets a
        /// subclass apply a boost on every physics step it spends inside one.
        /// </summary>
        protected virtual void OnTriggerStay(Collider collider)
        {
            switch (collider.gameObject.tag)
            {
                case "BOOST": OnTriggerStayWithBoost(collider, collider.gameObject.GetComponent<Boost>()); break;
            }
        }

        /// <summary>
        /// All hooks from here on do nothing by default; overriding one changes the behaviour for a
        /// single tag and event without touching the dispatch switches above.
        /// </summary>
        protected virtual void OnTriggerStayWithBoost(Collider collider, Boost boost)
        {
        }

        protected virtual void OnTriggerEnterWithPlate(Collider collider, Plate plate)
        {
        }

        protected virtual void OnTriggerEnterWithTrampoline(Collider collider, Trampoline trampoline)
        {
        }

        protected virtual void OnTriggerEnterWithBoost(Collider collider, Boost boost)
        {
        }

        protected virtual void OnTriggerEnterWithCoin(Collider collider, Coin coin)
        {
        }

        protected virtual void OnTriggerExitWithPlate(Collider collider, Plate plate)
        {
        }

        protected virtual void OnTriggerEnterWithFinishPlate(Collider collider, FinishPlate plate)
        {
        }

        protected virtual void OnTriggerExitWithTrampoline(Collider collider, Trampoline trampoline)
        {
        }

        protected virtual void OnTriggerExitWithBoost(Collider collider, Boost boost)
        {
        }

        protected virtual void OnTriggerExitWithCoin(Collider collider, Coin coin)
        {
        }

        protected virtual void OnTriggerExitWithFinishPlate(Collider collider, FinishPlate plate)
        {
        }


        protected virtual void OnCollisionStayWithPlate(Collision collision, Plate plate)
        {
        }

        protected virtual void OnCollisionEnterWithCharacter(Collision collision, Character character)
        {
        }

        protected virtual void OnCollisionEnterWithPlate(Collision collision, Plate plate)
        {
        }

        protected virtual void OnCollisionEnterWithTrampoline(Collision collision, Trampoline trampoline)
        {
        }

        protected virtual void OnCollisionExitWithCharacter(Collision collision, Character character)
        {
        }

        protected virtual void OnCollisionExitWithPlate(Collision collision, Plate plate)
        {
        }

        protected virtual void OnCollisionExitWithTrampoline(Collision collision, Trampoline trampoline)
        {
        }

        /// <summary>
        /// Default colour is Node_Color.GetColor(controller.control), read again on every frame by
        /// Update, so a change in that source shows on the next frame; Coin, Decoration and Plate
        /// replace this method.
        /// </summary>
        protected virtual void UpdateColor()
        {
            SetColor(Node_Color.GetColor(controller.control));
        }

        /// <summary>
        /// Order per frame: base update, then recolour, then the culling check, so an element
        /// culled this frame has still been recoloured once.
        /// </summary>
        protected override void Update()
        {
            base.Update();

            UpdateColor();

            switch (controller.state)
            {
                case Controller.State.GAME:
                    // Culling happens only in the GAME state. Example: with the character at z =
                    // 250, an element at z = 149 is removed and one at z = 151 stays.
                    if (transform.position.z < controller.character.transform.position.z - 100.0f)
                    {
                        // Children that have a Node are destroyed one by one before the element
                        // itself; children without a Node component are skipped by this loop.
                        foreach (Transform child in transform)
                        {
                            Node node = child.GetComponent<Node>();
                            if (node != null)
                            {
                                node.Destroy(true);
                            }
                        }
                        Destroy(true);
                    }
                    break;
            }
        }
    }
}
