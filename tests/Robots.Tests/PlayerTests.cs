/*
 * Checks that the player program, given an unknown scene name, prints that the scene is missing
 * and returns exit code 1.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Robots.Tests
{
    public class PlayerTests : GameTest
    {
        [Fact]
        public void StartingAnUnknownSceneSaysSoAndFails()
        {
            int code = Player.Program.Run("Nowhere", new StringReader(""));

            Assert.Equal(1, code);
            Assert.Contains("There is no scene named 'Nowhere'.", Host.Printed);
        }
    }
}
