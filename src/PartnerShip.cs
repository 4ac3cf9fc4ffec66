/*
 * Holds two Harmony prefixes. The first runs before PeopleLifeAI.DoTrunAIChange when JoyOfLove is
 * on. It resets SevenNineHospital.BabyBackup and calls BUS, checks the actor with an age-based
 * roll, gathers that actor's qualifying wives and lovers, and picks one by chance. It then either
 * changes features on both or calls StarFall.BondByLove, with the argument order set by features
 * and settings. The second runs before MassageWindow.DoEvent with OathOfEternity on and rewrites
 * events 226 and 227 into 801000300-range ids for same-field-14 pairs, reading the BabyBackup
 * dictionary the first patch resets.
 */
using System;
using System.Collections.Generic;
using Harmony12;
using UnityEngine;

namespace GayMax
{
    [HarmonyPatch(typeof(PeopleLifeAI), "DoTrunAIChange")]
    public static class PeopleLifeAI_DoTrunAIChange_Patch
    {
        private static void Prefix(PeopleLifeAI __instance, ref int actorId, ref int partId, ref int placeId, ref int mianActorId, ref int worldId)
        {
            if (Main.settings.JoyOfLove && Main.enabled)
            {
                List<int> mian_Partner = new List<int>();
                mian_Partner.AddRange(LifeLine.Wife(mianActorId, false));
                mian_Partner.AddRange(LifeLine.Lover(mianActorId, false));
                bool isPartner = mian_Partner.Contains(actorId);
                // Actors who are neither wife nor lover of the hero go on only when SongOfPraises
                // is set.
                if (!isPartner && !Main.settings.SongOfPraises) return;
                // BabyBackup becomes a new empty dictionary on each call that gets this far,
                // before BUS runs for the hero and, for partners, for the actor, so it holds
                // nothing from earlier calls.
                SevenNineHospital.BabyBackup = new Dictionary<int, List<int>>();
                SevenNineHospital.BUS(mianActorId);
                if (isPartner) SevenNineHospital.BUS(actorId);
                bool Pregend = DateFile.instance.HaveLifeDate(actorId, 901);
                int Age = int.Parse(DateFile.instance.GetActorDate(actorId, 11, false));
                // Returns if the actor already has a 901 record or the roll fails. Range(0, 100)
                // gives 0–99 and must not exceed field 96 of the ageDate row for field 11 clamped
                // to 0–100. For example, a table value of 30 lets 31 of 100 rolls through.
                if(Pregend || UnityEngine.Random.Range(0, 100) > int.Parse(DateFile.instance.ageDate[Mathf.Clamp(Age, 0, 100)][96])) return;
                List<int> Wifes = new List<int>();
                List<int> Lovers = new List<int>();
                List<int> Preg_Fit = new List<int>();
                List<int> Preg_Expand = new List<int>();
                List<int> baseActors = (List<int>)Interfunctional.baseActors.GetValue(__instance);
                Interfunctional.baseActors.SetValue(__instance, baseActors);
                Wifes.AddRange(LifeLine.MoreWife(actorId));
                Lovers.AddRange(LifeLine.LessLover(actorId));
                // A candidate qualifies only if it has no 901 record, is in baseActors, both field
                // 2 values are "0", both share field 14 and both field 11 values exceed 14.
                // Qualifying wives go to Preg_Fit and lovers to Preg_Expand, and every wife or
                // lover with a different field 14 adds 1 to tree_of_life.
                int tree_of_life = 0;
                if (Wifes.Count != 0)
                {
                    foreach (int wife in Wifes)
                    {
                        bool inRange = baseActors.Contains(wife);
                        bool marr_preg_test_lady = DateFile.instance.HaveLifeDate(wife, 901);
                        bool father_test = (DateFile.instance.GetActorDate(actorId, 2, false) == "0" && DateFile.instance.GetActorDate(wife, 2, false) == "0");
                        bool same_gender = DateFile.instance.GetActorDate(actorId, 14, false) == DateFile.instance.GetActorDate(wife, 14, false);
                        bool old_enough = int.Parse(DateFile.instance.GetActorDate(actorId, 11, false)) > 14 && int.Parse(DateFile.instance.GetActorDate(wife, 11, false)) > 14;
                        if (!marr_preg_test_lady && inRange && father_test && same_gender && old_enough) Preg_Fit.Add(wife);
                        if(!same_gender) tree_of_life++;
                    }
                }
                if (Lovers.Count != 0)
                {
                    foreach (int lover in Lovers)
                    {
                        bool inRange = baseActors.Contains(lover);
                        bool marr_preg_test_lady = DateFile.instance.HaveLifeDate(lover, 901);
                        bool father_test = (DateFile.instance.GetActorDate(actorId, 2, false) == "0" && DateFile.instance.GetActorDate(lover, 2, false) == "0");
                        bool same_gender = DateFile.instance.GetActorDate(actorId, 14, false) == DateFile.instance.GetActorDate(lover, 14, false);
                        bool old_enough = int.Parse(DateFile.instance.GetActorDate(actorId, 11, false)) > 14 && int.Parse(DateFile.instance.GetActorDate(lover, 11, false)) > 14;
                        if (!marr_preg_test_lady && inRange && father_test && same_gender && old_enough) Preg_Expand.Add(lover);
                        if (!same_gender) tree_of_life++;
                    }
                }
                if (Preg_Fit.Count + Preg_Expand.Count == 0) return;

                int theChosenOne = 0;
                int actorGoodness = DateFile.instance.GetActorGoodness(actorId);
                int age = int.Parse(DateFile.instance.GetActorDate(actorId, 4, false));
                // Example: field 4 = 20 gives age_cor 5. With 2 lovers and goodness field 6 = 10,
                // fitRanChance = max(40, 75 + 5 - 20) = 60, and one mismatched partner then takes
                // 15 off, leaving 45. The floor of 40 comes before that subtraction.
                // expandRanChance has no floor.
                int age_cor = age / 4;
                int fitRanChance = Math.Max(40, 75 + age_cor - (Lovers.Count * int.Parse(DateFile.instance.goodnessDate[actorGoodness][6])));
                int expandRanChance = int.Parse(DateFile.instance.goodnessDate[actorGoodness][24]) + age_cor - (tree_of_life * 20);
                fitRanChance -= tree_of_life * 15;
                // Wives are tried first. The lover roll happens only if Preg_Fit is empty or its
                // roll fails, and a chance of 0 or below never passes.
                if (Preg_Fit.Count != 0 && UnityEngine.Random.Range(0, 100) < fitRanChance)
                {
                    theChosenOne = Preg_Fit[UnityEngine.Random.Range(0, Preg_Fit.Count)];
                }
                else if (Preg_Expand.Count != 0 && UnityEngine.Random.Range(0, 100) < expandRanChance)
                {
                    theChosenOne = Preg_Expand[UnityEngine.Random.Range(0, Preg_Expand.Count)];
                }
                // With exactly one wife and one lover who are the same qualifying actor, that
                // actor is chosen whatever the rolls gave.
                if (Preg_Fit.Count == 1 && Preg_Expand.Count == 1 && Wifes.Count == 1 && Lovers.Count == 1 && Preg_Fit[0] == Preg_Expand[0]) theChosenOne = Preg_Fit[0];
                if (theChosenOne == 0) return;
                
                bool hero_test = actorId == mianActorId || theChosenOne == mianActorId;
                // Each side checks for feature 1002 when its field 14 is not 1, and for 1001
                // otherwise.
                bool actor_is_bi = DateFile.instance.GetActorFeature(actorId).Contains(int.Parse(DateFile.instance.GetActorDate(actorId, 14, false)) != 1 ? 1002 : 1001);
                bool test_is_bi = DateFile.instance.GetActorFeature(theChosenOne).Contains(int.Parse(DateFile.instance.GetActorDate(theChosenOne, 14, false)) != 1 ? 1002 : 1001);
                // When both sides have the checked feature, each gets feature 4001 changed to
                // 4002, is held by AICantMove, and has its mood shifted by Range(-10, 11), which
                // is -10 to 10. A pair that includes the hero also queues turn event 234. No
                // BondByLove call follows.
                if (actor_is_bi && test_is_bi)
                {
                    DateFile.instance.ChangeActorFeature(actorId, 4001, 4002);
                    DateFile.instance.ChangeActorFeature(theChosenOne, 4001, 4002);
                    if (hero_test) PeopleLifeAI.instance.aiTrunEvents.Add(new int[]
					{
						234,
						partId,
						placeId,
						actorId
					});
                    // AICantMove and AiMoodChange are reflection handles in Interfunctional,
                    // invoked on the PeopleLifeAI singleton with boxed arguments.
                    Interfunctional.
                    AICantMove.Invoke(PeopleLifeAI.instance, new object[]
                    {
                        actorId
                    });
                    Interfunctional.
                    AICantMove.Invoke(PeopleLifeAI.instance, new object[]
                    {
                        theChosenOne
                    });
                    Interfunctional.
                    AiMoodChange.Invoke(PeopleLifeAI.instance, new object[]
                    {
                        actorId,
                        UnityEngine.Random.Range(-10, 11)
                    });
                    Interfunctional.
                    AiMoodChange.Invoke(PeopleLifeAI.instance, new object[]
                    {
                        theChosenOne,
                        UnityEngine.Random.Range(-10, 11)
                    });
                    return;
                }
                int actorSex = int.Parse(DateFile.instance.GetActorDate(actorId, 14, false));
                // When only one side has the feature, the actor's field 14 sets the argument
                // order, and the first matching check wins. For example, the actor having it with
                // field 14 = 1 gives (theChosenOne, actorId), and with field 14 = 2 gives
                // (actorId, theChosenOne).
                if (actor_is_bi && actorSex == 1 || test_is_bi && actorSex == 2)
                {
                    StarFall.BondByLove(theChosenOne, actorId, 1, 1, partId, placeId);
                    return;
                }
                if (actor_is_bi && actorSex == 2 || test_is_bi && actorSex == 1)
                {
                    StarFall.BondByLove(actorId, theChosenOne, 1, 1, partId, placeId);
                    return;
                }
                if (hero_test)
                {
                    // thecow is whichever of the pair is not the hero. HeroGetbaby is checked
                    // before BelovedGetbaby, so it wins when both are set; with neither set, a
                    // 50/50 roll decides the order.
                    int thecow = theChosenOne == mianActorId ? actorId : theChosenOne;
                    if (Main.settings.HeroGetbaby)
                    {
                        StarFall.BondByLove(thecow, mianActorId, 1, 1, partId, placeId);
                    }
                    else if(Main.settings.BelovedGetbaby)
                    {
                        StarFall.BondByLove(mianActorId, thecow, 1, 1, partId, placeId);
                        
                    }
                    else if(UnityEngine.Random.Range(0, 100) < 50)
                    {
                        StarFall.BondByLove(thecow, mianActorId, 1, 1, partId, placeId);
                    }
                    else
                    {
                        StarFall.BondByLove(mianActorId, thecow, 1, 1, partId, placeId);
                    }
                    return;
                }
                // Pairs without the hero get a 50/50 argument order.
                if (UnityEngine.Random.Range(0, 100) < 50)
                {
                    StarFall.BondByLove(actorId, theChosenOne, 1, 1, partId, placeId);
                }
                else
                {
                    StarFall.BondByLove(theChosenOne, actorId, 1, 1, partId, placeId);
                }
            }
        }
    }

    [HarmonyPatch(typeof(MassageWindow), "DoEvent")]
    public static class MassageWindow_DoEvent_Patch
    {
        /// <summary>
        /// The hero id, read fresh at each use.
        /// </summary>
        public static int taiwu => DateFile.instance.MianActorID();
        private static void Prefix(ref int eventIndex)
        {
            if (Main.settings.OathOfEternity && (DateFile.instance.eventId[eventIndex][2] == 226 || DateFile.instance.eventId[eventIndex][2] == 227))
            {
                // 226 gives 0 and 227 gives 1.
                int IsMarry = DateFile.instance.eventId[eventIndex][2] % 2;
                int DontMarry = 1;
                int mian = DateFile.instance.eventId[eventIndex][3];
                int partner = taiwu;
                // When the event's field 3 actor is the hero and BabyBackup has an entry for the
                // hero, the partner becomes babyInfo[1] and DontMarry becomes 3. If that partner
                // shares the hero's field 14, event fields 1 and 3 are pointed at the partner.
                if(mian == taiwu && SevenNineHospital.BabyBackup.TryGetValue(mian, out List<int> babyInfo))
                {
                    DontMarry = 3;
                    partner = babyInfo[1];
                    if (DateFile.instance.GetActorDate(mian, 14, false) == DateFile.instance.GetActorDate(partner, 14, false))
                    {
                        DateFile.instance.eventId[eventIndex][1] = partner;
                        DateFile.instance.eventId[eventIndex][3] = partner;
                    }

                }
                if (DateFile.instance.GetActorDate(mian, 14, false) == DateFile.instance.GetActorDate(partner, 14, false))
                {
                    // Examples: 226 with no backup gives 801000300 + 0 + 1 = 801000301, and 227
                    // with a backup gives 801000300 + 1 + 3 = 801000304.
                    DateFile.instance.eventId[eventIndex][2] = 801000300 + IsMarry + DontMarry;
                }
            }
        }
    }
}
