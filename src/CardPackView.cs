/*
 * Runs the gem-bought card pack dialog. Show resets the dialog to its buy layout and prices the
 * pack. OnBuyClick pays and builds the pack. The Flow coroutine then plays the reveal, fills the
 * reward panel and passes the pack and price to GardenHelper. The done flag links these steps:
 * Flow clears it while it runs, and Hide is ignored until it is set again, so the dialog stays
 * open during a reveal. OnHideEnd destroys the spawned pack animation and unloads unused assets.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using DriftwoodIsland;
using DriftwoodIsland.Data;
using DriftwoodIsland.Logic;
using Toggle = DriftwoodIsland.Toggle;
using DG.Tweening;

// Required data for this CardPackView
// Price of pack = GlobalSettings.GetValue(GlobalSettings.Category.CARD_PACK_COST) gem

public class CardPackView : DialogView {

    /// <summary>
    /// Set in Awake to the most recently awakened dialog; a later Awake overwrites it.
    /// </summary>
    public static CardPackView instance;

    // variables for card pack
    [SerializeField]
    private float cardAnimationDelay;
     [SerializeField]
    private float cardPanelDelay;

    public TextMeshProUGUI buyText;
    public UnityEngine.UI.Image buyImage;
    public UnityEngine.UI.Image okImage;

    protected ItemModifier price;

    /// <summary>
    /// False only while Flow is running; Show and the end of Flow set it back to true.
    /// </summary>
    bool done;
    public RectTransform packContainer;
    public RectTransform buyContainer;
    public CardPackAnimation panel;
    /// <summary>
    /// Pack animation that Flow instantiates from Resources; OnHideEnd destroys it.
    /// </summary>
    GameObject anim;

    private List<CardInfo> currentCardPack;

    /// <summary>
    /// Show resets enableBuying, and a purchase clears it, so repeated clicks during one showing
    /// cannot pay twice.
    /// </summary>
    protected bool enableBuying = true, bought = true;

    protected override void Awake()
    {
        base.Awake();

        instance = this;
    }

    public override void Show()
    {
        OnShowStart();

        RectTransform rect = this.transform as RectTransform;
        rect.DOKill();
        // The dialog starts collapsed at height 62 and tweens to 350 with overshoot. DOKill first
        // stops any running size tween so two tweens do not fight. OnShowEnd runs when the tween
        // completes.
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, 62);
        rect.DOSizeDelta(new Vector2(rect.sizeDelta.x, 350), 0.5f).SetEase(Ease.OutBack).OnComplete(OnShowEnd);
        buyContainer.gameObject.SetActive(true);
        packContainer.gameObject.SetActive(false);

        buyImage.gameObject.SetActive(true);
        okImage.gameObject.SetActive(false);
        enableBuying = true;
        done = true;

        price = new ItemModifier();
        price.Item = Collection.GetObject<Resource>("resource_gem");
        // The amount is negative because the modifier is a cost: a setting of 10 gives Current =
        // -10.
        price.Current = -GlobalSettings.GetValue(GlobalSettings.Category.CARD_PACK_COST);

        var tagContent = ShopManager.instance.GetPriceTags(new List<Modifier>() { price });

        // Only one modifier is passed in, so only the first tag is read.
        ShopManager.PriceTag priceTag = tagContent[0];
        buyText.text = DisplayUtil.ToString(priceTag, true, true, false, true);

        panel.gameObject.SetActive(false);
        currentCardPack = null;
    }

    protected override void OnShowEnd()
    {
        base.OnShowEnd();
    }

    IEnumerator Flow()
    {
        done = false;

        GameObject go = Resources.Load<GameObject>("UI_card_pack");

        anim = GameObject.Instantiate<GameObject>(go);
        anim.SetActive(false);
        anim.transform.SetParent(packContainer, false);
        go = null;

        // Two waits stage the reveal: the pack appears after cardAnimationDelay, and the panel
        // after a further cardPanelDelay.
        yield return new WaitForSeconds(cardAnimationDelay);
        anim.SetActive(true);

        yield return new WaitForSeconds(cardPanelDelay);
        panel.gameObject.SetActive(true);
        panel.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        // SetReward is called both before and after the scale tween; each call stops the panel's
        // coroutines and reassigns the sprites for the same pack.
        panel.SetReward(currentCardPack);
        yield return panel.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
        panel.SetReward(currentCardPack);

        // The pack is granted only after the reveal finishes; the gems were already taken in
        // OnBuyClick.
        GardenHelper.OpenCardPackFromStore(currentCardPack, price);

        done = true;
        anim.SetActive(false);
        Game.ShopView.Refresh();
        yield return null;
    }

    public override void Hide()
    {
        if (done)
        {
            base.Hide();
            currentCardPack = null;
        }
    }

    protected override void OnHideEnd()
    {
        base.OnHideEnd();
        panel.Clear();
        panel.gameObject.SetActive(false);
        if (anim != null)
        {
            GameObject.Destroy(anim);
        }
        // Runs after the instantiated animation is destroyed, so assets no longer referenced can
        // be released.
        Resources.UnloadUnusedAssets();
    }

    public void OnBuyClick()
    {
        if (!enableBuying) return;

        // When the gems are enough, the code locks further clicks, pays, creates the pack and
        // switches from the buy layout to the pack layout before Flow starts.
        if (ShopManager.instance.CanPay(price))
        {
            enableBuying = false;
            ShopManager.instance.TryToPay(price, "Buy card pack", "buyCardPack");

            currentCardPack = GardenHelper.CreateCardPack(false);

            buyContainer.gameObject.SetActive(false);
            packContainer.gameObject.SetActive(true);

            buyImage.gameObject.SetActive(false);
            okImage.gameObject.SetActive(true);

            StartCoroutine(Flow());

        }
        else
        {
            MissingInfo info = MissingManager.instance.Buy(price);
            // When the gems are short, the missing-resource dialog is shown with OnBuyClick as its
            // callback, so a retry passes through this same check.
            info.callback = OnBuyClick;
            MissingView.instance.Show(info);
        }
    }
}
