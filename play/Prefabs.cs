/*
 * Builds each prefab as a plain GameObject with its components and child views wired, then
 * registers it with Resources under the name the scenes later load. Only that registry name ties
 * each object to the loaders in MenuScene and RaceScene, so a renamed entry breaks its loader.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs, under their Resources names.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Assets.Sprite and Assets.Color index arrays built from this list by (int)GemType, so its
    /// order must follow GemType, and the race scene's eight colours follow this order too.
    /// </summary>
    public static readonly string[] GemNames = { "red", "green", "blue", "yellow", "purple", "fuel", "normal", "none" };

    public static void Build()
    {
        GameObject gem = new GameObject("Gem");
        gem.AddComponent<Gem>().spriteRenderer = gem.AddComponent<SpriteRenderer>();
        Resources.Register("Gem", gem);

        // Floater parts are sized in world units: a 0.5 box, with the text 0.3 to the right of the
        // icon and the prefix 0.3 to its left.
        GameObject floater = Make.Rect("Floater", null, 0, 0, 0.5f, 0.5f);
        Floater floaterView = floater.AddComponent<Floater>();
        floaterView.image = Make.Image("Icon", floater.transform, 0, 0, 0.5f, 0.5f);
        floaterView.textField = Make.Text("Text", floater.transform, 0.3f, 0);
        floaterView.prefixField = Make.Text("Prefix", floater.transform, -0.3f, 0);
        Resources.Register("Effects/floater", floater);

        Resources.Register("Effects/particles", new GameObject("Particles")).AddComponent<ParticleSystem>().duration = 0.5f;
        Resources.Register("Effects/text", Make.Text("TextEffect", null, 0, 0).gameObject);

        GameObject player = new GameObject("Player");
        UserController1 controller = player.AddComponent<UserController1>();
        player.AddComponent<PhotonView>();
        // The player collides as a 0.8-unit cube, and its name label sits one unit above it with a
        // Billboard.
        player.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.8f);
        player.AddComponent<AvatarController>();
        controller.nameLabel = Make.Text("Name", player.transform, 0, 1);
        controller.nameLabel.gameObject.AddComponent<Billboard>();
        Resources.Register("Player", player);

        GameObject audio = new GameObject("Audio");
        AudioManager manager = audio.AddComponent<AudioManager>();
        // Both sources live on one object; the first added becomes the music source and the second
        // the effects source.
        manager.musicSource = audio.AddComponent<AudioSource>();
        manager.effectsSource = audio.AddComponent<AudioSource>();
        manager.gameMusic = Make.Clip("gameMusic");
        manager.menuMusic = Make.Clip("menuMusic");
        manager.victoryMusic = Make.Clip("victoryMusic");
        manager.revealContenderNeutral = Make.Clip("revealContenderNeutral");
        manager.endTurn = Make.Clip("endTurn");
        Resources.Register("Audio", audio);

        GameObject fuelItem = new GameObject("FuelItem");
        fuelItem.AddComponent<FuelItem>();
        BoxCollider trigger = fuelItem.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(20, 1, 1);
        Resources.Register("FuelItem", fuelItem);

        Resources.Register("PartCard", PartCard());
    }

    /// <summary>
    /// Builds the part card: a 180 x 200 rect whose own Image is the background and whose own
    /// Button calls Activate, with three stars at x -50, 0 and 50 along the top, the part picture,
    /// a level line and an upgrade button holding an arrow and its cost text.
    /// </summary>
    private static GameObject PartCard()
    {
        GameObject card = Make.Rect("PartCard", null, 0, 0, 180, 200);
        PartCardView view = card.AddComponent<PartCardView>();
        view.cardBg = card.AddComponent<Image>();
        card.AddComponent<Button>().onClick.AddListener(view.Activate);
        view.stars = new GameObject[3];
        for (int i = 0; i < view.stars.Length; i++)
        {
            view.stars[i] = Make.Image("Star" + (i + 1), card.transform, -50 + 50 * i, 80, 30, 30, "star").gameObject;
        }
        view.partSprite = Make.Image("PartSprite", card.transform, 0, 20, 120, 80);
        view.level = Make.Text("LevelText", Make.Rect("Level", card.transform, 0, -40, 160, 30).transform, 0, 0);
        view.UpgradeButton = Make.Button("UpgradeButton", card.transform, 0, -80, 160, 40, view.Upgrade);
        Make.Image("upgradeArrow", view.UpgradeButton.transform, -60, 0, 30, 30, "upgradeArrow");
        view.upgradeText = Make.Text("UpgradeText", view.UpgradeButton.transform, 10, 0);
        return card;
    }
}
