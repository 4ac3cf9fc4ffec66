/*
 * Entry point and settings screen for the mod under Unity Mod Manager. Load applies every Harmony
 * patch in the assembly, loads Settings and wires the toggle, GUI and save callbacks, then
 * registers two resource folders with BaseResourceMod. OnGUI draws toggles bound straight to the
 * Settings fields. Once a save is loaded, it also shows buttons that edit one actor's data, chosen
 * by CallMyName, or queue a letter through StarFall. OnSaveGUI persists Settings when the manager
 * asks.
 */
using Harmony12;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using UnityModManagerNet;
using static UnityModManagerNet.UnityModManager;
using System.IO;

namespace GayMax
{
    /// <summary>
    /// Public fields are what ModSettings.Save writes and ModSettings.Load reads back, so a renamed
    /// field loses its stored value.
    /// </summary>
    public class Settings : ModSettings
    {
        public override void Save(ModEntry modEntry)
        {
            ModSettings.Save<Settings>(this, modEntry);
        }

		public bool Togayther;

		public bool SuperGay;

		public bool JoyOfLove;

		public bool SongOfPraises;

		public bool HeroGetbaby;

		public bool BelovedGetbaby;

		public bool SeteventOverdrive;

        public bool SeteventStandby;

        public bool OathOfEternity;

        public bool OrderDoctor;

        public bool SameDream;

        public bool Gonly;

        public bool Lonly;

        public bool Jmswzyk;

        /// <summary>
        /// Actor id typed on the settings screen; 0 when the text does not parse.
        /// </summary>
        public int CallMyName;

        public List<int> Memory = new List<int>();
    }

    public static class Main
    {
        public static bool Load(ModEntry modEntry)
        {
            HarmonyInstance harmonyInstance = HarmonyInstance.Create(modEntry.Info.Id);
            harmonyInstance.PatchAll(Assembly.GetExecutingAssembly());
            // Settings is assigned only after PatchAll, so patched code that runs during patching
            // would see Main.settings still null.
            Main.settings = ModSettings.Load<Settings>(modEntry);
            Main.Logger = modEntry.Logger;
            modEntry.OnToggle = new Func<ModEntry, bool, bool>(Main.OnToggle);
            modEntry.OnGUI = new Action<ModEntry>(Main.OnGUI);
            modEntry.OnSaveGUI = new Action<ModEntry>(Main.OnSaveGUI);
            // The two folders are resolved under the mod's install path and handed to
            // BaseResourceMod, one through registModResDir and one through registModSpriteDir.
            string text = System.IO.Path.Combine(modEntry.Path, "ExtraHappiness");//文本文件
            Main.Logger.Log(" resdir :" + text);
            BaseResourceMod.Main.registModResDir(modEntry, text);
            string text2 = System.IO.Path.Combine(modEntry.Path, "FakeHappiness");//图片文件
            Main.Logger.Log(" resdir[Texsture] :" + text2);
            BaseResourceMod.Main.registModSpriteDir(modEntry, text2);
            return true;
        }

        public static bool OnToggle(ModEntry modEntry, bool value)
        {
            bool result;
            if (!value)
            {
                result = false;
            }
            else
            {
                Main.enabled = value;
                result = true;
            }
            return result;
        }

        private static void OnGUI(ModEntry modEntry)
        {
            DateFile instance = DateFile.instance;//全局变量
            // True when there is no DateFile, no actor table, or no entry for the hero id, so the
            // actor buttons below stay hidden until a save with a hero is loaded.
            bool noSave = instance == null || instance.actorsDate == null || !instance.actorsDate.ContainsKey(instance.mianActorId);
            // Every Begin call must be matched by its End call on every path, including the early
            // returns, or Unity's layout raises an error.
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            GUILayout.Label("基/姬友传说篇", new GUILayoutOption[0]);
			GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            // Each toggle writes its current state straight back into settings on every GUI pass,
            // so a change takes effect at once and is stored only when OnSaveGUI runs.
            Main.settings.Togayther = GUILayout.Toggle(Main.settings.Togayther, "开启基/姬友传说", new GUILayoutOption[0]);
            Main.settings.SuperGay = GUILayout.Toggle(Main.settings.SuperGay, "让世界充满基/姬佬", new GUILayoutOption[0]);
            GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			GUILayout.Label("爱之奇迹篇", new GUILayoutOption[0]);
			GUILayout.EndHorizontal();
			GUILayout.BeginVertical(new GUILayoutOption[0]);
            Main.settings.JoyOfLove = GUILayout.Toggle(Main.settings.JoyOfLove, "获得爱之奇迹", new GUILayoutOption[0]);
			GUILayout.EndVertical();
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            Main.settings.SongOfPraises = GUILayout.Toggle(Main.settings.SongOfPraises, "将爱之奇迹传递给NPC", new GUILayoutOption[0]);
            Main.settings.HeroGetbaby = GUILayout.Toggle(Main.settings.HeroGetbaby, "太吾受孕(优先)", new GUILayoutOption[0]);
            Main.settings.BelovedGetbaby = GUILayout.Toggle(Main.settings.BelovedGetbaby, "基/姬友受孕", new GUILayoutOption[0]);
            Main.settings.SeteventOverdrive = GUILayout.Toggle(Main.settings.SeteventOverdrive, "显示季节事件提示", new GUILayoutOption[0]);
            Main.settings.SeteventStandby = GUILayout.Toggle(Main.settings.SeteventStandby, "显示特殊事件提示", new GUILayoutOption[0]);
            GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            GUILayout.Label("神之宣告篇", new GUILayoutOption[0]);
			GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            Main.settings.SameDream = GUILayout.Toggle(Main.settings.SameDream, "同性的后代与亲代性别相同（最优先）", new GUILayoutOption[0]);
            Main.settings.Lonly = GUILayout.Toggle(Main.settings.Lonly, "新生儿全为女婴（次优）", new GUILayoutOption[0]);
            Main.settings.Gonly = GUILayout.Toggle(Main.settings.Gonly, "新生儿全为男婴", new GUILayoutOption[0]);
            Main.settings.Jmswzyk = GUILayout.Toggle(Main.settings.Jmswzyk, "太吾与太吾的基/姬友必生蛐蛐", new GUILayoutOption[0]);
			GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            GUILayout.Label("Coda:永恒思念（施工中…）", new GUILayoutOption[0]);
			GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            Main.settings.OathOfEternity = GUILayout.Toggle(Main.settings.OathOfEternity, "开启纯爱模式", new GUILayoutOption[0]);
            Main.settings.OrderDoctor = GUILayout.Toggle(Main.settings.OrderDoctor, "产科预约", new GUILayoutOption[0]);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal(new GUILayoutOption[0]);
            GUILayout.Label("恋爱最终章·继章（升级中…）", new GUILayoutOption[0]);
            GUILayout.EndHorizontal();
            GUILayout.BeginVertical(new GUILayoutOption[0]);
            if (noSave)
            {
                GUILayout.Label("存档未载入!", new GUILayoutOption[0]);
            }
            else
            {
                if (GUILayout.Button("寻找爱", new GUILayoutOption[]
                {
                    GUILayout.Width(120f)
                }))
                {
                    Main.Logger.Log(instance.MianActorID().ToString());
                }
                GUILayout.Label("请输入你的辛运数字", new GUILayoutOption[]
                {
                    GUILayout.ExpandWidth(false)
                });
                // At most 9 characters, so any string of digits fits an int. A value such as "12a"
                // fails TryParse and resets CallMyName to 0.
                string s = GUILayout.TextField(Main.settings.CallMyName.ToString(), 9, new GUILayoutOption[]
                {
                    GUILayout.Width(100f)
                });
                // GUI.changed is also set by controls drawn earlier in this pass, so toggling any
                // box above re-parses the field too.
                if (GUI.changed)
                {
                    int num;
                    if (int.TryParse(s, out num))
                    {
                        Main.settings.CallMyName = num;
                    }
                    else
                    {
                        Main.settings.CallMyName = 0;
                    }
                }
                int num2 = Main.settings.CallMyName;
                // Acts only when the id exists in actorsDate, since GetActorDate and the indexer
                // below need a real actor.
                if (GUILayout.Button("呼唤爱", new GUILayoutOption[]
                {
                    GUILayout.Width(120f)
                }) && instance.actorsDate.ContainsKey(num2))
                {
                    // A field 26 value of zero or less marks field 21 as "1"; any positive value
                    // takes the branch whose log message says the actor is dead.
                    if (int.Parse(DateFile.instance.GetActorDate(num2, 26, false)) <= 0)
                    {
                        instance.actorsDate[num2][21] = "1";
                    }
                    else
                    {
                        string actorName = DateFile.instance.GetActorName(num2, true, false);
                        Main.Logger.Log("[" + actorName + "]已经死了，[" + actorName + "]不想变弯，你考虑过[" + actorName + "]吗？");
                        Main.Logger.Log("不！你只考虑你自己");
                    }
                    // Reads field 21 back, so the message also appears when it was already "1"
                    // before this click.
                    if (instance.GetActorDate(num2, 21, false) == "1")
                    {
                        Main.Logger.Log("Your love is delivered.");
                    }
                    // Closes the vertical group opened before the buttons, so the early return
                    // leaves layout balanced.
                    GUILayout.EndVertical();
                    return;
                }
                if (GUILayout.Button("伪娘伪郎调教计划", new GUILayoutOption[]
                {
                    GUILayout.Width(200f)
                }) && instance.actorsDate.ContainsKey(num2))
                {
                    // Swaps field 17 between "0" and "1"; any other value passes both checks
                    // unchanged, yet the log still reports success.
                    if (int.Parse(DateFile.instance.GetActorDate(num2, 26, false)) <= 0)
                    {
                        string actorDate = DateFile.instance.GetActorDate(num2, 17, false);
                        if (actorDate == "1")
                        {
                            // The second check reads the saved local actorDate, not the new value,
                            // so a "1" turned into "0" is not flipped back.
                            instance.actorsDate[num2][17] = "0";
                        }
                        if (actorDate == "0")
                        {
                            instance.actorsDate[num2][17] = "1";
                        }
                        Main.Logger.Log("调教完了");
                    }
                    else
                    {
                        string actorName = DateFile.instance.GetActorName(num2, true, false);
                        Main.Logger.Log("[" + actorName + "]已经死了，[" + actorName + "]不想被调教，你考虑过[" + actorName + "]吗？");
                        Main.Logger.Log("不！你只考虑你自己");
                    }
                    if (instance.GetActorDate(num2, 21, false) == "1")
                    {
                        Main.Logger.Log("Your love is delivered.");
                    }
                    GUILayout.EndVertical();
                    return;
                }
                // Queues the letter at the front of the event list through StarFall.LetterForYou,
                // for the hero's first living spouse or the hero.
                if (GUILayout.Button("特别鸣谢", new GUILayoutOption[]
                {
                    GUILayout.Width(200f)
                }))
                {
                    StarFall.LetterForYou();
                }
            }
            GUILayout.EndVertical();
        }

        private static void OnSaveGUI(ModEntry modEntry)
        {
            // Writes every public Settings field through ModSettings.Save, including the toggles
            // set directly in OnGUI.
            Main.settings.Save(modEntry);
        }

        public static bool enabled;

        public static Settings settings;

        public static ModEntry.ModLogger Logger;
    }
}
