/*
 * Plays the menu as a player would, one scene start per test, and checks the screen listing, the
 * log and the inventory and user state afterwards. Each test calls World.Start to get a fresh host
 * and game, then sends typed commands through World.Do. It checks the results in three ways: text
 * searches in World.Screen(), text searches in World.Log, and values read from Game.instance. The
 * race tests go through RaceFromMenu, which waits for the arena to be ready. The last test drives
 * MatchResult and Match.Finish directly instead of racing.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The menu and the saved game, from the start as a player uses them.</summary>
public class MenuTests
{
    /// <summary>
    /// Read fresh on each use, because every World.Start clears Game.instance and a new game
    /// replaces it.
    /// </summary>
    private static Inventory Inventory { get { return Game.instance.inventory; } }

    private static bool Logged(string text) { return World.Log.ToString().Contains(text); }

    private static bool Shows(string text) { return World.Screen().Contains(text); }

    [Fact]
    public void TheInfoBarShowsTheNewGame()
    {
        World.Start("Menu");
        World.Do("wait 0.1");
        // A new game starts at rank 0 with 500 money and 20 gems; the later tests compute their
        // expected totals from these amounts.
        Assert.True(Shows("Canvas/InfoBar/Rank (60, 1230, 0) image=Rank text=\"0\""));
        Assert.True(Shows("Money (180, 1230, 0) image=Money text=\"500\""));
        Assert.True(Shows("Gems (300, 1230, 0) image=Gems text=\"20\""));
        Assert.True(Shows("text=\"Bjorn Powers\""));
        Assert.True(Shows("FreeChest (150, 1090, 0) image=FreeChest text=\"Ready!\""));
        Assert.True(Shows("HugeChest (650, 1090, 0) image=HugeChest text=\"0/3\""));
        Assert.True(Shows("Difficulty " + Game.instance.match.parameters.difficulty));
    }

    [Fact]
    public void TheFreeChestOpensIntoTheRewardScreenOnceReady()
    {
        World.Start("Menu");
        World.Do("click FreeChest", "wait 2");
        // The free chest deals exactly two face-down part cards onto the reward screen.
        Assert.Equal(2, World.Screen().Split('\n').Count(l => l.StartsWith("Canvas/RewardScreen/RewardContent/PartCard(Clone) ") && l.EndsWith("image=cardBack")));
        World.Do("click RewardContent");
        // The first click turns over the money reward of 100.
        Assert.True(Shows("text=\"Money: 100\""));
        World.Do("click RewardContent", "click RewardContent");
        // Two more clicks use up the remaining cards and close the reward screen.
        Assert.False(Shows("RewardContent"));
        // 500 starting money plus the 100 reward gives 600.
        Assert.Equal(600, Inventory.Money);
        Assert.Equal(5, Inventory.parts.Count);
        // Opening the chest starts its timer again, so the time left reads as three or four hours.
        Assert.Matches(@"^0[34]:\d\d:\d\d$", Inventory.freeChest.TimeLeftString);
        World.Do("click FreeChest");
        // A second click before the timer runs out only logs a refusal and adds no parts.
        Assert.True(Logged("The Free chest is not ready yet."));
        Assert.Equal(5, Inventory.parts.Count);
    }

    [Fact]
    public void TheHugeChestOpensAtItsGoal()
    {
        World.Start("Menu");
        World.Do("click HugeChest");
        Assert.True(Logged("The Huge chest is not ready yet."));
        // Three points reach the goal shown as "0/3" on a new game.
        Inventory.ReceiveHugeChestPoints(3);
        World.Do("click HugeChest", "wait 3");
        // 500 plus this chest's money gives 800, and the progress counter goes back to 0 out of 3.
        Assert.Equal(800, Inventory.Money);
        Assert.Equal(7, Inventory.parts.Count);
        Assert.Equal("0/3", Inventory.HugeChestProgress);
        // Four part cards are dealt, twice as many as the free chest gives.
        Assert.Equal(4, World.Screen().Split('\n').Count(l => l.StartsWith("Canvas/RewardScreen/RewardContent/PartCard(Clone) ")));
    }

    [Fact]
    public void APartCardOpensThePartsPopupToUpgradeEquipAndScrap()
    {
        World.Start("Menu");
        World.Do("click CarMenuButton", "wait 2");
        Assert.True(Shows("Canvas/MenuDrag/CarMenu (400, 640, 0)"));
        Part engine = Inventory.parts[0];
        // Taken here as the engine card, since the popup title names it "Normal Engine".
        World.Do("click PartCard(Clone) 1");
        Assert.True(Shows("PartName (400, 990, 0) text=\"Normal Engine\""));
        // Two upgrades raise the engine to level 2 and bring money from 500 down to 400.
        World.Do("click Upgrade", "click Upgrade");
        Assert.Equal(2, engine.level);
        Assert.Equal((400, 10), (Inventory.Money, Inventory.Components));
        // On a new game's car, one Equip click still leaves the engine slot empty; the second puts
        // this engine in it.
        World.Do("click Equip");
        Assert.Null(Game.instance.user.currentCar.GetPart(PartType.Engine));
        World.Do("click Equip");
        Assert.Same(engine, Game.instance.user.currentCar.GetPart(PartType.Engine));
        // Scrapping also removes the part from the car and adds one component, 10 to 11, before
        // the popup closes.
        World.Do("click Scrap");
        Assert.DoesNotContain(engine, Inventory.parts);
        Assert.Null(Game.instance.user.currentCar.GetPart(PartType.Engine));
        Assert.Equal(11, Inventory.Components);
        Assert.False(Shows("PartPanel"));
        Assert.Equal(3, World.Screen().Split('\n').Count(l => l.EndsWith("image=cardNormal")));
    }

    [Fact]
    public void TheNavigatorAndASwipeSwitchMenus()
    {
        World.Start("Menu");
        // A drag to the right from x 200 to 700 moves from the starting menu to the car menu.
        World.Do("press 200 600", "move 700 600", "wait 0.2", "release", "wait 2");
        Assert.True(Shows("Canvas/MenuDrag/CarMenu (400, 640, 0)"));
        World.Do("click RaceMenuButton", "wait 2");
        Assert.True(Shows("Canvas/MenuDrag/RaceMenu (400, 640, 0)"));
        // From the race menu, a drag to the left leaves the race menu in place.
        World.Do("press 700 600", "move 200 600", "wait 0.2", "release", "wait 2");
        Assert.True(Shows("Canvas/MenuDrag/RaceMenu (400, 640, 0)"));
    }

    [Fact]
    public void SettingsSetTheVolumeAndResetTheGameAfterConfirmation()
    {
        World.Start("Menu");
        // Raises money to 1500 so that the reset has something to undo.
        Inventory.ReceiveMoney(1000);
        World.Do("click Options", "slide Volume 0.4");
        Assert.Equal(0.4f, AudioListener.volume);
        World.Do("click Reset");
        Assert.True(Shows("ResetConfirmation"));
        World.Do("click ConfirmReset");
        // The reset brings money back to the new game's 500 and closes the settings panel.
        Assert.Equal(500, Inventory.Money);
        Assert.False(Shows("SettingsPanel"));
        Assert.True(Logged("Game reset."));
    }

    [Fact]
    public void TheNameScreenRenamesThePlayer()
    {
        World.Start("Menu");
        World.Do("click PlayerName", "type NameField Zed Powers", "click ChangeName");
        Assert.Equal("Zed Powers", Game.instance.user.name);
        Assert.False(Shows("NamePanel"));
        Assert.True(Shows("text=\"Zed Powers\""));
    }

    [Fact]
    public void TheUpdateNoticeShowsOnceAndTheGameLoadsBackWhole()
    {
        // Both starts share this save folder, which is how the second start finds the first one's
        // save.
        string data = World.NewFolder();
        World.Start("Menu", 1, data);
        Assert.True(Shows("Notification "));
        // The gem ad adds 5 and the money ad adds 100: 20 becomes 25 and 500 becomes 600.
        World.Do("click CloseNotification", "click GemAd", "click MoneyAd", "click Options", "slide Volume 0.5");
        Assert.Equal((25, 600), (Inventory.Gems, Inventory.Money));
        // Kept so that the reloaded track can be compared with it as JSON.
        MatchParameters match = Game.instance.match.parameters;
        // Quitting writes the save that the next start reads.
        Host.Quit();

        // Same folder, other seed: the notice is gone and money, gems, volume and track all come
        // back from the save.
        World.Start("Menu", 2, data);
        Assert.False(Shows("Notification "));
        Assert.Equal((25, 600), (Inventory.Gems, Inventory.Money));
        Assert.Equal(0.5f, GameManager.Instance.gameSettings.masterVolume);
        Assert.Equal(match.ToJson(), Game.instance.match.parameters.ToJson());
        // After loading, the car and the inventory hold the same part object, not two equal
        // copies.
        Assert.Same(Inventory.parts[1], Game.instance.user.currentCar.parts[1]);
    }

    /// <summary>Starts a race from the menu; the local player's parts power it past the track.</summary>
    private static void RaceFromMenu()
    {
        World.Start("Menu");
        World.Do("click RaceButton");
        Assert.True(Shows("GameManager/LoadingScreen/Splash"));
        // Runs frames until the arena is ready, by default at most 5 seconds; the splash must be
        // gone by then.
        Assert.True(World.Until(() => Arena.Instance != null && Arena.Instance.State == ArenaState.Ready));
        Assert.False(Shows("Splash"));
    }

    [Fact]
    public void AWonRaceComesBackToTheMenuWithItsRewards()
    {
        RaceFromMenu();
        Assert.True(World.Until(() => Shows("TutorialPanel/Hint")));
        // 1000 power on the first part, then emptying the parts, finishes the track at once and
        // wins.
        Race.instance.localPlayer.PartCurrentPower[0] = 1000;
        Race.instance.localPlayer.EmptyParts();
        Assert.True(World.Until(() => Shows("WinPanel"), 60));
        World.Do("click Continue", "wait 0.1");
        Assert.True(Shows("Canvas/MenuDrag/RaceMenu"));
        // A win from rank 0 adds 18, the same step that RulesTests shows for a result of 1.
        Assert.Equal(18, Game.instance.user.rank);
        Assert.Single(Inventory.chests);
        Assert.Equal("1/3", Inventory.HugeChestProgress);
        // A won race records a result of 1, counts one game played and one won, and adds one chest
        // and one huge-chest point.
        Assert.Equal(new[] { 1f }, Game.instance.match.resultHistory);
        Assert.Equal((1, 1), (Game.instance.totalGamesPlayed, Game.instance.totalGamesWon));
        Assert.True(Logged("Analytics event RaceCompleted: CurrentRank=18"));
        Assert.True(Shows("ChestSlot1 (100, 240, 0) image=chestSlot"));
        Assert.True(GameManager.Instance.gameSettings.tutorialPlayed);
    }

    [Fact]
    public void TheInRaceSettingsPauseSetTheVolumeResumeAndQuit()
    {
        RaceFromMenu();
        World.Do("click Settings");
        // Opening settings in a race pauses the arena and switches to the menu music.
        Assert.True(Arena.Instance.isPaused);
        Assert.True(Shows("playing=menuMusic"));
        World.Do("slide Volume 0.3", "click Resume");
        Assert.False(Arena.Instance.isPaused);
        Assert.True(Shows("playing=gameMusic"));
        Assert.Equal(0.3f, GameManager.Instance.gameSettings.masterVolume);
        // Exiting counts as quitting: rank stays at 0, no result is recorded and no game is
        // counted.
        World.Do("click Settings", "click Exit", "click ConfirmExit", "wait 0.1");
        Assert.True(Logged("Player Quit."));
        Assert.True(Shows("Canvas/MenuDrag/RaceMenu"));
        Assert.Equal(0, Game.instance.user.rank);
        Assert.Empty(Game.instance.match.resultHistory);
        Assert.Equal(0, Game.instance.totalGamesPlayed);
    }

    [Fact]
    public void ALostRaceKeepsItsTrackUntilThreeResults()
    {
        World.Start("Menu");
        Game game = Game.instance;
        MatchParameters track = game.match.parameters;
        for (int i = 0; i < 3; i++)
        {
            // New racers are built each time round the loop because Finish works on a fresh
            // MatchResult.
            UserController1 me = new GameObject("me").AddComponent<UserController1>();
            me.user = game.user;
            me.isLocal = true;
            // Fills the tank so that the loss is counted as a loss and not as running out of fuel.
            me.AdjustFuel(UserController1.FUEL_TANK);
            UserController1 other = new GameObject("other").AddComponent<UserController1>();
            other.user = User.New();
            // The other racer's 2 points beat the local player's 0, so the local player comes
            // second of two, which is 0.5.
            other.points = 2;
            game.match.Finish(MatchResult.Create(new System.Collections.Generic.List<UserController1> { other, me }, game.user.id, false), game);
            // The track stays the same after the first and second losses and changes after the
            // third result.
            Assert.Equal(i < 2, track == game.match.parameters);
        }
        Assert.Equal((3, 0), (game.totalGamesPlayed, game.totalGamesWon));
        Assert.Equal(new[] { 0.5f, 0.5f, 0.5f }, game.match.resultHistory);
    }
}
