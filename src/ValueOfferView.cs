/*
 * Dialog with three offer slots: a standard pack, a daily pack and a daily reward. UpdateContent
 * clears all three slots, then gives new data to each slot that is assigned. Show and Hide scale
 * the dialog in and out, and the slots are cleared again once hiding ends.
 */
using DriftwoodIsland;
using DriftwoodIsland.Data;
using DriftwoodIsland.Logic;
using DG.Tweening;
using Spine;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Time = UnityEngine.Time;

public class ValueOfferView : DialogView {
	[SerializeField]
	private StandardOfferItemView standardView;
	[SerializeField]
	private StandardOfferItemView dailyPackView;
	[SerializeField]
	private DailyRewardItemView dailyRewardView;
	
	protected override void OnShowStart () {
		base.OnShowStart();
	}
	
	public void UpdateContent (ValuePackData standardPack, ValuePackDailyData dailyPack, DailyReward dailyReward) {
		// Clearing first ensures no slot keeps data from an earlier offer.
		Clear();

		// Each slot is optional; unassigned slots are skipped here and in Clear.
		if (standardView != null) {
			standardView.Data = standardPack;
		}
		if (dailyPackView != null) {
			dailyPackView.Data = dailyPack;
		}
		if (dailyRewardView != null) {
			dailyRewardView.Data = dailyReward;
		}
	}
	
	private void Clear () {
		if (standardView != null) {
			standardView.Clear();
		}
		if (dailyPackView != null) {
			dailyPackView.Clear();
		}
		if (dailyRewardView != null) {
			dailyRewardView.Clear();
		}
	}
	
	public override void Show () {
		OnShowStart();
		var rect = transform as RectTransform;
		// Width and height are written back unchanged.
		rect.sizeDelta = new Vector2(rect.sizeDelta.x, rect.sizeDelta.y);
		rect.DOKill();
		rect.localScale = new Vector2(0.2f, 0.2f);
		rect.DOScale(Vector2.one, 0.5f).SetEase(Ease.OutBack).OnComplete(OnShowEnd);
	}
	
	public override void Hide () {
		OnHideStart();
		var rect = transform as RectTransform;
		rect.DOScale(new Vector2(0.2f, 0.2f), 0.5f).SetDelay(0.0f).SetEase(Ease.InBack).OnComplete(OnHideEnd);
	}

	protected override void OnHideEnd () {
		// Clearing waits until the scale-out finishes, so the slots stay filled while they shrink.
		Clear();
		base.OnHideEnd();
	}
}
