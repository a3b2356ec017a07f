/*
 * Builds the race scene: the networked race object, the arena, a board camera used by input,
 * effects and the UI canvas, a separate main camera carrying camera behaviour and engine sounds,
 * the gem assets and the terrain generator. All race UI hangs from one canvas laid over the board
 * camera's view: the parts panel, challenge bar, tutorial, player tag, settings and win screen.
 * The settings and win panels start hidden.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The race scene. The board camera shows slot (x, y) at screen pixel (100 + 100x, 100 + 100y);
/// the race UI is a canvas in that camera's world units.
/// </summary>
public static class RaceScene
{
    public static void Build()
    {
        GameObject race = new GameObject("Race");
        race.AddComponent<PhotonView>();
        // Loads the "Player" prefab registered by Prefabs.Build, so the prefabs must be built
        // before this scene.
        race.AddComponent<Race>().playerPrefab = (GameObject)Resources.Load("Player");
        new GameObject("PunClient").AddComponent<PunClient>();

        Arena arena = new GameObject("Arena").AddComponent<Arena>();
        // Each arena event starts as a fresh UnityEvent with no listeners.
        arena.cleanUpReadyEvents = new UnityEvent();
        arena.applyMatchesEvents = new UnityEvent();
        arena.endTurnEvents = new UnityEvent();

        Camera boardCamera = Make.Node("BoardCamera", null, 3, 5.4f, -10).AddComponent<Camera>();
        // Size 6.4 shows 12.8 units of height centred on y 5.4, from -1 to 11.8, the same box the
        // canvas covers.
        boardCamera.orthographicSize = 6.4f;
        GameInput input = new GameObject("GameInput").AddComponent<GameInput>();
        input.myCamera = boardCamera;
        new GameObject("EventSystem").AddComponent<EventSystem>();

        GameObject mainCamera = Make.Node("MainCamera", null, 3, 3, -10);
        // Camera.main finds this tag, so this camera, not the board camera, is the main one.
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CameraBehaviour>();
        EngineAudio engine = mainCamera.AddComponent<EngineAudio>();
        engine.engineRunClip = Make.Clip("engineRun");
        engine.gearSwitchClip = Make.Clip("gearSwitch");
        engine.turboDumpClip = Make.Clip("turboDump");
        engine.turboClip = Make.Clip("turbo");
        engine.windClip = Make.Clip("wind");
        engine.rumbleClip = Make.Clip("rumble");
        engine.backfire = Make.Clip("backfire");
        engine.skidClip = Make.Clip("skid");

        Assets assets = new GameObject("Assets").AddComponent<Assets>();
        assets.gemSprites = Make.Sprites(Prefabs.GemNames);
        // One colour per name in Prefabs.GemNames, in the same order; the last two, normal and
        // none, are both white.
        assets.gemColors = new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0), new Color(0.5f, 0, 0.5f), new Color(1, 0.5f, 0), Color.white, Color.white };
        assets.fuelIcon = Make.Sprite("fuel");

        new GameObject("TerrainGenerator").AddComponent<TerrainGenerator>().fuelItemPrefab = (GameObject)Resources.Load("FuelItem");

        // Children are placed in world units by (x - 3, y - 5.4) from the canvas at the view's centre.
        RectTransform canvas = (RectTransform)Make.Rect("RaceCanvas", null, 3, 5.4f, 8, 12.8f).transform;
        canvas.gameObject.AddComponent<Canvas>().worldCamera = boardCamera;

        Effects effects = new GameObject("Effects").AddComponent<Effects>();
        effects.effectsCamera = boardCamera;
        effects.effectsCanvas = canvas;
        // The Effects object is its own container.
        effects.effectsContainer = effects.gameObject;
        effects.effect1 = (GameObject)Resources.Load("Effects/particles");
        effects.textEffect = (GameObject)Resources.Load("Effects/text");

        PartsUI parts = Make.Rect("PartsUI", canvas, 0, 0, 0, 0).AddComponent<PartsUI>();
        parts.partContainer = parts.gameObject;
        // The mask is a child of the canvas, not of the parts panel; at y -3.4 with height 5 it
        // spans -5.9 to -0.9 on the 12.8-tall canvas.
        parts.mask = Make.Image("Mask", canvas, 0, -3.4f, 7, 5, "mask").gameObject;
        parts.turnTimer = Make.Image("TurnTimer", parts.transform, 0, -0.4f, 7, 0.3f, "timer");
        parts.uiParts = new UiPart[Part.Types];
        for (int i = 0; i < parts.uiParts.Length; i++)
        {
            // Slots are 2 units apart from x -3: with four part types they fall at -3, -1, 1 and
            // 3, inside the canvas's half-width of 4.
            Image icon = Make.Image("Part" + (i + 1), parts.transform, -3 + 2 * i, 0.8f, 1.6f, 1);
            UiPart uiPart = icon.gameObject.AddComponent<UiPart>();
            uiPart.icon = icon;
            uiPart.partName = Make.Text("PartName", icon.transform, 0, -0.3f);
            uiPart.powerText = Make.Text("Power", icon.transform, 0, 0.3f);
            // Every slot refers to the one cached emptySlot sprite.
            uiPart.emptySlot = Make.Sprite("emptySlot");
            parts.uiParts[i] = uiPart;
        }
        // The damage text sits in its own 1 x 0.5 rect, 1.8 above the centre of the parts panel.
        parts.damageText = Make.Text("DamageText", Make.Rect("Damage", parts.transform, 0, 1.8f, 1, 0.5f).transform, 0, 0);
        parts.healthBar = Make.Image("Fuel", parts.transform, 0, 2.4f, 7, 0.3f, "fuelBar");
        parts.outOfFuelIndicator = Make.Text("OutOfFuel", parts.transform, 0, 2.8f, "Out of fuel!").gameObject;

        ChallengeDialog challenge = Make.Rect("ChallengeDialog", canvas, 0, 0, 0, 0).AddComponent<ChallengeDialog>();
        challenge.dialog = Make.Rect("Challenge", challenge.transform, 0, 3.6f, 7, 1);
        challenge.legText = Make.Text("Leg", challenge.dialog.transform, -2.5f, 0);
        challenge.challengeBar = Make.Image("ChallengeBar", challenge.dialog.transform, 0, 0, 3, 0.3f, "challengeBar");
        challenge.affinityIcon = Make.Image("Affinity", challenge.dialog.transform, 2, 0, 0.6f, 0.6f);
        challenge.difficulty = Make.Text("Difficulty", challenge.dialog.transform, 3, 0);

        Tutorial tutorial = Make.Rect("Tutorial", canvas, 0, 0, 0, 0).AddComponent<Tutorial>();
        // Created inactive through Make.Rect's last argument.
        tutorial.panel = Make.Rect("TutorialPanel", tutorial.transform, 0, 4.8f, 7, 0.8f, false);
        tutorial.hint = Make.Text("Hint", tutorial.panel.transform, 0, 0);

        PlayerInfo info = Make.Rect("PlayerInfo", canvas, 0, 0, 1, 0.4f).AddComponent<PlayerInfo>();
        info.canvas = canvas;
        // PlayerInfo gets the main camera, while the canvas is tied to the board camera.
        info.myCamera = mainCamera.GetComponent<Camera>();
        Make.Text("You", info.transform, 0, 0, "You");

        IngameSettingsMenu settings = Make.Rect("IngameSettingsMenu", canvas, 0, 0, 0, 0).AddComponent<IngameSettingsMenu>();
        // At (3.5, 5.9) with size 0.8 the button's edges reach 3.9 and 6.3, just inside the canvas
        // corner at (4, 6.4).
        Make.Button("Settings", settings.transform, 3.5f, 5.9f, 0.8f, 0.8f, settings.Open);
        settings.content = Make.Image("SettingsPanel", settings.transform, 0, 0, 8, 12.8f, "panel").gameObject;
        settings.volumeSlider = Make.Slider("Volume", settings.content.transform, 0, 2, 6, 0.6f, settings.AdjustVolume);
        Make.Button("Resume", settings.content.transform, 0, 0, 3, 0.8f, settings.Close);
        settings.exitConfirmationMenu = Make.Image("ExitConfirmation", settings.content.transform, 0, -3, 6, 3, "panel").gameObject;
        // Exit only opens the confirmation panel; ExitGame runs only from ConfirmExit inside it.
        Make.Opens("Exit", settings.content.transform, 0, -1.2f, 3, 0.8f, settings.exitConfirmationMenu);
        Make.Button("ConfirmExit", settings.exitConfirmationMenu.transform, 0, 0, 3, 0.8f, settings.ExitGame);
        // Hidden after its children are wired, together with the confirmation panel inside it.
        settings.content.SetActive(false);

        WinScreen win = Make.Rect("WinScreen", canvas, 0, 0, 0, 0).AddComponent<WinScreen>();
        win.content = Make.Image("WinPanel", win.transform, 0, 0, 8, 12.8f, "panel").gameObject;
        win.resultText = Make.Text("Result", win.content.transform, 0, 4);
        win.standings = Make.Text("Standings", win.content.transform, 0, 1);
        Make.Button("Continue", win.content.transform, 0, -3, 3, 0.8f, win.Continue);
        win.content.SetActive(false);
    }
}
