/*
 * Starts scene 3 and, for each direction button, checks that a click plays a sound and sends the
 * ten bullets of one row across the field along the expected axis, and that six seconds later none
 * are flying and the first is beyond 55 units.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CubeFieldTests
    {
        /// <summary>
        /// Returns the BulletFoward components under BulletParent; the pool's 1000 children are not
        /// among them before a click, as the Empty check shows.
        /// </summary>
        static BulletFoward[] Flying()
        {
            return World.Find("BulletParent").GetComponentsInChildren<BulletFoward>();
        }

        [Theory]
        [InlineData("Left", 1, 0)]
        [InlineData("Right", -1, 0)]
        [InlineData("Back", 0, 1)]
        [InlineData("Forward", 0, -1)]
        public void EachButtonFiresItsRowAcrossTheFieldWherePooledBulletsArePark(string button, float dx, float dz)
        {
            World.Start(3);
            World.RunUntil(() => World.Find("BulletParent").transform.childCount == 1000, 5, "the bullet pool");
            // Skip(2) passes over EnvironmentR's first two children; the four after them are the
            // rows, ten cubes each.
            Assert.Equal(new[] { "Dir_right", "Dir_left", "Dir_forward", "Dir_back" }, World.Find("EnvironmentR").transform.Cast<Transform>().Skip(2).Select(t => t.name));
            Assert.All(World.Find("EnvironmentR").transform.Cast<Transform>().Skip(2), row => Assert.Equal(10, row.childCount));
            Assert.Empty(Flying());

            World.Click(button);
            World.Run(0.15f);
            Transform bullet = Flying().Single().transform;
            Vector3 before = bullet.position;
            Assert.True(Object.FindObjectOfType<SoundM>().audioSources[0].isPlaying);
            World.Run(0.5f);
            Vector3 moved = (bullet.position - before).normalized;
            Assert.Equal(dx, moved.x, 0.001);
            Assert.Equal(dz, moved.z, 0.001);
            World.Run(0.5f);
            Assert.Equal(10, Flying().Length);

            World.Run(6);
            Assert.Empty(Flying());
            Assert.True(Mathf.Abs(bullet.position.x) > 55 || Mathf.Abs(bullet.position.z) > 55);
        }
    }
}
