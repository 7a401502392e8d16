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
        SceneManager.AddToBuild("PassAndPlayScene", () => { });
    }

    static void Splash()
    {
        Add<Splash>();
        Add<AppUpdateScript>();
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
        Add<LoginScript>(); Add<ForgotPasswordScript>(); Add<AddMobileNumberScript>();
        // The sign-up form's password and OTP fields carry their validators.
        var registration = Add<RegistrationScript>();
        Set(registration.Password.gameObject.AddComponent<PasswordController>(), "input", registration.Password);
        Set(registration.Otp.gameObject.AddComponent<OtpController>(), "input", registration.Otp);
        Add<MobileVerificationScript>(); Add<GoogleSignInScript>(); Add<HomeScript>(); Add<ProfileScript>();
        Add<SettingsScript>(); Add<RuleScript>(); Add<NoticeScript>(); Add<BannerScript>();
        Add<PromotionalPopup>(); Add<MaintenanceScript>(); Add<SocialScript>(); Add<Howtovideo>(); Add<ReferScript>();
        Add<ReferAndWinScript>(); Add<InvitedFriendsScript>(); Add<ScratchCardScript>(); Add<ObviRixStoreScript>();
        Add<LetsPayHandler>(); Add<UpiPaymentScript>(); Add<PaytmController>(); Add<StoreScript>();
        var withdraw = Add<WithdrawScript>();
        // So does the withdraw form's number field.
        withdraw.phoneController = withdraw.MobileNumber.gameObject.AddComponent<PhoneController>();
        Set(withdraw.phoneController, "WithdrawPaytmInputField", withdraw.MobileNumber);
        Add<WithdrawListScript>(); Add<TransationListScript>(); Add<TwoPlayerWinHistoryScript>();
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
        UnityEngine.Object.FindObjectOfType<PlayOnlineScript>().GamePricePrefab = Prefab<GamePriceModelScript>("GamePrice");
        UnityEngine.Object.FindObjectOfType<ObviRixPrivateScript>().GamePricePrefab = Prefab<GamePriceModelScript>("PrivatePrice");
        // The private table panel's tabs and player counts show the choice on their Image.
        WithImages(UnityEngine.Object.FindObjectOfType<ObviRixPrivateScript>(), "Join", "Create", "Two", "Three", "Four");
    }

    /// <summary>A row prefab: a hidden object with its row script, whose fields the deserializer fills.</summary>
    static GameObject Prefab<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.AddComponent<T>();
        go.SetActive(false);
        return go;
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
        for (int i = 0; i < 4; i++) game.UIPlayer[i].name = game.UIPlayer[i].gameObject.name = "P" + i;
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
        game.ExitUI = Hidden("ExitUI", game.transform);
        game.OtherPlayerProfilePanel = Hidden("OtherPlayerProfilePanel", game.transform);
        game.PlayerProfile = Add<MultiplayerProfile>();
        game.ProfileTextures = Enumerable.Range(0, 7).Select(i => new Texture2D(1, 1) { name = "avatar" + i }).ToList();
        // Emoji: the picker's animated ones and the ones thrown at a player; chat: the ready messages.
        game.EmojiUI = Hidden("EmojiUI", game.transform);
        game.Emojis = Enumerable.Range(0, 6).Select(i => new Emoji { sprites = Sprites("emoji" + i + "_", 3).ToList() }).ToList();
        game.EmojiPrefab = Prefab<EmojiAnimation>("EmojiPrefab");
        game.EmojiObjects = Enumerable.Range(0, 6).Select(i => Hidden("ThrowEmoji" + i, game.transform)).ToList();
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
        game.onInternetConnected = new UnityEngine.Events.UnityEvent();
        game.onInternetDisconnected = new UnityEngine.Events.UnityEvent();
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

    /// <summary>
    /// What the local game scenes hold besides their manager's own fields: the camera, the scripts the
    /// game calls, the board (Board.Build), the menu and the profile panel with its fields, hidden.
    /// </summary>
    static T GameScene<T>() where T : MonoBehaviour
    {
        Add<AnimationHandler>();
        Add<SoundManager>();
        new GameObject("Main Camera").AddComponent<Camera>();
        var manager = new GameObject(typeof(T).Name).AddComponent<T>();
        Board.Build(manager);
        Set(manager, "MenuOption", Hidden("MenuOption", manager.transform));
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
    /// hidden; its fields' texts, inputs and buttons are inside the first. Its popups (fields named
    /// *UI) start hidden too.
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
            foreach (var f in Fields(script).Where(f => (f.FieldType == typeof(Text) || f.FieldType == typeof(InputField) || f.FieldType == typeof(Button)) && f.GetValue(script) == null))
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
