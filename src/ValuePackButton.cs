/*
 * Floating button for value packs. Once the game is ready, it loops a bubble pop-in animation and
 * changes the button image to the next registered icon every three seconds. UpdateContent adds
 * icons, shows the button and sets its counter. A click reaches onClick only when TutorialCanOpen
 * returns true for "buyer_pack".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DriftwoodIsland;
using DriftwoodIsland.Data;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ValuePackButton : MonoBehaviour {
	[SerializeField]
	private Button button;
	[SerializeField]
	private RectTransform bubble;
	[SerializeField]
	private TextMeshProUGUI bubbleText;
	[SerializeField]
	private RectTransform time;
	[SerializeField]
	private RectTransform timeBar;
	[SerializeField]
	private TextMeshProUGUI timeText;
	[SerializeField]
	private RectTransform counter;
	[SerializeField]
	private CounterView counterView;
	
	private TimeSpan timeDuration;
	private DateTime timeEnd;
	private Sequence bubbleAnim;
	
	public UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent();
	
	private List<Sprite> _icons = new List<Sprite>();
	
	public void UpdateContent (List<Sprite> icons, int counter=0) {
		// Icons build up across calls. Distinct drops repeats and keeps first-seen order, so one
		// sprite appears only once per rotation.
		_icons.AddRange(icons);
		_icons = _icons.Distinct().ToList();
		
		time.gameObject.SetActive(false);
		bubble.gameObject.SetActive(false);
		button.gameObject.SetActive(true);

		counterView.UpdateCount(gameObject, counter);
	}
	
	/// <summary>
	/// Shows the bubble (which UpdateContent hides) with its text; the bubble loop scales it.
	/// </summary>
	public void ShowBubble (string text) {
		bubbleText.text = text;
		bubble.gameObject.SetActive(true);
	}
	
	private IEnumerator IconUpdate () {
		Sprite shownIcon = null;
		while (true) {
			yield return new WaitForSeconds(3f);
			if (_icons.Count > 0) {
				// Moves to the icon after the last one shown, wrapping around: with three icons
				// and the third shown, (2 + 1 + 3) % 3 = 0. If no icon has been shown yet, or the
				// shown one is not in the list, the rotation restarts at index 0.
				int index = _icons.IndexOf(shownIcon);
				if (shownIcon == null || index < 0) {
					index = 0;
				}
				else {
					index = Mathf.Max(0, index);
					index = Mathf.Min(index, _icons.Count -1);
					index = (index + 1 + _icons.Count) % _icons.Count;
				}

				shownIcon = _icons[index];
				(button.targetGraphic as Image).sprite = shownIcon;
				DisplayUtil.SetNativeSizeFromSprite(button.targetGraphic as Image, shownIcon);
			}
		}
	}
	
	private bool CheckWait () {
		return Game.IsReady;
	}
	
	void Awake () {
		// The button, timer and bubble stay hidden until Start and UpdateContent run.
		button.gameObject.SetActive(false);
		time.gameObject.SetActive(false);
		bubble.gameObject.SetActive(false);
	}

	IEnumerator Start () {
		// Nothing below runs until Game.IsReady is true.
		yield return new WaitUntil(CheckWait);
		
		button.gameObject.SetActive(false);
		time.gameObject.SetActive(false);
		bubble.gameObject.SetActive(false);
		// The bubble starts at zero scale so the loop can grow it.
		bubble.localScale = Vector3.zero;
		
		// Repeats forever: wait 5 s, pop in over 1.3 s, hold 4 s, shrink over 0.4 s, about 10.7 s
		// per cycle. The bubble is only visible after ShowBubble activates it.
		bubbleAnim = DOTween.Sequence();
		bubbleAnim.AppendInterval(5);
		bubbleAnim.Append(bubble.DOScale(Vector3.one, 1.3f).SetEase(Ease.OutElastic));
		bubbleAnim.AppendInterval(4);
		bubbleAnim.Append(bubble.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack));
		bubbleAnim.SetLoops(-1);
		bubbleAnim.Play();
		
		StartCoroutine(IconUpdate());
	}
	
	public void OnClick () {
		if (!Game.Instance.TutorialCanOpen("buyer_pack")) return;
		
		AudioController.Play("button_click");
		
		onClick.Invoke();
	}
}
