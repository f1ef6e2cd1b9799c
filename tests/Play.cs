using System;
using System.IO;
using Dorletra;
using Dorletra.Application;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh scene from the example, with its own progress file and a fixed random seed.
    /// </summary>
    public abstract class Play : IDisposable
    {
        protected readonly string prefs = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid() + ".txt");

        protected Scene scene;

        protected Controller controller;

        protected Play()
        {
            Start();
        }

        protected void Start()
        {
            Dorletra.Math.random = new System.Random(7);
            PlayerPrefs.path = prefs;
            scene = new Scene();
            scene.Frames(1);
            controller = scene.controller;
        }

        /// <summary>
        /// Plays frames until the condition holds, at most the given number.
        /// </summary>
        protected void Until(Func<bool> condition, int frames = 3000)
        {
            for (int i = 0; i < frames && !condition(); i++)
            {
                Engine.Frame();
            }
            Assert.True(condition());
        }

        protected void Tap(Controller.State state)
        {
            controller.ChangeState(state);
        }

        /// <summary>
        /// Steers the ball off the plates and plays on until the run ends.
        /// </summary>
        protected void SteerOff()
        {
            scene.Drag(200f);
            Until(() => controller.state != Controller.State.GAME);
        }

        protected void Win()
        {
            Tap(Controller.State.GAME);
            Until(() => controller.state == Controller.State.GAMEWIN, 4000);
        }

        protected string Texture(Node node)
        {
            return node.GetComponent<Renderer>().material.mainTexture.name;
        }

        /// <summary>
        /// Random picks that all give the same value, kept within each pick's range.
        /// </summary>
        protected class Fixed : System.Random
        {
            public int value;

            public override int Next(int min, int max)
            {
                return System.Math.Clamp(value, min, max - 1);
            }
        }

        public void Dispose()
        {
            File.Delete(prefs);
        }
    }
}
