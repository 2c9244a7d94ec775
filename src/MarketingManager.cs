/*
 * Drives ads and promotional popups for an Android build as a persistent singleton. Nothing is set
 * up until a LoadingComplete message reaches OnReceive, which calls RefreshIds to start each ad
 * SDK, build the ordered list of interstitial callbacks from skin variables and start the promo
 * downloads; only after that does m_bInitialized let the other entry points act. Each level load
 * counts toward a marketing action through TriggerAction, which is rate-limited by a timer that
 * Update runs down, and then offers a rate, share or connect popup or an interstitial.
 * ShowInterstitial tries the callbacks in order until one reports that it displayed an ad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using System;
using System.Xml;

using SdkUnityPlugin;
using UnityAndroid;

public class MarketingManager : MonoBehaviour, ISingletonManager 
{
	/// <summary>
	/// Level names checked in OnLevelWasLoaded: a level in ExcludeList never triggers a marketing
	/// action, and a non-empty IncludeList limits actions to the levels it names. A null or empty
	/// list applies no filter.
	/// </summary>
	public string[] ExcludeList;
	public string[] IncludeList;

	/// <summary>
	/// Values below zero select rather than name an action; MaxEnum is only the exclusive upper
	/// bound when Random picks a value, so no case handles it.
	/// </summary>
	public enum MarketingType
	{
		None   = -2, 
		Random = -1, 
		Facebook = 0,
		Rate = 1, 
		Revenue = 2, 
		Google = 3, 
		MaxEnum = 4, 
	};

	/// <summary>
	/// The integers 0 to 5 are what the AdInterstitialPriority and AdInterstitialMandatory skin
	/// variables are compared with; Count shares the value 6 with Random.
	/// </summary>
	public enum MarketingAdType
	{
		Admob = 0,
		Adbuddiz, 
		Mobilecore,
		Vungle, 
		Inmobi, 
		Facebook,
		Random,
		Count = Random, 
	};

	/// <summary>
	/// Each callback tries one network and returns true only when it started showing an ad, which
	/// stops the search in ShowInterstitial.
	/// </summary>
	public delegate bool InterstitialCallback();

	// STATIC FIELDS
	private static MarketingManager instance = null;

	// PRIVATE FIELDS
	private int m_nMarketingCounter;
	/// <summary>
	/// Counted down by Update; while above zero it blocks TriggerMarketingAction.
	/// </summary>
	private float m_fMarketingTimer;

	private string m_strAdmobid; 
	private bool m_bInitialized;

	private AndroidJavaObject m_facebookObject; 
	private AndroidJavaObject m_admob;
	private AndroidJavaObject m_vungle; 
	private MobilecoreAndroid m_mobileCore; 
	/// <summary>
	/// Order in which ShowInterstitial tries networks, built in RefreshIds.
	/// </summary>
	private List<InterstitialCallback> m_arrInterstitials; 
	/// <summary>
	/// Maps each callback to its network so include and exclude filters can be applied; lookups
	/// with fresh method-group delegates match because delegate equality compares target and
	/// method.
	/// </summary>
	private Dictionary<InterstitialCallback, MarketingAdType> m_arrInterstitialMap; 

	// PUBLIC METHODS
	public static MarketingManager GetInstance()
	{
		return instance;
	}

	/// <summary>
	/// A second copy destroys its own component, so GetInstance keeps returning the first one.
	/// </summary>
	public void Awake()
	{
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(this);
		}
		else
		{
			DestroyImmediate(this);
		}
	}

	/// <summary>
	/// m_strPromoUri is assigned only when the promo XML download completes, so before that it is
	/// null.
	/// </summary>
	public void GoToPromo()
	{
		Application.OpenURL(m_strPromoUri);
	}

	/// <summary>
	/// Without a connection this returns before m_bInitialized is set, so every guarded method
	/// stays inactive until a later call gets through.
	/// </summary>
	public void RefreshIds()
	{
		if(!ConnectionManager.HasConnection())
		{
			return;
		}

		Dictionary<string, string> inmobiParams = new Dictionary<string, string>();
		inmobiParams.Add("age", "20");
		inmobiParams.Add("gender", "GENDER_MALE");
		InMobiAndroid.init(SkinManager.GetVar("InmobiId") ?? "YOUR_INMOBI_ID", inmobiParams);
		InMobiAndroid.loadInterstitial(SkinManager.GetVar("InmobiId") ?? "YOUR_INMOBI_ID");
		// Removing before adding keeps a repeated RefreshIds from registering the same handlers
		// twice.
		InMobiAndroidManager.onInterstitialFailedEvent -= InMobiAndroidManager_onInterstitialFailedEvent;
		InMobiAndroidManager.onInterstitialLoadedEvent -= InMobiAndroidManager_onInterstitialLoadedEvent;
		InMobiAndroidManager.onInterstitialFailedEvent += InMobiAndroidManager_onInterstitialFailedEvent;
		InMobiAndroidManager.onInterstitialLoadedEvent += InMobiAndroidManager_onInterstitialLoadedEvent;
		InMobiAndroid.setLogLevel(InMobiLogLevel.Debug);

		// get admob android plugin
		m_strAdmobid = SkinManager.GetVar("AdmobId") ?? "YOUR_ADMOB_ID";
		m_admob = new AndroidJavaObject("com.example.googleplayplugin.playads", m_strAdmobid);

		AdBuddizBinding.SetAndroidPublisherKey(SkinManager.GetVar("AdbuddizId") ?? string.Empty);
		AdBuddizBinding.CacheAds();

		// initialize oveall stuff
		MobilecoreUserProperties mobileCoreUserProps = new MobilecoreUserProperties(); 
		mobileCoreUserProps.setAgeRange (10, 90);
		m_mobileCore = new MobilecoreAndroid(
			SkinManager.GetVar("MobilecoreId") ?? "YOUR_MOBILECORE_ID",
			0,
			gameObject,
			mobileCoreUserProps,
			new string[] { "STICKEEZ", "INTERSTITIAL" }
		);

		AndroidJavaClass vungle = new AndroidJavaClass("com.vungle.VunglePlugin");
		m_vungle = vungle.CallStatic<AndroidJavaObject>("instance");
		m_vungle.Call("init", SkinManager.GetVar("VungleId") ?? "YOUR_VUNGLE_APP_ID");

		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		// The Facebook interstitial object is created and its first ad requested on the Android UI
		// thread, so m_facebookObject may still be null right after this call returns.
		activity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
			m_facebookObject = new AndroidJavaObject("com.facebook.ads.InterstitialAd", activity, SkinManager.GetVar("FacebookadId") ?? "YOUR_FACEBOOK_PLACEMENT_ID");
			m_facebookObject.Call ("loadAd");
		}));

		// initialize extra marketing stuff
		AdSdk.start();

		// In the 9APPS market the AdSdk shows its app list and is initialized with keys from skin
		// variables; in any other market its picture ads and app list are turned off.
		if(SkinManager.GetVar("Market") == "9APPS")
		{
			AdSdk.setLocationQuantity(int.Parse(SkinManager.GetVar("9APPS_POSITION") ?? "5"));
			AdSdk.activityStart();
			AdSdk.setTimeChestAnimation(true);

			Dictionary<string, string> sdkKeys = new Dictionary<string, string>();
			sdkKeys[SDKUnityProtocolKeys.APP_ID] = SkinManager.GetVar("9AppId");
			sdkKeys[SDKUnityProtocolKeys.PRI_KEY] = SkinManager.GetVar("9AppPrivate");
			sdkKeys[SDKUnityProtocolKeys.PUB_KEY] = SkinManager.GetVar("9AppPublic");
			SDKUnityCore.init(Json.Serialize(sdkKeys));
		}
		else
		{
			AdSdk.setShowPictureAd(false);
			AdSdk.setShowAppList(false);
		}

		m_arrInterstitialMap = new Dictionary<InterstitialCallback, MarketingAdType>()
		{
			{ ShowAdmobInterstitial, MarketingAdType.Admob }, 
			{ ShowAdbuddizInterstitial, MarketingAdType.Adbuddiz }, 
			{ ShowMobilecoreInterstitial, MarketingAdType.Mobilecore }, 
			{ ShowVungleInterstitial, MarketingAdType.Vungle }, 
			{ ShowInmobiInterstitial, MarketingAdType.Inmobi }, 
			{ ShowFacebookInterstitial, MarketingAdType.Facebook}
		}; 

		// Example: with AdInterstitialPriority set to 2, the Mobilecore list below is chosen and
		// Mobilecore is tried first; a value matching no network falls to the final Admob-first
		// list. The 9APPS market ignores the priority.
		int priority = ConstantManager.AD_TYPE; 
		if(SkinManager.GetVar("AdInterstitialPriority") != null)
		{
			priority = int.Parse(SkinManager.GetVar("AdInterstitialPriority"));
		}

		if(SkinManager.GetVar("Market") == "9APPS")
		{
			m_arrInterstitials = new List<InterstitialCallback>()
			{
				ShowInmobiInterstitial,
				ShowAdbuddizInterstitial,
				ShowAdbuddizInterstitial,
				ShowMobilecoreInterstitial,
			};
		}
		else
		{
			if(priority == (int)MarketingAdType.Admob)
			{
				m_arrInterstitials = new List<InterstitialCallback>()
				{
					ShowAdmobInterstitial,
					ShowInmobiInterstitial,
					ShowAdbuddizInterstitial,
					ShowVungleInterstitial,
					ShowMobilecoreInterstitial,
				};
			}
			else if(priority == (int)MarketingAdType.Adbuddiz)
			{
				m_arrInterstitials = new List<InterstitialCallback>()
				{
					ShowAdbuddizInterstitial,
					ShowInmobiInterstitial,
					ShowAdmobInterstitial,
					ShowVungleInterstitial,
					ShowMobilecoreInterstitial,
				};
			}
			else if(priority == (int)MarketingAdType.Mobilecore)
			{
				m_arrInterstitials = new List<InterstitialCallback>()
				{
					ShowMobilecoreInterstitial,
					ShowInmobiInterstitial,
					ShowAdmobInterstitial,
					ShowVungleInterstitial,
					ShowAdbuddizInterstitial,
				};
			}
			else if(priority == (int)MarketingAdType.Vungle)
			{
				m_arrInterstitials = new List<InterstitialCallback>()
				{
					ShowVungleInterstitial,
					ShowInmobiInterstitial,
					ShowAdmobInterstitial,
					ShowMobilecoreInterstitial,
					ShowAdbuddizInterstitial
				};
			}
			else if(priority == (int)MarketingAdType.Inmobi)
			{
				m_arrInterstitials = new List<InterstitialCallback>()
				{
					ShowInmobiInterstitial,
					ShowAdmobInterstitial,
					ShowAdbuddizInterstitial,
					ShowMobilecoreInterstitial
				};
			}
			else if(priority == (int)MarketingAdType.Facebook)
			{
				m_arrInterstitials = new List<InterstitialCallback>()
				{
					ShowFacebookInterstitial,
					ShowAdmobInterstitial,
					ShowAdbuddizInterstitial,
					ShowMobilecoreInterstitial
				};
			}
			else
			{
				m_arrInterstitials = new List<InterstitialCallback>()
				{
					ShowAdmobInterstitial,
					ShowInmobiInterstitial,
					ShowAdbuddizInterstitial,
					ShowVungleInterstitial,
					ShowMobilecoreInterstitial
				};
			}
		}

		// A mandatory setting replaces any list built above, including the 9APPS one, with a
		// single network; an unrecognized value restores the Admob-first order.
		if(SkinManager.HasVar("AdInterstitialMandatory"))
		{
			int mandatory = int.Parse(SkinManager.GetVar("AdInterstitialMandatory"));
			if(mandatory == (int)MarketingAdType.Admob)
			{
				m_arrInterstitials = new List<InterstitialCallback>() { ShowAdmobInterstitial };
			}
			else if(mandatory == (int)MarketingAdType.Adbuddiz)
			{
				m_arrInterstitials = new List<InterstitialCallback>() { ShowAdbuddizInterstitial };
			}
			else if(mandatory == (int)MarketingAdType.Mobilecore)
			{
				m_arrInterstitials = new List<InterstitialCallback>() { ShowMobilecoreInterstitial };
			}
			else if(mandatory == (int)MarketingAdType.Vungle)
			{
				m_arrInterstitials = new List<InterstitialCallback>() { ShowVungleInterstitial };
			}
			else if(mandatory == (int)MarketingAdType.Inmobi)
			{
				m_arrInterstitials = new List<InterstitialCallback>() { ShowInmobiInterstitial };
			}
			else if(mandatory == (int)MarketingAdType.Facebook)
			{
				m_arrInterstitials = new List<InterstitialCallback>() { ShowFacebookInterstitial };
			}
			else
			{
				m_arrInterstitials = new List<InterstitialCallback>()
				{
					ShowAdmobInterstitial, 
					ShowInmobiInterstitial,
					ShowAdbuddizInterstitial,
					ShowVungleInterstitial,
					ShowMobilecoreInterstitial
				};
			}
		}

		// Both promo downloads complete asynchronously and only assign PromoImage, PromoText and
		// m_strPromoUri from their callbacks.
		ConnectionManager.GetInstance().GetTextureWithStorage("https://config.example/config/slasher//com", "promo", "promo", ".png", delegate(object file) {
			PromoImage = (Texture2D)file; 
		}); 

		ConnectionManager.GetInstance().GetFile("https://config.example/config/slasher//com/promo.xml", delegate(WWW webRequest) {
			if(webRequest != null && webRequest.text != null)
			{
				XmlDocument promoDoc = new XmlDocument(); 
				promoDoc.XmlResolver = null;
				promoDoc.LoadXml(webRequest.text); 

				// Only the root's direct children named name and link are read; a later one with
				// the same name overwrites an earlier one.
				foreach(XmlNode rootNode in promoDoc.DocumentElement.ChildNodes)
				{
					if(rootNode.Name == "name")
					{
						PromoText = rootNode.InnerText; 
					}
					if(rootNode.Name == "link")
					{
						m_strPromoUri = rootNode.InnerText; 
					}
					
				}
			}
		}); 

		// Set only after every step above has run; an exception earlier leaves it false.
		m_bInitialized = true;
	}

	// marketing promo
	public Texture2D PromoImage; 
	public string PromoText;
	private string m_strPromoUri; 

	// facebook 
	private bool m_bFacebookLoading = false; 

	// manager stuff
	private int m_nWaitTimer = 0; 

	// interstitials
	private void InMobiAndroidManager_onInterstitialLoadedEvent()
	{
	}

	public void InMobiAndroidManager_onInterstitialFailedEvent(IMErrorCode obj)
	{
	}

	/// <summary>
	/// Does nothing when the skin disables overlays. Otherwise 9APPS uses the AdSdk app list, and
	/// other markets show the Mobilecore stickee only if one is ready, at STICKEEZ_POSITION or 15
	/// by default.
	/// </summary>
	public void ShowOverlay()
	{
		if(SkinManager.GetVar("AdOverlays") == "disabled")
		{
			return; 
		}

		if(SkinManager.GetVar("Market") == "9APPS")
		{
			AdSdk.setShowAppList(true);
			AdSdk.setLocationQuantity(int.Parse(SkinManager.GetVar("9APPS_POSITION") ?? "5"));
			AdSdk.activityStart();
			AdSdk.setTimeChestAnimation(true);
		}
		else if(m_mobileCore != null && m_mobileCore.IsStickeeReady())
		{
			m_mobileCore.SetStickeezPosition(SkinManager.HasVar("STICKEEZ_POSITION") ? int.Parse(SkinManager.GetVar("STICKEEZ_POSITION")) : 15);
			m_mobileCore.ShowStickee();
		}
	}

	/// <summary>
	/// Hides both kinds of overlay without checking AdOverlays, so it does not depend on what
	/// ShowOverlay did.
	/// </summary>
	public void HideOverlay()
	{
		if(SkinManager.GetVar("Market") == "9APPS")
		{
			AdSdk.setShowAppList(false);
		}
		if(m_mobileCore != null)
		{
			m_mobileCore.HideStickee();
		}
	}

	public bool IsOverlayShowing()
	{
		return (m_mobileCore == null ? false : m_mobileCore.IsStickeeShowing());
	}

	/// <summary>
	/// Walks m_arrInterstitials in priority order and stops at the first callback that shows an ad.
	/// Example: with includeList holding Adbuddiz and Inmobi and the Admob-first order, Admob is
	/// skipped, Inmobi is tried, and Adbuddiz only if Inmobi was not ready. If none succeeds,
	/// nothing is shown.
	/// </summary>
	public void ShowInterstitial(List<MarketingAdType> includeList = null, List<MarketingAdType> excludeList = null)
	{
		foreach(InterstitialCallback method in m_arrInterstitials)
		{
			if(includeList == null || (includeList != null && includeList.Contains(m_arrInterstitialMap[method])))
			{
				if(excludeList == null || (excludeList != null && !excludeList.Contains(m_arrInterstitialMap[method])))
				{
					if(method())
					{
						return; 
					}
				}
			}
		}
	}

	// interstitial
	private bool ShowFacebookInterstitial()
	{
		// Shows only while a load started by LoadFacebookInterstitial is pending and the ad has
		// arrived; clearing the flag lets the next OnLevelWasLoaded request a new ad.
		if(m_facebookObject != null && m_bFacebookLoading && m_facebookObject.Call<bool>("isAdLoaded"))
		{
			m_bFacebookLoading = false; 
			m_facebookObject.Call<bool>("show");
			return true; 
		}
		return false;
	}

	private void LoadFacebookInterstitial()
	{
		if(m_facebookObject == null)
		{
			return; 
		}

		// The flag is set before the request so OnLevelWasLoaded does not start a second load
		// while this one is pending.
		m_bFacebookLoading = true; 
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
			m_facebookObject.Call("loadAd");
		}));
	}

	private bool ShowInmobiInterstitial()
	{
		// After showing, the next interstitial is requested at once so a later call can find it
		// ready.
		if(InMobiAndroid.getInterstitialState().ToLower() == "ready")
		{
			InMobiAndroid.showInterstitial();
			InMobiAndroid.loadInterstitial(SkinManager.GetVar("InmobiId") ?? "YOUR_INMOBI_ID");
			return true;
		}
		return false;
	}

	private bool ShowVungleInterstitial()
	{
		// Video interstitials are skipped entirely unless MARKETING_VIDEO_ADS is on.
		if(!ConstantManager.MARKETING_VIDEO_ADS)
		{
			return false;
		}

		bool isVideoAvailable = m_vungle.Call<bool>("isVideoAvailable");
		if(isVideoAvailable)
		{
			m_vungle.Call("playAd", false, string.Empty);
			return true;
		}

		return false;
	}

	private bool ShowAdbuddizInterstitial()
	{
		if(AdBuddizBinding.IsReadyToShowAd())
		{
			AdBuddizBinding.ShowAd();
			return true;
		}

		return false;
	}

	private bool ShowMobilecoreInterstitial()
	{
		if(m_mobileCore.isInterstitialReady())
		{
			// When no popup is already open, a paused popup with a single resume button is opened
			// before the interstitial is shown.
			if(!PopupManager.IsShowing())
			{
				PopupManager.Show("TXT_TITLE_POPUP_PAUSED", new object[] { PopupManager.IconType.PauseLeftIcon, PopupManager.IconType.PauseRightIcon, "TXT_POPUP_ZZZ" }, new string[]{ "TXT_POPUP_RESUME" }, new PopupManager.PopupCallback[]{ null }, 1, PopupManager.PopupType.IMAGES_AND_TEXT);
			}

			m_mobileCore.ShowInterstitial();
			return true;
		}
		return false;
	}

	private bool ShowAdmobInterstitial()
	{
		if(m_admob != null && m_admob.Call<bool>("isInterstitialLoaded"))
		{
			m_admob.Call("displayInterstitial");
			return true;
		}
		return false;
	}

	/// <summary>
	/// Waits up to INTERSTITIAL_WAIT_TIME seconds in a coroutine and then calls callback in every
	/// case.
	/// </summary>
	public void WaitForInterstitial(Util.GenericCallback callback)
	{
		m_nWaitTimer = ConstantManager.INTERSTITIAL_WAIT_TIME;
		StartCoroutine(CheckInterstitial(callback));
	}

	/// <summary>
	/// Without a connection the callback runs at once. Readiness is sampled once before the loop,
	/// with plugin exceptions counting as not ready; the loop waits one second per step until the
	/// timer hits zero or the connection drops, and skips waiting only if Admob exists and an ad
	/// was ready at the start.
	/// </summary>
	private IEnumerator CheckInterstitial(Util.GenericCallback callback)
	{
		if(ConnectionManager.HasConnection())
		{
			bool interstitialLoaded = false; 
			try
			{
				interstitialLoaded = ((m_admob != null && m_admob.Call<bool>("isInterstitialLoaded")) 
				                      || AdBuddizBinding.IsReadyToShowAd()
				                      || (m_mobileCore.isInterstitialReady()));
			} 
			catch(Exception)
			{
			}

			while(m_nWaitTimer > 0 && (m_admob == null || interstitialLoaded == false) && ConnectionManager.HasConnection())
			{
				m_nWaitTimer--;
				yield return new WaitForSeconds(1);
			}
		}
		callback();

		yield return null;
	}

	/// <summary>
	/// Unity calls this after each level load. A Facebook load is started whenever none is pending,
	/// even on levels the lists below exclude.
	/// </summary>
	public void OnLevelWasLoaded(int level)
	{
		string levelName = Application.loadedLevelName; 
		if(!m_bInitialized)
		{
			return; 
		}


		if(!m_bFacebookLoading)
		{
			LoadFacebookInterstitial();
		}

		if(ExcludeList != null && ExcludeList.Length > 0 && ExcludeList.Contains(levelName))
		{
			return; 
		}

		if(IncludeList != null && IncludeList.Length > 0 && !IncludeList.Contains(levelName))
		{
			return;
		}

		TriggerAction(); 
	}

	public void TriggerAction(MarketingType type)
	{
		TriggerMarketingAction(type); 
	}

	/// <summary>
	/// Every call counts, even before initialization; when the count reaches MARKETING_FREQ it
	/// resets and the action named by MARKETING_TYPE runs. Example: with MARKETING_FREQ 3, the
	/// third, sixth and ninth calls act. A MARKETING_TYPE naming no MarketingType member is caught
	/// and ignored.
	/// </summary>
	public void TriggerAction()
	{
		m_nMarketingCounter++;
		if(!m_bInitialized)
		{
			return; 
		}

		if(m_nMarketingCounter >= ConstantManager.MARKETING_FREQ)
		{
			m_nMarketingCounter = 0; 
			try { 
				MarketingType action = (MarketingType)Enum.Parse(typeof(MarketingType), ConstantManager.MARKETING_TYPE);
				TriggerMarketingAction(action);
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Mathf.Clamp01 caps the decrement at 1 per frame. Example: at 60 fps smoothDeltaTime is about
	/// 1/60, giving 1; at 30 fps it gives 2, clamped to 1, so a timer of 300 lasts about 5 seconds
	/// at 60 fps and about 10 at 30.
	/// </summary>
	public void Update()
	{
		// calculate decrement in relation to frame rate
		m_fMarketingTimer -= Mathf.Clamp01(Time.smoothDeltaTime * 60);
	}

	/// <summary>
	/// While m_fMarketingTimer is positive the call is dropped; otherwise the timer is reset to
	/// MARKETING_AD_DELAY times 100 before any case runs, so even None uses up the delay. Cases
	/// only fill in popup text, icons, button title and callback, and the popup appears at the end
	/// only when a callback was chosen.
	/// </summary>
	private void TriggerMarketingAction(MarketingType action)
	{
		if(!m_bInitialized)
		{
			return; 
		}

		if(m_fMarketingTimer > 0)
		{
			return;
		}
		else
		{
			m_fMarketingTimer = ConstantManager.MARKETING_AD_DELAY * 100;
		}

		bool hasConnection = ConnectionManager.HasConnection();
		string promo = "TXT_POPUP_LIKE_GAME";
		string title = string.Empty;
		object[] promoParams = null;
		PopupManager.PopupCallback promoCallback = null;
		bool shareScreen = false; 
		
		switch(action)
		{
			case MarketingType.None:	// nothing
				break; 

			case MarketingType.Random:
				// The upper bound of Range is exclusive, so the result is None, Random, Facebook,
				// Rate, Revenue or Google. The timer set above is cleared so that the recursive
				// call runs; it sets the timer again.
				int random = UnityEngine.Random.Range((int)MarketingType.None, (int)MarketingType.MaxEnum);
				m_fMarketingTimer = 0;
				TriggerMarketingAction((MarketingType)random);
				return; 

			// The rate prompt appears only while the RATE count is zero or less; after that a
			// connected device gets an interstitial instead.
			case MarketingType.Rate:
				if(AchievementManager.GetInstance().Get("RATE") <= 0 && hasConnection)
				{
					promo = "TXT_POPUP_LIKE_GAME";
					promoParams = new object[] { PopupManager.IconType.LikeIcon, PopupManager.IconType.RateIcon, "TXT_POPUP_RATE" };
					title = "RATE";
					promoCallback = UserManager.Rate;
				}
				else if(hasConnection)
				{
					Util.ShowInterstitial();
				}
			break; 
	
			// Branches are tried in order: share a screenshot when connected to Facebook, not yet
			// shared and a screenshot exists; else invite if not yet invited; else offer login
			// when not connected. Nothing is shown offline or when all are done.
			case MarketingType.Facebook:
				if(AchievementManager.GetInstance().Get("FB_CONNECT") > 0 && AchievementManager.GetInstance().Get("SHARE") <= 0 && FacebookManager.GetInstance().GetScreenshot() != null && hasConnection)
				{
					promo = "TXT_POPUP_LIKE_GAME";
					promoParams = new object[] { FacebookManager.GetInstance().GetScreenshot(), "TXT_POPUP_SHARE" };
					title = "SHARE";
					shareScreen = true;
					promoCallback = delegate { UserManager.Share(string.Empty); };
				}
				else if(AchievementManager.GetInstance().Get("FB_CONNECT") > 0 && AchievementManager.GetInstance().Get("FB_INVITE") <= 0 && hasConnection)
				{
					promo = "TXT_POPUP_LIKE_GAME";
					promoParams = new object[] { PopupManager.IconType.LikeIcon, PopupManager.IconType.LikeIcon, "TXT_POPUP_INVITE" };
					title = "INVITE";
					promoCallback = FacebookManager.GetInstance().InviteFriends;
				}
				else if(AchievementManager.GetInstance().Get("FB_CONNECT") <= 0 && hasConnection)
				{
					promo = "TXT_POPUP_LIKE_GAME";
					promoParams = new object[] { PopupManager.IconType.ConnectLeftIcon, PopupManager.IconType.ConnectRightIcon, "TXT_POPUP_CONNECT_FACEBOOK" };
					title = "CONNECT";
					promoCallback = FacebookManager.GetInstance().CallFBLogin;
				}
			break; 

			case MarketingType.Google:
				if(AchievementManager.GetInstance().Get("G+_CONNECT") <= 0 && hasConnection)
				{
					promo = "TXT_POPUP_LIKE_GAME";
					promoParams = new object[] { PopupManager.IconType.ConnectLeftIcon, PopupManager.IconType.ConnectRightIcon, "TXT_POPUP_CONNECT_GOOGLE" };
					title = "CONNECT";
					promoCallback = GoogleManager.GetInstance().Login;
				}
			break; 

			// Unlike the other cases, this one does not check hasConnection.
			case MarketingType.Revenue:
				Util.ShowInterstitial();
			break; 
		}

		if(promoCallback != null)
		{
			// The callback array lines up with the button labels, so NO closes with no action and
			// the second button runs promoCallback.
			PopupManager.Show(promo, promoParams, new string[] { "NO", title }, new PopupManager.PopupCallback[] { null, promoCallback }, 0, shareScreen ? PopupManager.PopupType.SHARE_SCREENSHOT : PopupManager.PopupType.CONFIRM);
		}
	}

	/// <summary>
	/// Pausing hides the stickee and stops the AdSdk; resuming restarts it with 9APPS_POSITION or
	/// 5, whatever the market.
	/// </summary>
	public void OnApplicationPause(bool pauseStatus)
	{
		if(!m_bInitialized)
		{
			return; 
		}

		if(pauseStatus && m_mobileCore != null)
		{
			m_mobileCore.HideStickee();
		}

		if(pauseStatus)
		{
			AdSdk.activityStop();
		}
		else
		{
			AdSdk.setLocationQuantity(int.Parse(SkinManager.GetVar("9APPS_POSITION") ?? "5"));
			AdSdk.activityStart();
			AdSdk.setTimeChestAnimation(true);
		}
	}

	/// <summary>
	/// RefreshIds runs only on a LoadingComplete message, so ads and promos stay uninitialized
	/// until loading finishes.
	/// </summary>
	public void OnReceive(MetaManager.ManagerMessage message)
	{
		 if(message.MessageType == MetaManager.MessageType.LoadingComplete)
		{
			RefreshIds();
		}
	}
}
