/*
 * Before the game's MassageWindow.EndEvent runs, reads the first event value and, for ids 8010 to
 * 8013, runs a matching handler that reads the window's mianEventDate and eventValue lists. The
 * 8011 and 8012 handlers work out a follow-up event number and pass it to
 * EndEventChangeMassageWindow. The 8010 handler appends a value to an actor's 901 life record, and
 * the 8013 handler renames a baby from a chosen parent. The prefix returns void, so the original
 * EndEvent still runs afterwards and sees every change made here.
 */
using System;
using Harmony12;
using UnityEngine;

namespace GayMax
{
    [HarmonyPatch(typeof(MassageWindow), "EndEvent")]
    public static class MassageWindow_EndEvent_Patch
    {
        /// <summary>
        /// The hero id, read fresh at each use; EndEvent_8011 uses it.
        /// </summary>
        public static int taiwu => DateFile.instance.MianActorID();
        private static void Prefix()
        {
            // Both checks matter: an empty eventValue would make the index throw, and a first
            // value of 0 skips the switch. Ids outside 8010–8013 reach default and leave the
            // window unchanged.
            if (MassageWindow.instance.eventValue.Count > 0 && MassageWindow.instance.eventValue[0] != 0)
            {
                switch (MassageWindow.instance.eventValue[0])
                {
                    default:
                        break;
                    case 8010:
                        EndEvent_8010();
                        return;
                    case 8011:
                        EndEvent_8011_LetterForYou();
                        return;
                    case 8012:
                        EndEvent_8012_TheBizarreColourChangingOfSixStreetCityWine();
                        return;
                    case 8013:
                        EndEvent8013_CallMyName();
                        return;
                }
            }
        }
        /// <summary>
        /// mianEventDate[2] gets the new id, and eventValue is replaced by a fresh empty list, so
        /// the original EndEvent finds no leftover values from the current choice.
        /// </summary>
        private static void EndEventChangeMassageWindow(int eventId)
        {
            MassageWindow.instance.mianEventDate[2] = eventId;
            MassageWindow.instance.eventValue = new System.Collections.Generic.List<int>();
        }

        /// <summary>
        /// The actor comes from mianEventDate[1] and the value from eventValue[1], so eventValue
        /// needs at least two entries. Actors without a 901 record are left unchanged.
        /// </summary>
        private static void EndEvent_8010()
        {
            int MianActorId = MassageWindow.instance.mianEventDate[1],
                TSwitch = MassageWindow.instance.eventValue[1];
            if (DateFile.instance.HaveLifeDate(MianActorId, 901)) DateFile.instance.actorLife[MianActorId][901].Add(TSwitch);
        }

        /// <summary>
        /// The result is base 801000150 plus an offset. DirtyWords is 10 when both actors have the
        /// same field 14 and 0 otherwise.
        /// </summary>
        private static void EndEvent_8011_LetterForYou()
        {
            int NumberinRandomManEvent = 0;
            int DirtyWords = 0;
            int TishMail = 801000150;
            int targetId = MassageWindow.instance.mianEventDate[1];
            int taiwuSex = int.Parse(DateFile.instance.GetActorDate(taiwu, 14, false));
            int yourSex = int.Parse(DateFile.instance.GetActorDate(targetId, 14, false));
            if (taiwuSex == yourSex)
            {
                DirtyWords = 10;
            }
            bool isPartner = false, isMarry = false;
            if (targetId != taiwu)
            {
                isPartner = StarFall.PureLove(taiwu, targetId);
                isMarry = StarFall.FixedLove(taiwu, targetId);
                // Partner checks run before the marriage checks, so a partner who is also married
                // gets 21 or 22 when FirstTouch is 0, 3 or 9. With no partner or marriage match,
                // FirstTouch 99 gives 14, 999 gives 4, and any other value gives 3.
                int taiwuTouchTarget = StarFall.FirstTouch(targetId, taiwu);
                if(isPartner && taiwuTouchTarget == 0)
                {
                    NumberinRandomManEvent = 21;
                }
                else
                {
                    if (isPartner && (taiwuTouchTarget == 3 || taiwuTouchTarget == 9))
                    {
                        NumberinRandomManEvent = 22;
                    }
                    else if (taiwuTouchTarget == 0 && isMarry) NumberinRandomManEvent = 1;
                    else if (isMarry) NumberinRandomManEvent = 2;
                    else if (taiwuTouchTarget == 99) NumberinRandomManEvent = 14;
                    else if (taiwuTouchTarget == 999) NumberinRandomManEvent = 4;
                    else NumberinRandomManEvent = 3;
                }
            }
            else
            {
                System.Collections.Generic.List<int> Lovers = new System.Collections.Generic.List<int>(), children = new System.Collections.Generic.List<int>(), spouses = new System.Collections.Generic.List<int>();
                Lovers.AddRange(LifeLine.Lover(taiwu, false));
                // The letter is about the hero: the choice depends on the hero's children, spouses
                // (the dead counted) and how many lovers the hero has.
                children.AddRange(LifeLine.PhantomBlood(taiwu, false));
                spouses.AddRange(LifeLine.Wife(taiwu, true));
                // Children come first: with any child the offset is -4 only if there are spouses
                // and no lovers, and -3 otherwise. Without children, 0, 1, or more lovers give -1,
                // -2 or -5.
                if (children.Count != 0)
                {
                    if(spouses.Count != 0 && Lovers.Count == 0)
                    {
                        NumberinRandomManEvent = -4;
                    }
                    else
                    {
                        NumberinRandomManEvent = -3;
                    }
                }
                else if (Lovers.Count == 0) NumberinRandomManEvent = -1;
                else if (Lovers.Count == 1) NumberinRandomManEvent = -2;
                else NumberinRandomManEvent = -5;
            }

            // At a field 3 value of 40000 or more, 21 or 22 gains DirtyWords, so a same-field-14
            // pair gets 31 or 32. Below 40000 they drop to 1 or 2, which the next check then
            // treats like the marriage offsets.
            if (NumberinRandomManEvent == 22 || NumberinRandomManEvent == 21)
            {
                if (int.Parse(DateFile.instance.actorsDate[targetId][3]) >= 40000)
                    NumberinRandomManEvent += DirtyWords;
                else NumberinRandomManEvent -= 20;
            }
            // Offsets 1–3 also add DirtyWords. For example, a same-field-14 married pair with
            // offset 2 gives 801000150 + 10 + 2 = 801000162. Every other offset is added alone, so
            // -2 gives 801000148 and 32 gives 801000182.
            if(NumberinRandomManEvent > 0 && NumberinRandomManEvent < 4)
            {
                TishMail = TishMail + DirtyWords + NumberinRandomManEvent;
            }
            else
            {
                TishMail += NumberinRandomManEvent;
            }
            Main.Logger.Log(TishMail.ToString());
            EndEventChangeMassageWindow(TishMail);
        }

        private static void EndEvent_8012_TheBizarreColourChangingOfSixStreetCityWine()
        {
            int SubOutcome = MassageWindow.instance.eventValue[1];
            int newNum = 801000100;
            // RandomRange(0, 10) returns 0–9, so only 0 passes, a 1-in-10 chance that overrides
            // the sub-outcome.
            if (UnityEngine.Random.RandomRange(0, 10) < 1)
            {
                newNum = 801000104;
            }
            else
            {
                // Sub-outcomes 2, 0 and 3 map to 801000100, 801000103 and 801000102. Any other
                // value keeps the default 801000100.
                if (SubOutcome == 2) newNum = 801000100;
                if (SubOutcome == 0) newNum = 801000103;
                if (SubOutcome == 3) newNum = 801000102;
            }
            EndEventChangeMassageWindow(newNum);
        }

        private static void EndEvent8013_CallMyName()
        {
            int EventOutcome = MassageWindow.instance.eventValue[1];
            int sweetheart = MassageWindow.instance.mianEventDate[3];
            int taiwu = DateFile.instance.MianActorID();
            int baby = MassageWindow.instance.mianEventDate[4];
            // An event outcome of 1 picks the sweetheart from mianEventDate[3]; any other value
            // picks the hero.
            int parent = EventOutcome == 1 ? sweetheart : taiwu;
            DateFile.instance.actorsDate[baby].Remove(5);
            DateFile.instance.actorsDate[baby].Remove(29);
            // The parse throws if the chosen parent's field 29 is not numeric.
            DateFile.instance.MakeActorName(baby, Int32.Parse(DateFile.instance.GetActorDate(parent, 29, false)), DateFile.instance.GetActorDate(parent, 5, true), true);

        }
    }
}
