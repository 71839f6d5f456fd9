// The scenes' root objects (the scenes themselves are not written): the few objects each scene must hold,
// created when the engine loads the scene, as Unity would load them from the scene file.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GarderenHost
{
    public static class SceneRoots
    {
        public static void Build(string scene)
        {
            switch (scene)
            {
                case "Intro":
                    Activate(EventSystem(), IntroUI());
                    break;
                case "Market":
                    Activate(MainCamera(), EventSystem(), MarketUI(), Root("Market", typeof(Market)));
                    break;
                case "Home":
                    Activate(EventSystem(), HomeUI(), Root("Home", typeof(Home)));
                    break;
                case "BarcodeGame":
                    var scannerUI = ScannerUI();
                    Activate(MainCamera(), EventSystem(), scannerUI);
                    InitSlotMachine(scannerUI);
                    break;
            }
        }

        // NOTE: Scene objects are all there before the first Awake, so roots are built inactive and woken together.
        private static void Activate(params GameObject[] roots)
        {
            foreach (var root in roots)
            {
                root.SetActive(true);
            }
        }

        private static GameObject Root(string name, params Type[] components)
        {
            var root = new GameObject(name);
            root.SetActive(false);
            foreach (var type in components)
            {
                root.AddComponent(type);
            }
            return root;
        }

        private static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            foreach (var type in components)
            {
                child.AddComponent(type);
            }
            return child;
        }

        private static GameObject EventSystem()
        {
            return Root("EventSystem", typeof(EventSystem));
        }

        private static GameObject MainCamera()
        {
            var camera = Root("Main Camera", typeof(Camera), typeof(CameraController), typeof(WorldRaycaster));
            camera.tag = "MainCamera";
            camera.GetComponent<Camera>().orthographic = true;
            return camera;
        }

        private static GameObject Canvas(GameObject parent, string name, RenderMode mode)
        {
            var canvas = parent != null ? Child(parent, name, typeof(Canvas)) : Root(name, typeof(RectTransform), typeof(Canvas));
            canvas.GetComponent<Canvas>().renderMode = mode;
            canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(Screen.width, Screen.height);
            canvas.AddComponent<GraphicRaycaster>();
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            if (mode == RenderMode.ScreenSpaceOverlay)
            {
                // as Unity places it: its centre on the screen's centre, so a UI object's position is its screen position
                canvas.transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
            }
            return canvas;
        }

        // NOTE: UI's CanvasScreen, whose first child is the lock that blocks the UI below it, and CanvasWorld.
        private static GameObject MarketUI()
        {
            var ui = Root("UI", typeof(RectTransform));
            var screen = Canvas(ui, "CanvasScreen", RenderMode.ScreenSpaceOverlay);
            Child(screen, "UILock", typeof(Image));
            Canvas(ui, "CanvasWorld", RenderMode.WorldSpace);
            ui.AddComponent<UI>();
            return ui;
        }

        private static GameObject IntroUI()
        {
            var ui = Canvas(null, "UI", RenderMode.ScreenSpaceOverlay);
            var text = Child(ui, "Text", typeof(Text)).GetComponent<Text>();
            var next = Child(ui, "NextButton", typeof(Image), typeof(Button));
            var previous = Child(ui, "PreviousButton", typeof(Image), typeof(Button));
            var intro = ui.AddComponent<Intro>();
            intro.Text = text;
            intro.NextButton = next.GetComponent<Button>();
            intro.NextButtonImage = next.GetComponent<Image>();
            intro.PreviousButton = previous.GetComponent<Button>();
            intro.CheckSprite = Resources.Load<Sprite>("Textures/UI/intro_check");
            intro.NextSprite = Resources.Load<Sprite>("Textures/UI/intro_next");
            intro.Animator = ui.AddComponent<Animator>();
            return ui;
        }

        private static GameObject HomeUI()
        {
            var ui = Root("UI", typeof(RectTransform));
            var canvas = Canvas(ui, "Canvas", RenderMode.ScreenSpaceOverlay);
            for (int i = 1; i <= 3; i++)
            {
                Child(canvas, "Market" + i, typeof(Image), typeof(Button));
            }
            return ui;
        }

        // NOTE: The market's UI (UI, CanvasScreen with the lock first, CanvasWorld: the dialogs need it) with the scan
        // controller on CanvasScreen.
        private static GameObject ScannerUI()
        {
            var ui = MarketUI();
            var screen = ui.transform.Find("CanvasScreen");
            var scanner = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/UIScanController"), screen, false);
            scanner.name = "UIScanController";
            return ui;
        }

        // NOTE: The scan controller shows and hides its slot machine but never initialises it: done once the scene is
        // awake (its lookups need the objects active), before any Start, hidden.
        private static void InitSlotMachine(GameObject ui)
        {
            var scanner = ui.GetComponentInChildren<UIScanController>(true);
            if (scanner != null && scanner.SlotMachine != null)
            {
                scanner.SlotMachine.Init(CanvasTag.SCREEN, false);
            }
        }
    }
}
