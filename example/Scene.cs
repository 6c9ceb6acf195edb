// The scene as Unity would load it: objects, components, serialized fields and button wiring,
// built in code. Each feature adds its objects here.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

static class Scene
{
	static readonly List<GameObject> roots = new List<GameObject>();

	public static void Build()
	{
		// Built inactive and then activated, so every script has its serialized fields before its Awake.
		GameObject canvas = Root("Canvas");
		canvas.SetActive(false);
		BuildGame(canvas.transform);
		BuildAds(canvas.transform);
		BuildStory(canvas.transform);
		canvas.SetActive(true);
	}

	/// <summary>The Game first, so it wakes first; the shop view with its gem count; the navigation.</summary>
	static void BuildGame(Transform canvas)
	{
		var game = Add<DriftwoodIsland.Game>("Game", canvas);
		var shop = Add<DriftwoodIsland.ShopView>("Shop", canvas);
		Set(shop, "gemsText", Text("Gems", shop.transform));
		Set(game, "shopView", shop);
		Set(game, "navigation", Add<DriftwoodIsland.Navigation>("Navigation", canvas));
	}

	static void BuildAds(Transform canvas)
	{
		AdsManager ads = Add<AdsManager>("AdsManager", canvas);
		Button("TestVideoButton", canvas, ads.ShowTestVideo);
	}

	/// <summary>The pirate event at the pirate cove; the story view with its text and choice buttons; the cove's button opens its story.</summary>
	static void BuildStory(Transform canvas)
	{
		var pirates = Add<PirateManager>("Pirates", canvas);
		Set(pirates, "location", "location_pirate_cove");
		Set(pirates, "numberOfTries", 3);
		var view = Add<DriftwoodIsland.StoryView>("Story", canvas);
		Set(view, "text", Text("StoryText", view.transform));
		var choices = new List<Button>();
		for (int i = 0; i < 3; i++)
		{
			int index = i;
			choices.Add(Button("choice" + (i + 1), view.transform, () => view.Choose(index)));
			choices[i].gameObject.AddComponent<TextMeshProUGUI>();
			choices[i].gameObject.SetActive(false);
		}
		Set(view, "choices", choices);
		Button("PirateCove", canvas, () => view.Open("location_pirate_cove"));
	}

	/// <summary>Prints the game state that no object on screen shows.</summary>
	public static void ShowState()
	{
	}

	public static IEnumerable<Transform> Roots() { return roots.Where(r => r != null).Select(r => r.transform); }

	public static GameObject Find(string name, bool activeOnly)
	{
		return Roots().SelectMany(All).Select(t => t.gameObject)
			.FirstOrDefault(go => go.name == name && (!activeOnly || go.activeInHierarchy));
	}

	static IEnumerable<Transform> All(Transform t)
	{
		yield return t;
		for (int i = 0; i < t.childCount; i++) foreach (Transform c in All(t.GetChild(i))) yield return c;
	}

	static GameObject Root(string name)
	{
		var go = new GameObject(name);
		roots.Add(go);
		return go;
	}

	static GameObject Add(string name, Transform parent, bool active = true)
	{
		var go = new GameObject(name);
		go.SetActive(active);
		go.transform.SetParent(parent, false);
		return go;
	}

	static T Add<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Add(name, parent, active).AddComponent<T>();
	}

	static TextMeshProUGUI Text(string name, Transform parent, string text = "")
	{
		TextMeshProUGUI t = Add<TextMeshProUGUI>(name, parent);
		t.text = text;
		return t;
	}

	static Button Button(string name, Transform parent, Action onClick)
	{
		Button b = Add<Button>(name, parent);
		b.targetGraphic = b.gameObject.AddComponent<Image>();
		b.onClick.AddListener(() => onClick());
		return b;
	}

	static void Set(object target, string field, object value) { Serializer.Set(target, field, value); }
}
