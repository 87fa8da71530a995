// The Unity player's part: makes the start object holding Boot in a data folder, runs frames, and passes typed
// input to the UI. Commands, one a line: frames N, click <path or name>, drag <path or name> <dx> <dy> [steps],
// press <path or name>, lift <path or name>, type <name> <text>, key <KeyCode>, hold <KeyCode>, release <KeyCode>,
// screen, log, quit. The screen is printed after each command.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
	const int CommandFrames = 10, MaxStartFrames = 600;

	static void Main(string[] args)
	{
		int at = Array.IndexOf(args, "--data");
		EngineHost.Reset(at >= 0 && at + 1 < args.Length ? args[at + 1] : null);
		new GameObject("Boot").AddComponent<Battle_Royale.Boot>();
		// Unity writes the preferences when the app quits.
		AppDomain.CurrentDomain.ProcessExit += (sender, e) => PlayerPrefs.Save();
		// The first screen has settled when ten more frames leave it as it was.
		string screen = null;
		for (int n = 0; n < MaxStartFrames && screen != UIHost.PrintScreen(); n += CommandFrames)
		{
			screen = UIHost.PrintScreen();
			EngineHost.RunFrames(CommandFrames);
		}
		Console.Write(UIHost.PrintScreen());

		int logShown = EngineHost.Log.Count;
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0)
				continue;
			int frames = CommandFrames;
			try
			{
				switch (w[0])
				{
					case "quit":
						return;
					case "frames":
						frames = int.Parse(w[1]);
						break;
					case "click":
						UIHost.Click(w[1]);
						break;
					case "press":
						UIHost.PointerDown(w[1]);
						break;
					case "lift":
						UIHost.PointerUp(w[1]);
						break;
					case "drag":
						UIHost.Drag(w[1], new Vector2(Number(w[2]), Number(w[3])), w.Length > 4 ? int.Parse(w[4]) : 1);
						break;
					case "type":
						InputField input = Array.Find(UnityEngine.Object.FindObjectsOfType<InputField>(), f => f.name == w[1] && f.isActiveAndEnabled && f.interactable);
						if (input == null)
							throw new ArgumentException();
						input.text = string.Join(' ', w, 2, w.Length - 2);
						break;
					case "key":
						UIHost.TapKey(Key(w[1]));
						break;
					case "hold":
						UIHost.PressKey(Key(w[1]));
						break;
					case "release":
						UIHost.ReleaseKey(Key(w[1]));
						break;
					case "screen":
						frames = 0;
						break;
					case "log":
						for (; logShown < EngineHost.Log.Count; logShown++)
							Console.WriteLine(EngineHost.Log[logShown]);
						continue;
					default:
						throw new FormatException();
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				Console.WriteLine("commands: frames N | click <path or name> | drag <path or name> <dx> <dy> [steps] | press|lift <path or name> | type <name> <text> | key|hold|release <KeyCode> | screen | log | quit");
				continue;
			}
			EngineHost.RunFrames(frames);
			Console.WriteLine("> " + line);
			Console.Write(UIHost.PrintScreen());
		}
	}

	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static KeyCode Key(string s) => (KeyCode)Enum.Parse(typeof(KeyCode), s, true);
}
