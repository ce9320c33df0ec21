using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection("Engine")]
public class SocialTests : IDisposable
{
	const string Wood = "393992CA-F09E-571A-A1E4-4761ACAC1D31", Stone = "CFDEE166-33DF-505D-A771-74A5CFD19857";
	const string Hud = "GameInterface(Clone)/Main/", Windows = "GameInterface(Clone)/Windows/";
	const string Connect = Hud + "Menu/MainMenuButton(Clone)/Facebook";

	readonly List<string> log = new List<string>();
	readonly Application.LogCallback onLog;

	public SocialTests()
	{
		onLog = (text, trace, type) => log.Add(text);
		Application.logMessageReceived += onLog;
	}

	public void Dispose()
	{
		Application.logMessageReceived -= onLog;
	}

	static void Click(string path)
	{
		Engine.Step(1 / 30f);
		var go = GameObject.Find(path);
		Assert.True(go != null, "no " + path);
		PointerInput.Click(go);
	}

	static Boot Booted()
	{
		var boot = new Boot();
		FB.LogOut();
		FB.localUserId = null;
		Profile(Guid.NewGuid().ToString("N"));
		Start(boot);
		return boot;
	}

	static void Start(Boot boot)
	{
		boot.Start();
		Assert.True(boot.Loaded(() => Storage.isIdle), "boot did not finish");
	}

	static void Profile(string externId)
	{
		typeof(RemoteBackend).GetField("_externId", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, externId);
	}

	static int Money { get { return Inventory.instance.GetItem(Model.MONEY_UID).count; } }

	/// <summary>
	/// J53: a Facebook user bound to another profile with progress (past the last level): the choice
	/// shows both; taking the Facebook one reloads its progress into this profile, keeping the local
	/// one only rebinds.
	/// </summary>
	[Fact]
	public void LoginBoundElsewhereChoosesTheFacebookProfile()
	{
		using (var boot = Booted()) {
			FB.localUserId = "fb1";
			Click(Connect);
			Inventory.instance.AddItem<InviteTraffic>(Model.MONEY_UID, 7);
			Inventory.instance.AddItem<InviteTraffic>(Model.EXP_UID, 100);
			Engine.Step(0);
			int money = Money;
			Assert.True(boot.Run(() => Storage.isIdle));
			FB.LogOut();
			Profile("second");
			Start(boot);
			Assert.NotEqual(money, Money);
			Click(Connect);
			Assert.True(boot.Run(() => ChooseAccountInterface.HasInstance && ChooseAccountInterface.instance.isOpened));
			Assert.Equal("" + money, ChooseAccountInterface.instance.socialMoney.text);
			Assert.Equal("100/60", ChooseAccountInterface.instance.socialExp.text);
			Assert.Equal("" + Money, ChooseAccountInterface.instance.localMoney.text);
			Click(Windows + "ChooseAccount(Clone)/Social");
			Assert.True(boot.Loaded(() => Storage.isIdle && Money == money));
			Assert.Equal("fb1", Storage.socialBindLogin);

			FB.LogOut();
			Profile("third");
			Start(boot);
			Click(Connect);
			Assert.True(boot.Run(() => ChooseAccountInterface.HasInstance && ChooseAccountInterface.instance.isOpened));
			Click(Windows + "ChooseAccount(Clone)/Local");
			Assert.True(boot.Run(() => MessageWindow.HasInstance && MessageWindow.instance.isOpened));
			Assert.Equal(Model.GetText("gui.social_sync_done"), MessageWindow.instance.message.text);
			Assert.Equal("fb1", Storage.socialBindLogin);
			Assert.NotEqual(money, Money);
		}
	}

	/// <summary>
	/// J53: a cancelled login, or a login as another Facebook user than the bound one, shows why and
	/// changes nothing.
	/// </summary>
	[Fact]
	public void LoginCancelledOrOfAnotherUserChangesNothing()
	{
		using (var boot = Booted()) {
			Click(Connect);
			Assert.Equal(Model.GetText("gui.facebook_login_fail"), MessageWindow.instance.message.text);
			Assert.False(FB.IsLoggedIn);
			Assert.Equal("", Storage.socialBindLogin);
			FB.localUserId = "fb1";
			Click(Connect);
			Assert.True(boot.Run(() => Storage.socialBindLogin == "fb1" && Storage.isIdle));
			FB.LogOut();
			FB.localUserId = "fb2";
			Click(Connect);
			Assert.Equal(Model.GetText("gui.ids_are_different"), MessageWindow.instance.message.text);
			Assert.False(FB.IsLoggedIn);
			Assert.Equal("fb1", Storage.socialBindLogin);
		}
	}

	/// <summary>
	/// J53/J54: the menu's Facebook button logs in and binds the profile; once logged in it opens the page.
	/// </summary>
	[Fact]
	public void ConnectFromMenuBindsTheProfileThenOpensThePage()
	{
		using (var boot = Booted()) {
			FB.localUserId = "fb1";
			Click(Connect);
			Assert.True(boot.Run(() => Storage.socialBindLogin == "fb1" && Storage.isIdle));
			Assert.True(FB.IsLoggedIn);
			Click(Connect);
			Assert.StartsWith("https://www.facebook.com/", Application.lastOpenedURL);
		}
	}

	/// <summary>
	/// Requests sent by another player's device to "me"; the answer is that user's inbox afterwards.
	/// </summary>
	static JArray Friend(string id, string to, params string[] data)
	{
		var me = FB.IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : null;
		FB.localUserId = id;
		FB.LogInWithReadPermissions();
		foreach (var d in data)
			FB.AppRequest("", OGActionType.SEND, "", new[] { to }, d);
		JArray inbox = null;
		FB.API("me/apprequests", HttpMethod.GET, r => inbox = (JArray)JObject.Parse(r.RawResult)["data"]);
		FB.localUserId = me;
		FB.LogOut();
		if (me != null)
			FB.LogInWithReadPermissions();
		return inbox;
	}

	static string Item(string type, string uid, int count)
	{
		return "{\"request\":\"" + type + "\",\"item_id\":\"" + uid + "\",\"count\":" + count + "}";
	}

	/// <summary>
	/// J55: the HUD counts the requests; accepting a gift gives its items, answering an ask sends the
	/// item back; both are deleted.
	/// </summary>
	[Fact]
	public void InboxAcceptsGiftsAndAnswersAsks()
	{
		using (var boot = Booted()) {
			Friend("friend", "me", Item("gift", Wood, 2), Item("ask", Stone, 1));
			FB.localUserId = "me";
			Click(Connect);
			Assert.True(boot.Run(() => Storage.socialBindLogin == "me" && Storage.isIdle));
			boot.Start();
			Assert.True(boot.Loaded(() => GameInterface.instance.btnSocialRequests.gameObject.activeSelf));
			Assert.Equal("2", GameInterface.instance.socialRequestsCount.text);
			int wood = Inventory.instance.GetItem(Wood).count;
			Click(Hud + "BtnSocialRequests");
			Assert.True(boot.Run(() => GameObject.Find(Windows + "SocialRequests(Clone)/List/SocialRequest(Clone)") != null));
			Click(Windows + "SocialRequests(Clone)/List/SocialRequest(Clone)");
			Assert.True(boot.Run(() => Inventory.instance.GetItem(Wood).count == wood + 2 && GameInterface.instance.socialRequestsCount.text == "1"));
			Click(Windows + "SocialRequests(Clone)/Tabs/Ask");
			Assert.True(boot.Run(() => GameObject.Find(Windows + "SocialRequests(Clone)/List/SocialRequest(Clone)") != null));
			Click(Windows + "SocialRequests(Clone)/List/SocialRequest(Clone)");
			Assert.True(boot.Run(() => !GameInterface.instance.btnSocialRequests.gameObject.activeSelf));
			var sent = Assert.Single(Friend("friend", "me"));
			Assert.Equal("me", (string)sent["from"]["id"]);
			var data = JObject.Parse((string)sent["data"]);
			Assert.Equal("gift", (string)data["request"]);
			Assert.Equal(Stone, (string)data["item_id"]);
		}
	}

	static JArray Inbox(string id) { return Friend(id, null); }

	/// <summary>
	/// J55: gift rows come from the gift prefab; an ask row whose first answer fails (the Facebook
	/// login declined) still answers the next ask and finishes.
	/// </summary>
	[Fact]
	public void InboxGiftRowsTakeTheGiftPrefabAndAnAskRowGoesOnPastAFailedAnswer()
	{
		using (var boot = SignedIn()) {
			Friend("f1", "me", Item("ask", Stone, 1), Item("gift", Wood, 1));
			Friend("f2", "me", Item("ask", Stone, 1));
			var window = SocialRequestsInterface.instance;
			window.giftPrefab = UnityEngine.Object.Instantiate(window.giftPrefab);
			window.giftPrefab.SetActive(false);
			window.giftPrefab.name = "Gift";
			window.Open();
			Engine.Step(1 / 30f);
			Assert.Equal("Gift(Clone)", window.container.GetChild(0).name);
			Click(Windows + "SocialRequests(Clone)/Tabs/Ask");
			Engine.Step(1 / 30f);
			FB.LogOut();
			FB.localUserId = null;
			Application.LogCallback signIn = (text, trace, type) => { if (text.Contains("FB:Error")) FB.localUserId = "me"; };
			Application.logMessageReceived += signIn;
			Click(Windows + "SocialRequests(Clone)/List/SocialRequest(Clone)");
			Application.logMessageReceived -= signIn;
			Assert.Equal(Color.white, window.container.GetComponentInChildren<SocialRequestInterface>().check.GetComponent<UnityEngine.UI.Image>().color);
			Assert.Equal("me", (string)Assert.Single(Inbox("f2"))["from"]["id"]);
		}
	}

	/// <summary>
	/// J55 rules: answers to one ask past LIMIT_ITEMS_PER_ASK, or past LIMIT_UNIQUE_FRIEND_ANSWER from
	/// one friend, and requests older than LIMIT_ASK_TTL are deleted unseen.
	/// </summary>
	[Fact]
	public void InboxDeletesAnswersPastTheLimitsAndExpiredRequests()
	{
		using (var boot = SignedIn()) {
			var answer = Item("gift", Wood, 1).Replace("}", ",\"ask_id\":\"a1\"}");
			Friend("f1", "me", answer, answer);
			foreach (var f in new[] { "f2", "f3", "f4" })
				Friend(f, "me", answer);
			GameInterface.instance.UpdateSocialRequests();
			Assert.True(boot.Run(() => Storage.isIdle && GameInterface.instance.socialRequestsCount.text == "3"));
			Assert.Equal(new[] { "f1", "f2", "f3" }, Inbox("me").Select(r => (string)r["from"]["id"]));
			Model.ChangeServerConst("LIMIT_ASK_TTL", "0");
			GameInterface.instance.UpdateSocialRequests();
			Assert.True(boot.Run(() => Storage.isIdle && !GameInterface.instance.btnSocialRequests.gameObject.activeSelf));
			Assert.Empty(Inbox("me"));
		}
	}

	/// <summary>
	/// The player "me" signed in and bound, with a friend known to Facebook.
	/// </summary>
	static Boot SignedIn()
	{
		var boot = Booted();
		Inbox("friend");
		FB.localUserId = "me";
		Click(Connect);
		Assert.True(boot.Run(() => Storage.socialBindLogin == "me" && Storage.isIdle));
		return boot;
	}

	static CraftEngine Workbench()
	{
		var engine = new GameObject("Workbench").AddComponent<CraftEngine>();
		engine.craftMachineUid = "B66E69D0-5D5D-59AD-AC9C-60742360E85E";
		engine.visibleRecipes = -1;
		return engine;
	}

	/// <summary>
	/// J32: asking for a missing ingredient at the workbench sends the ask to the friends; a second
	/// ask within LIMIT_ASK_INTERVAL sends nothing.
	/// </summary>
	[Fact]
	public void IngredientAskReachesFriendsOnceAnInterval()
	{
		using (var boot = SignedIn()) {
			CraftInterface.ShowInterface(Workbench());
			var ask = Windows + "Craft(Clone)/Ingridients/WoodIngridient/Ask";
			Engine.Step(0);
			Click(ask);
			Click(ask);
			var sent = Assert.Single(Inbox("friend"));
			Assert.Equal(Item("ask", Wood, 1).Replace(",", ", "), (string)sent["data"]);
		}
	}

	/// <summary>
	/// J56: the energy window's ask reaches the friends LIMIT_ASK_ENERGY times a day, then says the
	/// limit is reached.
	/// </summary>
	[Fact]
	public void EnergyAsksStopAtTheDailyLimit()
	{
		using (var boot = SignedIn()) {
			for (int i = 0; i <= Model.SC_LIMIT_ASK_ENERGY; i++) {
				BuyEnergyInterface.instance.Open();
				Click(Windows + "BuyEnergy(Clone)/Ask");
			}
			Assert.Equal(Model.SC_LIMIT_ASK_ENERGY, Inbox("friend").Count(r => (string)r["data"] == Item("ask", Model.ENERGY_UID, 1).Replace(",", ", ")));
			Assert.True(MessageWindow.instance.isOpened);
			Assert.Equal("You can ask for energy again tomorrow.", MessageWindow.instance.message.text);
		}
	}

	/// <summary>
	/// J57: inviting sends to the friends not invited yet and the server gives the invite bonus per
	/// friend; with everyone invited nothing is sent and no bonus comes.
	/// </summary>
	[Fact]
	public void InviteGivesTheBonusOncePerFriend()
	{
		using (var boot = SignedIn()) {
			Inbox("other");
			int money = Money;
			BuyEnergyInterface.instance.Open();
			Click(Windows + "BuyEnergy(Clone)/Invite");
			Assert.True(boot.Run(() => Money == money + 4 && Storage.isIdle));
			Assert.Equal("friend,other", Storage.GetString("invited"));
			Assert.Single(Inbox("friend"));
			BuyEnergyInterface.instance.Open();
			Click(Windows + "BuyEnergy(Clone)/Invite");
			for (int i = 0; i < 10; i++)
				Engine.Step(0.1f);
			Assert.Equal(money + 4, Money);
			Assert.Single(Inbox("other"));
		}
	}

	/// <summary>
	/// J54: travelling while logged out prompts the Facebook connect; Connect logs in, binds and closes it.
	/// </summary>
	[Fact]
	public void TravelPromptsTheConnectWhichBinds()
	{
		using (var boot = Booted()) {
			FB.localUserId = "me";
			Preloader.ChangeLevel(Model.Get<SceneInfo>(3u));
			Assert.True(boot.Run(() => FacebookConnectWindow.HasInstance && FacebookConnectWindow.instance.isOpened));
			Click(Windows + "FacebookConnect(Clone)/Connect");
			Assert.True(boot.Run(() => Storage.socialBindLogin == "me" && !FacebookConnectWindow.instance.isOpened));
		}
	}

	/// <summary>
	/// J58: once Facebook is initialized at the start, the link the app was opened with is read and logged.
	/// </summary>
	[Fact]
	public void DeepLinkIsReadAndLoggedAtTheStart()
	{
		FB.appLink = "https://fb.me/wonder?ref=friend";
		using (var boot = Booted()) {
			FB.appLink = null;
			Assert.Contains(log, l => l.Contains("https://fb.me/wonder?ref=friend"));
		}
	}

	/// <summary>
	/// J59: the rate-us action asks first; a like opens the store page, a dislike a support ticket.
	/// </summary>
	[Fact]
	public void RateUsLeadsToTheStoreOrToSupport()
	{
		using (var boot = Booted()) {
			ScriptableObject.CreateInstance<StateMachine.Action.PopupRateUs>().OnEnter();
			Click(Windows + "RateUsFirst(Clone)/Like");
			Click(Windows + "RateUsYes(Clone)/Yes");
			Assert.StartsWith("market://details?id=", Application.lastOpenedURL);
			Assert.False(RateUsYes.instance.isOpened);
			ScriptableObject.CreateInstance<StateMachine.Action.PopupRateUs>().OnEnter();
			Click(Windows + "RateUsFirst(Clone)/Hate");
			Click(Windows + "RateUsNo(Clone)/Yes");
			Assert.Single(Tickets());
			Assert.False(RateUsNo.instance.isOpened);
		}
	}

	static ArrayList Tickets()
	{
		ArrayList tickets = null;
		ZendeskSDK.ZDKRequestProvider.GetAllRequests((list, error) => tickets = list);
		return tickets;
	}

	/// <summary>
	/// J60: support opens a new ticket, then the list; comments not yet seen light the button until
	/// the list is shown. A check for replies that fails still answers: none new.
	/// </summary>
	[Fact]
	public void SupportOpensATicketThenTheListAndLightsForUnseenComments()
	{
		using (var boot = Booted()) {
			var support = GameInterface.instance.btnSupport.GetComponent<Animator>();
			Click(Hud + "BtnSupport");
			var ticket = (Hashtable)Assert.Single(Tickets());
			Assert.Contains(RemoteBackend.externId, (string)((Hashtable)ticket["customFields"])[23695031]);
			Assert.True(boot.Run(() => support.GetBool("highlight")));
			Click(Hud + "BtnSupport");
			Assert.Single(Tickets());
			Assert.True(boot.Run(() => !support.GetBool("highlight")));
			bool? answer = null;
			ZendeskSDK.ZDKRequestProvider.offline = true;
			try {
				ZendeskSoldavexWrapper.IfHasAnyNewRequests(b => answer = b);
			} finally {
				ZendeskSDK.ZDKRequestProvider.offline = false;
			}
			Assert.False(answer);
		}
	}

	/// <summary>
	/// J61: the EnableNotifications action sets the flag and asks for the device token.
	/// </summary>
	[Fact]
	public void EnableNotificationsActionSetsTheFlagAndAsksForTheToken()
	{
		using (var boot = Booted()) {
			PlayerPrefs.SetInt("LoggingLevel", (int)LogLevel.Info);
			ScriptableObject.CreateInstance<StateMachine.Action.EnableNotifications>().OnEnter();
			Assert.Equal(1, PlayerPrefs.GetInt("Notifications.Enabled", 0));
			Assert.Single(log, "Requesting Device Token");
		}
	}

	/// <summary>
	/// J62: the A/B test the server answers at login sets the group's server constant (the energy
	/// price shown) and the workbench's recipe for that group, and is reported to analytics.
	/// </summary>
	[Fact]
	public void ABTestChangesTheConstantAndTheRecipe()
	{
		using (var boot = new Boot()) {
			File.WriteAllText(Path.Combine(boot.State, "abtests.json"),
				"[{\"id\":1,\"effects\":[{\"type\":1,\"params\":[\"ENERGY_PRICE\",\"\",\"\",\"\"],\"values\":[\"7\",\"8\",\"9\",\"10\"]}]}]");
			Profile("abtest");
			boot.Start();
			Assert.True(boot.Loaded());
			Assert.Equal(ABGroup.A, Storage.userABTests.Single().group);
			BuyEnergyInterface.instance.Open();
			Engine.Step(0);
			Assert.Equal("7", BuyEnergyInterface.instance.buyEnergyPrice.text);
			Assert.Equal("CE717921-5BFD-5E39-BE0D-FEA92DCF6D9E", Workbench().recipes.Single().InstanceUID);
			RemoteStatistic.Init(RemoteBackend.externId);
			Assert.Contains(TelemetryTests.Saved("evt"), e => e.name == "ab_testing 1 A ab_testing");
		}
	}
}
