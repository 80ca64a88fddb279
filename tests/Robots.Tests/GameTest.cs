using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Robots.Tests
{
    /// <summary>Every test starts from an empty engine, with the player's scenes registered.</summary>
    public abstract class GameTest : IDisposable
    {
        protected GameTest()
        {
            Host.Reset();
            Host.Echo = false;
            Player.Scenes.RegisterAll();
        }

        public virtual void Dispose()
        {
            Host.Reset();
        }
    }
}
