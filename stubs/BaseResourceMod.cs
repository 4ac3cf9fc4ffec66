// Stand-in for the resource mod BaseResourceMod: it records each mod's folders of texts and of
// pictures under the mod's id, where a caller can read them back.
using System.Collections.Generic;
using static UnityModManagerNet.UnityModManager;

namespace BaseResourceMod
{
    public static class Main
    {
        public static Dictionary<string, string> resDirs = new Dictionary<string, string>();
        public static Dictionary<string, string> spriteDirs = new Dictionary<string, string>();

        public static void registModResDir(ModEntry modEntry, string dir)
        {
            resDirs[modEntry.Info.Id] = dir;
            modEntry.Logger.Log("registered texts: " + dir);
        }

        public static void registModSpriteDir(ModEntry modEntry, string dir)
        {
            spriteDirs[modEntry.Info.Id] = dir;
            modEntry.Logger.Log("registered pictures: " + dir);
        }
    }
}
