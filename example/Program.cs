// The start: plays the engine's part. It builds the scene (Scene.cs), then reads the host's
// commands from standard input, one a line: wait SECONDS, tap NAME, send NAME METHOD [ARG],
// show; lines starting with # are skipped.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the scene in place of the engine: builds it, steps one frame, then runs each standard-input
/// command until input ends.
/// </summary>
static class Program
{
	/// <summary>
	/// An optional first argument sets Resources.Folder to its absolute path; the result is 0 even
	/// when commands fail.
	/// </summary>
	static int Main(string[] args)
	{
		if (args.Length > 0) Resources.Folder = System.IO.Path.GetFullPath(args[0]);
		Scene.Build();
		// The first frame (every Start) runs before any input, as in Unity.
		PlayerLoop.Step();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Splits into at most four words, so send's argument keeps its spaces: "send Story
			// Open a b" gives send, Story, Open and "a b".
			string[] words = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			// The command is echoed before its output, so each result can be matched to its
			// command.
			Console.WriteLine("> " + line.Trim());
			try
			{
				Run(words);
			}
			catch (Exception e)
			{
				Console.WriteLine("Error: " + e.GetType().Name + ": " + e.Message);
			}
		}
		return 0;
	}

	static void Run(string[] words)
	{
		switch (words[0])
		{
			case "wait":
				// The invariant culture makes "0.5" parse the same in every locale.
				PlayerLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "tap":
				// Tap only finds objects active in the hierarchy, and a missing or disabled button
				// prints a message instead of clicking.
				Button button = Scene.Find(words[1], true)?.GetComponent<Button>();
				if (button == null) Console.WriteLine("No active button called " + words[1]);
				else if (!button.interactable) Console.WriteLine(words[1] + " is not interactable");
				else button.onClick.Invoke();
				break;
			case "send":
				// Send also finds inactive objects, and a line with no method name gets the same
				// message as a missing object.
				GameObject target = Scene.Find(words[1], false);
				if (target == null || words.Length < 3) Console.WriteLine("No object called " + words[1]);
				else target.SendMessage(words[2], words.Length > 3 ? words[3] : null);
				break;
			case "show":
				foreach (Transform root in Scene.Roots()) Show(root, 0);
				Scene.ShowState();
				break;
			default:
				Console.WriteLine("Unknown command " + words[0] + " (wait, tap, send, show)");
				break;
		}
	}

	/// <summary>
	/// Prints the active subtree two spaces deeper per level; an inactive object hides itself and
	/// all its children.
	/// </summary>
	static void Show(Transform t, int depth)
	{
		GameObject go = t.gameObject;
		if (!go.activeSelf) return;
		string line = new string(' ', depth * 2) + go.name;
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is TextMeshProUGUI) line += " \"" + ((TextMeshProUGUI)c).text + "\"";
			else if (c is Button) line += ((Button)c).interactable ? " [button]" : " [button, disabled]";
			else if (c is Image && ((Image)c).overrideSprite != null) line += " sprite=" + ((Image)c).overrideSprite.name;
			// This is a separate if, so the material is printed even when the sprite was printed
			// too.
			if (c is Image && ((Image)c).material != null) line += " material=" + ((Image)c).material.name;
		}
		RectTransform rect = (RectTransform)t;
		if (rect.localScale != Vector3.one) line += " scale=" + rect.localScale;
		// The width is printed only for a left-anchored rect that does not stretch to the right
		// edge: anchors 0 to 0.25 print width=0.25, and a full-width bar prints none.
		if (rect.anchorMin.x == 0 && rect.anchorMax.x != 1) line += " width=" + rect.anchorMax.x.ToString("0.###", CultureInfo.InvariantCulture);
		if (rect.anchoredPosition != Vector2.zero) line += " at=" + rect.anchoredPosition;
		Console.WriteLine(line);
		for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1);
	}
}
