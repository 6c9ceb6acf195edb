/*
 * Tests the value pack offers: the pack dialog's price, discount, title and height, its countdown
 * and closing, buying, the pack button's icon rotation and tutorial gate, and the three-offer
 * dialog. Set wraps Serializer.Set and returns the value, so a field can be set and kept in a
 * local in one step. NewView builds a ValuePackView with every serialized field set. Content and
 * Pack supply a 300 by 400 content panel and a $4.99 bundle ending a given number of seconds after
 * ProjectedNow.
 */
using System.Collections.Generic;
using DriftwoodIsland;
using DriftwoodIsland.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestScene;

public class ValuePackTests
{
	TextMeshProUGUI title, price, off, timeLeft;
	GameObject ribbon;
	Button buy;
	/// <summary>
	/// Two separate sprites let the test tell which one the buy button gets.
	/// </summary>
	Sprite discountSprite = new Sprite(), fullSprite = new Sprite();

	static T Set<T>(Component owner, string field, T value)
	{
		Serializer.Set(owner, field, value);
		return value;
	}

	ValuePackView NewView()
	{
		PlayerLoop.Reset();
		Game.Navigation = Add<Navigation>("Navigation");
		ValuePackView view = Add<ValuePackView>("View");
		title = Set(view, "packNameText", Add<TextMeshProUGUI>("Title", view));
		price = Set(view, "buyButtonText", Add<TextMeshProUGUI>("Price", view));
		off = Set(view, "buyButtonOffText", Add<TextMeshProUGUI>("Off", view));
		timeLeft = Set(view, "timeLeft", Add<TextMeshProUGUI>("Time", view));
		buy = Set(view, "buyButton", Add<Button>("Buy", view));
		buy.targetGraphic = buy.gameObject.AddComponent<Image>();
		Set(view, "buttonDiscountPrice", discountSprite);
		Set(view, "buttonFullPrice", fullSprite);
		Set(view, "ribbon", (ribbon = new GameObject("Ribbon")).transform);
		Set(view, "_container", new GameObject("Container").transform);
		return view;
	}

	static ValuePackContent Content()
	{
		ValuePackContent content = Add<ValuePackContent>("Content");
		((RectTransform)content.transform).sizeDelta = new Vector2(300, 400);
		Set(content, "items", Add<TextMeshProUGUI>("Items", content));
		return content;
	}

	static ValuePackData Pack(bool discounted, double seconds)
	{
		ValuePackData pack = new ValuePackData { Price = "$4.99", Discount = "-50%", BundleTitle = "Bundle", Items = "500 gems" };
		pack.settings.isDiscounted = discounted;
		pack.settings.end = Hourglass.ProjectedNow.AddSeconds(seconds);
		return pack;
	}

	[Fact]
	public void PackDialogShowsPriceDiscountTitleAndContentHeight()
	{
		ValuePackView view = NewView();
		foreach (bool discounted in new[] { true, false })
		{
			// A discounted pack shows the ribbon and the off label with the discount sprite; a
			// full-price pack hides both and uses the full-price sprite.
			view.Show(Content(), Pack(discounted, 3600));
			Assert.Equal(("$4.99", "-50%", discounted, discounted, discounted ? discountSprite : fullSprite), (price.text, off.text, ribbon.activeSelf, off.gameObject.activeSelf, buy.image.overrideSprite));
		}
		// The title is framed by ornament sprites and spacing tags on both sides.
		Assert.Equal("<i><b><sprite name=popup_title_ornament_single></b></i><space=5>Bundle<space=5><i><b><sprite name=popup_title_ornament_single></b></i>", title.text);
		// A 400-high content panel gives a 510-high view, 110 more.
		Assert.Equal(510f, ((RectTransform)view.transform).sizeDelta.y);
	}

	[Fact]
	public void CountdownShowsHoursMinutesSecondsClearsAndHidesOnceBought()
	{
		ValuePackView view = NewView();
		// Only the largest unit shows: 2.5 hours gives "2h", 59.5 minutes gives "59m", and 2.5
		// seconds gives a bare "2".
		foreach (var (seconds, text) in new[] { (2.5 * 3600, "2h"), (59.5 * 60, "59m"), (2.5, "2") })
		{
			view.Show(Content(), Pack(true, seconds));
			Assert.Equal(text, timeLeft.text);
		}
		// Three seconds end the 2.5-second countdown, which clears the text.
		PlayerLoop.Run(3);
		Assert.Equal("", timeLeft.text);

		ValuePackData pack = Pack(true, 3 * 3600);
		view.Show(Content(), pack);
		// The pack is marked bought after it is shown, and within 61 seconds the view closes.
		pack.settings.isBought = true;
		PlayerLoop.Run(61);
		Assert.False(view.gameObject.activeSelf);
	}

	[Fact]
	public void BuyMarksThePackRaisesOnBuyAndGoesBack()
	{
		ValuePackView view = NewView();
		ValuePackData pack = Pack(true, 3600), bought = null;
		view.onBuy.AddListener(data => bought = data);
		view.Show(Content(), pack);
		PlayerLoop.Run(1);

		view.OnBuyClick();
		PlayerLoop.Run(1);

		// onBuy receives the same pack object, marked as bought from the view, and the view closes
		// after a step.
		Assert.Same(pack, bought);
		Assert.Equal(ValuePackUseType.BUY_FROM_VIEW, pack.UseType);
		Assert.False(view.gameObject.activeSelf);
	}

	[Fact]
	public void ButtonClickWaitsForTheTutorialAndIconsRotateInOrder()
	{
		PlayerLoop.Reset();
		Transform root = new GameObject("Canvas").transform;
		root.gameObject.SetActive(false);
		Game game = Add<Game>("Game", root);
		ShopView shop = Set(game, "shopView", Add<ShopView>("Shop", root));
		// The gem and card texts share one component here.
		Set(shop, "cardsText", Set(shop, "gemsText", Add<TextMeshProUGUI>("Gems", root)));
		ValuePackButton button = Add<ValuePackButton>("Pack", root);
		Image image = Add<Image>("Icon", button);
		Set(button, "button", image.gameObject.AddComponent<Button>()).targetGraphic = image;
		Set(button, "bubble", new GameObject("Bubble").transform);
		Set(button, "time", new GameObject("Time").transform);
		CounterView counter = Set(button, "counterView", Add<CounterView>("Counter", button));
		Set(counter, "text", Add<TextMeshProUGUI>("Count", counter));
		root.gameObject.SetActive(true);
		// Startup runs for 1.5 seconds before any icons are given.
		PlayerLoop.Run(1.5f);

		Sprite a = new Sprite(), b = new Sprite(), c = new Sprite();
		button.UpdateContent(new List<Sprite> { a, b });
		// The second list adds c after b without repeating b, so every three seconds the icon goes
		// a, b, c and back to a.
		button.UpdateContent(new List<Sprite> { b, c });
		var shown = new List<Sprite>();
		for (int i = 0; i < 4; i++)
		{
			PlayerLoop.Run(3);
			shown.Add(image.sprite);
		}
		Assert.Equal(new[] { a, b, c, a }, shown);

		int clicks = 0;
		button.onClick.AddListener(() => clicks++);
		// On the "castle" step the click is ignored; on "buyer_pack" it raises onClick once.
		game.tutorialStep = "castle";
		button.OnClick();
		game.tutorialStep = "buyer_pack";
		button.OnClick();
		Assert.Equal(1, clicks);
	}

	[Fact]
	public void OfferDialogShowsItsThreeOffersAndClosesEmpty()
	{
		PlayerLoop.Reset();
		ValueOfferView view = Add<ValueOfferView>("Offers");
		var texts = new List<TextMeshProUGUI>();
		Set(view, "standardView", Offer<StandardOfferItemView>(view, texts));
		Set(view, "dailyPackView", Offer<StandardOfferItemView>(view, texts));
		DailyRewardItemView reward = Set(view, "dailyRewardView", Offer<DailyRewardItemView>(view, texts));

		// Each offer writes "title: items for price", and the reward writes "title: items".
		view.UpdateContent(Pack(true, 60), new ValuePackDailyData { BundleTitle = "Daily", Items = "x", Price = "$1" }, new DailyReward { Title = "Reward", Items = "y" });
		view.Show();
		Assert.Equal(new[] { "Bundle: 500 gems for $4.99", "Daily: x for $1", "Reward: y" }, texts.ConvertAll(t => t.text));

		// A view without new data does not keep the previous offer.
		view.UpdateContent(Pack(true, 60), null, null);
		Assert.Equal(new[] { "Bundle: 500 gems for $4.99", "", "" }, texts.ConvertAll(t => t.text));

		// Hiding plus one step clears every text and drops the reward data.
		view.Hide();
		PlayerLoop.Run(1);
		Assert.All(texts, t => Assert.Equal("", t.text));
		Assert.Null(reward.Data);
	}

	/// <summary>
	/// Adds an offer under the view with its own text, appended to the shared list in creation
	/// order.
	/// </summary>
	static T Offer<T>(ValueOfferView view, List<TextMeshProUGUI> texts) where T : Component
	{
		T offer = Add<T>("Offer", view);
		texts.Add(Set(offer, "text", offer.gameObject.AddComponent<TextMeshProUGUI>()));
		return offer;
	}
}
