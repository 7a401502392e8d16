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
        SceneManager.AddToBuild("OfflineGame", () => { });
        SceneManager.AddToBuild("MultiPlayerGame", () => { });
        SceneManager.AddToBuild("PassAndPlayScene", () => { });
    }

    static void Splash()
    {
        Add<Splash>();
        Add<AppUpdateScript>().FailedUi = Hidden("FailedUi");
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
        splash.AppVersionText = UI<Text>("AppVersionText", splash.transform);
        Add<LoginScript>(); Add<RegistrationScript>(); Add<ForgotPasswordScript>(); Add<AddMobileNumberScript>();
        Add<MobileVerificationScript>(); Add<GoogleSignInScript>(); Add<HomeScript>(); Add<ProfileScript>();
        Add<ProfileSelection>(); Add<SettingsScript>(); Add<RuleScript>(); Add<NoticeScript>(); Add<BannerScript>();
        Add<PromotionalPopup>(); Add<MaintenanceScript>(); Add<SocialScript>(); Add<Howtovideo>(); Add<ReferScript>();
        Add<ReferAndWinScript>(); Add<InvitedFriendsScript>(); Add<ScratchCardScript>(); Add<ObviRixStoreScript>();
        Add<LetsPayHandler>(); Add<UpiPaymentScript>(); Add<PaytmController>(); Add<StoreScript>();
        var withdraw = Add<WithdrawScript>();
        Add<WithdrawListScript>(); Add<TransationListScript>(); Add<TwoPlayerWinHistoryScript>();
        Add<FourPlayerWinHistoryScript>(); Add<PrivateTableWinHistoryScript>(); Add<PlayOnlineScript>();
        Add<ObviRixPrivateScript>(); Add<JoinGameInfoScript>(); Add<LocalGameScript>(); Add<VSComputerScript>();
        Add<PassAndPlayScript>(); Add<ColorSelectionHandler>(); Add<LoadingScript>(); Add<OBTATIAHud>();
        Add<CheckInternet>(); Add<OneSignalHandler>(); Add<PushManager>();

        // The withdraw form's number field carries its validator.
        withdraw.MobileNumber = UI<InputField>("MobileNumber", withdraw.transform);
        withdraw.phoneController = withdraw.MobileNumber.gameObject.AddComponent<PhoneController>();
        Set(withdraw.phoneController, "WithdrawPaytmInputField", withdraw.MobileNumber);
    }

    /// <summary>
    /// A script on its own root object. Its menu panels (fields named *Panel) get a panel that starts
    /// hidden, with its fields' texts, inputs and buttons inside when the script has one panel.
    /// </summary>
    static T Add<T>() where T : Component
    {
        var script = new GameObject(typeof(T).Name).AddComponent<T>();
        var panels = Fields(script).Where(f => f.FieldType == typeof(GameObject) && f.Name.EndsWith("Panel") && f.GetValue(script) == null).ToList();
        foreach (var f in panels) f.SetValue(script, Panel(f.Name, script.transform, false));
        if (panels.Count == 1)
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
    static GameObject Panel(string name, Transform parent, bool visible)
    {
        var panel = new GameObject(name, typeof(Image));
        panel.transform.SetParent(parent, false);
        new GameObject("Content").transform.SetParent(panel.transform, false);
        panel.SetActive(visible);
        return panel;
    }

    static GameObject Hidden(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static T UI<T>(string name, Transform parent) where T : Component => (T)UI(typeof(T), name, parent);

    static Component UI(Type type, string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent(type);
    }

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
