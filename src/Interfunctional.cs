using System.Reflection;
using Harmony12;

namespace GayMax
{
    /// <summary>
    /// Cached reflection handles to private PeopleLifeAI members; each patch reuses them instead of
    /// looking them up per call.
    /// </summary>
    internal class Interfunctional
    {
        public static FieldInfo baseActors = AccessTools.Field(typeof(PeopleLifeAI), "baseActors");
        public static MethodInfo AICantMove = AccessTools.Method(typeof(PeopleLifeAI), "AICantMove");
        public static MethodInfo AiMoodChange = AccessTools.Method(typeof(PeopleLifeAI), "AiMoodChange");
    }
}
