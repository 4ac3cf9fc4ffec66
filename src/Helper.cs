/*
 * Helpers over the game's DateFile data, for use from a Unity Mod Manager mod. Memo holds fixed
 * values and id lists. LifeLine reads an actor's social lists and derives relations from them, and
 * StarFall builds pair checks and a pregnancy step on top of LifeLine. Interfunctional keeps
 * reflection handles so StarFall can call private PeopleLifeAI methods, and SevenNineHospital
 * keeps a static backup of 901 life records keyed by actor id. Every query goes through
 * DateFile.instance, so a save must be loaded before any of these run.
 */
using Harmony12;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using UnityModManagerNet;
using static UnityModManagerNet.UnityModManager;
using System.Runtime.CompilerServices;

namespace GayMax
{
    /// <summary>
    /// Constants and id lists; the lists are static and mutable, so any change to them is seen by
    /// every reader.
    /// </summary>
    internal struct Memo
    {
        public const int GreatRate = 75;

        //魔法-数值
        public const int BizarreMagic = 8010;

        // 钻石-数值
        public const int Diamond = 80100;

        // 体质枚举
        public static List<int> Body = new List<int>() 
        {
            61,62,63,64,65,66
        };

        // 功法枚举
        public static List<int> Skill = new List<int>()
        {
            501, 502, 503, 504, 505, 506, 507, 508, 509, 510, 511, 512, 513, 514, 515, 516
        };

        // 心法枚举
        public static List<int> Mind = new List<int>()
        {
            601, 602, 603, 604, 605, 606, 607, 608, 609, 610, 611, 612, 613, 614
        };
    }

    /// <summary>
    /// GetField and GetMethod return null when no private member matches the name, and a later
    /// Invoke on a null handle throws.
    /// </summary>
    public static class Interfunctional
    {
        // 私有成员反射访问
        public static FieldInfo baseActors = typeof(PeopleLifeAI).GetField("baseActors", BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.NonPublic);
        public static MethodInfo AiMoodChange = typeof(PeopleLifeAI).GetMethod("AiMoodChange", BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.NonPublic);
        public static MethodInfo AICantMove = typeof(PeopleLifeAI).GetMethod("AICantMove", BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.NonPublic);
    }

    /// <summary>
    /// Each query copies GetActorSocial's result into a new List, so callers such as BloodyAbyss
    /// can append to what they get back without touching the game's own lists.
    /// </summary>
    public static class LifeLine
    {
        //参数：int 特定人ID,bool 枚举已死人物，List<int> 特定人的亲径功能列表
        public static List<int> Sister(int actorId, bool getdieactor)
        {
            List<int> list = new List<int>();
            list.AddRange(DateFile.instance.GetActorSocial(actorId, 302, getdieactor));
            return list;
        }
        public static List<int> Wife(int actorId, bool getdieactor)
        {
            List<int> list = new List<int>();
            list.AddRange(DateFile.instance.GetActorSocial(actorId, 309, getdieactor));
            return list;
        }
        public static List<int> Lover(int actorId, bool getdieactor)
        {
            List<int> list = new List<int>();
            list.AddRange(DateFile.instance.GetActorSocial(actorId, 306, getdieactor));
            return list;
        }
        public static List<int> Beauty(int actorId, bool getdieactor)
        {
            List<int> list = new List<int>();
            list.AddRange(DateFile.instance.GetActorSocial(actorId, 312, getdieactor));
            return list;
        }
        /// <summary>
        /// Collects every id from social lists 312 and 306 that is not also in list 309, once each.
        /// For example, spouses {4}, lists 312 {4, 7} and 306 {7, 9} give {7, 9}.
        /// </summary>
        public static List<int> Greenhats(int actorId, bool getdieactor)
        {
            List<int> spouses = new List<int>();
            List<int> lovers = new List<int>();
            List<int> answer = new List<int>();
            spouses.AddRange(DateFile.instance.GetActorSocial(actorId, 309, getdieactor));
            lovers.AddRange(DateFile.instance.GetActorSocial(actorId, 312, getdieactor));
            lovers.AddRange(DateFile.instance.GetActorSocial(actorId, 306, getdieactor));
            foreach (int jiyou in lovers)
            {
                bool containsJiyou = spouses.Contains(jiyou);
                bool answerJiyou = answer.Contains(jiyou);
                if (!containsJiyou && !answerJiyou)
                {
                    answer.Add(jiyou);
                }
            }
            return answer;
        }

        //参数：int 特定人ID
        public static List<int> MoreWife(int actorId)
        {
            List<int> Wife = new List<int>();
            List<int> Lovers = new List<int>();
            Wife.AddRange(DateFile.instance.GetActorSocial(actorId, 309, false));
            Lovers.AddRange(DateFile.instance.GetActorSocial(actorId, 306, false));
            // With no living 309 entry and exactly one living 306 entry who passes IllegalWife,
            // that entry is counted as the spouse; for example 309 {} and 306 {12} give {12}.
            bool alterfather = Wife.Count == 0 && Lovers.Count == 1 && IllegalWife(Lovers[0]);
            if (alterfather)
            {
                Wife.Add(Lovers[0]);
            }
            return Wife;
        }

        /// <summary>
        /// Mirrors MoreWife: living 306 entries that are not in 309, emptied in exactly the case
        /// where MoreWife promotes the single lover, so no one is returned by both.
        /// </summary>
        public static List<int> LessLover(int actorId)
        {
            List<int> list = new List<int>();
            List<int> Wife = new List<int>();
            List<int> list2 = new List<int>();
            Wife.AddRange(DateFile.instance.GetActorSocial(actorId, 309, false));
            list2.AddRange(DateFile.instance.GetActorSocial(actorId, 306, false));
            foreach (int jiyou in list2)
            {
                bool flag = !Wife.Contains(jiyou);
                if (flag)
                {
                    list.Add(jiyou);
                }
            }
            bool flag2 = Wife.Count == 0 && list2.Count == 1 && IllegalWife(list2[0]);
            if (flag2)
            {
                list = new List<int>();
            }
            return list;
        }

        public static List<int> Children(int actorId, bool getdieactor)
        {
            List<int> list = new List<int>();
            list.AddRange(DateFile.instance.GetActorSocial(actorId, 310, getdieactor));
            return list;
        }
        public static List<int> Parents(int actorId, bool getdieactor)
        {
            List<int> list = new List<int>();
            list.AddRange(DateFile.instance.GetActorSocial(actorId, 303, getdieactor));
            return list;
        }

        public static List<int> FuckDad(int actorId, bool getdieactor)
        {
            List<int> list = new List<int>();
            list.AddRange(DateFile.instance.GetActorSocial(actorId, 304, getdieactor));
            return list;
        }

        /// <summary>
        /// Keeps only the 310 entries whose own 303 list, the dead included, names actorId back, so
        /// a child counts only when the link is recorded from both sides.
        /// </summary>
        public static List<int> PhantomBlood(int actorId, bool getDieActor)
        {
            List<int> Children = LifeLine.Children(actorId, getDieActor);
            List<int> list = new List<int>();
            bool flag = Children.Count > 0;
            if (flag)
            {
                foreach (int jiyou in Children)
                {
                    List<int> Parents = LifeLine.Parents(jiyou, true);
                    bool scourAgain = Parents.Count > 0 && Parents.Contains(actorId);
                    if (scourAgain)
                    {
                        list.Add(jiyou);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Field 19 equal to "8" is enough on its own; "11" or "12" count only when the absolute
        /// value of field 20 is at most 3. For example, 19 = "12" with 20 = "-4" gives 4 &gt; 3, so
        /// the result is false.
        /// </summary>
        public static bool IllegalWife(int jiyou)
        {
            string value = DateFile.instance.GetActorDate(jiyou, 19, false);
            bool noxuhuan = Math.Abs(int.Parse(DateFile.instance.GetActorDate(jiyou, 20, false))) <= 3;
            bool crime = value == "8";
            bool wet = value == "12" & noxuhuan;
            bool dry = value == "11" & noxuhuan;
            if (crime || wet || dry)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the two share a recorded parent, or when either appears among the other's
        /// confirmed children or parents. AddRange extends only the PhantomBlood lists;
        /// FatherParents and MatherParents are separate lists, so the shared-parent test still sees
        /// only the parents.
        /// </summary>
        public static bool BloodyAbyss(int fatherId, int motherId)
        {
            List<int> FatherParents = Parents(fatherId, true);
            List<int> MatherParents = Parents(motherId, true);
            List<int> FatherPhantom = PhantomBlood(fatherId, true);
            List<int> MatherPhantom = PhantomBlood(motherId, true);
            FatherPhantom.AddRange(FatherParents);
            MatherPhantom.AddRange(MatherParents);
            bool bothHaveParents = FatherParents.Count > 0 && MatherParents.Count > 0;

            if (bothHaveParents)
            {
                foreach (int jiyou in FatherParents)
                {
                    if (MatherParents.Contains(jiyou))
                    {
                        return true;
                    }
                }
            }
            bool ok = FatherPhantom.Contains(motherId);
            bool no = MatherPhantom.Contains(fatherId);
            if (ok || no)
            {
                return true;
            }
            return false;
        }
    }

    public static class SevenNineHospital
    {
        public static int Call;
        // 产容器（备份）
        public static Dictionary<int, List<int>> BabyBackup = new Dictionary<int, List<int>>();
        /// <summary>
        /// Only ids above 10001 are checked for life data 901. Dictionary.Add throws if the same id
        /// is backed up twice.
        /// </summary>
        public static void BUS(int jiyou)
        {
            bool pregnant = false;
            if (jiyou > 10001)
            {
                pregnant = DateFile.instance.HaveLifeDate(jiyou, 901);
            }
            if (pregnant)
            {
                BabyBackup.Add(jiyou, DateFile.instance.GetLifeDateList(jiyou, 901, false));
            }
        }
    }

    /// <summary>
    /// The pair's bond: who is whose, how their children stand, the pregnancy of a chosen pair and
    /// the letter of thanks.
    /// </summary>
    public static class StarFall
    {
        /// <summary>
        /// Each is the other's only spouse, the dead counted, and neither has anyone else.
        /// </summary>
        public static bool PureLove(int a, int b)
        {
            // The dead are counted, so a spouse who has died still ties both sides.
            List<int> wifeA = LifeLine.Wife(a, true);
            List<int> wifeB = LifeLine.Wife(b, true);
            bool onlyOne = wifeA.Count == 1 && wifeA[0] == b && wifeB.Count == 1 && wifeB[0] == a;
            // Greenhats includes dead 306 and 312 entries here, so any such link, living or not,
            // breaks the result.
            return onlyOne && LifeLine.Greenhats(a, true).Count == 0 && LifeLine.Greenhats(b, true).Count == 0;
        }

        /// <summary>
        /// Uses living spouses only and ignores any other spouse either one may have.
        /// </summary>
        public static bool FixedLove(int a, int b)
        {
            return LifeLine.Wife(a, false).Contains(b) && LifeLine.Wife(b, false).Contains(a);
        }

        /// <summary>
        /// 0: the carrier has no child. 3: all its children are the partner's, who has no other;
        /// 9: all are the partner's, who has others; 99: not all are, and the partner has no other;
        /// 999: not all are, and the partner has others.
        /// </summary>
        public static int FirstTouch(int partner, int carrier)
        {
            List<int> carrierChildren = LifeLine.PhantomBlood(carrier, true);
            if (carrierChildren.Count == 0) return 0;
            List<int> partnerChildren = LifeLine.PhantomBlood(partner, true);
            // The carrier list is non-empty here, so All is never vacuously true. Carrier {5, 6}
            // and partner {5, 6, 7} give allShared with partner others, so 9; a partner with no
            // children gives 99.
            bool allShared = carrierChildren.All(partnerChildren.Contains);
            bool partnerOthers = partnerChildren.Any(jiyou => !carrierChildren.Contains(jiyou));
            if (allShared) return partnerOthers ? 9 : 3;
            return partnerOthers ? 999 : 99;
        }

        /// <summary>
        /// The chosen pair spend the night; the mother (second) carries the child unless she
        /// already does or the two are related. The record 901 is [months, father, mother,
        /// setFather, setMother].
        /// </summary>
        public static void BondByLove(int fatherId, int motherId, int setFather, int setMother, int partId, int placeId)
        {
            // Both actors get the same feature swap, AICantMove, and a mood change; Random.Range
            // with integers excludes its upper bound, so the change lies between -10 and 10.
            foreach (int jiyou in new[] { fatherId, motherId })
            {
                DateFile.instance.ChangeActorFeature(jiyou, 4001, 4002);
                Interfunctional.AICantMove.Invoke(PeopleLifeAI.instance, new object[] { jiyou });
                Interfunctional.AiMoodChange.Invoke(PeopleLifeAI.instance, new object[] { jiyou, UnityEngine.Random.Range(-10, 11) });
            }
            int taiwu = DateFile.instance.MianActorID();
            // Non-zero only when one of the pair is the hero; the partner is then the other actor.
            int partner = fatherId == taiwu ? motherId : motherId == taiwu ? fatherId : 0;
            if (partner != 0 && Main.settings.SeteventOverdrive && partId != 0 && placeId != 0)
            {
                PeopleLifeAI.instance.aiTrunEvents.Add(new int[] { 234, partId, placeId, partner });
            }
            // Runs after the feature change and the events for both actors, so an already pregnant
            // or related mother still gets those, only not the record.
            if (DateFile.instance.HaveLifeDate(motherId, 901) || LifeLine.BloodyAbyss(fatherId, motherId)) return;
            DateFile.instance.ChangeActorFeature(motherId, 4002, 4003);
            // This indexer assigns directly, so it assumes actorLife already holds an entry for
            // motherId.
            DateFile.instance.actorLife[motherId][901] = new List<int> { 9, fatherId, motherId, setFather, setMother };
            if (partner != 0 && Main.settings.SeteventStandby)
            {
                // Inserting at index 0 puts this event ahead of any already queued.
                DateFile.instance.eventId.Insert(0, new int[] { 0, partner, 801100001, partner });
            }
        }

        /// <summary>
        /// Queues the letter 801000150 first, for the hero's first living spouse, else the hero.
        /// </summary>
        public static void LetterForYou()
        {
            int taiwu = DateFile.instance.MianActorID();
            List<int> wife = LifeLine.Wife(taiwu, false);
            int actor = wife.Count > 0 ? wife[0] : taiwu;
            DateFile.instance.eventId.Insert(0, new int[] { 0, actor, 801000150, actor });
        }
    }
}
