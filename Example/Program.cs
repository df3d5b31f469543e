// The start: a console host that plays the engine's part for the game's scripts (see README.md).
using System;
using System.IO;
using System.Linq;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Program
{
	/// <summary>
	/// Loads the title scene first, then runs one command per input line until input ends, when
	/// ReadLine returns null.
	/// </summary>
	public static void Main()
	{
		Scenes.Register();
		Commands.Execute("scene TitleMenu", Console.Out);
		string line;
		while ((line = Console.ReadLine()) != null) {
			// Each line is echoed with "> " before its output, so the transcript pairs every
			// command with what it prints.
			Console.WriteLine("> " + line);
			// A failing command, such as "wait" with no number (IndexOutOfRangeException) or an
			// unparsable number, prints its message, and the loop goes on with the next line.
			try {
				Commands.Execute(line, Console.Out);
			} catch (Exception e) {
				Console.WriteLine("error: " + e.Message);
			}
		}
	}
}

/// <summary>
/// The player's commands, one a line, as the README lists them.
/// </summary>
public static class Commands
{
	/// <summary>
	/// The line is trimmed and split on single spaces: the first word picks the command and the
	/// later words are its arguments. An empty line gives words[0] == "" and does nothing.
	/// </summary>
	public static void Execute(string line, TextWriter output)
	{
		string[] words = line.Trim().Split(' ');
		switch (words[0]) {
		case "scene":
			SceneManager.LoadScene(words[1]);
			// A frame runs after the load, before the next command reads the scene.
			EngineHost.Frame();
			break;
		case "wait":
			EngineHost.Run(Number(words[1]));
			break;
		case "hold":
			// The key stays down for the whole run, and the last frame lets scripts see it
			// released.
			Input.SetKey(Key(words[1]), true);
			EngineHost.Run(Number(words[2]));
			Input.SetKey(Key(words[1]), false);
			EngineHost.Frame();
			break;
		case "press":
			// The key is down for exactly one frame, then up for one frame.
			Input.SetKey(Key(words[1]), true);
			EngineHost.Frame();
			Input.SetKey(Key(words[1]), false);
			EngineHost.Frame();
			break;
		case "click":
			EngineHost.PointerDown(Find(words[1]));
			EngineHost.Frame();
			EngineHost.PointerUp();
			EngineHost.Frame();
			break;
		case "touch":
			EngineHost.PointerDown(Find(words[1]));
			EngineHost.Run(Number(words[2]));
			// What the finger shows held, just before it lifts.
			foreach (GameObject key in EngineHost.Objects.Where(Held)) {
				output.WriteLine("held: " + key.name);
			}
			EngineHost.PointerUp();
			EngineHost.Frame();
			break;
		case "drag":
			EngineHost.PointerDown(Find(words[1]));
			EngineHost.Frame();
			// The totals in words[2] and words[3] are split into five equal steps, one a frame.
			// For example, "drag X 100 -50" moves by (20, -10) five times.
			for (int i = 0; i < 5; i++) {
				EngineHost.PointerMove(new Vector2(Number(words[2]) / 5, Number(words[3]) / 5));
				EngineHost.Frame();
			}
			EngineHost.PointerUp();
			EngineHost.Frame();
			break;
		case "type":
			// The text is the rest of the line as typed, spaces included.
			string typed = line.TrimStart();
			// The search starts after "type ", so it finds the space that ends the target name.
			// For "type Name hi there" start is 10 and the text is "hi there". With nothing after
			// the name IndexOf gives -1, start is 0, and the field is emptied.
			int start = typed.IndexOf(' ', "type ".Length) + 1;
			// GetComponentInChildren also searches the object itself, so a Text on the found
			// object is the one set.
			Find(words[1]).GetComponentInChildren<Text>().text = start > 0 ? typed.Substring(start) : string.Empty;
			break;
		case "platform":
			// The name is matched case-insensitively; a name that is not a RuntimePlatform member
			// throws.
			Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), words[1], true);
			break;
		case "show":
			Show(output);
			break;
		case "":
			break;
		default:
			output.WriteLine("unknown command: " + words[0]);
			break;
		}
	}

	static float Number(string word)
	{
		// Invariant culture makes "0.5" parse the same under any machine locale.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	static KeyCode Key(string word)
	{
		// The KeyCode name is matched case-insensitively, so "leftarrow" works.
		return (KeyCode)Enum.Parse(typeof(KeyCode), word, true);
	}

	static GameObject Find(string name)
	{
		// An object is found by its name, or else a button by the text it shows (the item list's buttons).
		GameObject target = EngineHost.Objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name)
			?? EngineHost.Objects.FirstOrDefault(o => o.activeInHierarchy && o.GetComponent<Button>() != null && o.GetComponentInChildren<Text>() != null && o.GetComponentInChildren<Text>().text == name);
		// The throw reaches Main, which prints "error: no active object named ...". When names
		// repeat, the first match in EngineHost.Objects order wins.
		if (target == null) {
			throw new ArgumentException("no active object named " + name);
		}
		return target;
	}

	/// <summary>A cross key shown held: AndroidButton_UI darkens its Image.</summary>
	static bool Held(GameObject obj)
	{
		// AndroidButton_UI scales the default colour by 0.6 on pointer down, so a white key reads
		// r 0.6 while held and 1 after release.
		return obj.activeInHierarchy && obj.GetComponent<AndroidButton_UI>() != null && obj.GetComponent<Image>().color.r < 1f;
	}

	static void Show(TextWriter output)
	{
		// Prints one line per fact: active objects in EngineHost.Objects order, then GUI draws,
		// flags and items.
		output.WriteLine("scene: " + SceneManager.GetActiveScene().name);
		foreach (GameObject obj in EngineHost.Objects.Where(o => o.activeInHierarchy)) {
			Text text = obj.GetComponent<Text>();
			if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) {
				// The parent's name tells apart the many children named "Text", and escaped
				// newlines keep one line per entry.
				output.WriteLine("text " + (obj.transform.parent != null ? obj.transform.parent.name + "/" : "") + obj.name + ": " + text.text.Replace("\n", "\\n"));
			}
			Image image = obj.GetComponent<Image>();
			if (image != null && obj.GetComponent<FadeImageManagerAttach>() != null) {
				// "0.##" trims the digits: alpha 0.5 prints "0.5", 1 prints "1" and 0.333 prints
				// "0.33".
				output.WriteLine("image " + obj.name + ": alpha " + image.color.a.ToString("0.##", CultureInfo.InvariantCulture));
			}
			if (Held(obj)) {
				output.WriteLine("held: " + obj.name);
			}
			MyCharacterController character = obj.GetComponent<MyCharacterController>();
			if (character != null) {
				Vector3 place = obj.transform.localPosition;
				output.WriteLine((character.isPlayer ? "player" : obj.name) + ": (" + place.x.ToString("0.##", CultureInfo.InvariantCulture) + ", "
					+ place.y.ToString("0.##", CultureInfo.InvariantCulture) + ") facing " + character.dirState + (character.isRun ? ", running" : ", walking")
					+ (character.isControl ? "" : ", no control"));
			}
			foreach (AudioSource source in obj.GetComponents<AudioSource>().Where(s => s.isPlaying)) {
				output.WriteLine("sound: " + source.clip.name + " volume " + source.volume.ToString("0.##", CultureInfo.InvariantCulture));
			}
		}
		// A draw with text prints as a label. One without text prints only while its colour is
		// visible, with alpha above 0.
		foreach (GUIDraw draw in EngineHost.Drawn) {
			if (draw.text != null) {
				output.WriteLine("label: " + draw.text);
			} else if (draw.color.a > 0f) {
				output.WriteLine("fade: " + draw.color);
			}
		}
		FlagManager flagManager = SingletonMonoBehaviour<FlagManager>.Instance;
		if (flagManager != null) {
			// Only flags with nonzero values are listed.
			output.WriteLine("flags: " + string.Join(", ", flagManager.flags.Where(f => f.Value != 0).Select(f => f.Key + "=" + f.Value)));
		}
		ItemManager itemManager = SingletonMonoBehaviour<ItemManager>.Instance;
		if (itemManager != null) {
			// Each itemList entry is a key into items, and the names print in itemList order.
			output.WriteLine("items: " + string.Join(", ", itemManager.itemList.Select(i => itemManager.items[i].name)));
		}
	}
}
