// Stand-in for the game the mod patches: its classes with only the members the mod uses, their data
// public as the mod reads it. Harmony binds patch arguments by name, so the patched methods keep the
// game's parameter names and are never inlined.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("GayMax.Tests")]

public class DateFile
{
    public static DateFile instance = new DateFile();

    public int mianActorId;

    /// <summary>The sex the player chose for a new game's hero: 1 or 2.</summary>
    public int newActorGender = 1;

    public Dictionary<int, Dictionary<int, string>> actorsDate = new Dictionary<int, Dictionary<int, string>>();
    public Dictionary<int, Dictionary<int, string>> presetActorDate = new Dictionary<int, Dictionary<int, string>>();
    public Dictionary<int, Dictionary<int, string>> ageDate = new Dictionary<int, Dictionary<int, string>>();
    public Dictionary<int, Dictionary<int, string>> goodnessDate = new Dictionary<int, Dictionary<int, string>>();
    public Dictionary<int, Dictionary<int, List<int>>> actorLife = new Dictionary<int, Dictionary<int, List<int>>>();
    public Dictionary<int, List<int[]>> actorLifeMassage = new Dictionary<int, List<int[]>>();

    /// <summary>The queue of events to show: [1] actor, [2] event id, [3] another actor.</summary>
    public List<int[]> eventId = new List<int[]>();

    private static readonly string[][] givenNames =
    {
        new[] { "云", "山", "刚", "峰" },
        new[] { "月", "兰", "雪", "芳" },
    };

    public DateFile()
    {
        // Preset types: odd ones are men (14 = "1"), even ones women ("2").
        for (int type = 1; type <= 30; type++) presetActorDate[type] = new Dictionary<int, string> { { 14, type % 2 == 1 ? "1" : "2" } };
        // Column 96: the chance out of 100 that an actor of that age has a child.
        for (int age = 0; age <= 100; age++) ageDate[age] = new Dictionary<int, string> { { 96, age < 15 || age > 60 ? "0" : "100" } };
        // Column 6: what each lover takes off a spouse's chance; column 24: a lover's chance.
        for (int goodness = 0; goodness <= 4; goodness++) goodnessDate[goodness] = new Dictionary<int, string> { { 6, "10" }, { 24, (30 + goodness * 10).ToString() } };
    }

    public int MianActorID()
    {
        return mianActorId;
    }

    /// <summary>The actor's own value, else its preset type's (997), else "0".</summary>
    public string GetActorDate(int actorId, int key, bool applyBonus)
    {
        if (actorsDate.TryGetValue(actorId, out var actor))
        {
            if (actor.TryGetValue(key, out string value)) return value;
            if (actor.TryGetValue(997, out string type) && presetActorDate.TryGetValue(int.Parse(type), out var preset) && preset.TryGetValue(key, out value)) return value;
        }
        return "0";
    }

    public string GetActorName(int actorId, bool realName, bool baseName)
    {
        return GetActorDate(actorId, 5, false) + GetActorDate(actorId, 0, false);
    }

    /// <summary>Sets the surname (29, 5) and a given name (0) that fits the actor's sex.</summary>
    public void MakeActorName(int actorId, int surnameId, string surname, bool randomName)
    {
        string[] names = givenNames[GetActorDate(actorId, 14, false) == "2" ? 1 : 0];
        actorsDate[actorId][29] = surnameId.ToString();
        actorsDate[actorId][5] = surname;
        actorsDate[actorId][0] = names[UnityEngine.Random.Range(0, names.Length)];
    }

    /// <summary>The ids kept '|'-separated in the actor's field of that type, the dead (26 > 0)
    /// left out unless asked for.</summary>
    public List<int> GetActorSocial(int actorId, int socialTyp, bool getDieActor = false)
    {
        return Ids(GetActorDate(actorId, socialTyp, false)).Where(id => getDieActor || int.Parse(GetActorDate(id, 26, false)) <= 0).ToList();
    }

    public List<int> GetActorFeature(int actorId)
    {
        return Ids(GetActorDate(actorId, 101, false));
    }

    public void ChangeActorFeature(int actorId, int oldFeatureId, int newFeatureId)
    {
        actorsDate[actorId][101] = string.Join("|", GetActorFeature(actorId).Select(id => id == oldFeatureId ? newFeatureId : id));
    }

    public int GetActorGoodness(int actorId)
    {
        return int.Parse(GetActorDate(actorId, 16, false));
    }

    /// <summary>Moves the mood (4) by value, to at most max.</summary>
    public void SetActorMood(int actorId, int value, int max, bool ignoreMax)
    {
        actorsDate[actorId][4] = System.Math.Min(max, int.Parse(GetActorDate(actorId, 4, false)) + value).ToString();
    }

    public bool HaveLifeDate(int actorId, int type)
    {
        return actorLife.TryGetValue(actorId, out var life) && life.ContainsKey(type);
    }

    public List<int> GetLifeDateList(int actorId, int type, bool deleteDate)
    {
        return HaveLifeDate(actorId, type) ? new List<int>(actorLife[actorId][type]) : new List<int>();
    }

    public int GetLifeDate(int actorId, int type, int index)
    {
        List<int> date = GetLifeDateList(actorId, type, false);
        return index < date.Count ? date[index] : 0;
    }

    /// <summary>Makes one baby of the two and returns its id in a list.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<int> MakeNewChildren(int fatherId, int motherId, bool setFather, bool setMother, List<int> childrenValue)
    {
        int babyId = actorsDate.Keys.Max() + 1;
        int type = UnityEngine.Random.Range(1, 31);
        var baby = new Dictionary<int, string>
        {
            { 997, type.ToString() }, { 14, presetActorDate[type][14] }, { 11, "0" }, { 26, "0" }, { 303, fatherId + "|" + motherId },
        };
        // The baby takes the mean of its parents' values: 15, body 61-66, skills 501-516, minds 601-614.
        foreach (int key in Enumerable.Range(61, 6).Concat(Enumerable.Range(501, 16)).Concat(Enumerable.Range(601, 14)).Append(15))
        {
            baby[key] = ((int.Parse(GetActorDate(fatherId, key, false)) + int.Parse(GetActorDate(motherId, key, false))) / 2).ToString();
        }
        AddActor(babyId, baby);
        MakeActorName(babyId, int.Parse(GetActorDate(fatherId, 29, false)), GetActorDate(fatherId, 5, false), true);
        AddSocial(fatherId, 310, babyId);
        AddSocial(motherId, 310, babyId);
        actorLife[babyId][601] = new List<int> { fatherId };
        actorLife[babyId][602] = new List<int> { motherId };
        return new List<int> { babyId };
    }

    /// <summary>Puts an actor into the world with its empty life records and messages.</summary>
    internal void AddActor(int actorId, Dictionary<int, string> date)
    {
        actorsDate[actorId] = date;
        actorLife[actorId] = new Dictionary<int, List<int>>();
        actorLifeMassage[actorId] = new List<int[]>();
    }

    internal void AddSocial(int actorId, int socialTyp, int otherId)
    {
        actorsDate[actorId][socialTyp] = string.Join("|", GetActorSocial(actorId, socialTyp, true).Append(otherId));
    }

    private static List<int> Ids(string text)
    {
        return text.Split(new[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).Where(id => id != 0).ToList();
    }
}

public class PeopleLifeAI
{
    public static PeopleLifeAI instance = new PeopleLifeAI();

    /// <summary>The events the turn shows the player.</summary>
    public List<int[]> aiTrunEvents = new List<int[]>();

    /// <summary>The actors that can still act this turn.</summary>
    internal List<int> baseActors = new List<int>();

    private void AICantMove(int actorId)
    {
        baseActors.Remove(actorId);
    }

    private void AiMoodChange(int actorId, int value)
    {
        DateFile.instance.SetActorMood(actorId, value, 100, false);
    }

    /// <summary>The game's own turn for one actor; the stand-in has nothing of its own to do.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DoTrunAIChange(int actorId, int partId, int placeId, int mianActorId, int worldId)
    {
    }
}

public class MassageWindow
{
    public static MassageWindow instance = new MassageWindow();

    /// <summary>The values of the answer the player chose.</summary>
    public List<int> eventValue = new List<int>();

    /// <summary>The shown event: [1] actor, [2] event id, [3] and [4] more actors.</summary>
    public int[] mianEventDate = new int[5];

    /// <summary>Shows DateFile.eventId[eventIndex] and takes it off the queue.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DoEvent(int eventIndex)
    {
        mianEventDate = DateFile.instance.eventId[eventIndex];
        DateFile.instance.eventId.RemoveAt(eventIndex);
    }

    /// <summary>Closes the event with the chosen answer.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void EndEvent()
    {
    }
}

public class UIDate
{
    public static UIDate instance = new UIDate();

    /// <summary>The events the turn's window shows: [0] kind, [3] the actor.</summary>
    public List<int[]> changTrunEvents = new List<int[]>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetTrunChangeWindow()
    {
        foreach (int[] trunEvent in changTrunEvents) System.Console.WriteLine("turn event: " + string.Join(",", trunEvent));
    }

    /// <summary>A turn: every living actor acts, all in one place of the world, then the window shows.</summary>
    public void TrunChange()
    {
        DateFile date = DateFile.instance;
        PeopleLifeAI.instance.baseActors = date.actorsDate.Keys.Where(id => int.Parse(date.GetActorDate(id, 26, false)) <= 0).ToList();
        foreach (int actorId in PeopleLifeAI.instance.baseActors.ToArray()) PeopleLifeAI.instance.DoTrunAIChange(actorId, 1, 1, date.MianActorID(), 1);
        SetTrunChangeWindow();
    }
}

public static class NewGame
{
    /// <summary>A new world: the hero 10001 of the chosen sex and the hero's spouse 10003 of the other.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetNewGameDate()
    {
        DateFile date = DateFile.instance;
        date.actorsDate.Clear();
        date.eventId.Clear();
        int spouseGender = 3 - date.newActorGender;
        foreach (var (actorId, sex) in new[] { (10001, date.newActorGender), (10003, spouseGender) })
        {
            date.AddActor(actorId, new Dictionary<int, string>
            {
                { 14, sex.ToString() }, { 997, (UnityEngine.Random.Range(0, 15) * 2 + sex).ToString() },
                { 11, "20" }, { 2, "0" }, { 4, "50" }, { 26, "0" }, { 3, "40000" },
            });
            date.MakeActorName(actorId, actorId, actorId == 10001 ? "太" : "林", false);
        }
        date.AddSocial(10001, 309, 10003);
        date.AddSocial(10003, 309, 10001);
        date.mianActorId = 10001;
    }
}
