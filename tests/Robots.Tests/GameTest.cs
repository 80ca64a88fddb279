using System;
using System.Reflection;
using Robots.Core;
using Robots.Robot;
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
            ResetStatics();
            Host.Echo = false;
            Player.Scenes.RegisterAll();
        }

        public virtual void Dispose()
        {
            Host.Reset();
            ResetStatics();
        }

        /// <summary>
        /// The game's statics that outlive the engine's reset: the quit flags, and the part catalog (kept by a plain
        /// reference, so a destroyed one would still be handed out).
        /// </summary>
        static void ResetStatics()
        {
            SetStatic(typeof(SpotStarter), "_IsQuitting", false);
            SetStatic(typeof(PartCatalog), "s_DidQuit", false);
            SetStatic(typeof(PartCatalog), "s_Instance", null);
        }

        static void SetStatic(Type type, string field, object value)
        {
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
        }
    }
}
