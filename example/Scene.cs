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
		BuildEvents(canvas.transform);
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

	/// <summary>The four event banners, the Winter and Christmas info buttons and their reward dialogs (hidden).</summary>
	static void BuildEvents(Transform canvas)
	{
		var game = Find("Game", false).GetComponent<DriftwoodIsland.Game>();
		Set(game, "halloweenTimer", Banner<HalloweenTimer>("HalloweenBanner", canvas));
		Set(game, "valentinesTimer", Banner<ValentinesTimer>("ValentinesBanner", canvas));
		WinterTimer winter = Banner<WinterTimer>("WinterBanner", canvas);
		Set(winter, "info", Button("WinterInfo", winter.transform, winter.ShowInfo).image);
		Set(game, "winterTimer", winter);
		ChristmasTimer christmas = Banner<ChristmasTimer>("ChristmasBanner", canvas);
		Set(christmas, "info", Button("ChristmasInfo", christmas.transform, christmas.ShowInfo).image);
		Set(game, "christmasTimer", christmas);
		Set(game, "winterRewardView", RewardView<WinterRewardView>("WinterRewardView", canvas, "Winter rewards"));
		Set(game, "christmasRewardView", RewardView<ChristmasRewardView>("ChristmasRewardView", canvas, "Christmas rewards"));
	}

	static T Banner<T>(string name, Transform canvas) where T : Component
	{
		T banner = Add<T>(name, canvas);
		Set(banner, "textDescription", Text("Description", banner.transform));
		Set(banner, "textTime", Text("Time", banner.transform));
		Image bar = Add<Image>("Bar", Add("BarHolder", banner.transform).transform);
		bar.rectTransform.anchorMin = Vector2.zero;
		bar.rectTransform.anchorMax = Vector2.one;
		Set(banner, "bar", bar);
		return banner;
	}

	static T RewardView<T>(string name, Transform canvas, string title) where T : DriftwoodIsland.DialogView
	{
		T view = Add<T>(name, canvas, false);
		Text("Title", view.transform, title);
		Set(view, "textTime", Text("Time", view.transform));
		Button(name + "Close", view.transform, view.Hide);
		return view;
	}

	/// <summary>Prints the game state that no object on screen shows.</summary>
	public static void ShowState()
	{
		Console.WriteLine("Flavor: " + (DriftwoodIsland.Data.Collection.Flavor ?? "none") + ", camp dressed for: " + (CampView.LiveEvent ?? "none")
			+ ", ambient_overtrack_halloween " + (AudioController.IsPlaying("ambient_overtrack_halloween") ? "playing" : "stopped"));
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
