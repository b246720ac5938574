// The start: builds the scene, then reads a command a line from standard input and prints what the
// game shows after each. --seed N fixes Random; --prefs FILE keeps PlayerPrefs in that file.
using System;
using System.IO;
using UnityEngine;

int seedAt = Array.IndexOf(args, "--seed");
if (seedAt >= 0) UnityEngine.Random.InitState(int.Parse(args[seedAt + 1]));
int prefsAt = Array.IndexOf(args, "--prefs");
PlayerPrefs.UseFile(prefsAt >= 0 ? args[prefsAt + 1] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dungeon-prefs.json"));
Debug.quiet = true;

var host = new Host(Path.Combine(AppContext.BaseDirectory, "Data"));
Console.Write(host.Show());
string line;
while ((line = Console.ReadLine()) != null) {
	if (line.Trim().Length == 0) continue;
	Console.WriteLine("> " + line.Trim());
	Console.Write(host.Do(line));
}
