/*
 * Drives the castle reveal on the island view: a cover image, a base castle image and a list of
 * pieces, each a CastleChunk that plays its own rainbow-and-glow reveal. DamselManager's stage
 * events mark a pending stage through SetStage. A later AnimateNext call starts a pan wait in
 * Update, after which the reveal of every stage gained begins, while the AnimatePortal coroutine
 * drops portal effects over those pieces. State events and Init instead switch pieces straight to
 * their final look. Reaching stage 1 reveals the base image, and any stage s above 1 reveals piece
 * s - 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DamselIsleView : MonoBehaviour {
    /// <summary>
    /// Inspector toggle; setting it true makes the next Update run one debug reveal step through
    /// AnimateDebug.
    /// </summary>
    public bool restart1 = false;

    bool animatingDebug = false;

    [HideInInspector]
    public RectTransform rectTransform;

    [Header ("chunk view settings")]

    [SerializeField] private Image castleCover;
    [SerializeField] private Image CastleImage;
    [SerializeField] private List<CastleChunk> castleChunks;

    [HideInInspector] public bool markedForNew = false;
    private bool justShow;
    /// <summary>
    /// Highest stage already shown; stage 0 means only the cover is up.
    /// </summary>
    public int currentStage = 0;

    /// <summary>
    /// Target stage set by SetStage and read by Update and AnimatePortal; Reset puts it back to 0.
    /// </summary>
    private int nextStage;

    private bool animating = false;
    private float time;

    [Header ("chunk animation")]
    [SerializeField] private GameObject portalPrefab;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private Material castleMaterial;

    private float portalDelay;
    private float portalDuration;

    [SerializeField,Range(0,10)] public float amplitude = 5f;
    [SerializeField, Range (0, 5)] public float rainbowDuration = 1.0f;
    [SerializeField, Range (0, 5)] public float glowDuration = 0.5f;
    [SerializeField, Range (0, 10)] public float rainbowCycles = 2;

    /// <summary>
    /// Portal anchor per step, indexed by the stage being left, so entry 0 goes with reaching stage
    /// 1; the debug path indexes it by debugStage.
    /// </summary>
    private List<Vector2> portalPositions = new List<Vector2> {
            
            new Vector2(16f,11f),
            new Vector2(-32f,-14f),
            new Vector2(4.5f,-4f),
            new Vector2(49f,-9.5f),
            new Vector2(55.5f,25f),
            new Vector2(-32f,36f),
            new Vector2(19f,46),
            new Vector2(19f,66f)

    };

    /// <summary>
    /// Scale per entry of portalPositions; only the first, used for the base reveal, is doubled.
    /// </summary>
    private List<float> portalScales = new List<float> {

            2f,
            1f,
            1f,
            1f,
            1f,
            1f,
            1f,
            1f
        };

    private Vector3 slotPosition = Vector3.zero;
    private float size = 32f;
    /// <summary>
    /// Fixed anchored position that Refresh applies to this view.
    /// </summary>
    private float x = 276f;
    private float y = -656f;
    /// <summary>
    /// Seconds Update waits after AnimateNext before starting reveals; it is also the first term of
    /// the portal delay.
    /// </summary>
    private float waitForPan = 1f;


    private int debugStage;
    private bool useDebugStage = false;

    /// <summary>
    /// Sets rectTransform first, because Refresh reads it. Reset hides every piece, then pieces for
    /// passed stages are restored at once; for stage 3 the loop switches pieces 0 and 1.
    /// </summary>
    public void Init (int stage) {
        rectTransform = transform as RectTransform;
        Refresh();
        // Removed first, so calling Init again does not add the listeners twice.
        DamselManager.onStageChange.RemoveListener(SetStage);
        DamselManager.onStateChange.RemoveListener(OnStateChange);
        DamselManager.onStageChange.AddListener(SetStage);
        DamselManager.onStateChange.AddListener(OnStateChange);
        markedForNew = false;
        animating = false;
        currentStage = stage;
        restart1 = false;
        debugStage = -1;
        portalDuration = 3f;
        Reset();
        // Restoring only happens once the castle has been shown or the event is done; otherwise
        // Reset's cover state stays.
        if (DamselManager.instance.ShownCastle() || DamselManager.instance.IsCompleted()) {
            if (castleCover.gameObject.activeSelf) {
                if (currentStage > 0) {

                    castleCover.gameObject.SetActive(false);

                }
            }

            for (int i = 0; i < currentStage - 1; i++) {

                if (i >= castleChunks.Count) {

                    break;

                }

                if (!castleChunks[i].gameObject.activeSelf) {

                    castleChunks[i].gameObject.SetActive(true);
                    castleChunks[i].Switch();

                }

            }

        }

    }

    /// <summary>
    /// Unsubscribes from the static events so they no longer call into this destroyed view.
    /// </summary>
    private void OnDestroy() {
        DamselManager.onStageChange.RemoveListener(SetStage);
        DamselManager.onStateChange.RemoveListener(OnStateChange);
    }

    private void Refresh() {
        rectTransform.anchoredPosition = new Vector2(x,y);
    }

    void SetStage (int stage) {
        // Ignores stages at or below the current one and 9 or above; a valid stage only marks
        // work, and the reveal waits for AnimateNext.
        if (stage > currentStage && stage < 9) { //got a valid stage

            nextStage = stage;
            markedForNew = true;

        }

    }

    /// <summary>
    /// If nothing is pending yet, flags that the next AnimateNext should skip the animation; in
    /// both cases it marks the view as having something new.
    /// </summary>
    public void JustShow () {

        if (!markedForNew) {

            justShow = true;

        }

        markedForNew = true;

    }

    /// <summary>
    /// Clears the pending mark; after JustShow, nothing animates and currentStage stays as it was.
    /// </summary>
    public void AnimateNext () {

        markedForNew = false;

        if (!justShow) {

            animating = true;
            time = 0;
            StartCoroutine(AnimatePortal());

        }

        justShow = false;
    }

    /// <summary>
    /// Debug step: puts the cover back, advances debugStage through 0 to 7 (wrapping to 0 with a
    /// Reset after 7) and starts a single portal.
    /// </summary>
    private void AnimateDebug () {

        castleCover.gameObject.SetActive(true);
        CastleImage.gameObject.SetActive(false);
        debugStage = debugStage + 1;
        if (debugStage > 7) {
            debugStage = 0;
            Reset();
        }
        animatingDebug = true;
        useDebugStage = true;
        time = 0;

        StartCoroutine(AnimatePortal());

    }

    void Update () {

        if (restart1) {

            restart1 = false;
            AnimateDebug();

        }

        // The debug reveal runs after the same pan wait as a real one.
        if (animatingDebug) {

            if (time > waitForPan) {

                if (castleCover.gameObject.activeSelf) {

                    castleCover.gameObject.SetActive(false);

                }

                if (debugStage > 0 && debugStage < 8) {

                    // Debug step n plays piece n - 1.
                    castleChunks[debugStage - 1].OnShowStart(debugStage - 1, rainbowDuration, glowDuration, amplitude, rainbowCycles, audioSource, castleMaterial);

                } else {

                    CastleImage.GetComponent<CastleChunk>().OnShowStart(0, rainbowDuration, glowDuration, amplitude, rainbowCycles, audioSource, castleMaterial);

                }

                animatingDebug = false;

            }

            time += Time.deltaTime;

        }

        if (animating) {

            if (time > waitForPan) {

                // Going to stage 1 reveals the base image rather than a piece, and tells the
                // manager the castle was shown.
                if (nextStage == 1) {

                    if (castleCover.gameObject.activeSelf && time > 0.3f) {

                        castleCover.gameObject.SetActive(false);

                    }

                    CastleImage.GetComponent<CastleChunk>().OnShowStart(1, rainbowDuration, glowDuration, amplitude, rainbowCycles, audioSource, castleMaterial);
                    DamselManager.instance.CastleWasShown();

                } else {

                    // One reveal per stage gained, all started in the same frame. From 1 to 3, i =
                    // 0 and 1 play pieces 0 and 1; from 0 to 2, index -1 takes the base branch
                    // below and index 0 plays piece 0.
                    int loop = nextStage - currentStage;

                    for (int i = 0; i < loop; i++) {
                        
                        if ((currentStage + i - 1) >= castleChunks.Count) {

                            break;

                        }
                        // Stage 1 within the jump reveals the castle base, as above.
                        if ((currentStage + i - 1) < 0) {

                            castleCover.gameObject.SetActive(false);
                            CastleImage.GetComponent<CastleChunk>().OnShowStart(1, rainbowDuration, glowDuration, amplitude, rainbowCycles, audioSource, castleMaterial);
                            DamselManager.instance.CastleWasShown();
                            continue;

                        }
                        castleChunks[currentStage + i - 1].OnShowStart(currentStage + i - 1, rainbowDuration, glowDuration, amplitude, rainbowCycles, audioSource, castleMaterial);

                    }

                }

                // Updated only after the pan wait, which is why AnimatePortal copies currentStage
                // before its own delay.
                currentStage = nextStage;
                animating = false;
            }

            time += Time.deltaTime;

        }
    }

    /// <summary>
    /// Brings the view in line with a state change without animating. A started state lifts the
    /// cover past stage 0. Active switches pieces for passed stages, while Finished and completed
    /// data switch every piece. Waiting or None go back through Reset.
    /// </summary>
    private void OnStateChange(DamselState state) {
        if (state.Data.isStarted) {
            if (castleCover.gameObject.activeSelf) {
                if (currentStage > 0) {

                    castleCover.gameObject.SetActive(false);

                }
            }

            if (state.Type == DamselStateType.Active) {
                for (int i = 0; i < currentStage - 1; i++) {

                    if (i >= castleChunks.Count) {

                        break;

                    }

                    if (!castleChunks[i].gameObject.activeSelf) {

                        castleChunks[i].gameObject.SetActive(true);
                        castleChunks[i].Switch();

                    }

                }
            } else if (state.Type == DamselStateType.Finished) {
                foreach (CastleChunk castleChunk in castleChunks) {
                    if (!castleChunk.gameObject.activeSelf) {

                        castleChunk.gameObject.SetActive(true);

                    }
                    castleChunk.Switch();
                }
            } else if (state.Type == DamselStateType.Waiting || state.Type == DamselStateType.None) {
                Reset();
            }
        }

        if (state.Data.isCompleted) {
            foreach (CastleChunk castleChunk in castleChunks) {
                if (!castleChunk.gameObject.activeSelf) {

                    castleChunk.gameObject.SetActive(true);

                }
                castleChunk.Switch();
            }
        }

        Refresh();
    }

    /// <summary>
    /// The cover and the hidden base come back only if the manager hasn't started; every piece is
    /// reset to its first sprite and hidden in all cases, and any pending stage is dropped.
    /// </summary>
    public void Reset () {

        if (!DamselManager.instance.HasStarted()) {

            castleCover.gameObject.SetActive(true);
            CastleImage.gameObject.SetActive(false);

        }

        foreach (CastleChunk castleChunk in castleChunks) {

            castleChunk.ResetChunk();
            castleChunk.gameObject.SetActive(false);

        }

        nextStage = 0;
        markedForNew = false;
    }

    /// <summary>
    /// Spawns one portal effect per stage gained as children of this view, timed to appear just
    /// before the pieces swap sprite.
    /// </summary>
    public IEnumerator AnimatePortal () {

        // One portal per stage gained, placed at the entries for those stages; a debug step makes one.
        int delta = useDebugStage ? 1 : nextStage - currentStage;
        // Copied now because Update sets currentStage to nextStage once waitForPan passes, well
        // before the delay below ends.
        int currentTmp = currentStage;
        // If the CloudAnimation resource can't be loaded, no portals are made.
        GameObject cloudPrefab = Resources.Load<GameObject>("CloudAnimation");

        if (cloudPrefab == null) {

            yield break;

        }

        // Chunks start at waitForPan, spend rainbowDuration in their hue phase and swap sprite
        // half way through glowDuration; with defaults, 1 + 1 + 0.25 - 0.5 = 1.75 s, half a second
        // before the 2.25 s swap.
        portalDelay = waitForPan + rainbowDuration + (glowDuration / 2.0f) - 0.5f;
        yield return new WaitForSeconds(portalDelay);

        List<GameObject> portal = new List<GameObject>();

        for (int i = 0; i < delta; i++) {

           portal.Add(Instantiate(portalPrefab, rectTransform));
            
        }

        if (portal == null) {

            yield break;

        }

        List<float> scaleFactor = new List<float>();

        if (useDebugStage) {

            (portal[0].transform as RectTransform).anchoredPosition = portalPositions[debugStage];
            scaleFactor.Add(portalScales[debugStage]);
            useDebugStage = false;

        } else {

            // Entry currentTmp + i is the portal for reaching stage currentTmp + i + 1.
            for (int i = 0; i < portal.Count; i++) {

                if ((currentTmp + i) >= portalScales.Count) {

                    break;

                }

                (portal[i].transform as RectTransform).anchoredPosition = portalPositions[currentTmp + i];
                scaleFactor.Add(portalScales[currentTmp + i]);

            }

        }

        for (int i = 0; i < portal.Count; i++) {

            portal[i].transform.localScale = new Vector3(scaleFactor[i], scaleFactor[i], 0);
            // Moving each portal to the end of the sibling list draws it on top.
            portal[i].transform.SetAsLastSibling();
        }


        yield return new WaitForSeconds(portalDuration);
        portal = null;

        yield return null;

    }

}
