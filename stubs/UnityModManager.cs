// Stand-in for Unity Mod Manager: the mod's manifest, its entry with the callbacks the manager
// calls, its logger, and settings kept as Settings.xml in the mod's folder.
using System;
using System.IO;
using System.Xml.Serialization;

namespace UnityModManagerNet
{
    public class UnityModManager
    {
        public class ModInfo
        {
            public string Id;
            public string DisplayName;
            public string Version;
            public string EntryMethod;
        }

        public class ModEntry
        {
            public ModInfo Info;
            public string Path;
            public ModLogger Logger;
            public Func<ModEntry, bool, bool> OnToggle;
            public Action<ModEntry> OnGUI;
            public Action<ModEntry> OnSaveGUI;

            public ModEntry(ModInfo info, string path)
            {
                Info = info;
                Path = path;
                Logger = new ModLogger(info.Id);
            }

            public class ModLogger
            {
                private readonly string id;

                public ModLogger(string id)
                {
                    this.id = id;
                }

                public void Log(string str)
                {
                    Console.WriteLine("[" + id + "] " + str);
                }
            }
        }

        public class ModSettings
        {
            public virtual void Save(ModEntry modEntry)
            {
                Save(this, modEntry);
            }

            public static void Save<T>(T data, ModEntry modEntry) where T : ModSettings, new()
            {
                using (FileStream stream = File.Create(GetPath(modEntry)))
                {
                    new XmlSerializer(data.GetType()).Serialize(stream, data);
                }
            }

            /// <summary>A new T where the mod's folder holds no Settings.xml.</summary>
            public static T Load<T>(ModEntry modEntry) where T : ModSettings, new()
            {
                string path = GetPath(modEntry);
                if (!File.Exists(path)) return new T();
                using (FileStream stream = File.OpenRead(path))
                {
                    // A Settings.xml that fails to parse throws out of this stub's Load, whereas
                    // Unity Mod Manager's Load logs the error and returns a new T.
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }

            private static string GetPath(ModEntry modEntry)
            {
                return System.IO.Path.Combine(modEntry.Path, "Settings.xml");
            }
        }
    }
}
