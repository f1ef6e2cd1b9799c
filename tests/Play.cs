using System;
using System.IO;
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

        public void Dispose()
        {
            File.Delete(prefs);
        }
    }
}
