/*
 * Adds field-of-view control to the camera node; its colour accessors work on the background
 * colour, because Node_Color checks for a Camera first.
 */
using DG.Tweening;
using Dorletra.Application.Misc;
using UnityEngine;

namespace Dorletra.Application
{
    /// <summary>
    /// The main view. Its colour is the camera's background colour.
    /// </summary>
    public class MainCamera : Node
    {
        public MainCamera()
            : base()
        {
        }

        public virtual void SetField(double field)
        {
            GetComponent<Camera>().fieldOfView = (float)field;
        }

        public virtual Tween Field(double duration, double field)
        {
            Camera camera = GetComponent<Camera>();
            // Targets the node so that StopTweens and Pause reach this tween as well.
            return DOTween.To(() => camera.fieldOfView, value => camera.fieldOfView = value, (float)field, (float)duration).SetTarget(this);
        }

        public virtual Color GetColor()
        {
            return Node_Color.GetColor(this);
        }
    }
}
