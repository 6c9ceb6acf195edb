/*
 * Covers the gem shop: buying a card pack with gems, the dialog shown when gems are short and its
 * paid purchase, and the reveal panels for card packs and Christmas socks. NewShop builds an
 * inactive canvas with billing, shop and missing managers and views, sets their private fields
 * with Serializer.Set, then activates it so startup code finds everything; it returns the card
 * pack view hidden. PlayerLoop.Run advances the test clock so delayed steps such as the reveal can
 * finish, and Gems reads the live gem amount.
 */
using System.Collections.Generic;
using DriftwoodIsland;
using DriftwoodIsland.Data;
using DriftwoodIsland.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static TestScene;

public class ShopTests
{
	GameObject root;
	TextMeshProUGUI gemsText, missingText;

	/// <summary>
	/// Makes count images under the parent, named Image0, Image1 and so on.
	/// </summary>
	static Image[] Images(Transform parent, int count)
	{
		var images = new Image[count];
		for (int i = 0; i < count; i++) images[i] = Add<Image>("Image" + i, parent);
		return images;
	}

	// The shop scene: managers, billing, shop view, card pack and missing dialogs.
	CardPackView NewShop(float gems)
	{
		PlayerLoop.Reset();
		Collection.Load();
		Collection.GetObject<Resource>("resource_gem").Amount.RawCurrent = gems;
		root = new GameObject("Canvas");
		root.SetActive(false);
		Add<BillingProvider>("Billing", root.transform);
		Add<ShopManager>("Shop", root.transform);
		Add<MissingManager>("Missing", root.transform);
		Game.ShopView = Add<ShopView>("ShopView", root.transform);
		gemsText = Add<TextMeshProUGUI>("Gems", root.transform);
		Serializer.Set(Game.ShopView, "gemsText", gemsText);
		Serializer.Set(Game.ShopView, "cardsText", Add<TextMeshProUGUI>("Cards", root.transform));
		MissingView missing = Add<MissingView>("MissingView", root.transform);
		missingText = Add<TextMeshProUGUI>("Text", missing.transform);
		Serializer.Set(missing, "text", missingText);

		CardPackView view = Add<CardPackView>("CardPackView", root.transform);
		// Half-second delays for the cards and the panel; the three-second runs below leave time
		// for both.
		Serializer.Set(view, "cardAnimationDelay", 0.5f);
		Serializer.Set(view, "cardPanelDelay", 0.5f);
		view.buyText = Add<TextMeshProUGUI>("BuyText", view.transform);
		view.buyImage = Add<Image>("BuyImage", view.transform);
		view.okImage = Add<Image>("OkImage", view.transform);
		view.buyContainer = (RectTransform)new GameObject("Buy").transform;
		view.packContainer = (RectTransform)new GameObject("Pack").transform;
		view.panel = Add<CardPackAnimation>("Panel", view.transform);
		Serializer.Set(view.panel, "images", Images(view.panel.transform, 3));
		Serializer.Set(view.panel, "corners", Images(view.panel.transform, 3));
		root.SetActive(true);
		// Both dialogs start hidden after activation; the buy flow opens them later.
		missing.gameObject.SetActive(false);
		view.gameObject.SetActive(false);
		return view;
	}

	static float Gems() { return Collection.GetObject<Resource>("resource_gem").Amount.Current; }

	[Fact]
	public void BuyingPaysOnceAndGrantsThePackAfterTheReveal()
	{
		CardPackView view = NewShop(100);

		view.Show();
		// The pack costs 50 gems.
		Assert.Equal("50 <sprite name=resource_gem>", view.buyText.text);
		view.OnBuyClick();
		// A second click during the reveal must not charge again: 100 drops to 50 only once.
		view.OnBuyClick();
		// Hiding during the reveal leaves the view open and no cards held yet.
		view.Hide();

		Assert.Equal(50f, Gems());
		Assert.Equal(0f, GardenHelper.CardsHeld());
		Assert.True(view.gameObject.activeSelf);

		PlayerLoop.Run(3);
		// Once the reveal has run, this click grants the three cards without a second charge.
		view.OnBuyClick();

		Assert.Equal(3f, GardenHelper.CardsHeld());
		Assert.Equal(50f, Gems());
		Assert.Equal("50 gems", gemsText.text);
		view.Hide();
		// After the grant, Hide does close the view.
		Assert.False(view.gameObject.activeSelf);
	}

	[Fact]
	public void TooFewGemsOpensTheMissingDialogWhosePaidPurchaseRetriesTheBuy()
	{
		CardPackView view = NewShop(20);
		view.Show();

		// With 20 gems against a price of 50, 30 are missing, so the dialog opens and nothing is
		// paid.
		view.OnBuyClick();

		Assert.Equal(20f, Gems());
		Assert.True(MissingView.instance.gameObject.activeSelf);
		Assert.Equal("30 gems missing: Pouch of gems for 0.99", missingText.text);
		// Without an approved store purchase, buying in the dialog changes nothing.
		MissingView.instance.OnBuyClick();
		Assert.Equal(20f, Gems());
		Assert.True(MissingView.instance.gameObject.activeSelf);

		UnityPurchasing.ApproveNextPurchase();
		MissingView.instance.OnBuyClick();
		// Gems end at 70: 20 held, plus the pouch, minus 50 for the pack bought on retry, so the
		// pouch added 100; the dialog closes and three cards are held.
		PlayerLoop.Run(3);

		Assert.False(MissingView.instance.gameObject.activeSelf);
		Assert.Equal(70f, Gems());
		Assert.Equal(3f, GardenHelper.CardsHeld());
	}

	[Fact]
	public void CardPackRevealShowsEachKindAndRarity()
	{
		PlayerLoop.Reset();
		CardPackAnimation panel = new GameObject("Panel").AddComponent<CardPackAnimation>();
		Image[] images = Images(panel.transform, 5), corners = Images(panel.transform, 5);
		Serializer.Set(panel, "images", images);
		Serializer.Set(panel, "corners", corners);
		// Each rarity and card kind gets a named sprite in the private field "sprite" plus that
		// name.
		foreach (string name in new[] { "Epic", "Rare", "Common", "Woodpecker", "Rooster", "Kiwi", "Pigeon", "Essence" })
			Serializer.Set(panel, "sprite" + name, new Sprite { name = name });

		panel.SetReward(new List<CardInfo>
		{
			new CardInfo { cardType = CardType.Essence, birdType = SkillType.Kiwi, rarityType = RarityType.Common },
			new CardInfo { cardType = CardType.Bird, birdType = SkillType.Pigeon, rarityType = RarityType.Rare },
			new CardInfo { cardType = CardType.Bird, birdType = SkillType.Kiwi, rarityType = RarityType.Epic },
			new CardInfo { cardType = CardType.Bird, birdType = SkillType.Woodpecker, rarityType = RarityType.Common },
			new CardInfo { cardType = CardType.Bird, birdType = SkillType.Rooster, rarityType = RarityType.Rare }
		});

		// Images follow card order and show the bird kind, or Essence for an essence card whatever
		// its bird; corners show each card's rarity.
		Assert.Equal(new[] { "Essence", "Pigeon", "Kiwi", "Woodpecker", "Rooster" }, System.Array.ConvertAll(images, i => i.overrideSprite.name));
		Assert.Equal(new[] { "Common", "Rare", "Epic", "Common", "Rare" }, System.Array.ConvertAll(corners, i => i.overrideSprite.name));
	}

	[Fact]
	public void ChristmasRevealShowsSockIconsAndAmounts()
	{
		PlayerLoop.Reset();
		Collection.Load();
		Collection.GetObject<Explore>("explore_palms").Discover.Amount.RawCurrent = 1;
		// The condition location is discovered, so the event runs with 3 normal socks and 1 golden
		// one.
		var e = new ChristmasLiveEvent { conditionLocationId = "explore_palms", displayAfterLocationId = "explore_palms", completeLocationId = "explore_spring_of_life", normalSocks = 3, goldenSocks = 1 };
		e.LiveEvent = new LiveEvent { Start = Hourglass.ProjectedNow.AddHours(-1), End = Hourglass.ProjectedNow.AddHours(3) };
		e.UpdateEvent();
		ChristmasTimer banner = Add<ChristmasTimer>("Banner");
		// Add with a Component parent places the texts under the banner.
		foreach (string text in new[] { "textDescription", "textTime" }) Serializer.Set(banner, text, Add<TextMeshProUGUI>(text, banner));
		Serializer.Set(banner, "bar", Add<Image>("Bar", Add<Image>("Holder", banner)));
		Serializer.Set(banner, "info", Add<Image>("Info", banner));
		ChristmasRewardView view = Add<ChristmasRewardView>("View");
		Serializer.Set(view, "textTime", Add<TextMeshProUGUI>("Time", view));
		CardPackXmasAnimation panel = Add<CardPackXmasAnimation>("Xmas", view);
		Serializer.Set(view, "rewards", panel);
		Image[] images = Images(panel.transform, 2);
		var texts = new[] { Add<TextMeshProUGUI>("T0", panel.transform), Add<TextMeshProUGUI>("T1", panel.transform) };
		Serializer.Set(panel, "images", images);
		Serializer.Set(panel, "texts", texts);
		banner.SetData(e);

		// Shown again after the dialog is closed and reopened.
		for (int i = 0; i < 2; i++)
		{
			// Hiding first shows that each ShowInfo reopens the view and fills it again.
			view.Hide();
			banner.ShowInfo();
			Assert.True(view.gameObject.activeSelf);
			Assert.Equal("icons_sockb", images[0].overrideSprite.name);
			Assert.Equal("icons_sockb_2", images[1].overrideSprite.name);
			// The golden sock icon gets a 1 by 1 size.
			Assert.Equal(new Vector2(1, 1), images[1].rectTransform.sizeDelta);
			Assert.Equal("3", texts[0].text);
			Assert.Equal("1", texts[1].text);
		}
	}
}
