using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class FadeScriptTests : EngineTest
    {
        [Fact]
        public void FadeInReachesTheFadeColourOverItsTime()
        {
            var go = new GameObject("fade");
            var fade = go.AddComponent<FadeScript>();
            fade.m_image = go.AddComponent<RawImage>();
            fade.m_image.color = fade.NormalColor;

            fade.FadeIn(0.5f);
            EngineLoop.Run(3);
            Assert.False(fade.IsFadedOut());
            Assert.True(EngineLoop.RunUntil(fade.IsFadedOut, 60));
        }
    }
}
