/*
 * Checks the between-days gun upgrade for a returning player. After a run starts, the test taps a
 * survivor's purchase button. It then compares the panel's texts with the player's coins and the
 * team record held by the server fixture.
 */
using MsgPack;
using Xunit;

namespace Game.Tests
{
    public class GunUpgradeTests : RunTest
    {
        /// <summary>
        /// The team entry at a slot of a server player record, read as a MessagePack map.
        /// </summary>
        static MessagePackObjectDictionary Member(PlaygroundServer.PlayerRecord p, int slot)
        {
            return p.Props["team"].AsList()[slot].AsDictionary();
        }

        [Fact]
        public void UpgradeButtonBuysTheNextGunLevelBetweenDays()
        {
            RunScene.Returning();
            RunScene.StartRun(100, "ann", "bob");
            StatUIScript ann = RunScene.UpgradePanel("ann");
            Assert.Equal("1", ann.m_levelText.text);
            Assert.Equal("10", ann.m_costText.text);
            int damage = int.Parse(ann.m_damageText.text);
            int step = int.Parse(ann.m_nextUpgradeText.text.TrimStart('+'));

            ann.m_buttonPurchase.onClick.Invoke();
            WaitFor(() => ann.m_levelText.text == "2");

            // The first argument of StartRun less the shown cost of 10.
            Assert.Equal(90, LocalPlayer.Instance.coins);
            // Only the tapped slot's cl count moves to 1; the next slot stays 0.
            Assert.Equal(1, RunScene.Read(p => Member(p, 0)["cl"].AsInt32()));
            Assert.Equal(0, RunScene.Read(p => Member(p, 1)["cl"].AsInt32()));
            // The new cost text must match the record's uc value.
            Assert.Equal(RunScene.Read(p => Member(p, 0)["uc"].AsInt64()).ToString(), ann.m_costText.text);
            Assert.Equal(damage + step, int.Parse(ann.m_damageText.text));
            Assert.True(ann.m_purchaseSFX.activeSelf);
            Assert.True(ann.m_buttonPurchase.interactable);
        }

        [Fact]
        public void UpgradeWithoutTheCoinsIsRefusedAndTheButtonWorksAgainLater()
        {
            RunScene.Returning();
            RunScene.StartRun("ann");
            StatUIScript ann = RunScene.UpgradePanel("ann");
            // Without coins the button starts off.
            Assert.False(ann.m_buttonPurchase.interactable);

            ann.OnClick();
            // Runs half a second with a never-true condition, giving any answer time to arrive
            // before checking that nothing changed.
            Session.RunUntil(() => false, 0.5);
            Assert.Equal("1", ann.m_levelText.text);
            Assert.False(ann.m_purchaseSFX.activeSelf);

            Change(p => p.Props["coins"] = 50);
            Assert.True(ann.m_buttonPurchase.interactable);
            ann.m_buttonPurchase.onClick.Invoke();
            WaitFor(() => ann.m_levelText.text == "2");
            // 50 coins less the cost of 10.
            Assert.Equal(40, LocalPlayer.Instance.coins);
        }
    }
}
