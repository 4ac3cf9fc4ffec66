/*
 * Tests that call the patched game methods as the game calls them and check what the mod left in
 * DateFile, MassageWindow and UIDate. Each case starts from NewWorld or SameSexPair, which reset
 * Main.settings, the world and SevenNineHospital.BabyBackup; Heir then makes the spouse 10003 the
 * hero. DoEvent and EndEvent set the window's state, call the patched method and return
 * mianEventDate, where the patch leaves the event it picked.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static GayMax.Tests.Mod;

namespace GayMax.Tests
{
    /// <summary>The game's patched methods, called as the game calls them.</summary>
    public class PatchTests
    {
        [Fact]
        public void NewGameGivesTheSpouseTheHerosSex()
        {
            // With Togayther the spouse takes the hero's sex 2 and an even preset type, the types
            // the stub's DateFile makes women, and both are marked in field 21; without it the
            // spouse gets 3 - 2 = 1.
            NewWorld(new Settings { Togayther = true }, heroGender: 2);
            Assert.Equal("2", Date.actorsDate[10003][14]);
            Assert.Equal(0, int.Parse(Date.actorsDate[10003][997]) % 2);
            Assert.Equal("1", Date.actorsDate[10003][21]);
            Assert.Equal("1", Date.actorsDate[10001][21]);

            NewWorld(new Settings(), heroGender: 2);
            Assert.Equal("1", Date.actorsDate[10003][14]);
        }

        private static List<int> Babies(int fatherId, int motherId, int count = 8)
        {
            return Enumerable.Range(0, count).SelectMany(_ => Date.MakeNewChildren(fatherId, motherId, true, true, new List<int>())).ToList();
        }

        [Fact]
        public void NewbornsAreMarkedAndTheirSexIsForced()
        {
            NewWorld(new Settings { SuperGay = true, Lonly = true });
            foreach (int baby in Babies(10001, 10003))
            {
                Assert.Equal("1", Date.actorsDate[baby][21]);
                Assert.Equal("2", Date.actorsDate[baby][14]);
                Assert.Equal(0, int.Parse(Date.actorsDate[baby][997]) % 2);
            }
            Main.settings = new Settings { Gonly = true };
            foreach (int baby in Babies(10001, 10003))
            {
                Assert.Equal("1", Date.actorsDate[baby][14]);
                Assert.Equal(1, int.Parse(Date.actorsDate[baby][997]) % 2);
                Assert.False(Date.actorsDate[baby].ContainsKey(21));
            }
        }

        [Fact]
        public void SameSexParentsGiveTheirSexTheBonusAndTheParentRecords()
        {
            NewWorld(new Settings { SameDream = true, Gonly = true }, heroGender: 2);
            Actor(10005, "2");
            Actor(10006, "2");
            Actor(10007, "1");
            Date.actorsDate[10005][15] = Date.actorsDate[10006][15] = Date.actorsDate[10007][15] = "100";
            // The stub's mean of field 15 for two parents at 100 is 100, so 150 to 219 shows a
            // bonus; the stub writes 601 = father 10005 and 602 = mother 10006, which the test
            // expects swapped, and daughters hold even though Gonly is set.
            foreach (int baby in Babies(10005, 10006))
            {
                Assert.Equal("2", Date.actorsDate[baby][14]);
                Assert.Equal(0, int.Parse(Date.actorsDate[baby][997]) % 2);
                Assert.InRange(int.Parse(Date.actorsDate[baby][15]), 150, 219);
                Assert.Equal(new[] { 10006 }, Date.actorLife[baby][601]);
                Assert.Equal(new[] { 10005 }, Date.actorLife[baby][602]);
            }
            // A man and a woman get no bonus: Gonly makes a son, field 15 stays the mean 100 and
            // 601 keeps the father.
            int mixed = Babies(10007, 10005, 1)[0];
            Assert.Equal("1", Date.actorsDate[mixed][14]);
            Assert.Equal("100", Date.actorsDate[mixed][15]);
            Assert.Equal(new[] { 10007 }, Date.actorLife[mixed][601]);

            Date.actorsDate[10005][15] = Date.actorsDate[10006][15] = "900";
            // Parents at 900 give a mean of 900, and the baby keeps exactly that.
            Assert.Equal("900", Date.actorsDate[Babies(10005, 10006, 1)[0]][15]);
        }

        [Fact]
        public void TheHerosPureLovePairRaisesTheBabysValues()
        {
            NewWorld(new Settings { Togayther = true });
            Date.actorsDate[10003][3] = "60000";
            int baby = Babies(10003, 10001, 1)[0];
            Assert.Equal(new[] { 10001 }, Date.actorLife[baby][601]);
            Assert.Equal(new[] { 10003 }, Date.actorLife[baby][602]);
            // Neither parent has these fields, so GetActorDate gives "0" and the stub's mean is 0;
            // each one above 0 shows the patch raised them.
            foreach (int key in Enumerable.Range(61, 6).Concat(Enumerable.Range(501, 16)).Concat(Enumerable.Range(601, 14))) Assert.True(int.Parse(Date.actorsDate[baby][key]) > 0, "field " + key);

            Actor(10005, "1");
            // Link adds 10005 to field 306 of both actors; with that link the baby's field 61
            // stays at the mean 0.
            Link(10003, 306, 10005);
            baby = Babies(10003, 10001, 1)[0];
            Assert.Equal("0", Date.actorsDate[baby][61]);
        }

        /// <summary>The heir 10003 carries the child of 10001, backed up by a turn.</summary>
        private static void HeirPregnancyBackedUp(Settings settings)
        {
            settings.JoyOfLove = true;
            SameSexPair(settings);
            Heir();
            // The 901 record on the heir names 10001 and 10003; TrunChange then runs each living
            // actor's patched DoTrunAIChange, the turn these tests rely on to back the record up.
            Date.actorLife[10003][901] = new List<int> { 9, 10001, 10003, 1, 1 };
            UIDate.instance.TrunChange();
        }

        private static int[] DoEvent(int eventId, int actorId)
        {
            // The event goes on the end of the queue in the {0, actor, id, actor} form and is
            // shown from the last index, so no earlier entry is taken.
            Date.eventId.Add(new[] { 0, actorId, eventId, actorId });
            MassageWindow.instance.DoEvent(Date.eventId.Count - 1);
            return MassageWindow.instance.mianEventDate;
        }

        [Fact]
        public void MarriageEventsOfSameSexPairsBecomeTheirOwn()
        {
            SameSexPair(new Settings { OathOfEternity = true });
            Heir();
            Assert.Equal(801000301, DoEvent(226, 10001)[2]);
            Assert.Equal(801000302, DoEvent(227, 10001)[2]);
            Assert.Equal(801000301, DoEvent(226, 10003)[2]);

            HeirPregnancyBackedUp(new Settings { OathOfEternity = true });
            // Once a pregnancy is backed up, the event from 10003 is rewritten whole, its actors
            // as well as its id.
            Assert.Equal(new[] { 0, 10001, 801000303, 10001 }, DoEvent(226, 10003));
            Assert.Equal(new[] { 0, 10001, 801000304, 10001 }, DoEvent(227, 10003));

            NewWorld(new Settings { OathOfEternity = true });
            Heir();
            Assert.Equal(226, DoEvent(226, 10001)[2]);
            NewWorld(new Settings { OathOfEternity = true });
            Assert.Equal(226, DoEvent(226, 10003)[2]);
        }

        private static int[] EndEvent(int[] mianEventDate, params int[] eventValue)
        {
            MassageWindow.instance.mianEventDate = mianEventDate;
            MassageWindow.instance.eventValue = eventValue.ToList();
            MassageWindow.instance.EndEvent();
            return MassageWindow.instance.mianEventDate;
        }

        [Fact]
        public void EventOutcomesRecordMoveTheWindowAndRenameTheBaby()
        {
            SameSexPair(new Settings());
            Heir();
            Date.actorLife[10003][901] = new List<int> { 9, 10001, 10003, 1, 1 };
            EndEvent(new[] { 0, 10003, 0, 0, 0 }, 8010, 5);
            Assert.Equal(new[] { 9, 10001, 10003, 1, 1, 5 }, Life(10003));

            Assert.Contains(EndEvent(new[] { 0, 10003, 0, 0, 0 }, 8012, 0)[2], new[] { 801000103, 801000104 });
            Assert.Empty(MassageWindow.instance.eventValue);

            int baby = Date.MakeNewChildren(10001, 10003, true, true, new List<int>())[0];
            // The baby first takes 10001's surname from the stub's MakeActorName; value 0 then
            // gives it 10003's and value 1 gives back 10001's.
            EndEvent(new[] { 0, 10003, 0, 10001, baby }, 8013, 0);
            Assert.Equal(Date.actorsDate[10003][5], Date.actorsDate[baby][5]);
            EndEvent(new[] { 0, 10003, 0, 10001, baby }, 8013, 1);
            Assert.Equal(Date.actorsDate[10001][5], Date.actorsDate[baby][5]);
        }

        [Fact]
        public void TheLetterFollowsThePairsStanding()
        {
            SameSexPair(new Settings());
            Heir();
            // letter shows the event with 10001, heroAlone with the hero 10003; each answer of
            // 8011 is read from the pair's state at that moment.
            int[] letter = { 0, 10001, 0, 0, 0 }, heroAlone = { 0, 10003, 0, 0, 0 };
            Assert.Equal(801000181, EndEvent(letter, 8011)[2]);
            Date.actorsDate[10001][3] = "100";
            Assert.Equal(801000161, EndEvent(letter, 8011)[2]);
            Date.MakeNewChildren(10001, 10003, true, true, new List<int>());
            Assert.Equal(801000162, EndEvent(letter, 8011)[2]);
            Assert.Equal(801000146, EndEvent(heroAlone, 8011)[2]);

            Actor(10005, "1");
            // A 306 link from the hero to 10005 changes only the hero's own letter; clearing
            // 10001's spouse list in 309 then changes the partner's.
            Link(10003, 306, 10005);
            Assert.Equal(801000162, EndEvent(letter, 8011)[2]);
            Assert.Equal(801000147, EndEvent(heroAlone, 8011)[2]);
            Date.actorsDate[10001][309] = "";
            Assert.Equal(801000163, EndEvent(letter, 8011)[2]);
            Date.MakeNewChildren(10005, 10003, true, true, new List<int>());
            Assert.Equal(801000164, EndEvent(letter, 8011)[2]);
            Date.MakeNewChildren(10005, 10001, true, true, new List<int>());
            Assert.Equal(801000154, EndEvent(letter, 8011)[2]);

            SameSexPair(new Settings());
            Assert.Equal(801000149, EndEvent(new[] { 0, 10001, 0, 0, 0 }, 8011)[2]);
        }

        private static void LoseTheBaby()
        {
            // The loss as the turn shows it: 901 gone, a message on each of the pair and a window
            // event 254 naming 10003 in [3].
            Date.actorLife[10003].Remove(901);
            Date.actorLifeMassage[10003].Add(new[] { 105 });
            Date.actorLifeMassage[10001].Add(new[] { 106 });
            UIDate.instance.changTrunEvents.Add(new[] { 254, 0, 0, 10003 });
            UIDate.instance.SetTrunChangeWindow();
        }

        [Fact]
        public void ABookedPregnancyComesBackOnce()
        {
            HeirPregnancyBackedUp(new Settings { OrderDoctor = true });
            // Both moods start at 40, so the 90 and 65 asserted below are rises of 50 and 25,
            // under the stub's cap of 100.
            Date.actorsDate[10001][4] = Date.actorsDate[10003][4] = "40";
            LoseTheBaby();
            // The backed-up record comes back with one value added, the window event becomes 8014,
            // and the loss messages are removed.
            Assert.Equal(new[] { 9, 10001, 10003, 1, 1, 79 }, Life(10003));
            Assert.Equal(8014, UIDate.instance.changTrunEvents[0][0]);
            Assert.Empty(Date.actorLifeMassage[10003]);
            Assert.Empty(Date.actorLifeMassage[10001]);
            Assert.Equal("90", Date.actorsDate[10003][4]);
            Assert.Equal("65", Date.actorsDate[10001][4]);
            Assert.Equal(new[] { 0, 10001, 801100001, 10001 }, Date.eventId[0]);

            // Clearing the window's list keeps index 0 for the second loss's own event, which
            // stays 254 once the backup has come back.
            UIDate.instance.changTrunEvents.Clear();
            LoseTheBaby();
            Assert.Empty(Life(10003));
            Assert.Equal(254, UIDate.instance.changTrunEvents[0][0]);

            SevenNineHospital.BabyBackup.Clear();
            LoseTheBaby();
            Assert.Empty(Life(10003));
        }
    }
}
