/*
 * Tests of the mod's load and its panel through Mod's shared entry: a test starts a new world,
 * then drives OnGUI one frame at a time with Frame, which sets the clicked label or typed text,
 * returns what the panel printed and clears the input. A click acts on the id typed in an earlier
 * frame.
 */
using System.IO;
using HarmonyLib;
using Xunit;
using static GayMax.Tests.Mod;
using static UnityModManagerNet.UnityModManager;

namespace GayMax.Tests
{
    public class PanelTests
    {
        [Fact]
        public void LoadReadsSettingsPatchesTheGameAndRegistersTheFolders()
        {
            // Loaded and LoadedSettings were taken once in Mod's static constructor, which wrote a
            // Settings.xml with OrderDoctor true before calling Load, so this shows Load read that
            // file.
            Assert.True(Loaded);
            Assert.True(LoadedSettings.OrderDoctor);
            foreach (var (type, name) in new[] { (typeof(PeopleLifeAI), "DoTrunAIChange"), (typeof(MassageWindow), "DoEvent"), (typeof(MassageWindow), "EndEvent"), (typeof(UIDate), "SetTrunChangeWindow"), (typeof(DateFile), "MakeNewChildren"), (typeof(NewGame), "SetNewGameDate") })
            {
                // GetPatchInfo gives null for a method nobody patched, so a missing patch shows
                // here as a NullReferenceException rather than a failed Contains.
                Assert.Contains("GayMax", Harmony.GetPatchInfo(AccessTools.Method(type, name)).Owners);
            }
            Assert.NotNull(Entry.OnGUI);
            Assert.NotNull(Entry.OnSaveGUI);
            Assert.Equal(Path.Combine(Entry.Path, "ExtraHappiness"), BaseResourceMod.Main.resDirs["GayMax"]);
            Assert.Equal(Path.Combine(Entry.Path, "FakeHappiness"), BaseResourceMod.Main.spriteDirs["GayMax"]);
        }

        [Fact]
        public void SwitchingOffIsRefused()
        {
            Assert.False(Entry.OnToggle(Entry, false));
            Assert.True(Main.enabled);
            Assert.True(Entry.OnToggle(Entry, true));
        }

        [Fact]
        public void AClickFlipsASettingThatIsSavedAndWithoutASaveNoActorButtons()
        {
            NewWorld(new Settings());
            // An empty actorsDate stands for no loaded save: the panel then prints the warning and
            // no actor buttons, which Button prints in parentheses.
            Date.actorsDate.Clear();
            string panel = Frame("让世界充满基/姬佬");
            Assert.True(Main.settings.SuperGay);
            Assert.Contains("存档未载入!", panel);
            Assert.DoesNotContain("(寻找爱)", panel);
            // Saving overwrites the Settings.xml from Mod's static constructor; loading it anew
            // shows the flipped value was written.
            Entry.OnSaveGUI(Entry);
            Assert.True(ModSettings.Load<Settings>(Entry).SuperGay);
            Frame("让世界充满基/姬佬");
            Assert.False(Main.settings.SuperGay);
        }

        [Fact]
        public void FindLoveLogsTheHero()
        {
            NewWorld(new Settings());
            Assert.Contains("[GayMax] 10001", Frame("寻找爱"));
        }

        [Fact]
        public void CallLoveMarksTheLivingAndRefusesTheDead()
        {
            NewWorld(new Settings());
            Frame(typed: "10003");
            Assert.Contains("Your love is delivered.", Frame("呼唤爱"));
            Assert.Equal("1", Date.actorsDate[10003][21]);

            Date.actorsDate[10001][26] = "1";
            Frame(typed: "10001");
            Assert.Contains("不想变弯", Frame("呼唤爱"));
            Assert.False(Date.actorsDate[10001].ContainsKey(21));

            // Text that is not a number leaves CallMyName at 0, and no love is delivered for it.
            Frame(typed: "abc");
            Assert.Equal(0, Main.settings.CallMyName);
            Assert.DoesNotContain("Your love is delivered.", Frame("呼唤爱"));
        }

        [Fact]
        public void TrainingFlipsField17BothWaysAndRefusesTheDead()
        {
            NewWorld(new Settings());
            Frame(typed: "10003");
            Assert.Contains("调教完了", Frame("伪娘伪郎调教计划"));
            Assert.Equal("1", Date.actorsDate[10003][17]);
            Frame("伪娘伪郎调教计划");
            Assert.Equal("0", Date.actorsDate[10003][17]);

            Date.actorsDate[10003][26] = "1";
            Assert.Contains("不想被调教", Frame("伪娘伪郎调教计划"));
            Assert.Equal("0", Date.actorsDate[10003][17]);

            Frame(typed: "10009");
            Assert.DoesNotContain("调教完了", Frame("伪娘伪郎调教计划"));
        }

        [Fact]
        public void ThanksQueuesTheLetterForTheSpouseElseTheHero()
        {
            NewWorld(new Settings());
            Frame("特别鸣谢");
            Assert.Equal(new[] { 0, 10003, 801000150, 10003 }, Date.eventId[0]);

            // With the spouse dead the hero gets the letter, and it is checked at index 0 although
            // the first letter was never taken off the queue.
            Date.actorsDate[10003][26] = "1";
            Frame("特别鸣谢");
            Assert.Equal(new[] { 0, 10001, 801000150, 10001 }, Date.eventId[0]);
        }
    }
}
