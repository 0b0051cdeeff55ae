// The session helpers (Player, Change, Request, WaitFor) serve every test file.
global using static Game.Tests.Session;
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Base of the tests: each starts on an empty engine (no objects, no scenes, no scene or prefab
    /// content, time at 0).
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected EngineTest()
        {
            EngineLoop.Reset();
            UnityEngine.SceneManagement.SceneManager.SceneBuilders.Clear();
            Resources.PrefabBuilders.Clear();
        }

        public virtual void Dispose()
        {
            EngineLoop.Reset();
        }
    }
}
