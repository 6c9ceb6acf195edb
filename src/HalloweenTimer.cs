/*
 * Shows a countdown and a shrinking progress bar for a Halloween live event. SetData caches the
 * event's start, end and status flags, chooses between the conditions text and the timer bar, and
 * shows the object unless the event is complete. It then starts UpdateData if the object is
 * active. OnEnable restarts the loop and OnDisable stops it. UpdateData refreshes once per second
 * from Hourglass.ProjectedNow and hides the object once the event is neither counting down nor
 * running.
 */
using DriftwoodIsland;
using DriftwoodIsland.Data;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HalloweenTimer : UIBehaviour {
    [SerializeField]
    private TextMeshProUGUI textDescription;
    [SerializeField]
    private TextMeshProUGUI textTime;
    [SerializeField]
    private Image bar;
    /// <summary>
    /// One instance reused by every tick of UpdateData.
    /// </summary>
    private WaitForSeconds _wait = new WaitForSeconds(1f);

    private System.DateTime eventStart;
    private System.DateTime eventEnd;
    private bool eventActive;
    private bool eventCompleted;
    private bool eventUnavailable;
    private HalloweenLiveEvent liveEvent;

    public void SetData(HalloweenLiveEvent liveEvent) {
        this.liveEvent = liveEvent;

        eventEnd = liveEvent.LiveEvent.End;
        eventStart = liveEvent.LiveEvent.Start;
        eventActive = liveEvent.IsActive();
        eventCompleted = liveEvent.IsComplete();
        // Set when the event's conditions aren't met; the view then shows the conditions text and
        // hides the bar.
        eventUnavailable = !liveEvent.HasConditions();

        if (eventUnavailable) {
            textDescription.text = liveEvent.GetConditionsText();
            bar.transform.parent.gameObject.SetActive(false);
        }
        else {
            textDescription.text = !eventActive ? Localization.Get(LocalizationKeys.ui_event_starts) : Localization.Get(LocalizationKeys.ui_event_ends);
            bar.transform.parent.gameObject.SetActive(true);
        }

        // Visibility here depends only on completion.
        gameObject.SetActive(!eventCompleted);

        if (gameObject.activeSelf && gameObject.activeInHierarchy) {
            StartCoroutine(UpdateData());
        }
    }

    protected override void OnEnable() {
        if (!eventCompleted) {
            StartCoroutine(UpdateData());
        }
        base.OnEnable();
    }

    protected override void OnDisable() {
        // Stops the update loop when the component is disabled; OnEnable starts a new one.
        StopAllCoroutines();
        base.OnDisable();
    }

    private IEnumerator UpdateData() {
        System.DateTime now;

        while (true) {
            if (eventCompleted) {
                gameObject.SetActive(false);
                yield break;
            }

            now = Hourglass.ProjectedNow;

            // Before the start, the bar stays full and the text counts down to the start.
            if (!eventActive && now < eventStart) {
                System.TimeSpan time = eventStart - now;
                bar.rectTransform.anchorMax = new Vector2(1, bar.rectTransform.anchorMax.y);
                textTime.text = time.ToString(false, true);
            }
            else if (eventActive && (now > eventStart) && (now < eventEnd)) {
                System.TimeSpan time = eventEnd - now;
                System.TimeSpan total = eventEnd - eventStart;
                // Bar width is the share of the event still left; 6 hours left of a 24-hour event
                // gives 0.25.
                bar.rectTransform.anchorMax = new Vector2(Mathf.Clamp01((float)(time.TotalSeconds / total.TotalSeconds)), bar.rectTransform.anchorMax.y);
                textTime.text = time.ToString(true, true);
            }
            else if (!eventUnavailable) {   //if it's active or we meet the conditions
                gameObject.SetActive(false);
                yield break;
            }

            yield return _wait;
        }
    }

    public void ShowInfo() {
        if (liveEvent != null && eventActive) {

        }
    }
}
