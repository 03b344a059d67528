/*
 * What the jobs rest on beside the pages: the game's clock, which the daily missions and rewards
 * read, and the gradient effect on a UI graphic.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Runner.Tests
{
    public class FrameworkTests
    {
        /// <summary>
        /// Checks that the game clock moves with the host's stepped frames. The Game helper runs
        /// its host with realTime false, so "wait 60" is not spent in wall time. The clock must
        /// still show about 60 seconds passed, within one second either way.
        /// </summary>
        [Fact]
        public void ClockKeepsPaceWithTheFrames()
        {
            var game = Game.LoggedIn();
            System.DateTime start = TimeController.Instance.GetTime();
            game.Do("wait 60");
            Assert.InRange((TimeController.Instance.GetTime() - start).TotalSeconds, 59, 61);
        }

        /// <summary>
        /// Applies three colour keys against two alpha keys vertically to one quad. The modified
        /// mesh must hold the starting quad's 4 vertices plus 4 added quads of 4, which is 20 in
        /// all.
        /// </summary>
        [Fact]
        public void VerticalGradientWithFewerAlphaKeysThanColourKeysBuildsItsQuads()
        {
            var rect = new GameObject("Bar", typeof(RectTransform)).GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(100, 40);
            var effect = rect.gameObject.AddComponent<ImageGradient>();
            effect.GradientType = ImageGradient.Type.Vertical;
            effect.EffectGradient = new Gradient
            {
                colorKeys = new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.green, 0.5f), new GradientColorKey(Color.white, 1) },
                alphaKeys = new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(0, 1) }
            };
            var mesh = new VertexHelper();
            // The input mesh is a single quad of four default vertices.
            mesh.AddUIVertexQuad(new UIVertex[4]);
            effect.ModifyMesh(mesh);
            Assert.Equal(4 + 4 * 4, mesh.currentVertCount);
        }
    }
}
