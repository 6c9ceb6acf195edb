/*
 * Shows rewarded video ads through the IronSource SDK and reports each ad's outcome to a
 * caller-supplied callback. The first AdsManager that starts becomes a persistent singleton. Init
 * fetches an advertising id, or falls back to the device id, and then sets up the SDK for rewarded
 * video. ShowVideo stores the callback and starts an ad. The SDK events then record the reward,
 * mute and restore audio, send analytics, and finally deliver true or false through
 * DelayedVideoCallback once the game is ready and not saving.
 */
using System.Collections;
using UnityEngine;
 
public class AdsManager : MonoBehaviour
{
   /// <summary>
   /// Static, so listeners can subscribe before any AdsManager exists; it relays each SDK
   /// availability change unchanged.
   /// </summary>
   public static AdAvailableEvent OnAdAvailable = new AdAvailableEvent();
   private static AdsManager _instance;
 
   protected GameObject _caller;
 
   private bool _videoStarted;
   /// <summary>
   /// Static, so a call to Init made before the singleton exists is remembered, and InitInternal
   /// refuses to run until some call has set it.
   /// </summary>
   private static bool initRequest = false;
 
   void Start()
   {
      // A later copy of the object returns here and does not replace the persistent instance.
      if (_instance != null) return;
      _instance = this;
      DontDestroyOnLoad(gameObject);
      Init();
   }
 
   public static void Init()
   {
      initRequest = true;
      if (_instance != null)
      {
         // The request returns false when the platform cannot supply the id, so the device id is
         // used at once; otherwise the lambda runs later and also falls back when the id comes
         // back empty.
         if (!Application.RequestAdvertisingIdentifierAsync(
            (string advertisingId, bool trackingEnabled, string error) =>
            {
               _instance.InitInternal(string.IsNullOrEmpty(advertisingId) ? SystemInfo.deviceUniqueIdentifier : advertisingId);
            }
         ))
         {
            _instance.InitInternal(SystemInfo.deviceUniqueIdentifier);
         }
      }
   }
 
   public static AdsManager instance { get { return _instance; } }
 
   private string _uid;
 
   private string _context;
   private string _reward;
   /// <summary>
   /// Set by the rewarded event and read and cleared on close, so each show reports its own
   /// outcome.
   /// </summary>
   private bool _rewarded;
   
   private void InitInternal(string uid)
   {
      if (_instance == null || !initRequest) return;
      _uid = uid;
      IronSource.Agent.setUserId(_uid);
 
      string appKey = "YOUR_IRONSOURCE_APP_KEY";
 
      IronSource.Agent.shouldTrackNetworkState(true);
      IronSource.Agent.init(appKey, new string[] { IronSourceAdUnits.REWARDED_VIDEO });
   }
 
   private void OnApplicationPause(bool isPaused)
   {
      // Keeps the SDK informed of pause and resume.
      IronSource.Agent.onApplicationPause(isPaused);
   }
 
   void OnEnable()
   {
      IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
      IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
      // What we actually get on success.
      IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
      IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
      IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
      IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
   }
 
   /// <summary>
   /// Removes exactly the handlers that OnEnable adds, so a disabled object stops reacting to ad
   /// events; the two lists must be kept in step.
   /// </summary>
   void OnDisable()
   {
      IronSourceEvents.onRewardedVideoAdStartedEvent -= RewardedVideoAdStartedEvent;
      IronSourceEvents.onRewardedVideoAdShowFailedEvent -= RewardedVideoAdShowFailedEvent;
      IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
      IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= VideoAvailabilityChangedEvent;
      IronSourceEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
      IronSourceEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
   }
 
   public bool IsVideoAvailable
   {
      get { return IronSource.Agent.isRewardedVideoAvailable(); }
   }
 
   public void ShowVideo(string context, string reward, System.Action<bool> callback)
   {
      // Stored before the availability check so the early failure path can still answer this
      // caller; a second call before the answer replaces the pending callback.
      _callback = callback;
 
      if (!IsVideoAvailable)
      {
         // assume they don't have a connection!
         StartCoroutine(DelayedVideoCallback(false));
         return;
      }
 
      _context = context;
      _reward = reward;
 
      IronSource.Agent.setDynamicUserId(_uid);
      IronSource.Agent.showRewardedVideo();
   }
   private System.Action<bool> _callback;
 
   private IEnumerator DelayedVideoCallback(bool success)
   {
      // Waits until the game is ready and not saving before handing over the result, so the
      // callback never runs during a save.
      yield return new WaitUntil(() => DriftwoodIsland.Game.IsReady && !DriftwoodIsland.Game.IsSaving);
      if (_callback != null)
      {
         _callback(success);
         // Cleared after one call, so each show gets at most one answer even if several events
         // start this coroutine.
         _callback = null;
      }
      yield return null;
   }
 
   public void ShowTestVideo()
   {
      if (!IsVideoAvailable) { Debug.Log("no video available"); return; }
      _context = "Test button";
      _reward = "none";
      // Replaces any pending callback from ShowVideo with one that only logs.
      _callback = (bool success) => Debug.Log("Test video showed");
 
      IronSource.Agent.setDynamicUserId(_uid);
      IronSource.Agent.showRewardedVideo();
   }
 
   void RewardedVideoAdStartedEvent()
   {
      _videoStarted = true;
   }
 
   void RewardedVideoAdShowFailedEvent(IronSourceError error)
   {
      Debug.LogWarning("Init rewarded video error ");
      StartCoroutine(DelayedVideoCallback(false));
   }
 
   void VideoAvailabilityChangedEvent(bool available)
   {
      OnAdAvailable.Invoke(available);
   }
 
   void RewardedVideoAdOpenedEvent()
   {
      try
      {
         // Analytics errors are swallowed by the empty catch so that muting below still happens.
         var con = SocialManager.GetConnection<KongregateConnection>();
         if (con != null)
         {
            con.SendEvent("ad_start", new System.Collections.Generic.Dictionary<string, object>(){
               { "is_optional", true },
               { "ad_type", "Rewarded Video" },
               { "context_of_offer", _context }});
         }
      }
      catch
      {
 
      }
 
      AudioController.MuteSound(true);
      AudioObject music = AudioController.GetCurrentMusic();
      // Only music that is playing is paused, and close resumes music that is paused.
      if (music != null && !music.IsPaused(true)) music.Pause();
   }
 
   void RewardedVideoAdClosedEvent()
   {
      AudioController.MuteSound(false);
      AudioObject music = AudioController.GetCurrentMusic();
      if (music != null && music.IsPaused(true)) music.Play(0f);
      // The callback passes true only when the rewarded event arrived before the close.
      StartCoroutine(DelayedVideoCallback(_rewarded));
      _rewarded = false;
   }
 
   void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
   {
      _rewarded = true;
      try
      {
         var con = SocialManager.GetConnection<KongregateConnection>();
         if (con != null)
         {
            con.SendEvent("ad_end", new System.Collections.Generic.Dictionary<string, object>(){
               { "reward", _reward },
               { "ad_type", "Rewarded Video" },
               { "context_of_offer", _context }});
         }
      }
      catch
      {
 
      }
   }
}
