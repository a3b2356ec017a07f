/*
 * Builds the whole menu scene: a camera and input, the sprite sets the menus draw from, and a
 * canvas holding the two swipeable menus, a bottom navigator, a top info bar and pop-up panels for
 * settings, names, parts, rewards and a notice. The settings, name and part panels are filled with
 * their children first and hidden last. Controllers are created after the views and handed the
 * panels they drive. The "PartCard" and "Audio" prefabs loaded here come from the registry filled
 * by Prefabs.Build.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The menu scene, laid out in screen pixels on an 800 x 1280 canvas.
/// </summary>
public static class MenuScene
{
    public static void Build()
    {
        // At z -10 with orthographic size 640 the camera sees 1280 units of height centred on y
        // 640, the same box as the canvas below, so one world unit is one canvas pixel.
        Camera camera = Make.Node("MenuCamera", null, 400, 640, -10).AddComponent<Camera>();
        camera.orthographicSize = 640;
        GameInput input = new GameObject("GameInput").AddComponent<GameInput>();
        input.myCamera = camera;
        input.ignoreUi = true;
        new GameObject("EventSystem").AddComponent<EventSystem>();

        MenuAssets assets = new GameObject("MenuAssets").AddComponent<MenuAssets>();
        assets.chestEmptySprite = Make.Sprite("chestEmpty");
        assets.chestSprite = Make.Sprite("chest");
        assets.moneySprite = Make.Sprite("money");
        // The same name list as the race scene, so through the sprite cache both scenes share the
        // same gem Sprite objects.
        assets.gemSprites = Make.Sprites(Prefabs.GemNames);
        assets.cardEmpty = Make.Sprite("cardEmpty");
        assets.cardBack = Make.Sprite("cardBack");
        assets.cardBackgrounds = Make.Sprites("cardGrey", "cardGreen", "cardMoney", "cardUpgrade", "cardPurple", "cardFuel", "cardNormal");
        assets.partSprites = Make.Sprites("engine", "tires", "turbo", "suspension");
        assets.partEmptySprites = Make.Sprites("engineEmpty", "tiresEmpty", "turboEmpty", "suspensionEmpty");
        assets.partTokenSprites = Make.Sprites("engineToken", "tiresToken", "turboToken", "suspensionToken");

        Transform canvas = Make.Rect("Canvas", null, 400, 640, 800, 1280).transform;
        // MenuDrag covers the whole canvas and parents both menus, which sit side by side one
        // canvas width apart.
        MenuDrag drag = Make.Rect("MenuDrag", canvas, 0, 0, 800, 1280).AddComponent<MenuDrag>();
        drag.raceMenu = RaceMenu(drag.transform);
        drag.carMenu = CarMenu(drag.transform);
        // Made after both menus, so as the later sibling it is drawn over them; it has no sprite.
        drag.clickMask = Make.Image("ClickMask", drag.transform, 0, 0, 800, 1280).gameObject;

        // At y -590 with height 100 the bar spans -640 to -540, flush with the canvas bottom edge.
        NavigatorMenu navigator = Make.Rect("NavigatorMenu", canvas, 0, -590, 800, 100).AddComponent<NavigatorMenu>();
        // The race button fills the right half (x 200, width 400) and the car button at x -200 the
        // left half; each gets off and on images as children, both starting active.
        Button raceButton = Make.Button("RaceMenuButton", navigator.transform, 200, 0, 400, 100, navigator.PushRaceMenu);
        navigator.raceMenuButton = (RectTransform)raceButton.transform;
        navigator.raceButtonOff = Make.Image("RaceOff", raceButton.transform, 0, 0, 400, 100, "raceOff");
        navigator.raceButtonOn = Make.Image("RaceOn", raceButton.transform, 0, 0, 400, 100, "raceOn");
        Button carButton = Make.Button("CarMenuButton", navigator.transform, -200, 0, 400, 100, navigator.PushCarMenu);
        navigator.carMenuButton = (RectTransform)carButton.transform;
        navigator.carButtonOff = Make.Image("CarOff", carButton.transform, 0, 0, 400, 100, "carOff");
        navigator.carButtonOn = Make.Image("CarOn", carButton.transform, 0, 0, 400, 100, "carOn");

        // A zero-size rect at the centre that only anchors its full-screen panel.
        SettingMenu settings = Make.Rect("SettingMenu", canvas, 0, 0, 0, 0).AddComponent<SettingMenu>();
        settings.content = Make.Image("SettingsPanel", settings.transform, 0, 0, 800, 1280, "panel").gameObject;
        settings.volumeSlider = Make.Slider("Volume", settings.content.transform, 0, 200, 600, 60, settings.AdjustVolume);
        Make.Button("CloseSettings", settings.content.transform, 0, -400, 300, 80, settings.Close);
        settings.resetConfirmationMenu = Make.Image("ResetConfirmation", settings.content.transform, 0, -100, 600, 300, "panel").gameObject;
        // Reset only opens the confirmation panel; ResetGame runs from ConfirmReset inside it,
        // making the reset a two-step action.
        Make.Opens("Reset", settings.content.transform, 0, 0, 300, 80, settings.resetConfirmationMenu);
        Make.Button("ConfirmReset", settings.resetConfirmationMenu.transform, 0, 0, 300, 80, settings.ResetGame);
        // Hidden after its children are wired, so the whole subtree, confirmation panel included,
        // starts out of view.
        settings.content.SetActive(false);

        // At y 590 the bar spans 540 to 640, flush with the canvas top edge.
        InfoBar infoBar = Make.Rect("InfoBar", canvas, 0, 590, 800, 100).AddComponent<InfoBar>();
        // Rank, money and gem texts sit on their button objects, so each text field and its click
        // target are one object.
        infoBar.rank = Make.Button("Rank", infoBar.transform, -340, 0, 100, 80, infoBar.PushRank).gameObject.AddComponent<TextMeshProUGUI>();
        infoBar.money = Make.Button("Money", infoBar.transform, -220, 0, 120, 80, infoBar.PushMoney).gameObject.AddComponent<TextMeshProUGUI>();
        infoBar.gems = Make.Button("Gems", infoBar.transform, -100, 0, 100, 80, infoBar.PushGems).gameObject.AddComponent<TextMeshProUGUI>();
        // The ad buttons sit 60 units under the Gems and Money buttons, sharing their x.
        Make.Button("GemAd", infoBar.transform, -100, -60, 100, 40, infoBar.GemAd);
        Make.Button("MoneyAd", infoBar.transform, -220, -60, 120, 40, infoBar.MoneyAd);
        Make.Button("Info", infoBar.transform, 250, 0, 60, 80, infoBar.PushInfo);
        // Listeners run in the order given: PushOptions first, then settings.Open.
        Make.Button("Options", infoBar.transform, 340, 0, 80, 80, infoBar.PushOptions, settings.Open);
        // The two chest buttons hang from the canvas, not the bar, at y 450 to the left and right.
        infoBar.freeChest = Make.Button("FreeChest", canvas, -250, 450, 200, 100, infoBar.PushQuests).gameObject.AddComponent<TextMeshProUGUI>();
        infoBar.hugeChest = Make.Button("HugeChest", canvas, 250, 450, 200, 100, infoBar.PushHugeChest).gameObject.AddComponent<TextMeshProUGUI>();

        // Created before the player name button, because nameScreen must exist to supply
        // nameScreen.Open as that button's handler.
        NameChangeScreen nameScreen = Make.Rect("NameChangeScreen", canvas, 0, 0, 0, 0).AddComponent<NameChangeScreen>();
        infoBar.playerName = Make.Button("PlayerName", infoBar.transform, 60, 0, 200, 80, nameScreen.Open).gameObject.AddComponent<TextMeshProUGUI>();
        nameScreen.content = Make.Image("NamePanel", nameScreen.transform, 0, 0, 800, 1280, "panel").gameObject;
        nameScreen.nameField = Make.Image("NameField", nameScreen.content.transform, 0, 100, 600, 80, "field").gameObject.AddComponent<TMP_InputField>();
        // ChangeName then Close, so a confirmed name also closes the panel.
        Make.Button("ChangeName", nameScreen.content.transform, 0, -50, 300, 80, nameScreen.ChangeName, nameScreen.Close);
        Make.Button("CloseName", nameScreen.content.transform, 0, -200, 300, 80, nameScreen.Close);
        nameScreen.content.SetActive(false);

        PartInterfacePopup popup = Make.Rect("PartInterfacePopup", canvas, 0, 0, 0, 0).AddComponent<PartInterfacePopup>();
        popup.content = Make.Image("PartPanel", popup.transform, 0, 0, 700, 900, "panel").gameObject;
        popup.partName = Make.Text("PartName", popup.content.transform, 0, 350);
        popup.level = Make.Text("PartLevel", popup.content.transform, 0, 280);
        popup.upgradeText = Make.Text("UpgradeCost", popup.content.transform, 0, 210);
        Make.Button("Upgrade", popup.content.transform, 0, 50, 300, 80, popup.Upgrade);
        Make.Button("Scrap", popup.content.transform, 0, -60, 300, 80, popup.Scrap);
        Make.Button("Equip", popup.content.transform, 0, -170, 300, 80, popup.Equip);
        Make.Button("ClosePart", popup.content.transform, 0, -350, 300, 80, popup.Close);
        popup.content.SetActive(false);

        RewardScreen rewards = Make.Rect("RewardScreen", canvas, 0, 0, 0, 0).AddComponent<RewardScreen>();
        // Loaded from the registry, so "PartCard" must be registered by Prefabs.Build before this
        // scene is built.
        rewards.partCardPrefab = (GameObject)Resources.Load("PartCard");
        rewards.content = Make.Image("RewardContent", rewards.transform, 0, 0, 800, 1280, "rewardBackground").gameObject;
        // A Button on the full-screen content makes a click anywhere on the reward screen call
        // CloseInventory.
        rewards.content.AddComponent<Button>().onClick.AddListener(rewards.CloseInventory);
        // At y -700 the spawn point lies below the canvas bottom edge at -640.
        rewards.itemSpawnPoint = Make.Rect("SpawnPoint", rewards.content.transform, 0, -700, 10, 10);
        rewards.itemSlots = new GameObject[4];
        for (int i = 0; i < rewards.itemSlots.Length; i++)
        {
            // Two columns by two rows: i % 2 picks x -200 or 200 and i / 2 picks y 250 or -50, so
            // slots 1 to 4 sit at (-200, 250), (200, 250), (-200, -50), (200, -50).
            rewards.itemSlots[i] = Make.Rect("Slot" + (i + 1), rewards.content.transform, -200 + 400 * (i % 2), 250 - 300 * (i / 2), 10, 10);
        }

        NotificationMenu notification = Make.Rect("NotificationMenu", canvas, 0, 0, 0, 0).AddComponent<NotificationMenu>();
        // Unlike the settings, name and part panels, this content is not deactivated here.
        notification.content = Make.Image("Notification", notification.transform, 0, 0, 600, 400, "panel").gameObject;
        Make.Text("NotificationText", notification.content.transform, 0, 80, "The game has been updated!");
        Make.Button("CloseNotification", notification.content.transform, 0, -100, 300, 80, notification.Close);

        MenuController controller = new GameObject("MenuController").AddComponent<MenuController>();
        // Chest.Open reaches the reward screen through MenuController.instance, so this assignment
        // is what lets opened loot be shown.
        controller.partInterfacePopup = popup;
        controller.rewardScreen = rewards;
        new GameObject("AdManager").AddComponent<AdManager>();

        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.notificationMenu = notification;
        // The loading screen hangs under the GameManager rather than the canvas, at world (400,
        // 640), the canvas centre; only its splash starts visible.
        manager.loadingScreen = Make.Rect("LoadingScreen", manager.transform, 400, 640, 800, 1280).AddComponent<LoadingScreen>();
        manager.loadingScreen.splashScreen = Make.Image("Splash", manager.loadingScreen.transform, 0, 0, 800, 1280, "splash").gameObject;
        manager.loadingScreen.versusScreen = Make.Image("Versus", manager.loadingScreen.transform, 0, 0, 800, 1280, "versus").gameObject;
        manager.loadingScreen.versusScreen.SetActive(false);
        // Clones the "Audio" prefab under the manager; AudioManager.instance later finds that
        // clone by scene search.
        Object.Instantiate(Resources.Load("Audio"), manager.transform);
    }

    /// <summary>
    /// Builds the race menu filling the drag area: a level icon whose text is the level
    /// description, a race button and a row of four chest slots.
    /// </summary>
    private static GameObject RaceMenu(Transform parent)
    {
        RaceMenu menu = Make.Rect("RaceMenu", parent, 0, 0, 800, 1280).AddComponent<RaceMenu>();
        menu.emptyChestSlot = Make.Sprite("chestSlotEmpty");
        menu.chestSlot = Make.Sprite("chestSlot");
        menu.chestSprite = Make.Sprite("chest");
        menu.levelDescription = Make.Button("LevelIcon", menu.transform, 0, 150, 500, 200, menu.PushLevelIcon).gameObject.AddComponent<TextMeshProUGUI>();
        Make.Button("RaceButton", menu.transform, 0, -100, 300, 120, menu.PushRace);
        menu.chestViews = new ChestView[4];
        for (int i = 0; i < menu.chestViews.Length; i++)
        {
            // x = -300 + 200i gives -300, -100, 100, 300 at y -400; each slot's own Image becomes
            // view.slot, and a smaller child image holds the chest.
            ChestView view = Make.Image("ChestSlot" + (i + 1), menu.transform, -300 + 200 * i, -400, 180, 180).gameObject.AddComponent<ChestView>();
            view.slot = view.GetComponent<Image>();
            view.chestImage = Make.Image("Chest", view.transform, 0, 0, 120, 120);
            menu.chestViews[i] = view;
        }
        return menu.gameObject;
    }

    /// <summary>
    /// Builds the car menu one canvas width left of the race menu: a collection menu whose scroll
    /// content holds the part collection view, with a 1500-tall background, taller than the 1280
    /// canvas, and a part container that starts zero tall.
    /// </summary>
    private static GameObject CarMenu(Transform parent)
    {
        GameObject carMenu = Make.Rect("CarMenu", parent, -800, 0, 800, 1280);
        CollectionMenu collection = Make.Rect("CollectionMenu", carMenu.transform, 0, 0, 800, 1280).AddComponent<CollectionMenu>();
        collection.scrollContent = (RectTransform)Make.Rect("ScrollContent", collection.transform, 0, 0, 800, 1280).transform;
        PartCollectionView view = Make.Rect("PartCollectionView", collection.scrollContent, 0, 400, 800, 1280).AddComponent<PartCollectionView>();
        view.partCardPrefab = (GameObject)Resources.Load("PartCard");
        view.partBackground = Make.Image("PartBackground", view.transform, 0, 0, 800, 1500, "partBackground").gameObject;
        view.partContainer = Make.Rect("Parts", view.transform, 0, 0, 800, 0);
        return carMenu;
    }
}
