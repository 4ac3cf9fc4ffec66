using System;
using System.Collections.Generic;
using System.IO;
using GayMax;
using UnityEngine;
using Xunit;
using static UnityModManagerNet.UnityModManager;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GayMax.Tests
{
    /// <summary>
    /// The mod, loaded once per run as the mod manager loads it, on a folder that already holds a
    /// Settings.xml; and a new world for each test.
    /// </summary>
    public static class Mod
    {
        public static readonly ModEntry Entry;
        public static readonly bool Loaded;
        public static readonly Settings LoadedSettings;

        static Mod()
        {
            string path = Path.Combine(Path.GetTempPath(), "GayMax.Tests." + Guid.NewGuid());
            Directory.CreateDirectory(path);
            File.WriteAllText(Path.Combine(path, "Settings.xml"), "<Settings><OrderDoctor>true</OrderDoctor></Settings>");
            Entry = new ModEntry(new ModInfo { Id = "GayMax", DisplayName = "GayMax", Version = "1.0.0", EntryMethod = "GayMax.Main.Load" }, path);
            Loaded = Main.Load(Entry);
            LoadedSettings = Main.settings;
            Entry.OnToggle(Entry, true);
        }

        public static DateFile Date => DateFile.instance;

        /// <summary>A new game (hero 10001, spouse 10003) with the given settings and nothing queued.</summary>
        public static void NewWorld(Settings settings, int heroGender = 1)
        {
            Main.settings = settings;
            Date.newActorGender = heroGender;
            NewGame.SetNewGameDate();
            PeopleLifeAI.instance.aiTrunEvents.Clear();
            UIDate.instance.changTrunEvents.Clear();
            SevenNineHospital.BabyBackup.Clear();
        }

        /// <summary>A same-sex married pair whose turn is sure to choose each other.</summary>
        public static void SameSexPair(Settings settings)
        {
            settings.Togayther = true;
            NewWorld(settings);
            foreach (int id in new[] { 10001, 10003 })
            {
                Date.actorsDate[id][4] = "100";
                Date.actorsDate[id][101] = "4001";
            }
        }

        /// <summary>The hero's spouse 10003 takes over as the hero, as an heir does.</summary>
        public static void Heir()
        {
            Date.mianActorId = 10003;
        }

        public static void Actor(int id, string sex)
        {
            Date.AddActor(id, new Dictionary<int, string> { { 14, sex }, { 11, "20" }, { 2, "0" }, { 4, "50" }, { 26, "0" }, { 3, "40000" } });
        }

        public static void Link(int a, int type, int b)
        {
            Date.AddSocial(a, type, b);
            Date.AddSocial(b, type, a);
        }

        /// <summary>One frame of the panel with the player's click or typed text; returns what it printed.</summary>
        public static string Frame(string click = null, string typed = null)
        {
            GUILayout.click = click;
            GUILayout.typed = typed;
            GUI.changed = false;
            try
            {
                return Output(() => Entry.OnGUI(Entry));
            }
            finally
            {
                GUILayout.click = GUILayout.typed = null;
            }
        }

        public static string Output(Action action)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        public static List<int> Life(int actorId)
        {
            return Date.GetLifeDateList(actorId, 901, false);
        }
    }
}
