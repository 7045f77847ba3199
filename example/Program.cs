using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part: loads the splash scene and runs the player loop at 60 frames a second, taking
/// typed lines from standard input (a key name holds it for a frame or for a number of seconds,
/// "click NAME", "wait SECONDS", "look", "quit").
/// </summary>
static class Program
{
	static void Main() {
		Host.Reset();
		Host.OnLog = Console.WriteLine;
		Scenes.RegisterAll();
		Host.Load("Splash");
		string line;
		while ((line = Console.ReadLine()) != null) {
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			float seconds = words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var s) ? s : 0f;
			KeyCode key;
			switch (words[0]) {
				case "quit": return;
				case "wait": Console.WriteLine("> waited " + seconds + " s"); Host.Run(seconds); break;
				case "look": Look(); break;
				case "click":
					var target = GameObject.Find(string.Join(" ", words.Skip(1)));
					if (target == null) { Console.WriteLine("> nothing named " + string.Join(" ", words.Skip(1))); break; }
					Console.WriteLine("> clicked " + target.name);
					Host.Click(target);
					Host.Step();
					break;
				default:
					if (!Enum.TryParse(words[0], true, out key)) { Console.WriteLine("> unknown command " + words[0]); break; }
					Host.Hold(key);
					if (seconds > 0f) Host.Run(seconds); else Host.Step();
					Host.Release(key);
					Host.Step();
					var dog = GameObject.FindWithTag("Player");
					Console.WriteLine("> held " + key + (dog != null ? ", the dog is at " + dog.transform.position : string.Empty));
					break;
			}
		}
	}

	static void Look() {
		Console.WriteLine("> scene " + Application.loadedLevelName + ", on screen:");
		foreach (var text in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>()) Console.WriteLine("  " + text.name + ": " + text.text);
		foreach (var text in UnityEngine.Object.FindObjectsOfType(typeof(GUIText)).Cast<GUIText>()) Console.WriteLine("  " + text.name + ": " + text.text);
		foreach (var drawn in Host.Drawn) Console.WriteLine("  drawn " + (drawn.text ?? (drawn.texture != null ? drawn.texture.name : "")) + " alpha " + drawn.color.a.ToString("0.00", CultureInfo.InvariantCulture));
	}
}
