/*
 * Checks the text table: Localizer replacing a label's text once it is shown, and TextTableManager
 * keeping one instance and its lookup rules.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TextAndNotificationTests : EngineTest
    {
        /// <summary>
        /// The object starts inactive so the Localizer does nothing until the test switches it on,
        /// after the TextTableManager exists.
        /// </summary>
        static Text Label(string text)
        {
            GameObject go = new GameObject("label");
            go.SetActive(false);
            Text label = go.AddComponent<Text>();
            label.text = text;
            go.AddComponent<Localizer>();
            return label;
        }

        [Fact]
        public void LabelsAreTranslatedFromTheTextTableOnceWhenShown()
        {
            new GameObject("TextTableManager").AddComponent<TextTableManager>();
            Text keyed = Label("$idle_timeout_button");
            Text plain = Label("server_offline_heading");
            Text missing = Label("$no_such_text");

            foreach (Text label in new[] { keyed, plain, missing })
            {
                label.gameObject.SetActive(true);
            }
            // Keys with or without $ resolve, an unknown key comes back upper-cased, and each
            // Localizer removes itself after its single pass.
            EngineLoop.Step();

            Assert.Equal("RECONNECT", keyed.text);
            Assert.Equal("SERVER OFFLINE", plain.text);
            Assert.Equal("$NO_SUCH_TEXT", missing.text);
            Assert.Null(keyed.GetComponent<Localizer>());
        }

        [Fact]
        public void LookupsKeepCaseOnlyWhenPristineAndNameErrorsByTheirCode()
        {
            TextTableManager first = new GameObject("TextTableManager").AddComponent<TextTableManager>();
            GameObject second = new GameObject("TextTableManager (next scene)");
            second.AddComponent<TextTableManager>();
            EngineLoop.Step();

            // A destroyed Unity object compares false, so the later manager is gone and the first
            // stays Instance.
            Assert.False(second);
            Assert.Same(first, TextTableManager.Instance);
            Assert.Equal("Retry", first.GetTextPristine("$server_offline_button"));
            // GetText upper-cases its fallback when the key is absent, GetTextPristine keeps the
            // table's case, and GetErrorText picks the text by error code, not the fallback.
            Assert.Equal("FALLBACK", first.GetText("$absent", "fallback"));
            Assert.Equal("YOUR ACCOUNT WAS OPENED ON ANOTHER DEVICE.", first.GetErrorText(Playground.Error.NET_DISCONNECT_OTHER_DEVICE, "other"));
        }
    }
}
