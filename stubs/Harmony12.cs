// Stand-in for the mod manager's Harmony 1.2 build: the two calls the mod makes, handed on to the
// real Lib.Harmony 2, which does the patching.
using System;
using System.Reflection;

namespace Harmony12
{
    [AttributeUsage(AttributeTargets.Class)]
    public class HarmonyPatch : Attribute
    {
        public Type type;
        public string methodName;

        public HarmonyPatch(Type type, string methodName)
        {
            this.type = type;
            this.methodName = methodName;
        }
    }

    public class HarmonyInstance
    {
        private readonly HarmonyLib.Harmony harmony;

        private HarmonyInstance(string id)
        {
            harmony = new HarmonyLib.Harmony(id);
        }

        public static HarmonyInstance Create(string id)
        {
            return new HarmonyInstance(id);
        }

        /// <summary>
        /// Patches, for every class of the assembly that carries HarmonyPatch, the named method with
        /// that class's static Prefix and Postfix.
        /// </summary>
        public void PatchAll(Assembly assembly)
        {
            foreach (Type patchClass in assembly.GetTypes())
            {
                HarmonyPatch patch = patchClass.GetCustomAttribute<HarmonyPatch>();
                if (patch == null) continue;
                harmony.Patch(HarmonyLib.AccessTools.Method(patch.type, patch.methodName), Part(patchClass, "Prefix"), Part(patchClass, "Postfix"));
            }
        }

        private static HarmonyLib.HarmonyMethod Part(Type patchClass, string name)
        {
            MethodInfo method = patchClass.GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return method == null ? null : new HarmonyLib.HarmonyMethod(method);
        }
    }
}
