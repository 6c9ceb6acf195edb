/*
 * Dialog for a single value pack offer. UpdateContent mounts a supplied content object into the
 * container, sizes the dialog from it, and sets the price, discount and title. Show then scales
 * the dialog in and starts the countdown coroutine. Buying invokes onBuy with the pack data and
 * navigates back. This view owns the content object and destroys it when it is replaced and when
 * the hide animation ends.
 */
using System;
using System.Collections;
using DriftwoodIsland.Data;
using DriftwoodIsland.Logic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DriftwoodIsland {
	public class ValuePackView : DialogView {
		[Header("Value Pack Name")]
		[SerializeField]
		private TextMeshProUGUI packNameText;
		
		[Header("Buy Button")]
		[SerializeField]
		private Button buyButton;
		
		[SerializeField]
		private Sprite buttonDiscountPrice;
		[SerializeField]
		private Sprite buttonFullPrice;
		[SerializeField]
		private TextMeshProUGUI buyButtonText;
		[SerializeField]
		private TextMeshProUGUI buyButtonOffText;
		[SerializeField]
		
		[Header("Time")]
		private RectTransform ribbon;
		[SerializeField]
		private TextMeshProUGUI timeLeft;
		
		[Header("Container")]
		[SerializeField]
		private RectTransform _container;
		private ValuePackContent _content;
		
		/// <summary>
		/// Dialog height is the content height plus padding, e.g. 300 + 110 = 410; before any
		/// content is mounted it is padding alone.
		/// </summary>
		private float height = padding;
		private const float padding = 110.0f;

		public ValuePackEvent onBuy = new ValuePackEvent();
		
		/// <summary>
		/// Cached waits that UpdateTime reuses on every tick instead of allocating new ones.
		/// </summary>
		WaitForSeconds _waitMin = new WaitForSeconds(60.0f);
		WaitForSeconds _waitSec = new WaitForSeconds(1.0f);
		
		public void UpdateContent (ValuePackContent content, ValuePackData data) {
			if (_content != null) {
				// remove the old one
				GameObject.Destroy(_content.gameObject);
				_content = null;
			}

			_content = content;
			var rect = _content.transform as RectTransform;
			// Height is read before the rect is stretched and reparented, because sizeDelta is
			// zeroed next and the rect then follows the container.
			height = rect.rect.height + padding;
			
			rect.anchoredPosition = Vector2.zero;
			rect.anchorMin = Vector2.zero;
			rect.anchorMax = Vector2.one;
			rect.sizeDelta = Vector2.zero;
			rect.SetParent(_container, false);
			
			_content.UpdateContent(data);

			buyButtonText.text = _content.RawData.Price;
			buyButtonOffText.text = _content.RawData.Discount;

			bool discounted = _content.RawData.settings.isDiscounted;
			ribbon.gameObject.SetActive(discounted);
			// A discounted pack shows the ribbon, the discount sprite and the "off" text; a
			// full-price pack hides the ribbon and text.
			buyButton.image.overrideSprite = discounted ? buttonDiscountPrice : buttonFullPrice;
			buyButtonOffText.gameObject.SetActive(discounted);

			packNameText.text = string.Format("<i><b><sprite name=popup_title_ornament_single></b></i><space=5>{0}<space=5><i><b><sprite name=popup_title_ornament_single></b></i>", _content.RawData.BundleTitle);
		}

		IEnumerator UpdateTime () {
			while (true) {
				// The loop stops when the offer has ended, when it has been bought (which also
				// hides the dialog), or when the countdown reaches zero.
				var span = (_content.RawData.settings.end - Hourglass.ProjectedNow);
				if (span <= TimeSpan.Zero) break;
				
				if (_content.RawData.settings.isBought) {
					this.Hide();
					break;
				}

				// Each unit is the floor of the total span, so only the largest nonzero one is
				// shown. For 1:59:00 h = 1 and "1h" is shown, refreshed each minute. For 0:45:30 h
				// = 0 and m = 45, so "45m" is shown, refreshed each second.
				int h = Mathf.FloorToInt((float)span.TotalHours);
				int m = Mathf.FloorToInt((float)span.TotalMinutes);
				int s = Mathf.FloorToInt((float)span.TotalSeconds);
				
				if (h > 0) {
					timeLeft.SetText("{0}h", h);
					yield return _waitMin;
					continue;
				}
				
				if (m > 0) {
					timeLeft.SetText("{0}m", m);
					yield return _waitSec;
					continue;
				}
				
				if (s > 0) {
					timeLeft.SetText("{0}", s);
					yield return _waitSec;
					continue;
				}
				
				// finally clear text
				timeLeft.text = string.Empty;
				break;
			}
			yield return null;
		}

		public void OnBuyClick () {
			// Marks the purchase as coming from this view before listeners receive the data.
			_content.RawData.UseType = ValuePackUseType.BUY_FROM_VIEW;
			onBuy.Invoke(_content.RawData);
			Game.Navigation.Back(gameObject);
		}
		
		public virtual void StartBuyAnimation (Person person) {
			// Ignored when no person is given or no content is mounted.
			if (person != null && _content != null) {
				_content.StartBuyAnimation(person);
			}
		}
		
		public void Show (ValuePackContent content, ValuePackData data) {
			UpdateContent(content, data);
			Show();
		}
		
		public override void Show () {
			OnShowStart();
			var rect = transform as RectTransform;
			// Uses the height from the last UpdateContent; calling the parameterless Show first
			// uses padding alone.
			rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
			rect.DOKill();
			rect.localScale = new Vector2(0.2f, 0.2f);
			rect.DOScale(Vector2.one, 0.5f).SetEase(Ease.OutBack).OnComplete(OnShowEnd);
		}
		
		protected override void OnShowStart () {
			base.OnShowStart();
			// Every show starts a fresh countdown coroutine.
			StartCoroutine(UpdateTime());
		}
		
		public override void Hide () {
			OnHideStart();
			var rect = transform as RectTransform;
			rect.DOScale(new Vector2(0.2f, 0.2f), 0.5f).SetDelay(0.0f).SetEase(Ease.InBack).OnComplete(OnHideEnd);
		}
		
		// destroy content
		protected override void OnHideEnd () {
			// The content is destroyed here, so the next showing needs a new UpdateContent call.
			GameObject.Destroy(_content.gameObject);
			_content = null;
			base.OnHideEnd();
		}
	}
}
