// The build list, as the engine's build settings would hold it: each scene's name by index, with the code
// that creates the objects that scene's scripts look up or are wired to (no level is recreated).
// Indices agree with the scripts: LogoScript loads index + 2 (the main menu) through the loading screen,
// GameButtons loads index + 1 (new game), 5 (test), 8 (endless) and 9 (credits); ContextChanger loads 10 (ending).
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists each scene in index order and builds the objects its scripts need: Logo is 0, Loading 1
/// and MainMenu 2, so new game from the menu (2 + 1) opens scene_intro at 3, and scene_ending sits
/// at 10.
/// </summary>
public static class Scenes
{
    public const string Logo = "scene_companyLogo";
    public const string Loading = "scene_loadingScreen";
    public const string MainMenu = "scene_mainMenu";

    public static void Register()
    {
        Host.AddScene(Logo, BuildLogo);
        Host.AddScene(Loading, BuildLoading);
        Host.AddScene(MainMenu, BuildMainMenu);
        // The scenes from here on are only entries in the list and create no objects.
        Host.AddScene("scene_intro", () => { });
        Host.AddScene("scene_level1", () => { });
        Host.AddScene("scene_test", () => { });
        Host.AddScene("scene_level2", () => { });
        Host.AddScene("scene_level3", () => { });
        Host.AddScene("scene_endless", () => { });
        Host.AddScene("scene_credits", () => { });
        Host.AddScene("scene_ending", () => { });
    }

    static void BuildLogo()
    {
        var logo = new GameObject("Logo").AddComponent<Image>();
        // LogoScript is given the Image on its own object.
        logo.gameObject.AddComponent<LogoScript>().logo = logo;
    }

    static void BuildLoading()
    {
        var screen = new GameObject("LoadingScreen");
        var loading = screen.AddComponent<LoadingScript>();
        loading.image = new GameObject("LoadingBar").AddComponent<Image>();
        loading.image.fillAmount = 0f;
        loading.loadingBackground = screen.AddComponent<Image>();
        // LoadingScript gets three sprites for ordinary loads and four for endless.
        loading.spriteToUse = new[] { new Sprite(), new Sprite(), new Sprite() };
        loading.spriteToUseForEndless = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
    }

    static void BuildMainMenu()
    {
        // The "MainCamera" tag is what lets Camera.main find this camera.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        var cam = camera.AddComponent<Camera>();
        var menuCamera = camera.AddComponent<MainMenuCamera>();
        menuCamera.movePoint = new GameObject("CameraMovePoint").transform;
        // The menu camera heads for x = 10 at speed 5.
        menuCamera.movePoint.position = new Vector3(10, 0, 0);
        menuCamera.speed = 5;

        // Scripts find Gulgor by the "objectGulgor" tag, not by a reference.
        var gulgorObject = new GameObject("Gulgor") { tag = "objectGulgor" };
        gulgorObject.AddComponent<Animator>();
        gulgorObject.AddComponent<SpriteRenderer>();
        var gulgor = gulgorObject.AddComponent<GulgorMainMover>();
        gulgor.cam = cam;
        gulgor.speed = 2;
        // There are two patrol points: the left one stays at the origin and the right one is moved
        // to x = 6.
        gulgor.points = new[] { new GameObject("PointLeft").transform, new GameObject("PointRight").transform };
        gulgor.points[1].position = new Vector3(6, 0, 0);
        gulgor.downlight = new GameObject("Downlight");

        var canvas = new GameObject("Canvas");
        var buttons = canvas.AddComponent<GameButtons>();
        buttons.currentCanvas = canvas.AddComponent<CanvasGroup>();
        buttons.fadeSpeed = 2;
        buttons.mainmenuPanel = Child(canvas, "MainMenuPanel");
        buttons.mainmenuPanel.AddComponent<Animator>();
        buttons.optionPanel = Child(canvas, "OptionPanel");
        // Only the main menu panel starts visible; the option and exit panels stay hidden until
        // GameButtons shows them.
        buttons.optionPanel.SetActive(false);
        buttons.exitPanel = Child(canvas, "ExitPanel");
        buttons.exitPanel.SetActive(false);
        // There are six buttons in a fixed order, each a child of the main menu panel. The same
        // array goes to MainMenuButtonDisabler below, so both scripts index the buttons alike.
        buttons.mainbuttons = new Button[6];
        string[] names = { "NewGame", "Continue", "Endless", "Credits", "Options", "Exit" };
        for (int i = 0; i < names.Length; i++) buttons.mainbuttons[i] = Child(buttons.mainmenuPanel, names[i]).AddComponent<Button>();
        buttons.optionButton = Child(buttons.optionPanel, "CloseOptions").AddComponent<Button>();
        buttons.firstTitle = new[] { Child(canvas, "FirstTitle").AddComponent<SpriteRenderer>(), Child(canvas, "FirstTitleShadow").AddComponent<SpriteRenderer>() };
        buttons.tapToContinue = Child(canvas, "TapToContinue").AddComponent<Text>();
        buttons.mainTitle = new[] { Child(canvas, "MainTitle").AddComponent<Image>(), Child(canvas, "MainTitleShadow").AddComponent<Image>() };
        // Both main titles start at alpha 0, fully transparent.
        foreach (var title in buttons.mainTitle) title.color = new Color(1, 1, 1, 0);
        // GameButtons gets the very objects built above: pointA is Gulgor's left point, and
        // movepoint is the camera's target.
        buttons.gulgor = gulgor;
        buttons.mainCamera = menuCamera;
        buttons.movepoint = menuCamera.movePoint;
        buttons.pointA = gulgor.points[0];
        buttons.login = Child(canvas, "Login");
        // ButtonPanelController drives the same main menu panel that holds the buttons.
        canvas.AddComponent<ButtonPanelController>().buttonPanel = buttons.mainmenuPanel;
        canvas.AddComponent<MainMenuButtonDisabler>().mainMenuButtons = buttons.mainbuttons;
    }

    /// <summary>
    /// Creates an empty object with the given name under the parent's transform and returns it, so
    /// callers can add components in the same expression.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }
}
