// The scenes of the build list, as the engine would load them from the scene files: each loader
// creates the scene's root objects with the game's scripts and sets only what the jobs need; the
// engine's deserializer gives every other serialized reference a blank object.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        SceneManager.AddToBuild("Splash", Splash);
        SceneManager.AddToBuild("MainScene", MainScene);
        SceneManager.AddToBuild("OfflineGame", OfflineGame);
        SceneManager.AddToBuild("MultiPlayerGame", MultiPlayerGame);
        SceneManager.AddToBuild("PassAndPlayScene", PassAndPlayScene);
    }

    static void Splash()
    {
        // The update check alone ends this scene: the Splash script's preload would activate MainScene
        // as soon as it is loaded, cutting off a running download.
        var update = Add<AppUpdateScript>();
        update.FailedUiText = (Text)UI(typeof(Text), "FailedUiText", update.FailedUi.transform);
        // The splash's spinning images.
        Add<SplashKathiAnimation>();
    }

    static void MainScene()
    {
        // Scripts whose Start others rely on come first, as Unity's execution order has them.
        Add<AnimationHandler>();
        Add<SoundManager>();
        Add<UnityEngine.EventSystems.EventSystem>();
        Add<SocketIO.SocketIOComponent>().url = Constants.SOCKETURL;
        var splash = Add<SplashScript>();
        splash.IsInMainScene = true;
        splash.SplashPanel.SetActive(true);
        // The version label is not part of the splash panel: it stays on screen.
        splash.AppVersionText = (Text)UI(typeof(Text), "AppVersionText", splash.transform);
        Add<LoginScript>(); Add<ForgotPasswordScript>(); var addMobile = Add<AddMobileNumberScript>();
        // The sign-up form's password and OTP fields carry their validators.
        var registration = Add<RegistrationScript>();
        Set(registration.Password.gameObject.AddComponent<PasswordController>(), "input", registration.Password);
        Set(registration.Otp.gameObject.AddComponent<OtpController>(), "input", registration.Otp);
        // The OTP forms' resend objects hold their countdown labels.
        var verification = Add<MobileVerificationScript>();
        verification.ResendObj = ResendObj(verification.MobileVerificationPanel);
        addMobile.ResendObj = ResendObj(addMobile.Panel);
        Add<GoogleSignInScript>(); var home = Add<HomeScript>(); Add<ProfileScript>();
        Add<SettingsScript>(); Add<RuleScript>(); Add<NoticeScript>();
        // Home's play buttons, which HomeButtonAnimation punches now and then once Home is shown.
        var homeContent = home.Panel.transform.GetChild(0);
        home.Panel.AddComponent<HomeButtonAnimation>().gameObjects = new[] { "TwoPlayerBtn", "FourPlayerBtn", "PrivateBtn" }
            .Select(name => UI(typeof(Button), name, homeContent).gameObject).ToArray();
        // The banner strip is on Home, with its row prefab: an image and the button that opens the link.
        var banners = Add<BannerScript>();
        banners.BannerPanel.transform.SetParent(homeContent, false);
        banners.BannerScroller = banners.BannerPanel.transform.GetChild(0);
        banners.BannerRecord = Prefab<BannerItemScript>(banners, "BannerRecord").gameObject;
        Add<PromotionalPopup>(); Add<MaintenanceScript>(); Add<SocialScript>(); Add<Howtovideo>(); Add<ReferScript>();
        Add<ReferAndWinScript>(); Add<InvitedFriendsScript>(); Add<ScratchCardScript>(); Add<ObviRixStoreScript>();
        Add<LetsPayHandler>(); Add<UpiPaymentScript>(); Add<PaytmController>(); Add<StoreScript>();
        var withdraw = Add<WithdrawScript>();
        // So does the withdraw form's number field.
        withdraw.phoneController = withdraw.MobileNumber.gameObject.AddComponent<PhoneController>();
        Set(withdraw.phoneController, "WithdrawPaytmInputField", withdraw.MobileNumber);
        // The withdraw and transaction lists: their rows go on a scroller inside the panel, copied from a
        // row prefab that carries its row script; the type and period buttons are images.
        var withdrawals = Add<WithdrawListScript>();
        List<WithdrawHistoryItem>(withdrawals, withdrawals.WithdrawListPanel, "RecordScroller", "WithdrawRecord");
        var transactions = Add<TransationListScript>();
        List<TransactionsHistoryItemScript>(transactions, transactions.TransationListPanel, "RecordScroller", "TransactionsRecord");
        var filters = transactions.TransationListPanel.transform.GetChild(0);
        foreach (var f in Fields(transactions).Where(f => f.FieldType == typeof(GameObject) && f.GetValue(transactions) == null && f.Name != "Arrow" && f.Name != "TypeOptions"))
            f.SetValue(transactions, UI(typeof(Image), f.Name, filters).gameObject);
        Add<TwoPlayerWinHistoryScript>();
        Add<FourPlayerWinHistoryScript>(); Add<PrivateTableWinHistoryScript>(); Add<PlayOnlineScript>();
        Add<ObviRixPrivateScript>(); Add<JoinGameInfoScript>(); Add<LocalGameScript>(); Add<VSComputerScript>();
        Add<PassAndPlayScript>(); Add<ColorSelectionHandler>(); Add<OBTATIAHud>();
        // The vs-computer panel's count buttons and the colour buttons show the choice on their Image.
        WithImages(UnityEngine.Object.FindObjectOfType<VSComputerScript>(), "Two", "Four");
        WithImages(UnityEngine.Object.FindObjectOfType<ColorSelectionHandler>(), "Red", "Green", "Yellow", "Blue");
        Add<CheckInternet>(); Add<OneSignalHandler>(); Add<PushManager>();
        Add<LoadingScript>().Sprites = Sprites("coin", 6);
        // The built-in avatars; a user's Avatar indexes them.
        Add<ProfileSelection>().profile = Sprites("avatar", 6).Select(sprite => Image(sprite)).ToArray();
        // The fee rows of the public and private table lists.
        var playOnline = UnityEngine.Object.FindObjectOfType<PlayOnlineScript>();
        playOnline.GamePricePrefab = Prefab<GamePriceModelScript>(playOnline, "GamePrice").gameObject;
        var privateTables = UnityEngine.Object.FindObjectOfType<ObviRixPrivateScript>();
        privateTables.GamePricePrefab = Prefab<GamePriceModelScript>(privateTables, "PrivatePrice").gameObject;
        // The private table panel's tabs and player counts show the choice on their Image.
        WithImages(privateTables, "Join", "Create", "Two", "Three", "Four");
        HistoryLists();
        MainSceneHelpers();
    }

    /// <summary>
    /// The win histories, the leaderboard, invited friends and scratch cards: each list in its panel
    /// with its row prefab, the tabs' images, Home's scratch card badge with its count, and the card
    /// to scratch with its ScratchCardManager.
    /// </summary>
    static void HistoryLists()
    {
        var two = UnityEngine.Object.FindObjectOfType<TwoPlayerWinHistoryScript>();
        List<TwoPlayerWinHistoryItemScript>(two, two.TwoPlayerWinHistoryPanel, "RecordScroller", "TransactionsRecord");
        var four = UnityEngine.Object.FindObjectOfType<FourPlayerWinHistoryScript>();
        List<FourPlayerWinHistoryItemScript>(four, four.FourPlayerWinHistoryPanel, "RecordScroller", "TransactionsRecord");
        var pvt = UnityEngine.Object.FindObjectOfType<PrivateTableWinHistoryScript>();
        List<PrivateTableWinHistoryItemScript>(pvt, pvt.PrivateTableWinHistoryPanel, "RecordScroller", "TransactionsRecord");
        var win = UnityEngine.Object.FindObjectOfType<ReferAndWinScript>();
        List<Leaderboarditemscript>(win, win.RederAndWinPanel, "LeaderboardScroller", "LeaderboardRecord");
        WithImages(win, "WinClicked", "ReferUnclicked", "DailyClicked", "WeeklyUnclicked", "MonthlyUnclicked", "AllTimeUnclicked", "CurrentMonthClicked", "LastMonthUnclicked");
        var friends = UnityEngine.Object.FindObjectOfType<InvitedFriendsScript>();
        List<InvitedFriendsitemscript>(friends, friends.InvitedFriendsPanel, "InvitedFriendsScroller", "InvitedFriendsRecord");
        WithImages(friends, "LevelOneClicked", "LevelTwoUnclicked");
        var home = UnityEngine.Object.FindObjectOfType<HomeScript>();
        home.ScratchCardBadge = UI(typeof(Image), "ScratchCardBadge", home.Panel.transform.GetChild(0)).gameObject;
        UI(typeof(Text), "Count", home.ScratchCardBadge.transform);
        // A card row shows one face: the scratched one with its amount, or the unscratched one's button.
        var cards = UnityEngine.Object.FindObjectOfType<ScratchCardScript>();
        var row = List<ScratchCardListItemScript>(cards, cards.ScratchCardPanel, "RecordScroller", "ScratchRecord");
        foreach (var face in new[] { "Scratched", "ScratchedText", "ScratchedBG", "UnScratched" }) Set(row, face, Hidden(face, row.transform));
        row.ScratchedAmount = (Text)UI(typeof(Text), "ScratchedAmount", row.Scratched.transform);
        row.UnScratched.AddComponent<Button>();
        cards.CardScratching = Hidden("CardScratching", cards.ScratchCardPanel.transform.GetChild(0));
        var card = Prefab<CardScratchingItemScript>(cards, "CardScratchingChild");
        cards.CardScratchingChild = card.gameObject;
        card.WinText = UI(typeof(Text), "WinText", card.transform).gameObject;
        card.ScratchCardManager = UI(typeof(ScratchCardAsset.ScratchCardManager), "ScratchCardManager", card.transform).gameObject;
    }

    /// <summary>A list inside a panel's content and the prefab of its rows, with their row script; its no-records line says so.</summary>
    static T List<T>(Component script, GameObject panel, string scroller, string prefab) where T : Component
    {
        if (Fields(script).FirstOrDefault(f => f.Name == "NoRecordsText")?.GetValue(script) is Text none) none.text = "No Records Found";
        var list = new GameObject(scroller);
        list.transform.SetParent(panel.transform.GetChild(0), false);
        Set(script, scroller, list.transform);
        var row = Prefab<T>(script, prefab);
        Set(script, prefab, row.gameObject);
        return row;
    }

    /// <summary>A prefab is not in the scene: an active object kept under a hidden one, copied as it is.</summary>
    static T Prefab<T>(Component owner, string name) where T : Component =>
        (T)UI(typeof(T), name, Hidden(name + "Prefab", owner.transform).transform);

    /// <summary>An OTP form's resend object in its panel, with the label of its countdown.</summary>
    static GameObject ResendObj(GameObject panel)
    {
        var resend = Child("ResendObj", panel.transform.GetChild(0)).gameObject;
        UI(typeof(Text), "ResendTimer", resend.transform);
        return resend;
    }

    /// <summary>The small UI helpers, on the screens that use them.</summary>
    static void MainSceneHelpers()
    {
        // The login form's eye shows and hides the password; its cross clears the number.
        var login = Latest<LoginScript>();
        login.Password.contentType = InputField.ContentType.Password;
        var obscure = login.Password.gameObject.AddComponent<ObscureText>();
        Set(obscure, "input", login.Password);
        obscure.Eye = UI(typeof(Image), "Eye", login.Password.transform).gameObject;
        obscure.Eyes = Sprites("eye", 2);
        Set(login.MobileNumber.gameObject.AddComponent<CleanPhoneNumber>(), "input", login.MobileNumber);
        // The no-internet popup grows in; the loading panel's dots bounce beside its coin.
        Latest<CheckInternet>().NetfailedUI.AddComponent<OnOffAnimation>();
        var loading = Latest<LoadingScript>().Panel.transform.GetChild(0);
        loading.gameObject.AddComponent<LoadingDots>().dots = Enumerable.Range(0, 9).Select(i => Child("Dot" + i, loading).gameObject).ToList();
        // The scene's camera, and its canvas that matches the screen's width.
        new GameObject("Main Camera").AddComponent<Camera>();
        new GameObject("Canvas", typeof(Canvas), typeof(CanvasScaler)).AddComponent<CanvasResize>();
        // Home's menus of games: cards that slide in from the sides, with a dot for each.
        var home = Latest<HomeScript>().Panel.transform.GetChild(0);
        var swipe = Child("SwipeMenu", home).gameObject.AddComponent<SwipeMenu>();
        swipe.Cards = Enumerable.Range(0, 3).Select(i => Child("Card" + i, swipe.transform)).ToList();
        swipe.Dots = Enumerable.Range(0, 3).Select(i => (Image)UI(typeof(Image), "Dot" + i, swipe.transform)).ToList();
        (swipe.PosLeft, swipe.PosCenter, swipe.PosRight) = (Child("PosLeft", swipe.transform, -1080), Child("PosCenter", swipe.transform), Child("PosRight", swipe.transform, 1080));
        (swipe.NextButton, swipe.PrvButton) = (Button("NextButton", swipe.transform), Button("PrvButton", swipe.transform));
        (swipe.spriteEnable, swipe.spriteDisable, swipe.SpriteActiveDots, swipe.SpriteDeactiveDots) = (new Sprite { name = "enable" }, new Sprite { name = "disable" }, new Sprite { name = "active" }, new Sprite { name = "inactive" });
        var games = Child("GameSelection", home).gameObject.AddComponent<GameSelectionManager>();
        games.gameMenuBtn = Enumerable.Range(0, 3).Select(i => Child("Game" + i, games.transform)).ToList();
        (games.PosLeft, games.PosCenter, games.PosRight) = (Child("PosLeft", games.transform, -1080), Child("PosCenter", games.transform), Child("PosRight", games.transform, 1080));
        // It starts on its first card, with nothing before it.
        (games.NextButton, games.PrvButton) = (Button("NextButton", games.transform), Button("PrvButton", games.transform));
        games.PrvButton.interactable = false;
    }

    /// <summary>The scene's own instance of a script: the newest, as a kept one may come from an earlier load.</summary>
    static T Latest<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().Last();

    static Transform Child(string name, Transform parent, float x = 0)
    {
        var child = new GameObject(name).transform;
        child.SetParent(parent, false);
        child.localPosition = new Vector3(x, 0, 0);
        return child;
    }

    /// <summary>A button drawn by the Image on its object.</summary>
    static Button Button(string name, Transform parent)
    {
        var button = (Button)UI(typeof(Button), name, parent);
        button.targetGraphic = button.gameObject.AddComponent<Image>();
        return button;
    }

    /// <summary>The script's GameObject fields of those names, each an Image in its panel (or on the script's object).</summary>
    static void WithImages(Component script, params string[] fields)
    {
        var panel = Fields(script).FirstOrDefault(f => f.Name.EndsWith("Panel"))?.GetValue(script) as GameObject;
        var parent = panel != null ? panel.transform.GetChild(0) : script.transform;
        foreach (var field in fields) Set(script, field, UI(typeof(Image), field, parent).gameObject);
    }

    static void OfflineGame()
    {
        var game = GameScene<GameManager>();
        // The names the scene gives: the user at seat 0, the computer at the others.
        for (int i = 0; i < 4; i++) game.UIPlayer[i].txtPlayerName.text = i == 0 ? "You" : "Computer";
        game.ExitUI = Hidden("ExitUI", game.transform);
    }

    static void MultiPlayerGame()
    {
        Add<UnityEngine.EventSystems.EventSystem>();
        var game = GameScene<OnLineGameManager>();
        // The seats' panels by the scene's names: P0, the local player's after SetMySeat, then round the board.
        for (int i = 0; i < 4; i++) game.UIPlayer[i].name = "P" + i;
        // The lobbies, hidden until a table is joined; an empty seat shows "???".
        var two = WithPopup<TwoPlayerJoinUi>("UI");
        two.OtherPlayerName.text = "???";
        var four = WithPopup<FourPlayerJoinUi>("UI");
        four.SecondPlayerName.text = four.ThirdPlayerName.text = four.FourthPlayerName.text = "???";
        four.CoinStartPositions = Enumerable.Range(0, 4).Select(i => Hidden("CoinStart" + i, four.UI.transform)).ToArray();
        game.joinProfiles = Enumerable.Range(0, 4).Select(i => new GameObject("JoinProfile" + i).AddComponent<JoinProfile>()).ToList();
        game.JoinedPlayers_ = Enumerable.Range(0, 4).Select(i => Hidden("JoinedPlayer" + i, game.transform)).ToList();
        // The room code line of the lobby sits in its own row, which a public table hides.
        game.txtjoincode = (Text)UI(typeof(Text), "txtjoincode", UI(typeof(RectTransform), "JoinCode", game.transform).transform);
        game.StartGameBtn = (Button)UI(typeof(Button), "StartGameBtn", game.transform);
        game.StartGameBtn.gameObject.SetActive(false);
        game.JoinfaliedUI = Hidden("JoinfaliedUI", game.transform);
        game.txtJoinfaliedInfo = (Text)UI(typeof(Text), "txtJoinfaliedInfo", game.JoinfaliedUI.transform);
        game.ExitUI = Panel("ExitUI", game.transform);
        game.OtherPlayerProfilePanel = Hidden("OtherPlayerProfilePanel", game.transform);
        game.PlayerProfile = Add<MultiplayerProfile>();
        // Emoji: the picker's animated ones and the ones thrown at a player; chat: the ready messages.
        game.EmojiUI = Hidden("EmojiUI", game.transform);
        game.Emojis = Enumerable.Range(0, 6).Select(i => new Emoji { sprites = Sprites("emoji" + i + "_", 3).ToList() }).ToList();
        game.EmojiPrefab = Prefab<EmojiAnimation>(game, "EmojiPrefab").gameObject;
        game.EmojiObjects = Enumerable.Range(0, 6).Select(i => Prefab<Image>(game, "ThrowEmoji" + i).gameObject).ToList();
        var chat = UI(typeof(RectTransform), "Chat", game.transform).transform;
        // The chat bubble is a prefab, active as a prefab is; its text is empty until a copy is filled.
        game.ChatPrefab = UI(typeof(Text), "Text", UI(typeof(RectTransform), "ChatPrefab", chat).transform).transform.parent.gameObject;
        game.ChatMessages = new[] { "Hello!", "Good luck!", "Well played!", "Hurry up!" }.Select((m, i) =>
        {
            var text = (Text)UI(typeof(Text), "Message" + i, game.EmojiUI.transform);
            text.text = m;
            return text;
        }).ToList();
        // The connection watch: a ping every 2 seconds, offline after 3 unanswered.
        game.waitTime = 2;
        game.pingDropCount = 3;
    }

    /// <summary>A script whose popup (the GameObject field of that name, hidden) holds its texts and pictures.</summary>
    static T WithPopup<T>(string popup) where T : Component
    {
        var script = Add<T>();
        var ui = ((GameObject)Fields(script).First(f => f.Name == popup).GetValue(script)).transform;
        foreach (var f in Fields(script).Where(f => f.GetValue(script) == null && (f.FieldType == typeof(Text) || f.FieldType == typeof(RawImage))))
            f.SetValue(script, UI(f.FieldType, f.Name, ui));
        return script;
    }

    static void PassAndPlayScene()
    {
        var game = GameScene<GameManagerPassAndPlay>();
        // Each seat's pointing hand.
        game.Hands = Enumerable.Range(0, 4).Select(i => UI(typeof(Image), "Hand" + i, game.transform).gameObject).ToArray();
        game.ExitUI = Hidden("ExitUI", game.transform);
    }

    /// <summary>
    /// What the local game scenes hold besides their manager's own fields: the camera, the scripts the
    /// game calls, the board (Board.Build), the menu, the avatar textures, and the profile panel with
    /// its fields, hidden.
    /// </summary>
    static T GameScene<T>() where T : MonoBehaviour
    {
        Add<AnimationHandler>();
        Add<SoundManager>();
        new GameObject("Main Camera").AddComponent<Camera>();
        var manager = new GameObject(typeof(T).Name).AddComponent<T>();
        Board.Build(manager);
        Set(manager, "MenuOption", Hidden("MenuOption", manager.transform));
        Set(manager, "ProfileTextures", Enumerable.Range(0, 7).Select(i => new Texture2D(1, 1) { name = "avatar" + i }).ToList());
        var profile = Panel("ProfilePanel", manager.transform);
        Set(manager, "ProfilePanel", profile);
        foreach (var f in Fields(manager).Where(f => f.Name.StartsWith("Profile") && (f.FieldType == typeof(Text) || f.FieldType == typeof(InputField))))
            f.SetValue(manager, UI(f.FieldType, f.Name, profile.transform.GetChild(0)));
        // The result screen: the win and loss panels, each with its texts and four rows.
        var result = new GameObject("WinLossScreen").AddComponent<WinLossScreen>();
        result.WinUI = Panel("WinUI", result.transform);
        result.LossUI = Panel("LossUI", result.transform);
        foreach (var f in Fields(result).Where(f => f.FieldType == typeof(Text)))
            f.SetValue(result, UI(typeof(Text), f.Name, (f.Name.StartsWith("txtloss") ? result.LossUI : result.WinUI).transform.GetChild(0)));
        result.winners = Enumerable.Range(0, 4).Select(i => (WinnerUI)UI(typeof(WinnerUI), "Winner" + i, result.WinUI.transform.GetChild(0))).ToList();
        result.lossers = Enumerable.Range(0, 4).Select(i => (LosserUI)UI(typeof(LosserUI), "Losser" + i, result.LossUI.transform.GetChild(0))).ToList();
        Add<ExitLobbyScript>(); Add<GameSettingsScript>(); Add<TurnTimer>(); Add<OBTATIAHud>();
        Add<LoadingScript>().Sprites = Sprites("coin", 6);
        return manager;
    }

    static Sprite[] Sprites(string name, int count) =>
        Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToArray();

    static Image Image(Sprite sprite)
    {
        var image = new GameObject(sprite.name).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    /// <summary>
    /// A script on its own root object. Its menu panels (fields named *Panel) get a panel that starts
    /// hidden; its fields' texts, inputs, buttons and dropdowns are inside the first. Its popups
    /// (fields named *UI) start hidden too.
    /// </summary>
    static T Add<T>() where T : Component
    {
        var script = new GameObject(typeof(T).Name).AddComponent<T>();
        var panels = Fields(script).Where(f => f.FieldType == typeof(GameObject) && f.Name.EndsWith("Panel") && f.GetValue(script) == null).ToList();
        foreach (var f in panels) f.SetValue(script, Panel(f.Name, script.transform));
        foreach (var f in Fields(script).Where(f => f.FieldType == typeof(GameObject) && f.Name.EndsWith("UI", StringComparison.OrdinalIgnoreCase) && f.GetValue(script) == null))
            f.SetValue(script, Hidden(f.Name, script.transform));
        if (panels.Count > 0)
        {
            var content = ((GameObject)panels[0].GetValue(script)).transform.GetChild(0);
            foreach (var f in Fields(script).Where(f => (f.FieldType == typeof(Text) || f.FieldType == typeof(InputField) || f.FieldType == typeof(Button) || f.FieldType == typeof(Dropdown)) && f.GetValue(script) == null))
                f.SetValue(script, UI(f.FieldType, f.Name, content));
        }
        return script;
    }

    static FieldInfo[] Fields(object o) => o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
        .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))).ToArray();

    /// <summary>A menu panel as the AnimationHandler moves it: a backdrop Image with the content as its first child.</summary>
    static GameObject Panel(string name, Transform parent)
    {
        var panel = new GameObject(name, typeof(Image));
        panel.transform.SetParent(parent, false);
        new GameObject("Content").transform.SetParent(panel.transform, false);
        panel.SetActive(false);
        return panel;
    }

    static GameObject Hidden(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(false);
        return go;
    }

    static Component UI(Type type, string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent(type);
    }

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.SetValue(target, value);
}
