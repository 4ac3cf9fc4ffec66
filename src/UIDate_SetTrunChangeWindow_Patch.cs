/*
 * Before UIDate.SetTrunChangeWindow runs with OrderDoctor on, walks the turn's change events from
 * the end looking for id 254. For each one whose field 3 actor has a BabyBackup entry without 79,
 * it stores that list as the actor's 901 life record and changes feature 4002 to 4003. It then
 * removes the actor's latest 105 message, and when babyInfo[3] is 1 also removes babyInfo[1]'s
 * latest 106 message and sets that actor's mood. Finally it relabels the event 8014 and appends
 * 79. For the hero with a PureLove partner, it also puts a new event row at the front of
 * DateFile.eventId.
 */
using Harmony12;
using UnityEngine;

namespace GayMax
{
    [HarmonyPatch(typeof(UIDate), "SetTrunChangeWindow")]
    public static class UIDate_SetTrunChangeWindow_Patch
    {
        public static void Prefix()
        {
            if (Main.settings.OrderDoctor)
            {
                int taiwu = DateFile.instance.MianActorID();
                for (int i = UIDate.instance.changTrunEvents.Count - 1; i >= 0; i--)
                {
                    if (UIDate.instance.changTrunEvents[i][0] == 254)
                    {
                        int mian = UIDate.instance.changTrunEvents[i][3];
                        // The 79 marker ends up in babyInfo itself, because the 901 record is that
                        // same list, so a second 254 event for the same actor is skipped.
                        // Dictionary.Add throws if the actor already has a 901 entry.
                        if (SevenNineHospital.BabyBackup.TryGetValue(mian, out var babyInfo) && !babyInfo.Contains(79))
                        {
                            DateFile.instance.actorLife[mian].Add(901, babyInfo);
                            DateFile.instance.ChangeActorFeature(mian, 4002, 4003);
                            bool Fathertest = babyInfo[3] == 1;
                            int FatherId = babyInfo[1];
                            if(Fathertest && FatherId != 0)
                            {
                                // Each loop removes only the most recent matching message, because
                                // it breaks on the first hit from the end.
                                for (int k = DateFile.instance.actorLifeMassage[FatherId].Count - 1; k >= 0; k--)
                                {
                                    if (DateFile.instance.actorLifeMassage[FatherId][k][0] == 106)
                                    {
                                        DateFile.instance.actorLifeMassage[FatherId].Remove(DateFile.instance.actorLifeMassage[FatherId][k]);
                                        break;
                                    }
                                }
                                DateFile.instance.SetActorMood(FatherId, 25, 100, false);
                            }
                            for (int j = DateFile.instance.actorLifeMassage[mian].Count - 1; j >= 0; j--)
                            {
                                if (DateFile.instance.actorLifeMassage[mian][j][0] == 105)
                                {
                                    DateFile.instance.actorLifeMassage[mian].Remove(DateFile.instance.actorLifeMassage[mian][j]);
                                    break;
                                }
                            }
                            DateFile.instance.SetActorMood(mian, 50, 100, false);
                            UIDate.instance.changTrunEvents[i][0] = 8014;
                            DateFile.instance.actorLife[mian][901].Add(79);
                            Main.Logger.Log("手术成功！");
                            if(mian == taiwu && Fathertest && StarFall.PureLove(taiwu, FatherId))
                            {
                                // The row puts the partner in fields 1 and 3 and the event id in
                                // field 2.
                                int[] penisVagina = new[]
                                {
                                    0,
                                    FatherId,
                                    801100001,
                                    FatherId
                                };
                                DateFile.instance.eventId.Insert(0, penisVagina);
                            }
                            
                        }
                    }
                }
            }
        }
    }
}
