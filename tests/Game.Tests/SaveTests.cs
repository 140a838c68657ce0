/*
 * Checks what saving and loading, and the text lookup, return. The first case saves in one run,
 * starts a second unrelated run, then reopens the first run's folder, so the values must come from
 * disk rather than from memory.
 */
using System;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        [Fact]
        public void SavedValuesComeBackFromDiskWithTheirTypes()
        {
            // The time is Local so the reloaded DateTime compares equal, kind included.
            DateTime when = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Local);
            string folder;
            using (Run run = new Run())
            {
                run.Keep = true;
                folder = run.DataFolder;
                SaveLoadXML.SetValue("b", true);
                SaveLoadXML.SetValue("i", 42);
                SaveLoadXML.SetValue("f", 2.5f);
                SaveLoadXML.SetValue("s", "text");
                SaveLoadXML.SetValue("d", when);
                SaveLoadXML.SetValue("gone", 1);
                SaveLoadXML.RemoveKey("gone");
                SaveLoadXML.GetGameData().SetValue("tools", new[] { "knife", "rope" });
                SaveLoadXML.GetGameData().SetValue("n", 3);
                GameData.current.cash = 12;
                SaveLoadXML.FullSave(true);
            }
            // An unrelated run in between resets the game's static state before the reload.
            using (new Run()) { }
            using (Run run = new Run(dataFolder: folder))
            {
                Assert.True(SaveLoadXML.GetValue<bool>("b"));
                Assert.Equal(42, SaveLoadXML.GetValue<int>("i"));
                Assert.Equal(2.5f, SaveLoadXML.GetValue<float>("f"));
                Assert.Equal("text", SaveLoadXML.GetValue<string>("s"));
                Assert.Equal(when, SaveLoadXML.GetValue<DateTime>("d"));
                Assert.False(SaveLoadXML.HasKey("gone"));
                // The game data store and the top-level keys are separate: "n" exists only in the
                // first and "i" only in the second.
                Assert.Equal(new[] { "knife", "rope" }, SaveLoadXML.GetGameData().GetArrayValue("tools", null));
                Assert.Equal(3, SaveLoadXML.GetGameData().GetValue("n", 0));
                Assert.False(SaveLoadXML.HasKey("n"));
                Assert.False(SaveLoadXML.GetGameData().HasKey("i"));
                Assert.Equal(12, GameData.current.cash);
                Assert.True(SaveLoadXML.ExistsData());
            }
        }

        [Fact]
        public void AbsentOrUnreadableValuesGiveTheDefault()
        {
            using (new Run())
            {
                // A missing key gives the default, the text "true" reads back as a bool, and
                // unreadable text gives the default.
                Assert.Equal(7, SaveLoadXML.GetValue("none", 7));
                SaveLoadXML.SetValue("flag", "true");
                SaveLoadXML.SetValue("word", "maybe");
                Assert.True(SaveLoadXML.GetValue<bool>("flag"));
                Assert.False(SaveLoadXML.GetValue("word", false));
                Assert.Null(SaveLoadXML.GetGameData().GetArrayValue("none", null));
                // No full save has run, so no saved data exists.
                Assert.False(SaveLoadXML.ExistsData());
            }
        }

        [Fact]
        public void TextsComeByIdAndByKeyInTheChosenLanguage()
        {
            using (new Run())
            {
                string english = Localization.Instance.GetLocale("CONTINUE");
                Assert.Equal("Continue", english);
                // An id and the same number written as text give the same entry.
                Assert.Equal(Localization.Instance.GetLocale(779), Localization.Instance.GetLocale("779"));
                GameData.current.lang = "ru";
                Assert.NotEqual(english, Localization.Instance.GetLocale("CONTINUE"));
                GameData.current.lang = "es";
                // A language with no entry for the key falls back to the English text, and an
                // unknown key comes back as itself.
                Assert.Equal(english, Localization.Instance.GetLocale("CONTINUE"));
                Assert.Equal("NO_SUCH_KEY", Localization.Instance.GetLocale("NO_SUCH_KEY"));
            }
        }
    }
}
