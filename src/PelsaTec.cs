using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class PelsaTec
{
		#region MobilePackage methods

		/// <summary>
		/// Values are passed to the native side as plain ints, so members must keep their numbers:
		/// Any is -1, Survey 0 up to OpinionPoll 5, Tutorials is pinned at 7 and 6 is unused.
		/// </summary>
		public enum ActivityType
		{
				BKActivityTypeAny = -1, /* Returns any running activities */
				BKActivityTypeSurvey,
				BKActivityTypeRating,
				BKActivityTypeBanner,
				BKActivityTypeFullScreen,
				BKActivityTypeCustomAds,
				BKActivityTypeOpinionPoll,
				/// <summary>
				/// Setting 7 here moves every member below it too: InAppMessage 8, Badges 9,
				/// ScreenTips 10, WebComponent 11, Trivia 12.
				/// </summary>
				BKActivityTypeTutorials = 7,
				BKActivityTypeInAppMessage,
				BKActivityTypeBadges,
				BKActivityTypeScreenTips,
				BKActivityTypeWebComponent,
				BKActivityTypeTrivia,
				Any = BKActivityTypeAny,
				AnyActivity = BKActivityTypeAny,
				NONE = BKActivityTypeAny
		};

		/// <summary>
		/// These entry points resolve only in an iOS build, where the native code is linked into
		/// the app; calling them on other platforms fails at call time.
		/// </summary>
		[DllImport ("__Internal")]
		static extern string _DidLaunchedFromRemoteNotification ();

		[DllImport ("__Internal")]
	 	static extern void _GetUserPushPrefernce ();

		/// <summary>
		/// Stays null until StartPelsaTecEngine runs. Every instance-style call below dereferences
		/// it, so they all throw if the engine was not started first.
		/// </summary>
		public static AndroidJavaObject bkUnityUtil;

		/// <summary>
		/// Nothing in this class reads or sets this flag.
		/// </summary>
		static bool isInitialized = false;

		public static void GetUserPushPreference(){

				_GetUserPushPrefernce ();

		}

		public static string DidLaunchedFromRemoteNotification ()
		{

				return _DidLaunchedFromRemoteNotification();
		}

		/// <summary>
		/// Android Only. Call this method to get current Context in Android platform
		/// </summary>
		public static AndroidJavaObject getContext ()
		{
				
				// Resolves the running Unity activity on each call rather than caching it, so
				// callers always get the current Context.
				AndroidJavaClass jclass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivityObject = jclass.GetStatic<AndroidJavaObject> ("currentActivity");
				return currentActivityObject;
		}

		/// <summary>
		/// Initialize and configure PelsaTec Core Framework. Should be called right after your app launch. 
		/// eg. Start the SDK from Awake () method of script attached to the first scene.
		/// </summary>
		public static void StartPelsaTecEngine ()
		{
				
					// Replaces any earlier instance reference on every call, and registers a fresh
					// auth callback each time.
					AndroidJavaClass jclass = new AndroidJavaClass ("com.pelsatec.unity.BkUnityUtil");
					bkUnityUtil = jclass.CallStatic<AndroidJavaObject> ("getInstance");
					// Auth results come back asynchronously through BKAuthCallback as messages to
					// the "Upshot" game object, not as a return value.
					bkUnityUtil.Call ("startPelsaTecEngine", new object[] {					
							getContext (),
							new BKAuthCallback ()					
					});

		}

		/// <summary>
		/// Create an event on any screen in the PelsaTec you wish to trigger an activity. 
		/// Please refer documentation for usage
		/// </summary>
		/// <param name="payload">Payload of event as JSON string</param>
		/// <param name="eventName">current event name</param>
		/// <param name="timed">should trigger an event after threshold time. Used for starting an event timer</param> 
		/// <code>
		/// string eventID = PelsaTec.CreateEvent (payload, "first_screen_pageview", false);
		/// </code>
		public static string CreateEvent (string payload,string eventName, bool timed = false)
		{
				
					// The returned id is what CloseEvent expects. Keep it when timed is true so
					// the timer can be closed.
					return bkUnityUtil.Call<string> ("createEvent", new object[] {
							payload,
							eventName,
							timed
					});
		}

		/// <summary>
		/// Close the event with time spent on event screen
		/// </summary>
		/// <param name="eventId">returned from CreateEvent call</param>
		/// <code>
		/// PelsaTec.CloseEvent (eventId);
		/// </code>
		public static void CloseEvent (string eventId)
		{
				
					bkUnityUtil.Call ("closeEvent", new object[] {eventId});
		}

		/// <summary>
		/// Identify whether current screen is dwell screen or not using this call. Dwell Pageview events send SDK internal events 
		/// when news article, videos or other long content consumptions happen within your game.
		/// </summary>
		/// <param name="currentPage">Name of the screen or page </param>
		/// <param name="paramsJSON">JSON params of the screen</param>
		/// <code>
		/// string eventId = PelsaTec.createPageViewEvent("dwell_page", pageViewInfoJSON);
		/// </code>
		public static string createPageViewEvent (string currentPage, string paramsJSON)
		{
				
					return bkUnityUtil.Call<string> ("createPageViewEvent", new object[] {
							currentPage,
							paramsJSON
					});

		}

		/// <summary>
		/// Trigger activity manually using this method. 
		/// But do not call this method for activities that are configured as Automatic or instantaneous in PelsaTec Developer portal
		/// </summary>
		/// <param name="type"> Activity type defined as ActivityType type </param>
		/// <param name="tag"> Tag defined in PelsaTec developer portal </param>
		/// <code>
		/// PelsaTec.ShowActivity(BKActivityTypeFullScreen,"menu");
		/// </code>

		public static void ShowActivity (ActivityType type, string tag)
		{
				
					// The enum is cast to int because the Java side takes a primitive. A new
					// callback proxy is created per call, so each activity reports through its own
					// handler.
					bkUnityUtil.Call ("showActivity", new object[] {
							getContext (),
							(int)type,
							tag,
							new BkActivityCallbackHandler ()
					});

		}

		/// <summary>
		/// Trigger an activity by activity ID. Do not call this method for activities that are configured as Automatic or instantaneous in PelsaTec Developer portal
		/// </summary>
		/// <param name="id"> ActivityId</param>
		/// <code>
		/// PelsaTec.ShowActivityWithId(currentActivityId);
		/// </code>
		
		public static void ShowActivityWithId (string id)
		{
				
					bkUnityUtil.Call ("showActivityWithId", new object[] {id,new BkActivityCallbackHandler()});
		}

		#region PELSATEC METHODS

		/// <summary>
		/// Store push payload in SDK. Does nothing on this platform.
		/// </summary>
		/// <param name="pushPayload"> Push payload. Can be null also</param> 
		/// <code>
		/// PelsaTec.SendPushPayload(pushPayload);
		/// </code>
		
		public static void SendPushPayload (string pushPayload)
		{
		}

		/// <summary>
		/// Generate instant push to engage players directly from the unity application
		 /// </summary>
		/// <param name="pushPayload"> Push payload as JSON string. Can be null also</param> 
		/// <code>
		/// PelsaTec.GenerateInstantPushPayload (pushInfoJSON);
		/// </code>
		
		public static void GenerateInstantPushPayload (string pushPayload)
		{
					// Called statically rather than through bkUnityUtil, so it does not need
					// StartPelsaTecEngine to have run. The result arrives as
					// "instantPushStatus_Android".
					AndroidJavaClass jclass = new AndroidJavaClass ("com.pelsatec.unity.BkUnityUtil");
					jclass.CallStatic ("sendPushDetails", new object[] {
						getContext (),
						pushPayload,
						new BkPushCompletionBlockImpl ()
					});
		}

		#endregion

		/// <summary>
		/// Get user information on game. 
		/// For example, this call can be used to check the questions answered by user in Opinion Poll activity on different instance of the app
		/// </summary>
		/// <returns> user information as JSON string. Keys are all PelsaTec standard keys</returns>
		/// <code>
		/// string userInfo = PelsaTec.GetUserInfo ();
		/// </code>
		public static string GetUserInfo ()
		{
					return bkUnityUtil.Call<string> ("getUserInfo");
		}

		/// <summary>
		/// User information can be passed to PelsaTec. As a result, easier and improved targeting is very much achieveable.
		 /// </summary>
		/// <param name="userInfoJSONString"> User information as JSON string</param>
		/// <code>
		/// PelsaTec.SetUserInfo(userInfoJSONString);
		/// </code>
		
		public static void SetUserInfo (string userInfoJSONString) 
		{

				// The upload result is reported later as "UserInfoUpdated_Android" with "True" or
				// "False", not by this call.
				bkUnityUtil.Call ("setUserInfo", new object[] {userInfoJSONString, new BKUserInfoCallbackHandler () });

		}

		/// <summary>
		/// Block activities from appearing if player not meaningfully engaged in the game. 
		/// Also used if player wants to opt out of getting rewards or activities on game period
		/// </summary>
		/// <param name="shouldDisable"> true if you wish to disable activities in your game</param>
		/// <code>
		/// PelsaTec.DisableUser (false);
		/// </code>
		
		public static void DisableUser (bool shouldDisable)
		{
					// Static call like the push sender, so it works before the engine is started.
					// The outcome is sent as "disableUser_Android".
					AndroidJavaClass jclass = new AndroidJavaClass ("com.pelsatec.unity.BkUnityUtil");
					jclass.CallStatic ("disableUser", new object[] {getContext (),shouldDisable, new BKUserStateCallBack ()}); 
		}

		/// <summary>
		/// Terminate PelsaTec API and unregisters delegate/listener. 
		/// </summary>
		public static void Terminate ()
		{
		// Uses the cached instance, so it throws if the engine was never started.
		bkUnityUtil.Call("terminate",new object[]{getContext()});
		}
		
		/// <summary>
		/// Remove the tutorial from the PelsaTec framework
		/// </summary>
		/// <example>
		/// <code>
		/// PelsaTec.RemoveTutorial();
		/// </code>
		/// </example>

		public static void RemoveTutorial ()
		{
				
					bkUnityUtil.Call ("removeTutorial", new object[] {getContext()});
		}


		/// <summary>
		/// Returns achivements info which was retireved from PelsaTec enagine. Get all achivement related info like achievementID, status, schevedDate, reward payload and instructions.
		/// </summary>
		public static string GetAchivements()
		{
				return bkUnityUtil.Call<string> ("getAchievements");
		}

		/// <summary>
		/// Returns inbox Messages (List of INBOX IDs). Get Inbox List of messages from PelsaTec 
		/// </summary>
		public static string GetInbox()
		{
				return bkUnityUtil.Call<string> ("getInbox");
		}

		public static string GetSDKVersion()
		{
			// A fixed string in this wrapper, not queried from the native engine.
			return "v1.4";
		}

		#endregion

		#region Enhanced push notification 

		public static void BuildEnhancedPushNotification (string payload,bool allowForeground)
		{
				// Push builds can run before the game has started the engine, for example from a
				// notification launch, so the engine is started here on demand.
				if (bkUnityUtil == null) {
						PelsaTec.StartPelsaTecEngine ();
				}
				AndroidJavaClass jclass = new AndroidJavaClass ("com.pelsatec.unity.BkUnityUtil");
				// The listener is registered before the build call so that push actions raised
				// while building are not missed.
				jclass.CallStatic ("registerBkPushListener",new BkUnityPushListenerImpl());
				jclass.CallStatic ("buildEnhancedPushNotification", new object[] {		
					getContext (),
					payload,allowForeground
				});

		}


		#endregion

		#region  Android Callback Mechanism
		/// <summary>
		/// Android only
		/// </summary>
		public class BKAuthCallback : AndroidJavaProxy
		{
				public BKAuthCallback () : base ("com.pelsatec.unity.BkUnityUtil$BkUnityInitListener")
				{
				}

				public void onAuthenticationError (string errorMsg)
				{
						notify ("AuthenticationError_Android", errorMsg);
				}

				public void onAuthenticationSuccess ()
				{
						// UnitySendMessage always needs a string argument, so success sends an
						// empty one.
						notify ("onAuthenticationSuccess_Android", string.Empty);

				}

				public void notify (string method, string args)
				{
						AndroidJavaClass jclass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
						// The scene must contain a game object named "Upshot" with a method of
						// this name, or the message is dropped.
						jclass.CallStatic ("UnitySendMessage", new object[] {"Upshot", method, args});
				}
		}

		public class BKUserInfoCallbackHandler : AndroidJavaProxy
		{
				public BKUserInfoCallbackHandler () : base ("com.pelsatec.callback.BKUserInfoCallback")
				{
				}
			
				public void onUserInfoUploaded (bool uploaded)
				{
						AndroidJavaClass jclass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
						// bool.ToString gives "True" or "False", capitalised, which is what
						// receivers see.
						jclass.CallStatic ("UnitySendMessage", new object[] {"Upshot","UserInfoUpdated_Android",uploaded.ToString()});
				}

		}

		public class BKUserStateCallBack : AndroidJavaProxy
		{
				public BKUserStateCallBack () : base ("com.pelsatec.callback.PelsaTecUserStateCompletion")
				{
				}
			
				public void userStateCompletion (bool success)
				{
						notify ("disableUser_Android", success.ToString ());
				}
				
				public void notify (string method, string args)
				{
						AndroidJavaClass jclass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
						jclass.CallStatic ("UnitySendMessage", new object[] {"Upshot", method, args});
				}
		}

		/// <summary>
		/// Each activity reports three callbacks to "Upshot": activityDidAppear, activityDidDismiss
		/// and performedAction.
		/// </summary>
		public class BkActivityCallbackHandler : AndroidJavaProxy
		{
				public BkActivityCallbackHandler () : base ("com.pelsatec.unity.BkUnityUtil$BkUnityActivityListener")
				{
				}

				public void onBkActivityDidAppear (string activityType)
				{
						notify ("activityDidAppear", activityType);
				}

				public void onBkActivityDidDismiss (string activityType)
				{
						notify ("activityDidDismiss", activityType);
				}

				public void onBkActivityPrformedAction (string data)
				{
						notify ("performedAction", data);
				}
				
				public void notify (string method, string args)
				{
						AndroidJavaClass jclass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
						jclass.CallStatic ("UnitySendMessage", new object[] {"Upshot", method, args});
						Debug.Log ("method = " + method + "args = " + args);
				}
		}


	public class BkUnityPushListenerImpl : AndroidJavaProxy {
		public BkUnityPushListenerImpl () : base ("com.pelsatec.unity.BkUnityUtil$BkUnityPushListener")
		{
		}
		/// <summary>
		/// Only logs the action. Nothing is forwarded to the game, so push taps reach no game
		/// object through this listener.
		/// </summary>
		void onBkPushAction (string action,string appData) {
				Debug.Log("[c# PelsaTec]: BkUnityPushListenerImpl: action = " + action + "appData = " + appData);
		}
	}


	public class BkPushCompletionBlockImpl : AndroidJavaProxy{
		public BkPushCompletionBlockImpl () : base ("com.pelsatec.callback.BKPushCompletionBlock")
		{
		}

		void onBkPushSent(bool success){
			notify("instantPushStatus_Android",success.ToString());
		}

		public void notify (string method, string args)
		{
			AndroidJavaClass jclass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			jclass.CallStatic ("UnitySendMessage", new object[] { "Upshot", method, args });
		}
	}

		#endregion
}
