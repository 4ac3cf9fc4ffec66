// The start: plays the mod manager and the game for the mod built beside this program.
// Arguments, in order: newgame starts a new game, turn ends a turn, =TEXT types TEXT into the
// panel's field, any other argument clicks the toggle or button of that label.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using static UnityModManagerNet.UnityModManager;

string modPath = AppContext.BaseDirectory;
var info = JsonSerializer.Deserialize<ModInfo>(File.ReadAllText(Path.Combine(modPath, "Info.json")), new JsonSerializerOptions { IncludeFields = true });
var modEntry = new ModEntry(info, modPath);
int dot = info.EntryMethod.LastIndexOf('.');
Type entryType = Assembly.LoadFrom(Path.Combine(modPath, info.Id + ".dll")).GetType(info.EntryMethod.Substring(0, dot));
MethodInfo load = entryType.GetMethod(info.EntryMethod.Substring(dot + 1), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
Console.WriteLine("loaded: " + load.Invoke(null, new object[] { modEntry }));
Run(() => Console.WriteLine("switched on: " + modEntry.OnToggle(modEntry, true)));
foreach (string arg in args)
{
    if (arg == "newgame") Run(NewGame.SetNewGameDate);
    else if (arg == "turn") Run(UIDate.instance.TrunChange);
    else
    {
        if (arg.StartsWith("=")) GUILayout.typed = arg.Substring(1);
        else GUILayout.click = arg;
        GUI.changed = false;
        Run(() => modEntry.OnGUI(modEntry));
        GUILayout.typed = GUILayout.click = null;
    }
}
Run(() => modEntry.OnSaveGUI(modEntry));

DateFile date = DateFile.instance;
foreach (int actorId in new[] { 10001, 10003 })
{
    string fields = string.Join(" ", new[] { 14, 17, 21, 997 }.Select(key => key + "=" + date.GetActorDate(actorId, key, false)));
    Console.WriteLine(actorId + ": " + fields + " 901=[" + string.Join(",", date.GetLifeDateList(actorId, 901, false)) + "]");
}
Print("eventId", date.eventId);
Print("aiTrunEvents", PeopleLifeAI.instance.aiTrunEvents);
Print("changTrunEvents", UIDate.instance.changTrunEvents);

void Print(string name, System.Collections.Generic.List<int[]> events)
{
    Console.WriteLine(name + ": " + string.Join(" ", events.Select(e => "{" + string.Join(",", e) + "}")));
}

// An exception thrown by the mod is logged, as the mod manager does, and the run goes on.
void Run(Action action)
{
    try
    {
        action();
    }
    catch (Exception ex)
    {
        modEntry.Logger.Log(ex.ToString());
    }
}
