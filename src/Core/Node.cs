/*
 * Wraps a MonoBehaviour with a show and hide life cycle, transform and colour setters, and tween
 * helpers that all set this node as the tween target. Create and Destroy flip states.create
 * together with the GameObject's active flag, and Pool reads that flag to pick a reusable
 * instance. Because every helper-built tween targets the node, StopTweens, GetTween, Pause and
 * Resume can find them all by target alone. Pause and Resume work as a pair: Pause keeps the rigid
 * body's settings and velocity in private fields that only Resume reads back.
 */
using System.Collections.Generic;
using DG.Tweening;
using Dorletra.Application.Misc;
using UnityEngine;

namespace Dorletra
{
    /// <summary>
    /// Base of every game object. Create and Destroy show and hide it (instances are pooled, never
    /// freed), and the helpers below move, colour and tween it.
    /// </summary>
    public class Node : MonoBehaviour
    {
        /// <summary>
        /// Life-cycle flags; create is true from OnCreate until OnDestroy.
        /// </summary>
        public struct States
        {
            public bool create;
        }

        /// <summary>
        /// Guards Pause and Resume so that a repeated call does nothing.
        /// </summary>
        public struct Pausing
        {
            public bool state;
        }

        /// <summary>
        /// Components fetched by GetComponents; rigidBody is null when the GameObject has none.
        /// </summary>
        public struct Parts
        {
            public Rigidbody rigidBody;
        }

        [HideInInspector]
        public States states;

        [HideInInspector]
        public Pausing pause;

        /// <summary>
        /// The body's settings and velocity as they were at Pause, written back at Resume.
        /// </summary>
        private bool kinematic;

        private bool detect;

        private Vector3 velocity;

        public Node()
            : base()
        {
        }

        /// <summary>
        /// Without force, a node that is already created is left as it is but is still returned, so
        /// callers can chain on it; force reruns OnCreate to show it again.
        /// </summary>
        public virtual Node Create(bool force = false)
        {
            if (!states.create || force)
            {
                OnCreate();
            }
            return this;
        }

        /// <summary>
        /// Without force, only a created node is hidden; Pool.Clear forces it so every element is
        /// hidden whatever its flag says.
        /// </summary>
        public virtual void Destroy(bool force = false)
        {
            if (states.create || force)
            {
                OnDestroy();
            }
        }

        protected virtual void OnCreate()
        {
            gameObject.SetActive(true);
            states.create = true;
        }

        protected virtual void OnDestroy()
        {
            // Tweens are killed first, without completing, so none keep moving a hidden node or
            // run its Finish callbacks.
            StopTweens(false);
            states.create = false;
            gameObject.SetActive(false);
        }

        protected virtual void Start()
        {
            OnStart();
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void Update()
        {
        }

        protected virtual void OnBecameInvisible()
        {
        }

        protected virtual void OnBecameVisible()
        {
        }

        /// <summary>
        /// Stops the node's tweens and, for a physics body, its simulation until Resume.
        /// </summary>
        public virtual void Pause()
        {
            if (!pause.state)
            {
                pause.state = true;
                // The ?? covers a lookup that gives null when the node has no tweens.
                foreach (Tween tween in DOTween.TweensByTarget(this) ?? new List<Tween>())
                {
                    tween.Pause();
                }
                // Before the body is made kinematic with collisions off, its earlier settings and
                // velocity are kept so that Resume can undo the change.
                Rigidbody body = GetComponents().rigidBody;
                if (body != null)
                {
                    kinematic = body.isKinematic;
                    detect = body.detectCollisions;
                    velocity = body.velocity;
                    body.isKinematic = true;
                    body.detectCollisions = false;
                }
            }
        }

        public virtual void Resume()
        {
            if (pause.state)
            {
                pause.state = false;
                foreach (Tween tween in DOTween.TweensByTarget(this) ?? new List<Tween>())
                {
                    tween.Play();
                }
                Rigidbody body = GetComponents().rigidBody;
                if (body != null)
                {
                    body.isKinematic = kinematic;
                    body.detectCollisions = detect;
                    // Puts back the velocity saved at Pause, so the body goes on with the motion
                    // it had.
                    body.velocity = velocity;
                }
            }
        }

        public virtual Parts GetComponents()
        {
            // The component is looked up again on every call; nothing is cached, so a body added
            // later is found.
            return new Parts { rigidBody = GetComponent<Rigidbody>() };
        }

        public virtual void SetParent(Node parent, bool worldPositionStays = false)
        {
            transform.SetParent(parent.transform, worldPositionStays);
        }

        public virtual void SetPosition(double x, double y, double z)
        {
            transform.localPosition = new Vector3((float)x, (float)y, (float)z);
        }

        public virtual Vector3 GetPosition()
        {
            return transform.localPosition;
        }

        public virtual void SetScale(double scale)
        {
            SetScale(scale, scale, scale);
        }

        public virtual void SetScale(double x, double y, double z)
        {
            transform.localScale = new Vector3((float)x, (float)y, (float)z);
        }

        public virtual double GetScaleX()
        {
            return transform.localScale.x;
        }

        /// <summary>
        /// Turns only about z; x and y are set to 0.
        /// </summary>
        public virtual void SetRotation(double z)
        {
            SetRotation(0.0, 0.0, z);
        }

        public virtual void SetRotation(double x, double y, double z)
        {
            transform.localEulerAngles = new Vector3((float)x, (float)y, (float)z);
        }

        public virtual void SetColor(Color color)
        {
            Node_Color.SetColor(this, color);
        }

        public virtual void SetColor(double r, double g, double b, double a)
        {
            Node_Color.SetColor(this, new Color((float)r, (float)g, (float)b, (float)a));
        }

        public virtual void SetFade(double alpha)
        {
            Node_Color.SetFade(this, alpha);
        }

        public virtual void SetTexture(string path)
        {
            GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture>(path);
        }

        public virtual void SetSprite(Sprite sprite)
        {
            GetComponent<SpriteRenderer>().sprite = sprite;
        }

        /// <summary>
        /// Needs a Rigidbody on the node, as do the other velocity helpers and SetSimulate.
        /// </summary>
        public virtual void SetVelocity(double x, double y, double z)
        {
            GetComponents().rigidBody.velocity = new Vector3((float)x, (float)y, (float)z);
        }

        public virtual void SetVelocityY(double y)
        {
            // Keeps x and z: a velocity of (1, 2, 3) with y set to 5 becomes (1, 5, 3).
            SetVelocity(GetVelocityX(), y, GetVelocityZ());
        }

        public virtual float GetVelocityX()
        {
            return GetComponents().rigidBody.velocity.x;
        }

        public virtual float GetVelocityY()
        {
            return GetComponents().rigidBody.velocity.y;
        }

        public virtual float GetVelocityZ()
        {
            return GetComponents().rigidBody.velocity.z;
        }

        public virtual void SetSimulate(bool state = true)
        {
            // On means not kinematic and detecting collisions; off gives the same kinematic,
            // collision-free state that Pause sets.
            GetComponents().rigidBody.isKinematic = !state;
            GetComponents().rigidBody.detectCollisions = state;
        }

        /// <summary>
        /// Plays the items one after another; Tweener_Misc handles Name and Loops items as
        /// settings.
        /// </summary>
        public virtual Sequence Sequence(params Tween[] items)
        {
            return Tweener_Misc.Sequence(this, items);
        }

        /// <summary>
        /// Plays the items together, all starting at once.
        /// </summary>
        public virtual Sequence Spawn(params Tween[] items)
        {
            return Tweener_Misc.Spawn(this, items);
        }

        public virtual Tween Scale(double duration, double scale)
        {
            return Tweener_Move.Scale(this, duration, scale);
        }

        public virtual Tween Fade(double duration, double alpha)
        {
            return Tweener_Color.Fade(this, duration, alpha);
        }

        public virtual Tween Move(double duration, double x, double y, double z)
        {
            return Tweener_Move.Move(this, duration, x, y, z);
        }

        public virtual Tween MoveBy(double duration, double x, double y, double z)
        {
            return Tweener_Move.MoveBy(this, duration, x, y, z);
        }

        public virtual Tween Delay(double duration)
        {
            return Tweener_Delay.Delay(this, duration);
        }

        public virtual Tween Finish(TweenCallback callback)
        {
            return Tweener_Misc.Finish(this, callback);
        }

        public virtual Tween Name(string name)
        {
            return Tweener_Misc.Name(this, name);
        }

        public virtual Tween Loops()
        {
            return Tweener_Misc.Loops(this);
        }

        /// <summary>
        /// With complete true, each tween jumps to its end and runs its callbacks before it is
        /// killed.
        /// </summary>
        public virtual void StopTweens(bool complete = false)
        {
            foreach (Tween tween in DOTween.TweensByTarget(this) ?? new List<Tween>())
            {
                tween.Kill(complete);
            }
        }

        /// <summary>
        /// Kills only the first tween whose id equals the name and does nothing when none matches.
        /// </summary>
        public virtual void StopTween(string name)
        {
            Tween tween = GetTween(name);
            if (tween != null)
            {
                tween.Kill();
            }
        }

        public virtual Tween GetTween(string name)
        {
            foreach (Tween tween in DOTween.TweensByTarget(this) ?? new List<Tween>())
            {
                // Name gives string ids; a tween with no id, or with a setting Option as its id,
                // never matches.
                if (name.Equals(tween.id))
                {
                    return tween;
                }
            }
            return null;
        }
    }
}
