using System;
using System.Reflection;
using Harmony12;
using UnityModManagerNet;

namespace GayMax
{
    /// <summary>
    /// Unity Mod Manager entry class: Load is the entry point, and OnToggle adds or removes every
    /// Harmony patch in this assembly.
    /// </summary>
    public static class Main
    {
        public static bool enabled;
        public static Settings settings;
        public static UnityModManager.ModEntry.ModLogger Logger;

        private static bool Load(UnityModManager.ModEntry modEntry)
        {
            try
            {
                Logger = modEntry.Logger;
                // If loading the settings throws, the catch logs it and returns false, and the mod
                // is not loaded.
                settings = (Settings)Settings.Load<Settings>(modEntry);
                modEntry.OnToggle = OnToggle;
                modEntry.OnGUI = OnGUI;
                modEntry.OnSaveGUI = OnSaveGUI;
                modEntry.Logger.Log("[" + modEntry.Info.DisplayName + "]Launching...");
            }
            catch (Exception ex)
            {
                modEntry.Logger.LogException("Failed to load " + modEntry.Info.DisplayName, ex);
                return false;
            }
            return true;
        }

        private static bool OnToggle(UnityModManager.ModEntry modEntry, bool value)
        {
            if (value)
            {
                // The Harmony id is the mod id so that disabling can unpatch exactly these patches
                // by the same id.
                var harmony = HarmonyInstance.Create(modEntry.Info.Id);
                harmony.PatchAll(Assembly.GetExecutingAssembly());
                modEntry.OnUpdate = OnUpdate;
            }
            else
            {
                // The update hook is detached before unpatching, so no update runs while patches
                // are being removed.
                modEntry.OnUpdate = null;
                HarmonyInstance.Create(modEntry.Info.Id).UnpatchAll(modEntry.Info.Id);
            }
            // The patches also read this flag, so it must track the toggle state.
            enabled = value;
            return true;
        }

        private static void OnGUI(UnityModManager.ModEntry modEntry)
        {
            settings.Draw(modEntry);
        }

        private static void OnSaveGUI(UnityModManager.ModEntry modEntry)
        {
            settings.Save(modEntry);
        }
        private static void OnUpdate(UnityModManager.ModEntry modEntry, float z)
        {
            settings.OnUpdate(modEntry);
        }
    }
}
