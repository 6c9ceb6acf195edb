// The scene as Unity would load it: objects, components, serialized fields and button wiring,
// built in code. Each feature adds its objects here.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scene in code under one tracked root and finds its objects by name.
/// </summary>
static class Scene
{
	/// <summary>
	/// Only objects made by Root are tracked; every other object is reached through its parent.
	/// </summary>
	static readonly List<GameObject> roots = new List<GameObject>();

	/// <summary>
	/// The order of the steps matters: BuildShop looks up the Shop made by BuildGame, and
	/// BuildEvents looks up the Game.
	/// </summary>
	public static void Build()
	{
		// Built inactive and then activated, so every script has its serialized fields before its Awake.
		GameObject canvas = Root("Canvas");
		canvas.SetActive(false);
		BuildGame(canvas.transform);
		BuildAds(canvas.transform);
		BuildCastle(canvas.transform);
		BuildShop(canvas.transform);
		BuildEvents(canvas.transform);
		BuildValuePacks(canvas.transform);
		BuildStory(canvas.transform);
		// Activating the canvas wakes every child that was added active; children added inactive
		// stay asleep.
		canvas.SetActive(true);
		// The dialogs are saved open so they wake (their instance is set), then start closed.
		foreach (string dialog in new[] { "MissingView", "WinterRewardView", "ChristmasRewardView" }) Find(dialog, false).SetActive(false);
	}

	/// <summary>The Game first, so it wakes first; the shop view with its gem count; the navigation.</summary>
	static void BuildGame(Transform canvas)
	{
		var game = Add<DriftwoodIsland.Game>("Game", canvas);
		var shop = Add<DriftwoodIsland.ShopView>("Shop", canvas);
		// The gem text is a child of the Shop, so it shows up under the Shop in the printed tree.
		Set(shop, "gemsText", Text("Gems", shop.transform));
		Set(game, "shopView", shop);
		Set(game, "navigation", Add<DriftwoodIsland.Navigation>("Navigation", canvas));
	}

	static void BuildAds(Transform canvas)
	{
		AdsManager ads = Add<AdsManager>("AdsManager", canvas);
		// The test video button calls ads.ShowTestVideo on each click.
		Button("TestVideoButton", canvas, ads.ShowTestVideo);
	}

	/// <summary>The castle island: cover, castle base and its pieces (blank before/after sprites), portals, island button.</summary>
	static void BuildCastle(Transform canvas)
	{
		DamselManager manager = Add<DamselManager>("DamselManager", canvas);
		DamselIsleView view = Add<DamselIsleView>("DamselIsle", canvas);
		// The castle base is built like a piece, but only its Image goes to the view, not its
		// CastleChunk.
		Set(view, "CastleImage", Chunk("Castle", view.transform, "base").GetComponent<Image>());
		var pieces = new List<CastleChunk>();
		// Builds Piece1 to Piece7, in that order in the list, with sprites piece1_before to
		// piece7_before.
		for (int i = 1; i <= 7; i++) pieces.Add(Chunk("Piece" + i, view.transform, "piece" + i));
		Set(view, "castleChunks", pieces);
		// The cover comes after the pieces, so it is the last of the view's children.
		Image cover = Add<Image>("Cover", view.transform);
		cover.sprite = new Sprite { name = "cover" };
		Set(view, "castleCover", cover);
		Set(view, "portalPrefab", Resources.Load<GameObject>("CloudAnimation"));
		Set(view, "audioSource", view.gameObject.AddComponent<AudioSource>());
		Set(view, "castleMaterial", new Material { name = "castle" });
		// Each tap on the Island runs view.AnimateNext.
		Button("Island", view.transform, view.AnimateNext);
		Set(manager, "isleView", view);
	}

	/// <summary>
	/// The image starts on the before sprite, and BeforeReplace is that same sprite object:
	/// "piece3" gives piece3_before, then piece3_after.
	/// </summary>
	static CastleChunk Chunk(string name, Transform parent, string sprite)
	{
		Image image = Add<Image>(name, parent);
		image.sprite = new Sprite { name = sprite + "_before" };
		CastleChunk chunk = image.gameObject.AddComponent<CastleChunk>();
		Set(chunk, "BeforeReplace", image.sprite);
		Set(chunk, "AfterReplace", new Sprite { name = sprite + "_after" });
		return chunk;
	}

	/// <summary>
	/// The shop's card count and card pack button; the card pack dialog with its reveal panel (three
	/// cards, blank named sprites); the shop and missing managers, the missing-gems dialog and billing.
	/// </summary>
	static void BuildShop(Transform canvas)
	{
		// Needs the Shop from BuildGame; without it, Find returns null and this line throws.
		Transform shop = Find("Shop", false).transform;
		Set(shop.GetComponent<DriftwoodIsland.ShopView>(), "cardsText", Text("Cards", shop));
		Add<BillingProvider>("BillingProvider", canvas);
		Add<DriftwoodIsland.Logic.ShopManager>("ShopManager", canvas);
		Add<DriftwoodIsland.Logic.MissingManager>("MissingManager", canvas);

		// Built inactive, so the view stays closed and asleep after the canvas is activated.
		var view = Add<CardPackView>("CardPackView", canvas, false);
		Button("CardPackButton", shop, view.Show);
		Set(view, "cardAnimationDelay", 0.5f);
		Set(view, "cardPanelDelay", 0.5f);
		view.buyContainer = Add("BuyContainer", view.transform).transform as RectTransform;
		// BuyText sits inside BuyButton, which sits inside BuyContainer.
		view.buyText = Text("BuyText", Button("BuyButton", view.buyContainer, view.OnBuyClick).transform);
		view.packContainer = Add("PackContainer", view.transform).transform as RectTransform;
		view.buyImage = Image("BuyImage", view.transform, "icon_buy");
		view.okImage = Image("OkImage", view.transform, "icon_ok");
		Button("CloseButton", view.transform, view.Hide);
		view.panel = Add<DriftwoodIsland.CardPackAnimation>("Panel", view.transform);
		var images = new Image[3];
		var corners = new Image[3];
		// Makes three cards with blank sprites, each with a corner image as its child; images[i]
		// and corners[i] belong together.
		for (int i = 0; i < 3; i++)
		{
			images[i] = Image("Card" + i, view.panel.transform, null);
			corners[i] = Image("Corner" + i, images[i].transform, null);
		}
		Set(view.panel, "images", images);
		Set(view.panel, "corners", corners);
		// The field name is made from the word: "Rare" sets spriteRare to a sprite named
		// corner_rare.
		foreach (string rarity in new[] { "Epic", "Rare", "Common" })
			Set(view.panel, "sprite" + rarity, new Sprite { name = "corner_" + rarity.ToLower() });
		// In the same way, "Kiwi" sets spriteKiwi to a sprite named card_kiwi.
		foreach (string kind in new[] { "Woodpecker", "Rooster", "Kiwi", "Pigeon", "Essence" })
			Set(view.panel, "sprite" + kind, new Sprite { name = "card_" + kind.ToLower() });

		// Built active so it wakes with the canvas; Build closes it afterwards.
		var missing = Add<DriftwoodIsland.MissingView>("MissingView", canvas);
		Set(missing, "text", Text("MissingText", missing.transform));
		Button("BuyGemsButton", missing.transform, missing.OnBuyClick);
		Button("CloseMissingButton", missing.transform, missing.Hide);
	}

	/// <summary>The four event banners, the Winter and Christmas info buttons and their reward dialogs (hidden; the Christmas one with its two socks).</summary>
	static void BuildEvents(Transform canvas)
	{
		var game = Find("Game", false).GetComponent<DriftwoodIsland.Game>();
		Set(game, "halloweenTimer", Banner<HalloweenTimer>("HalloweenBanner", canvas));
		Set(game, "valentinesTimer", Banner<ValentinesTimer>("ValentinesBanner", canvas));
		WinterTimer winter = Banner<WinterTimer>("WinterBanner", canvas);
		// The info field takes the button's Image, which Button adds as its target graphic, not
		// the Button itself.
		Set(winter, "info", Button("WinterInfo", winter.transform, winter.ShowInfo).image);
		Set(game, "winterTimer", winter);
		ChristmasTimer christmas = Banner<ChristmasTimer>("ChristmasBanner", canvas);
		Set(christmas, "info", Button("ChristmasInfo", christmas.transform, christmas.ShowInfo).image);
		Set(game, "christmasTimer", christmas);
		// Reward views are built active so they wake, and Build then closes both.
		RewardView<WinterRewardView>("WinterRewardView", canvas, "Winter rewards");
		var christmasView = RewardView<ChristmasRewardView>("ChristmasRewardView", canvas, "Christmas rewards");
		// The socks go under the Christmas dialog; each of the two sock images has its amount text
		// as a child, in the same order.
		var socks = Add<DriftwoodIsland.CardPackXmasAnimation>("Socks", christmasView.transform);
		Image[] sockImages = { Image("Sock0", socks.transform, null), Image("Sock1", socks.transform, null) };
		Set(socks, "images", sockImages);
		Set(socks, "texts", new[] { Text("SockAmount0", sockImages[0].transform), Text("SockAmount1", sockImages[1].transform) });
		Set(christmasView, "rewards", socks);
	}

	/// <summary>
	/// Every banner gets Description and Time texts and a Bar inside a BarHolder; the Bar stretches
	/// from anchor 0 to 1, so it starts full.
	/// </summary>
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

	/// <summary>
	/// The title text is not assigned to any field; the close button is named after the view, such
	/// as WinterRewardViewClose.
	/// </summary>
	static T RewardView<T>(string name, Transform canvas, string title) where T : DriftwoodIsland.DialogView
	{
		T view = Add<T>(name, canvas);
		Text("Title", view.transform, title);
		Set(view, "textTime", Text("Time", view.transform));
		Button(name + "Close", view.transform, view.Hide);
		return view;
	}

	/// <summary>
	/// The value pack button (icon, bubble, time, counter badge), the pack dialog (title, buy button with
	/// its two sprites, price and discount texts, ribbon, countdown, container), the offer dialog with
	/// its three item views, its open and close buttons, and the manager with its content template.
	/// </summary>
	static void BuildValuePacks(Transform canvas)
	{
		var button = Add<ValuePackButton>("ValuePackButton", canvas);
		// The icon button is the button's "button" field, and its click calls button.OnClick.
		Set(button, "button", Button("ValuePackIcon", button.transform, button.OnClick));
		var bubble = Add("Bubble", button.transform).transform;
		Set(button, "bubble", bubble);
		Set(button, "bubbleText", Text("BubbleText", bubble));
		Set(button, "time", Add("Time", button.transform).transform);
		// The counter badge starts inactive.
		var counter = Add<DriftwoodIsland.CounterView>("Counter", button.transform, false);
		Set(counter, "text", Text("Count", counter.transform));
		Set(button, "counterView", counter);

		// The pack dialog starts inactive; note that its container field is named "_container".
		var view = Add<DriftwoodIsland.ValuePackView>("ValuePackView", canvas, false);
		Set(view, "packNameText", Text("Title", view.transform));
		Set(view, "buyButton", Button("BuyPackButton", view.transform, view.OnBuyClick));
		Set(view, "buttonDiscountPrice", new Sprite { name = "button_discount" });
		Set(view, "buttonFullPrice", new Sprite { name = "button_full" });
		Set(view, "buyButtonText", Text("Price", view.transform));
		Set(view, "buyButtonOffText", Text("Discount", view.transform));
		Set(view, "ribbon", Add("Ribbon", view.transform).transform);
		Set(view, "timeLeft", Text("TimeLeft", view.transform));
		Set(view, "_container", Add("Container", view.transform).transform);

		// The offer dialog starts inactive; the daily pack uses the same item view type as the
		// standard offer.
		var offers = Add<ValueOfferView>("ValueOfferView", canvas, false);
		Set(offers, "standardView", Offer<DriftwoodIsland.StandardOfferItemView>("StandardOffer", offers.transform));
		Set(offers, "dailyPackView", Offer<DriftwoodIsland.StandardOfferItemView>("DailyPackOffer", offers.transform));
		Set(offers, "dailyRewardView", Offer<DriftwoodIsland.DailyRewardItemView>("DailyRewardOffer", offers.transform));
		Button("CloseOffersButton", offers.transform, offers.Hide);

		var manager = Add<DriftwoodIsland.Logic.ValuePackManager>("ValuePackManager", canvas);
		Set(manager, "button", button);
		Set(manager, "view", view);
		Set(manager, "offerView", offers);
		// The content template is built inactive under the manager, sized 600 by 400.
		var content = Add<DriftwoodIsland.ValuePackContent>("ValuePackContent", manager.transform, false);
		((RectTransform)content.transform).sizeDelta = new Vector2(600, 400);
		Set(content, "items", Text("Items", content.transform));
		Set(manager, "content", content);
		Button("ValueOffersButton", canvas, manager.ShowOffers);
	}

	/// <summary>
	/// Gives the offer a text named after it, such as StandardOfferText.
	/// </summary>
	static T Offer<T>(string name, Transform parent) where T : Component
	{
		T offer = Add<T>(name, parent);
		Set(offer, "text", Text(name + "Text", offer.transform));
		return offer;
	}

	/// <summary>The pirate event at the pirate cove; the story view with its text and choice buttons; the cove's button opens its story.</summary>
	static void BuildStory(Transform canvas)
	{
		var pirates = Add<PirateManager>("Pirates", canvas);
		// The location tag here matches the one that the PirateCove button opens.
		Set(pirates, "location", "location_pirate_cove");
		Set(pirates, "numberOfTries", 3);
		var view = Add<DriftwoodIsland.StoryView>("Story", canvas);
		Set(view, "text", Text("StoryText", view.transform));
		var choices = new List<Button>();
		for (int i = 0; i < 3; i++)
		{
			// Copies i so that each click keeps its own number; the loop variable itself would be
			// 3 by the time any choice is clicked.
			int index = i;
			choices.Add(Button("choice" + (i + 1), view.transform, () => view.Choose(index)));
			// Each choice has its own text on the button object, and all three start hidden.
			choices[i].gameObject.AddComponent<TextMeshProUGUI>();
			choices[i].gameObject.SetActive(false);
		}
		Set(view, "choices", choices);
		Button("PirateCove", canvas, () => view.Open("location_pirate_cove"));
	}

	/// <summary>Prints the game state that no object on screen shows.</summary>
	public static void ShowState()
	{
		// Prints "none" for a null flavor or live event, and whether the Halloween ambient track
		// is playing.
		Console.WriteLine("Flavor: " + (DriftwoodIsland.Data.Collection.Flavor ?? "none") + ", camp dressed for: " + (CampView.LiveEvent ?? "none")
			+ ", ambient_overtrack_halloween " + (AudioController.IsPlaying("ambient_overtrack_halloween") ? "playing" : "stopped"));
	}

	/// <summary>
	/// Skips null entries among the tracked roots.
	/// </summary>
	public static IEnumerable<Transform> Roots() { return roots.Where(r => r != null).Select(r => r.transform); }

	/// <summary>
	/// Searches depth-first, a parent before its children, and returns the first match, so with
	/// duplicate names the earliest object wins; the result is null when nothing matches.
	/// </summary>
	public static GameObject Find(string name, bool activeOnly)
	{
		return Roots().SelectMany(All).Select(t => t.gameObject)
			.FirstOrDefault(go => go.name == name && (!activeOnly || go.activeInHierarchy));
	}

	/// <summary>
	/// Yields the node first, then each child's whole subtree in child order.
	/// </summary>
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

	/// <summary>
	/// Sets the active flag before parenting; passing false keeps the local position instead of the
	/// world position.
	/// </summary>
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

	/// <summary>
	/// Text defaults to the empty string rather than null.
	/// </summary>
	static TextMeshProUGUI Text(string name, Transform parent, string text = "")
	{
		TextMeshProUGUI t = Add<TextMeshProUGUI>(name, parent);
		t.text = text;
		return t;
	}

	/// <summary>
	/// The Image added as the target graphic also makes Program.Show's Image checks see every
	/// button.
	/// </summary>
	static Button Button(string name, Transform parent, Action onClick)
	{
		Button b = Add<Button>(name, parent);
		b.targetGraphic = b.gameObject.AddComponent<Image>();
		// The Action is wrapped in a lambda because AddListener takes a UnityAction.
		b.onClick.AddListener(() => onClick());
		return b;
	}

	/// <summary>
	/// A null sprite name leaves the image with no sprite.
	/// </summary>
	static Image Image(string name, Transform parent, string sprite)
	{
		Image image = Add<Image>(name, parent);
		if (sprite != null) image.sprite = new Sprite { name = sprite };
		return image;
	}

	/// <summary>
	/// Passes the target, the field name as a string and the value to Serializer.Set.
	/// </summary>
	static void Set(object target, string field, object value) { Serializer.Set(target, field, value); }
}
