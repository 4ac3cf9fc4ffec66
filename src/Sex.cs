/*
 * Holds two Harmony postfixes. After DateFile.MakeNewChildren, each returned baby may get field 21
 * set to "1", and may be forced to field 14 = 2 (Lonly) or 1 (Gonly), with its field 997 type
 * shifted and its name remade. When both parents are set and share field 14, the baby gets a
 * higher field 15 and new 601 and 602 life entries. A hero couple passing StarFall's checks also
 * gives it stat boosts scaled by the partner's field 3. After NewGame.SetNewGameDate with
 * Togayther on, actors 10001 and 10003 get field 21 set, and 10003 takes the new game's gender
 * with a matching 997 value.
 */
using System;
using System.Collections.Generic;
using Harmony12;
using UnityModManagerNet;

namespace GayMax
{
    [HarmonyPatch(typeof(DateFile), "MakeNewChildren")]
    public static class DateFile_MakeNewChildren_Patch
    {
        private static void Postfix(DateFile __instance, ref List<int> __result, ref int fatherId, ref int motherId, ref bool setFather, ref bool setMother, ref List<int> childrenValue)
        {
            // Only the enabled flag guards the whole postfix; each setting is tested per baby.
            if (!Main.enabled) return;
            foreach (var babyId in __result)
            {
                int mianActorId = DateFile.instance.MianActorID();
                int partnerOrHero = 10001;
                if(Main.settings.SuperGay) __instance.actorsDate[babyId][21] = "1";
                // The preset row comes from the baby's field 997 before Lonly or Gonly rewrite it,
                // so their checks use the unchanged type.
                int actortype = int.Parse(__instance.actorsDate[babyId][997]);
                string actorsex = DateFile.instance.presetActorDate[actortype][14];
                if (Main.settings.Lonly)
                {
                    if (actorsex != "2")
                    {
                        __instance.actorsDate[babyId][14] = "2";
                        // Shifts 997 up by one and clamps it to 2–30: 5 becomes 6, and 30 stays
                        // 30.
                        __instance.actorsDate[babyId][997] = UnityEngine.Mathf.Clamp(int.Parse(__instance.actorsDate[babyId][997]) + 1, 2, 30).ToString();
                        __instance.MakeActorName(babyId, int.Parse(__instance.GetActorDate(babyId, 29, false)), __instance.GetActorDate(babyId, 5, false), true);
                    }
                }
                else if (Main.settings.Gonly)
                {
                    if (actorsex != "1")
                    {
                        __instance.actorsDate[babyId][14] = "1";
                        // Shifts 997 down by one and clamps it to 1–29: 6 becomes 5, and 1 stays
                        // 1.
                        __instance.actorsDate[babyId][997] = UnityEngine.Mathf.Clamp(int.Parse(__instance.actorsDate[babyId][997]) - 1, 1, 29).ToString();
                        __instance.MakeActorName(babyId, int.Parse(__instance.GetActorDate(babyId, 29, false)), __instance.GetActorDate(babyId, 5, false), true);
                    }
                }
                // Only babies with both parents set and positive ids reach the same-field-14
                // handling.
                if (setFather && setMother && fatherId > 0 && motherId > 0)
                {
                    bool heroNow = motherId == mianActorId || fatherId == mianActorId;
                    string mother_sex = DateFile.instance.GetActorDate(motherId, 14, false);
                    if(mother_sex == DateFile.instance.GetActorDate(fatherId, 14, false))
                    {
                        if(Main.settings.SameDream)
                        {
                            int NowType = int.Parse(__instance.actorsDate[babyId][997]);
                            if (DateFile.instance.presetActorDate[NowType][14] != mother_sex)
                            {
                                __instance.actorsDate[babyId][14] = mother_sex;
                                // After subtracting 1, the type is clamped to the mother's field
                                // 14 value up to that value plus 28. For field 14 "2" and type 7,
                                // 6 is kept; for "1" and type 1, 0 is raised to 1.
                                __instance.actorsDate[babyId][997] = UnityEngine.Mathf.Clamp(int.Parse(__instance.actorsDate[babyId][997]) - 1, int.Parse(mother_sex), int.Parse(mother_sex) + 28).ToString();
                                __instance.MakeActorName(babyId, int.Parse(__instance.GetActorDate(babyId, 29, false)), __instance.GetActorDate(babyId, 5, false), true);
                            }
                        }
                        // Range(50, 120) on ints gives 50–119, and the total is capped at 900.
                        __instance.actorsDate[babyId][15] = Math.Min(900, int.Parse(__instance.actorsDate[babyId][15]) + UnityEngine.Random.Range(50, 120)).ToString();
                        int manLord = 10001;
                        int momLord = 10001;
                        int mian_father = 10001;
                        int mian_mother = 10001;
                        // For a hero couple, manLord is the hero when the hero's field 14 is "1"
                        // and the partner otherwise. Other couples use the larger id as manLord
                        // and the smaller as momLord.
                        if(heroNow)
                        {
                            partnerOrHero = motherId == mianActorId ? fatherId : motherId;
                            if (DateFile.instance.GetActorDate(mianActorId, 14, false) == "1")
                            {
                                manLord = mianActorId;
                                momLord = partnerOrHero;
                            }
                            else
                            {
                                manLord = partnerOrHero;
                                momLord = mianActorId;
                            }
                        }
                        else
                        {
                            manLord = Math.Max(fatherId, motherId);
                            momLord = Math.Min(fatherId, motherId);
                        }
                        mian_father = DateFile.instance.GetLifeDate(manLord, 601, 0);
                        mian_mother = DateFile.instance.GetLifeDate(momLord, 602, 0);
                        // A positive 601 entry on manLord, or a positive 602 entry on momLord, is
                        // passed on to the baby in place of the actor's own id.
                        DateFile.instance.actorLife[babyId][601][0] = mian_father > 0 ? mian_father : manLord;
                        DateFile.instance.actorLife[babyId][602][0] = mian_mother > 0 ? mian_mother : momLord;
                        // Non-hero couples stop here, so only hero couples can get the boosts
                        // below.
                        if (!heroNow) continue;
                        bool isMainBondLover = StarFall.PureLove(fatherId, motherId);
                        int parnterTouchHero = StarFall.FirstTouch(fatherId, motherId);
                        if (isMainBondLover && parnterTouchHero < 5)
                        {
                            int partnerBadgood = int.Parse(DateFile.instance.actorsDate[partnerOrHero][3]);
                            // Example with field 3 = 45000: modBadgood is 15000, so goodBodyAdd is
                            // 6 and goodSkillAdd is 7. Each listed stat passes with chance 45000 /
                            // 600 = 75 percent and gains Range(2, 6) = 2–5 for Memo.Body, or
                            // Range(5, 7) = 5–6 for Memo.Skill and Memo.Mind.
                            if(partnerBadgood >= 37500)
                            {
                                int modBadgood = partnerBadgood - 30000;
                                int goodBodyAdd = modBadgood / 2500;
                                int goodSkillAdd = modBadgood / 2000;
                                foreach(int Body in Memo.Body)
                                {
                                    if (UnityEngine.Random.Range(0, 100) < partnerBadgood / 600)
                                    {
                                        __instance.actorsDate[babyId][Body] = (int.Parse(__instance.actorsDate[babyId][Body]) + UnityEngine.Random.Range(2, goodBodyAdd)).ToString();
                                    }
                                }
                                foreach(int Skill in Memo.Skill)
                                {
                                    if (UnityEngine.Random.Range(0, 100) < partnerBadgood / 600)
                                    {
                                        __instance.actorsDate[babyId][Skill] = (int.Parse(__instance.actorsDate[babyId][Skill]) + UnityEngine.Random.Range(5, goodSkillAdd)).ToString();
                                    }
                                }
                                foreach(int Mind in Memo.Mind)
                                {
                                    if (UnityEngine.Random.Range(0, 100) < partnerBadgood / 600)
                                    {
                                        __instance.actorsDate[babyId][Mind] = (int.Parse(__instance.actorsDate[babyId][Mind]) + UnityEngine.Random.Range(5, goodSkillAdd)).ToString();
                                    }
                                }
                            }
                            // Above 52500, every listed stat also gets an extra bump with no roll:
                            // 0–5 for Memo.Body and 4–9 for the other two lists.
                            if (partnerBadgood > 52500)
                            {
                                foreach (int Body in Memo.Body)
                                {
                                    __instance.actorsDate[babyId][Body] = (int.Parse(__instance.actorsDate[babyId][Body]) + UnityEngine.Random.Range(0, 6)).ToString();
                                }
                                foreach (int Skill in Memo.Skill)
                                {
                                    __instance.actorsDate[babyId][Skill] = (int.Parse(__instance.actorsDate[babyId][Skill]) + UnityEngine.Random.Range(4, 10)).ToString();
                                }
                                foreach (int Mind in Memo.Mind)
                                {
                                    __instance.actorsDate[babyId][Mind] = (int.Parse(__instance.actorsDate[babyId][Mind]) + UnityEngine.Random.Range(4, 10)).ToString();
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    [HarmonyPatch(typeof(NewGame), "SetNewGameDate")]
    public static class NewGame_SetNewGameDate_Patch
    {
        private static void Postfix()
        {
            if(Main.enabled && Main.settings.Togayther)
			{
                if (DateFile.instance.actorsDate.TryGetValue(10001, out var hero)) hero[21] = "1";
                if (DateFile.instance.actorsDate.TryGetValue(10003, out var wife))
                {
                    wife[21] = "1"; int gender = DateFile.instance.newActorGender;
                    wife[14] = gender.ToString();
                    Main.Logger.Log("性别写入");
                    // RandomRange(0, 14) gives 0–13, so 997 becomes an even value 0–26 plus the
                    // gender. For example, gender 1 gives an odd value from 1 to 27.
                    wife[997] = (UnityEngine.Random.RandomRange(0, 14) * 2 + gender).ToString();
                    Main.Logger.Log("997写入……");
                }

            }
        }

    }
}
