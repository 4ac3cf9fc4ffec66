/*
 * Checks what one turn change does to the pair built by SameSexPair under different Settings:
 * whose Life record is filled, how each actor's feature list changes, and whether entries are
 * queued in aiTrunEvents and Date.eventId. Each scenario calls SameSexPair before TrunChange, and
 * the last test repeats this to rebuild the pair three times.
 */
using Xunit;
using static GayMax.Tests.Mod;

namespace GayMax.Tests
{
    /// <summary>A turn of a same-sex married pair, 10001 the hero and 10003 the spouse.</summary>
    public class TurnTests
    {
        [Fact]
        public void HeroGetbabyMakesTheHeroCarryAndQueuesBothNotices()
        {
            SameSexPair(new Settings { JoyOfLove = true, HeroGetbaby = true, SeteventOverdrive = true, SeteventStandby = true });
            UIDate.instance.TrunChange();
            Assert.Equal(new[] { 9, 10003, 10001, 1, 1 }, Life(10001));
            Assert.Equal(new[] { 4003 }, Date.GetActorFeature(10001));
            // The carrier ends with 4003 and the spouse with 4002.
            Assert.Equal(new[] { 4002 }, Date.GetActorFeature(10003));
            Assert.Empty(Life(10003));
            // Both queued entries end with the spouse's id, 10003.
            Assert.Equal(new[] { 234, 1, 1, 10003 }, PeopleLifeAI.instance.aiTrunEvents[0]);
            Assert.Equal(new[] { 0, 10003, 801100001, 10003 }, Date.eventId[0]);
        }

        [Fact]
        public void BelovedGetbabyMakesThePartnerCarryWithoutNotices()
        {
            SameSexPair(new Settings { JoyOfLove = true, BelovedGetbaby = true });
            UIDate.instance.TrunChange();
            Assert.Equal(new[] { 9, 10001, 10003, 1, 1 }, Life(10003));
            Assert.Empty(Life(10001));
            Assert.Empty(PeopleLifeAI.instance.aiTrunEvents);
            Assert.Empty(Date.eventId);
        }

        [Fact]
        public void FlaggedOrRelatedPairsOrNoJoyOfLoveMakeNoPregnancy()
        {
            SameSexPair(new Settings { JoyOfLove = true, HeroGetbaby = true });
            // The turn swaps 4001 for 4002 and keeps 1001, but no pregnancy follows.
            Date.actorsDate[10001][101] = Date.actorsDate[10003][101] = "4001|1001";
            UIDate.instance.TrunChange();
            Assert.Equal(new[] { 4002, 1001 }, Date.GetActorFeature(10001));
            Assert.Equal(new[] { 4002, 1001 }, Date.GetActorFeature(10003));
            Assert.Empty(Life(10001));

            SameSexPair(new Settings { JoyOfLove = true, HeroGetbaby = true });
            // A shared value under key 303 blocks pregnancy, yet the feature change still happens.
            Date.actorsDate[10001][303] = Date.actorsDate[10003][303] = "10005";
            UIDate.instance.TrunChange();
            Assert.Equal(new[] { 4002 }, Date.GetActorFeature(10001));
            Assert.Empty(Life(10001));

            // Without JoyOfLove the feature stays 4001.
            SameSexPair(new Settings { HeroGetbaby = true });
            UIDate.instance.TrunChange();
            Assert.Equal(new[] { 4001 }, Date.GetActorFeature(10001));
            Assert.Empty(Life(10001));
        }
    }
}
