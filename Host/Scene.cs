using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The game's one scene, built in code: what a Unity scene file holds (objects, components, the
/// references and listeners set in the inspector). Each area of the game adds its panels in its own
/// partial file (Scene.Login.cs, Scene.Home.cs, ...).
/// </summary>
public partial class Scene
{
	/// <summary>Anchor animation time of every panel and pop-up (the anchors do not move: only the timing counts).</summary>
	public const float AnimTime = 0.25f;

	public Settings Settings;

	public GameObject Managers, UIRoot, Popups, Prefabs;
	public Camera Camera;
	public PanelStack MainStack;
	public TabletCheckScript TabletCheck;
	public SetRootGame SetRoot;

	public NorvoTorService Service;
	public NorvoTorCache Cache;
	public PopUpManagerScript PopUps;
	public AnalyticsManager Analytics;
	public LanguageLoader Language;
	public MusicManagerScript Music;
	public BackAndroidManagerScript BackAndroid;
	public DownloadVideoManagerScript DownloadVideo;
	public PushServiceScript Push;
	public PushNotificationServiceScript PushNotificationService;
	public TourItemPanelTypes TourItemPanels;
	public PanelLoadingScript Loading;
	public PanelLoadingAdsScript LoadingAds;
	public PanelMessagePromoScript MessagePromo;
	public GameObject Overlay;
	public PopupErrorScript PopupError;
	public PopupInfoScript PopupInfo;
	public PopupExitScript PopupExit;
	public CloudOrchestrator Clouds;

	public AdsEngineHelper AdsEngine;
	public AdsActivePanelsManager AdsPanels;
	public AdsUnity AdsUnity;
	public AdsAdmob AdsAdmob;
	public AdsSponsor AdsSponsor;
	public BannerDefaultScript Banner;
	public VideoManager Video;

	/// <summary>Cross-area references, and what must come after every area's panels, set once every area has built them.</summary>
	public readonly List<Action> Later = new List<Action>();

	/// <summary>"Type.field" of every GameObject field that Fill made up because nothing was wired.</summary>
	public static readonly List<string> AutoFilled = new List<string>();

	/// <summary>Game component types that Fill may create for a null field (small leaf parts with no references of their own).</summary>
	public static readonly HashSet<Type> Leaf = new HashSet<Type> { typeof(WordSelector), typeof(ImageLoading), typeof(UIButtonExt) };

	/// <summary>Components that Fill leaves alone: their null fields mean something.</summary>
	public static readonly HashSet<Type> NoFill = new HashSet<Type> { typeof(PanelAnchor), typeof(PanelStack), typeof(WordSelector) };

	public static Scene Build(Settings settings)
	{
		if (settings.SceneName == "examples")
		{
			return BuildExamples(settings);
		}
		Scene s = new Scene();
		s.Settings = settings;
		Application.SetDataFolder(settings.DataFolder);
		Facebook.Unity.FB.Account = settings.FbAccount;
		// A new game starts with no Facebook session.
		Facebook.Unity.FB.LogOut();
		s.BuildManagers();
		s.BuildUIRoot();
		s.BuildLogin();
		s.BuildHome();
		s.BuildQuestions();
		s.BuildGames();
		s.BuildRewards();
		s.BuildSurveys();
		s.BuildProfile();
		s.BuildInstantWin();
		s.BuildSettings();
		foreach (Action a in s.Later)
		{
			a();
		}
		s.WireManagers();
		Fill(s.Managers);
		Fill(s.UIRoot);
		// Unity wakes the scene's objects once everything is loaded: the managers first, so every
		// singleton is there when the panels wake.
		s.Managers.SetActive(true);
		s.UIRoot.SetActive(true);
		// Active at load so their Awake sets Instance, then hidden until the game shows them.
		s.Loading.gameObject.SetActive(false);
		s.LoadingAds.gameObject.SetActive(false);
		s.MessagePromo.gameObject.SetActive(false);
		return s;
	}

	void BuildManagers()
	{
		Managers = new GameObject("Managers");
		Managers.SetActive(false);
		Service = Child<NorvoTorService>(Managers, "NorvoTorService");
		Service.deploymentType = ServiceManager.DeploymentType.Development;
		Service.serverDevelopmentlURL = Settings.ServerUrl.TrimEnd('/');
		Service.API_VERSION = "1";
		Service.QUESTION_RECIPE_HELPER = true;
		Service.debug = false;
		Cache = Child<NorvoTorCache>(Managers, "NorvoTorCache");
		Cache.atlasDefaultTexture = Blank("atlasDefault");
		Cache.atlasMiniGame = Atlas(Managers, "AtlasMiniGame");
		Analytics = Child<AnalyticsManager>(Managers, "AnalyticsManager");
		Language = Child<LanguageLoader>(Managers, "LanguageLoader");
		// Its sound clips are placeholders that Fill makes.
		Music = Child<MusicManagerScript>(Managers, "MusicManager");
		Music.musicClips = new AudioClip[] { Clip("music_0"), Clip("music_1") };
		BackAndroid = Child<BackAndroidManagerScript>(Managers, "BackAndroidManager");
		DownloadVideo = Child<DownloadVideoManagerScript>(Managers, "DownloadVideoManager");
		PushNotificationService = Child<PushNotificationServiceScript>(Managers, "PushNotificationService");
		Push = Child<PushServiceScript>(Managers, "PushService");
		Push.pushNotificationService = PushNotificationService;
		GameObject bundles = Go(Managers, "AssetBundles");
		Add<AssetBundleMagic>(bundles).BundlesBaseUrl = Service.serverDevelopmentlURL + "/bundles";
		Add<DownloadBundleVersionScript>(bundles);
		Add<TargetFrameRateScript>(Go(Managers, "TargetFrameRate"));

		// The ad networks sit apart from AdsEngineHelper, which alone is sent ShowAdsInterstitial.
		GameObject ads = Go(Managers, "Ads");
		AdsEngine = Add<AdsEngineHelper>(ads);
		AdsPanels = Add<AdsActivePanelsManager>(ads);
		Banner = Add<BannerDefaultScript>(ads);
		AdsUnity = Child<AdsUnity>(ads, "AdsUnity");
		AdsAdmob = Child<AdsAdmob>(ads, "AdsAdmob");
		Add<AdmobAdListener>(AdsAdmob.gameObject);
		AdsSponsor = Child<AdsSponsor>(ads, "AdsSponsor");
		Video = Child<VideoManager>(ads, "VideoManager");
		AdsEngine.adsUnity = AdsUnity;
		AdsEngine.adsAdmob = AdsAdmob;
		AdsEngine.adsSponsor = AdsSponsor;
		AdsEngine.activePanelsHandling = AdsPanels;
		AdsPanels.adsEngineHelper = AdsEngine;
		AdsSponsor.adsEngineHelper = AdsEngine;
		AdsSponsor.videoManager = Video;
		Banner.activePanelsHandling = AdsPanels;
	}

	void BuildUIRoot()
	{
		UIRoot = new GameObject(AssetBundleMascotteNotifyScript.rootGameObjectName);
		UIRoot.SetActive(false);
		Add<AssetBundleMascotteNotifyScript>(UIRoot);
		Camera = Child<Camera>(UIRoot, "Camera");
		Camera.gameObject.tag = "MainCamera";
		Camera.orthographic = true;
		Add<UICamera>(Camera.gameObject);

		MainStack = Child<PanelStack>(UIRoot, "PanelStack");
		TabletCheck = Add<TabletCheckScript>(MainStack.gameObject);
		MainStack.tableCheckScript = TabletCheck;
		AdsEngine.tabletCheck = TabletCheck;

		TourItemPanels = Child<TourItemPanelTypes>(UIRoot, "TourItemPanelTypes");
		Prefabs = Go(UIRoot, "Prefabs");
		Prefabs.SetActive(false);

		Popups = Go(UIRoot, "PopUps");
		Overlay = Go(Popups, "Overlay");
		Add<UIWidget>(Overlay);
		Add<BoxCollider2D>(Overlay);
		Overlay.SetActive(false);
		PopUps = Add<PopUpManagerScript>(Popups);
		PopUps.panelPopUpOverlay = Overlay;

		PopupError = Popup<PopupErrorScript>("PopupError");
		PopupError.lblErrorMessage = Word(Label(PopupError.gameObject, "Message"), "errors", "error_1000");
		PopupError.btClose = Button(PopupError.gameObject, "ButtonClose", PopupError, "DoClosePopUp", "popup", "close");
		PopupError.btReload = Button(PopupError.gameObject, "ButtonReload", PopupError, "OnClickReload", "popup", "reload");
		PopupError.btBackHome = Button(PopupError.gameObject, "ButtonBackHome", PopupError, "DoClosePopUp", "popup", "back_home");
		PopupError.btReload.gameObject.SetActive(false);
		PopupError.btBackHome.gameObject.SetActive(false);
		PopUps.popupError = PopupError;

		PopupInfo = Popup<PopupInfoScript>("PopupInfo");
		PopupInfo.wordSelector = Word(Label(PopupInfo.gameObject, "Message"), "common", "send_email");
		PopupInfo.btBack = Button(PopupInfo.gameObject, "ButtonClose", PopupInfo, "DoClosePopUp", "popup", "close");
		PopUps.popupInfo = PopupInfo;

		PopupExit = Popup<PopupExitScript>("PopupExit");
		Word(Label(PopupExit.gameObject, "Message"), "common", "app_exit");
		Button(PopupExit.gameObject, "ButtonQuit", PopupExit, "Quit", "popup", "yes");
		Button(PopupExit.gameObject, "ButtonCancel", PopupExit, "DoClosePopUp", "popup", "no");
		PopUps.popupExit = PopupExit;

		Clouds = Child<CloudOrchestrator>(UIRoot, "Clouds");
		foreach (string name in new[] { "CloudLeft", "CloudRight" })
		{
			GameObject cloud = Go(Clouds.gameObject, name);
			Add<UIWidget>(cloud);
			CounterOfCloudsScript counter = Add<CounterOfCloudsScript>(cloud);
			counter.cloudOrchestrator = Clouds;
			counter.container = Clouds.gameObject;
			// The clouds close in, then the first one sends them out again; each counts itself out.
			Tween(cloud, "in", 0.6f, name == "CloudLeft" ? "ExitClouds" : null, Clouds.gameObject);
			Tween(cloud, "out", 0.4f, "CountNumberOfClouds", cloud);
		}
		Clouds.gameObject.SetActive(false);

		Loading = Child<PanelLoadingScript>(UIRoot, "PanelLoading");
		Add<UIWidget>(Loading.gameObject);
		Add<BoxCollider2D>(Loading.gameObject);
		Word(Label(Loading.gameObject, "Label"), "common", "loading");
		LoadingAds = Child<PanelLoadingAdsScript>(UIRoot, "PanelLoadingAds");
		Add<UIWidget>(LoadingAds.gameObject);
		Word(Label(LoadingAds.gameObject, "Label"), "common", "loading");
		MessagePromo = Child<PanelMessagePromoScript>(UIRoot, "PanelMessagePromo");
		Add<UIWidget>(MessagePromo.gameObject);
		MessagePromo.lblMessagePromo = Label(MessagePromo.gameObject, "Message");
		MessagePromo.sliderDownload = Child<UISlider>(MessagePromo.gameObject, "SliderDownload");
		MessagePromo.sliderDownload.foregroundWidget = Child<UISprite>(MessagePromo.sliderDownload.gameObject, "Foreground");

		BackAndroid.panelLoading = Loading.gameObject;
		BackAndroid.panelLoadingAds = LoadingAds.gameObject;
	}

	/// <summary>The references that cross areas, once every area has built its panels.</summary>
	void WireManagers()
	{
		Cache.objectsToNotify = new GameObject[] { UIRoot };
		Cache.objectsToNotifyBadges = new GameObject[] { UIRoot };
		// Android back is told to the pop-ups, the dashboard and the category stack (with the
		// category panels cloned into it), then to every other panel that handles it.
		List<GameObject> back = new List<GameObject> { Popups, PanelDashboard, CategoryStack.gameObject };
		foreach (MonoBehaviour m in UIRoot.GetComponentsInChildren<MonoBehaviour>(true))
		{
			if (m.GetType().GetMethod("PressBtBackAndroid", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null && !IsUnder(m.gameObject, Prefabs) && back.TrueForAll(b => !IsUnder(m.gameObject, b)))
			{
				back.Add(m.gameObject);
			}
		}
		BackAndroid.objectsToNotifyBtBackAndroid = back.ToArray();
		// Created last so it runs Start after the panels' own anchors are set.
		SetRoot = Child<SetRootGame>(UIRoot, "SetRootGame");
		SetRoot.panelStack = MainStack;
		SetRoot.rootGameObjectTutorial = PanelIntro;
		SetRoot.rootGameObjectLogin = PanelLogin;
		// The intro is the root: its play leads to the login (which logs in with saved keys) or the tutorial.
		SetRoot.isFirstAccess = true;
	}

	// ---------------------------------------------------------------- building helpers

	public static GameObject Go(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
		}
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		T c = go.GetComponent<T>();
		if (c == null)
		{
			// A script added in the editor starts with its serialized defaults: empty events, lists and arrays.
			c = go.AddComponent<T>();
			Fill(c, true);
		}
		return c;
	}

	public static T Child<T>(GameObject parent, string name) where T : Component
	{
		return Add<T>(Go(parent, name));
	}

	public static bool IsUnder(GameObject go, GameObject root)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (t.gameObject == root)
			{
				return true;
			}
		}
		return false;
	}

	static PanelAnchor Anchor(GameObject go, string name)
	{
		PanelAnchor a = go.AddComponent<PanelAnchor>();
		a._name = name;
		a.left = a.toLeft = a.bottom = a.toBottom = 0;
		a.right = a.toRight = a.top = a.toTop = 1;
		a.animationTimeSec = AnimTime;
		a.forceAnimationStartRetroCompability = false;
		Fill(a, true);
		return a;
	}

	/// <summary>
	/// A panel of a PanelStack: a widget with the "animIn" and "animOut" anchors the stack plays.
	/// A covered or popped panel is switched off when its animation ends, and a hidden panel is
	/// switched off at startup (it is active at load so that it wakes with the scene).
	/// </summary>
	public static GameObject StackPanel(GameObject stack, string name, bool hidden = true)
	{
		GameObject go = Go(stack, name);
		Add<UIWidget>(go);
		// animOut comes first: the panels' "GetComponent<PanelAnchor>().IsAnimationComplete()" checks
		// then see a panel that is still coming back into view as busy.
		PanelAnchor animOut = Anchor(go, "animOut");
		PanelAnchor animIn = Anchor(go, "animIn");
		animIn.disableAtStartup = hidden;
		animIn.animationReverseComplete.AddPersistentListener(go, "SetActive", false);
		animOut.animationComplete.AddPersistentListener(go, "SetActive", false);
		return go;
	}

	/// <summary>A panel toggled in and out by its own anchor (pop-ups, the dashboard); hidden at startup and when toggled out.</summary>
	public static PanelAnchor TogglePanel(GameObject parent, string name)
	{
		GameObject go = Go(parent, name);
		Add<UIWidget>(go);
		return ToggleAnchor(go);
	}

	/// <summary>The anchor that toggles a panel in and out: it hides the panel at startup and when toggled out.</summary>
	static PanelAnchor ToggleAnchor(GameObject go)
	{
		PanelAnchor a = Anchor(go, "popup");
		a.disableAtStartup = true;
		a.animationReverseComplete.AddPersistentListener(go, "SetActive", false);
		return a;
	}

	/// <summary>A pop-up of PopUpManagerScript under the pop-up layer.</summary>
	public T Popup<T>(string name) where T : Component
	{
		return Add<T>(TogglePanel(Popups, name).gameObject);
	}

	public static UILabel Label(GameObject parent, string name, string text = null)
	{
		UILabel l = Child<UILabel>(parent, name);
		if (text != null)
		{
			l.text = text;
		}
		return l;
	}

	/// <summary>Puts the language table's page/field on the label (WordSelector, set at Start and on enable).</summary>
	public static WordSelector Word(UILabel label, string page, string field)
	{
		WordSelector w = Add<WordSelector>(label.gameObject);
		w.page = page;
		w.field = field;
		w.updateMethod = WordSelector.UpdateMethod.StartAndEnable;
		return w;
	}

	public static UIInput Input(GameObject parent, string name, string hintPage = null, string hintField = null)
	{
		GameObject go = Go(parent, name);
		Add<UISprite>(go);
		Add<BoxCollider2D>(go);
		UIInput input = Add<UIInput>(go);
		input.label = Label(go, "Label");
		if (hintPage != null)
		{
			Word(Label(go, "Hint"), hintPage, hintField);
		}
		return input;
	}

	/// <summary>An NGUI checkbox (sprite, 2D collider); its onChange calls target.method; with a page/field it gets a label.</summary>
	public static UIToggle Toggle(GameObject parent, string name, MonoBehaviour target = null, string method = null, string page = null, string field = null)
	{
		GameObject go = Go(parent, name);
		Add<UISprite>(go);
		Add<BoxCollider2D>(go);
		UIToggle t = Add<UIToggle>(go);
		if (target != null)
		{
			t.onChange.Add(new EventDelegate(target, method));
		}
		if (page != null)
		{
			Word(Label(go, "Label"), page, field);
		}
		return t;
	}

	/// <summary>An NGUI button (sprite, 2D collider) whose onClick calls target.method; with a page/field it gets a label.</summary>
	public static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method, string page = null, string field = null)
	{
		return Button<UIButton>(parent, name, target, method, page, field);
	}

	public static T Button<T>(GameObject parent, string name, MonoBehaviour target, string method, string page = null, string field = null) where T : UIButton
	{
		GameObject go = Go(parent, name);
		Add<UISprite>(go);
		Add<BoxCollider2D>(go);
		T b = Add<T>(go);
		if (target != null)
		{
			OnClick(b, target, method);
		}
		if (page != null)
		{
			Word(Label(go, "Label"), page, field);
		}
		return b;
	}

	public static void OnClick(UIButton button, MonoBehaviour target, string method)
	{
		button.onClick.Add(new EventDelegate(target, method));
	}

	/// <summary>A listener the inspector would hold on a UnityEvent.</summary>
	public static void Listen(UnityEventBase e, UnityEngine.Object target, string method)
	{
		e.AddPersistentListener(target, method);
	}

	/// <summary>A listener with the inspector's static argument, e.g. GameObject.SetActive(false).</summary>
	public static void Listen(UnityEventBase e, UnityEngine.Object target, string method, object argument)
	{
		e.AddPersistentListener(target, method, argument);
	}

	/// <summary>A named iTweenEvent on go (a value tween of the given time) that calls target.oncomplete at the end.</summary>
	public static iTweenEvent Tween(GameObject go, string name, float time, string oncomplete, GameObject target)
	{
		iTweenEvent e = go.AddComponent<iTweenEvent>();
		e.tweenName = name;
		e.type = iTweenEvent.TweenType.ValueTo;
		e.values = iTween.Hash("from", 0f, "to", 1f, "time", time);
		if (oncomplete != null)
		{
			e.values["oncomplete"] = oncomplete;
			e.values["oncompletetarget"] = target;
		}
		return e;
	}

	public static Texture2D Blank(string name)
	{
		Texture2D t = new Texture2D(16, 16);
		t.name = name;
		return t;
	}

	public static AudioClip Clip(string name)
	{
		return AudioClip.Create(name, 4410, 1, 44100, false, null, null);
	}

	public static UIAtlas Atlas(GameObject parent, string name)
	{
		UIAtlas a = Child<UIAtlas>(parent, name);
		a.spriteMaterial = new Material();
		a.spriteMaterial.mainTexture = Blank(name);
		return a;
	}

	// ---------------------------------------------------------------- what a scene file does for unset fields

	/// <summary>Fills every game script under root (inactive ones and templates included).</summary>
	public static void Fill(GameObject root)
	{
		foreach (MonoBehaviour m in root.GetComponentsInChildren<MonoBehaviour>(true))
		{
			Fill(m, false);
		}
	}

	/// <summary>
	/// Does for one component what deserializing a scene does for fields nobody set: events, lists,
	/// arrays and serializable classes are made empty rather than null, and (unless onlyValues)
	/// each null GameObject or component field gets a child named after the field that holds
	/// such a component, as if the inspector had pointed it at a part of the panel.
	/// </summary>
	public static void Fill(Component c, bool onlyValues)
	{
		if (c == null)
		{
			return;
		}
		onlyValues |= NoFill.Contains(c.GetType());
		for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
				{
					continue;
				}
				object v = f.GetValue(c);
				Type ft = f.FieldType;
				if (typeof(UnityEngine.Object).IsAssignableFrom(ft))
				{
					if (!onlyValues && (v as UnityEngine.Object) == null)
					{
						UnityEngine.Object made = Make(c, f.Name, ft);
						if (made != null)
						{
							f.SetValue(c, made);
						}
					}
				}
				else if (v == null)
				{
					f.SetValue(c, Value(ft, 0));
				}
			}
		}
	}

	static UnityEngine.Object Make(Component owner, string name, Type type)
	{
		if (type == typeof(GameObject))
		{
			AutoFilled.Add(owner.GetType().Name + "." + name);
			return Go(owner.gameObject, name);
		}
		if (type == typeof(Texture2D) || type == typeof(Texture))
		{
			return Blank(name);
		}
		if (type == typeof(AudioClip))
		{
			return Clip(name);
		}
		if (type == typeof(UIAtlas))
		{
			return Atlas(owner.gameObject, name);
		}
		bool engine = type.Assembly == typeof(MonoBehaviour).Assembly || type.Assembly == typeof(UIWidget).Assembly;
		if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform) || type == typeof(Camera) || !(engine || Leaf.Contains(type)))
		{
			return null;
		}
		GameObject go = Go(owner.gameObject, name);
		if (type == typeof(WordSelector))
		{
			Add<UILabel>(go);
		}
		else if (type == typeof(ImageLoading))
		{
			Add<UITexture>(go);
		}
		else if (typeof(UIButton).IsAssignableFrom(type))
		{
			Add<UISprite>(go);
			Add<BoxCollider2D>(go);
		}
		else if (type == typeof(UIInput))
		{
			Add<UISprite>(go);
		}
		Component made = go.GetComponent(type);
		if (made == null)
		{
			made = go.AddComponent(type);
		}
		if (type == typeof(UIInput))
		{
			((UIInput)made).label = Label(go, "Label");
		}
		if (!engine)
		{
			Fill(made, false);
		}
		return made;
	}

	/// <summary>The value Unity deserializes for a plain field that the scene does not set.</summary>
	static object Value(Type type, int depth)
	{
		if (type == typeof(string))
		{
			return string.Empty;
		}
		if (type.IsArray)
		{
			return type.GetArrayRank() == 1 && !type.GetElementType().IsArray ? Array.CreateInstance(type.GetElementType(), 0) : null;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			return Activator.CreateInstance(type);
		}
		bool serializable = typeof(UnityEventBase).IsAssignableFrom(type) || type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType;
		if (!serializable || type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null || depth > 3)
		{
			return null;
		}
		object o = Activator.CreateInstance(type);
		if (!typeof(UnityEventBase).IsAssignableFrom(type))
		{
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.FieldType.IsValueType && !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) && f.GetValue(o) == null && f.FieldType != type)
				{
					f.SetValue(o, Value(f.FieldType, depth + 1));
				}
			}
		}
		return o;
	}
}
