using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Game.Core.Rendering;
using UnityEngine;
using Xunit;

// The level jobs L1-L7 and O1-O2, played through the host's commands on the built-in
// stages, and the rules they rest on. Waits are frame counts on the stand-in's fixed 1/60 s step.
public class LevelTests : GameTest
{
    // Leap: jump through orb 1, drift onto the wall's side for `slide` frames, jump off it to orb 2.
    static string SolveLeap(int slide = 30) => $"key Space\nwait 5\ndown RightArrow\nwait {slide}\nup RightArrow\ndown LeftArrow\nkey Space\nwait 20\nup LeftArrow\n";
    const string SolveClimb = "key Space\ndown RightArrow\nwait 35\nup RightArrow\ndown LeftArrow\nkey Space\nwait 35\nup LeftArrow\ndown RightArrow\nkey Space\nwait 30\nup RightArrow\n";
    const string Skip = "key Space\nwait 2\n"; // Jump on a counting summary shows its end at once
    // Leap: jump right, flag key once in the air, then three times and a fourth while sliding down the wall's side, each over 2 units below the last.
    const string AirFlag = "key Space\ndown RightArrow\nwait 10\nkey Mouse0\n";
    const string WallFlags = "wait 15\nkey Mouse0\nwait 26\nkey Mouse0\nwait 8\nkey Mouse0\n";
    const string FourthFlag = "wait 6\nkey Mouse0\nup RightArrow\n";

    static Player P => Player.Instance;

    // From the title screen (after choosing a difficulty, if given) opens campaign map `map` and clicks `open` there; returns `show`.
    string Play(int map, string open = "Levels/Level1", string difficulty = null)
    {
        if (difficulty != null) Run($"click Difficulty\nwait 40\nclick {difficulty}\nkey Escape\nwait 40");
        return Run($"click TitleScreen/Play\nwait 40\nclick PlayScreen/Campaign\nwait 40\nclick Map{map}\nwait 40\nclick {open}\nwait 40\nshow");
    }

    // Marks levels beaten in their saved files, as finishing them would, so the next levels and maps open.
    void Beaten(params string[] levels)
    {
        Start();
        foreach (string level in levels) Edit("DefaultStages/" + level + ".murus", ("beaten", 1));
        Start();
    }

    JsonNode Saved(string file) => JsonNode.Parse(DataFile(file));
    string Best(string file) => GM.FormatTime(Saved(file)["highscore"].GetValue<float>());

    // The time a "mm:ss:fff" after `label` in shown text stands for, in seconds.
    static double Clock(string shown, string label)
    {
        var m = Regex.Match(shown, label + @": (<[^>]*>)?(\d\d):(\d\d):(\d\d\d)");
        Assert.True(m.Success, label + " not shown");
        return int.Parse(m.Groups[2].Value) * 60 + int.Parse(m.Groups[3].Value) + int.Parse(m.Groups[4].Value) / 1000.0;
    }

    static int Flags() => (P.flag.activeSelf ? 1 : 0) + P.ghostFlags.Count;

    // The first of the level's objects that has a T.
    static T LevelObject<T>() where T : Component => GM.Instance.levelObjects.Select(o => o.GetComponent<T>()).First(c => c != null);

    [Fact]
    public void L1_PlaysALevelFromTheFirstInputToTheSummaryAndSavesTheBest()
    {
        string shown = Play(1);
        foreach (string s in new[] { "Game/Name: Leap", "Game/Orbs: 2", "Text(Clone): Arrows move, Space jumps", "Wall(Clone) [sprite] (4, 1) size (2.5, 8)", "Orb(Clone)[1] [sprite] (0.5, 8.5)" })
            Assert.Contains(s, shown);
        Assert.Equal(0, Clock(Run("wait 20\nshow"), "Timer")); // no input yet: the run has not started
        Assert.Equal(MasterManager.Instance.worlds[0].background, GM.Instance.parallaxManager.layers.Select(l => l.GetComponent<SpriteRenderer>().sprite));

        // A second jump before orb 1 gives one back is refused: the rise keeps slowing.
        Run("key Space");
        float rising = P.rb.velocity.y;
        Run("key Space");
        Assert.False(P.hasJump);
        Assert.True(P.rb.velocity.y < rising);
        Assert.Contains("Game/Orbs: 1", Run("wait 6\nshow"));
        Assert.True(P.hasJump);

        Run("key R\nwait 2\n" + SolveLeap());
        shown = Run(Skip + "show");
        Assert.Contains("Summary/Time: <mspace=16>00:00:916</mspace>", shown);
        Assert.Contains("Summary/Classic/Best: --:--:---", shown);
        Assert.Contains("Summary/Continue: Space to continue", shown);
        Assert.Equal(new[] { 1f, 1f }, GM.Instance.levelSummary.starFills.Take(2).Select(f => f.fillAmount)); // 0.916 s beats 3 and 1.5, not 0.9
        Assert.True(GM.Instance.levelSummary.starFills[2].fillAmount < 1);
        Assert.Equal(1, Saved("DefaultStages/Mossy Keep/Leap.murus")["beaten"].GetValue<int>());
        Assert.Equal("00:00:916", Best("DefaultStages/Mossy Keep/Leap.murus"));

        Assert.Contains("Game/Name: Climb", Run("key Space\nwait 40\nshow"));
    }

    [Fact]
    public void L2_HazardKillsGhostWallVanishesAndReturnsMoveableWallGoesBack()
    {
        Beaten("Mossy Keep/Leap", "Mossy Keep/Climb");
        Assert.Contains("Game/Name: Ghost", Play(2, difficulty: "Apprentice"));
        var ghost = LevelObject<GhostWall>();
        var moveable = LevelObject<MoveableWall>().transform;
        Run("key Space\nwait 8\nkey Space\ndown LeftArrow\nwait 30\nup LeftArrow\nwait 60"); // land on the ghost wall's top: a tombstone on it
        var tomb = ghost.transform.GetChild(0).GetComponent<SpriteRenderer>();

        Run("key Space\nwait 5\ndown LeftArrow\nwait 30\nup LeftArrow\ndown RightArrow\nwait 2"); // grab the ghost wall's side, let go
        Assert.False(ghost.boxColl.enabled);
        Assert.Equal(Color.clear, ghost.sr.color);
        Assert.Equal(Color.clear, tomb.color);
        Assert.True(moveable.position.y < 5); // falling onto the wall below it

        string shown = Run("wait 31\nup RightArrow\nwait 8\nshow"); // drift into the hazard wall's side
        Assert.Contains("Game/Orbs: 2", shown);
        Assert.Equal(Vector3.zero, P.transform.position);
        Assert.True(ghost.boxColl.enabled);
        Assert.Equal(ghost.activeColour, ghost.sr.color);
        Assert.Equal(Color.white, tomb.color);
        Assert.InRange(moveable.position.y, 7.9f, 8f); // back at its start

        // A flag saves the moveable wall's place (still falling): the next reset puts it there, not at its start.
        Run("key Space\nwait 5\ndown LeftArrow\nwait 28\nkey Mouse0"); // flag on the ghost wall's side
        float saved = moveable.position.y;
        Run("up LeftArrow\ndown RightArrow\nwait 33\nup RightArrow\nwait 8"); // into the hazard again
        Assert.Equal(P.flag.transform.position, P.transform.position);
        Assert.InRange(saved, 4.5f, 7.5f);
        Assert.InRange(moveable.position.y, saved - 0.2f, saved + 0.1f);
        Run("down RightArrow\nwait 10\nup RightArrow"); // the flag's wall counts as touched at the reset: the first leave is skipped
        Assert.True(ghost.boxColl.enabled);
        // Likewise after a second flag, lower on the same wall, is picked up: the first flag's walls count again.
        Run("down LeftArrow\nwait 20\nkey Mouse0\nkey Mouse0\nup LeftArrow\nwait 50");
        Assert.Equal(1, Flags());
        Assert.Equal(P.flag.transform.position, P.transform.position);
        Run("down RightArrow\nwait 10\nup RightArrow");
        Assert.True(ghost.boxColl.enabled);
    }

    [Fact]
    public void L3_PickupsResizeAndFlipPotionsAndStarsLastTheirTime()
    {
        Beaten("Mossy Keep/Leap", "Mossy Keep/Climb", "Sky Ruins/Ghost", "Sky Ruins/Shrink");
        Assert.Contains("Game/Name: Shrink", Play(2, "Levels/Level2"));
        Run("key Space\nwait 10");
        Assert.Equal(0.5f, P.transform.localScale.x);
        Run("wait 55"); // falls back through the taken small pickup: nothing
        Assert.Equal(0.5f, P.transform.localScale.x);
        Run("key R\nwait 3");
        Assert.Equal(1f, P.transform.localScale.x);
        Run("key Space\nwait 20"); // small again
        Assert.Equal(0.5f, P.transform.localScale.x);
        Run("key Space\nwait 15"); // then large (doubles) and the star
        Assert.Equal(1f, P.transform.localScale.x);
        Assert.True(P.isInvulnerable);

        Run("key Escape\nwait 3\nkey Space\nwait 80\nclick Levels/Level3\nwait 40"); // leave through the pause screen, open Flip
        var wall = LevelObject<Wall>().transform;
        string shown = Run("key Space\nwait 12\ndown LeftArrow\nwait 20\nshow"); // feather, invincible, then gravity
        Assert.Contains("Potions/FeatherBar [slider]", shown);
        Assert.Contains("Potions/StarBar [slider]", shown);
        Assert.Equal(1.5f, P.rb.gravityScale);
        Assert.True(Physics2D.gravity.y > 0);
        Assert.Equal(180, wall.eulerAngles.z, 0.01f);

        // It falls up onto the top edge, which would kill; the feather ends first, then the invincibility.
        shown = Run("wait 277\nshow");
        Assert.Equal(3f, P.rb.gravityScale);
        Assert.DoesNotContain("FeatherBar", shown);
        Assert.Contains("Potions/StarBar [slider]", shown);
        Assert.Equal(0, P.tombCount);
        shown = Run("wait 5\nshow");
        Assert.Equal(1, P.tombCount);
        Assert.DoesNotContain("StarBar", shown);
        Assert.True(Physics2D.gravity.y < 0);
        Assert.Equal(0, wall.eulerAngles.z, 0.01f);
    }

    [Fact]
    public void L4_FlagsOnWallsUpToTheCountDeathReturnsToThemPickupGoesBackSlowKeySlowsTime()
    {
        Play(1, difficulty: "Apprentice");
        // A flag placed on the wall in the frame after a jump off it, so without a jump, and picked up: a restart gives the jump back.
        Run("key Space\ndown RightArrow\nwait 34\nup RightArrow\ndown LeftArrow\ndown Space\ndown Mouse0\nup Mouse0\nkey Mouse0\nup Space\nup LeftArrow");
        Assert.Equal(0, Flags());
        Run("key R\nwait 2");
        Assert.True(P.hasJump);

        Run(AirFlag);
        Assert.Equal(0, Flags());
        double flagTime = Clock(Run(WallFlags + "show"), "Timer");
        float lastFlag = GM.Instance.checkpointTimer;
        Vector3 flag = P.flag.transform.position;
        Run(FourthFlag);
        Assert.Equal(3, Flags()); // apprentice: three, the fourth refused

        string shown = Run("wait 20\nshow"); // slides off, lands on the bottom edge: back at the last flag with its time
        Assert.Equal(flag, P.transform.position);
        Assert.Equal(flagTime, Clock(shown, "Timer"), 0.04);
        Assert.Equal(flagTime, GM.Instance.timer, 0.04); // the level time too, which the best is taken from

        Run("key Mouse0\nwait 50"); // picked up next to it; the next death goes back to the flag before
        Assert.Equal(2, Flags());
        Assert.Equal(P.flag.transform.position, P.transform.position);
        Assert.InRange(P.transform.position.y, 1.9f, 2.4f);
        Assert.Equal(lastFlag - 10 / 60f, GM.Instance.checkpointTimer, 3); // and to its own time, placed 10 frames earlier

        Run("down Mouse1\nwait 10");
        Assert.Equal(0.5f, Time.timeScale);
        Run("up Mouse1\nwait 2");
        Assert.Equal(1f, Time.timeScale);

        // Slowed, the level time keeps to real seconds: unpaused after the key was pressed while paused (the game stays still),
        // after a restart, and once the slow has run out.
        float Timed(string commands) { float t = GM.Instance.timer; Run(commands); return GM.Instance.timer - t; }
        Run("key Escape\ndown Mouse1\nwait 5");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0.5f, Timed("key Escape\nwait 28"), 0.04);
        Run("key R");
        Assert.Equal(0.5f, Timed("key Space\nwait 28"), 0.04);
        Run("wait 200");
        Assert.Equal(0.5f, Timed("key Space\nwait 28"), 0.04);
    }

    [Fact]
    public void L5_PauseStopsTheTimerRestartResetsAndJumpLeavesForTheMenu()
    {
        Play(1);
        string shown = Run("key Space\nwait 20\nkey Escape\nshow");
        Assert.Contains("Paused/Title: Paused", shown);
        Assert.Contains("Paused/Exit: Space to Exit", shown);
        double paused = Clock(shown, "Timer");
        Assert.Equal(paused, Clock(Run("wait 30\nshow"), "Timer"));
        Assert.True(Clock(Run("key Escape\nwait 10\nshow"), "Timer") > paused);

        shown = Run("key R\nwait 3\nshow");
        Assert.Contains("Timer: <mspace=10>00:00:000", shown);
        Assert.Contains("Game/Orbs: 2", shown);
        Assert.Equal(Vector3.zero, P.transform.position);

        Assert.StartsWith("scene MenuScene", Run("key Escape\nwait 3\nkey Space\nwait 40\nshow"));
    }

    [Fact]
    public void L6_SeriesAddsTimesListsEveryLevelSavesTheStageBestAndUnlocksItsSkin()
    {
        Play(1, "StageScreen/Play");
        Assert.Contains("Summary/Series/SeriesBest: --:--:---", Run(SolveLeap() + Skip + "show"));
        Assert.Contains("Game/Timer: <mspace=10>00:00:916", Run("key Space\nwait 40\nshow")); // Climb goes on from Leap's time

        // A restart in Climb counts in the series time, not in the level time the stars and their bars are taken from.
        Run("key Space\nwait 58\nkey R\nwait 2\n" + SolveClimb + Skip);
        Assert.Equal(1.6f / GM.Instance.timer - 1 / 3f, GM.Instance.levelSummary.starFills[2].fillAmount, 3); // beats 4 and 2.5, not 1.6
        string shown = Run(Skip + Skip + "show");
        Assert.Contains("SeriesSummary/Time: <mspace=16>00:03:599", shown);
        Assert.Contains("SeriesSummary/Row0/Name: Leap", shown);
        Assert.Contains("SeriesSummary/Row1/Name: Climb", shown);
        Assert.DoesNotContain("Row2", shown);
        Assert.Equal("00:03:599", Best("DefaultStages/Mossy Keep/Mossy Keep.muros"));
        Assert.Contains(1, Saved("account.murus")["unlockedPlayerSkins"].AsArray().Select(n => n.GetValue<int>()));

        Assert.StartsWith("scene MenuScene", Run("key Space\nwait 40\nshow"));
    }

    [Fact]
    public void L7_PlayTestFromTheEditorReturnsToTheEditorFromTheEndAndPauseScreens()
    {
        Run("click TitleScreen/Play\nwait 40\nclick PlayScreen/Create\nwait 40\nclick New\ntype NewName Test\nwait 40\nclick Slot1\ntype Slot1/LevelName One\nclick Slot1\nwait 40");
        Run("click Toolbar/Orb\nmouse 0 3\nclick Blank");
        Assert.Contains("Game/Name: One", Run("click UI/Play\nwait 40\nshow"));
        Assert.Contains("Summary/Time", Run("key Space\nwait 20\nshow"));
        Assert.Equal(1, Saved("YourStages/Test/One.murus")["beaten"].GetValue<int>());
        Assert.StartsWith("scene LevelEditor", Run("key Space\nwait 40\nshow"));
        Assert.StartsWith("scene LevelEditor", Run("click UI/Play\nwait 40\nkey Escape\nkey Space\nwait 40\nshow"));
    }

    [Fact]
    public void O1_DiscordActivityIsSetAndCallbacksArePumpedEachFrame()
    {
        Start();
        var discord = StandIn.RootObjects.Single(o => o.name == "Menu").GetComponent<DiscordController>().discord;
        var activity = discord.GetActivityManager().Activity;
        Assert.Equal(("Release coming soon", "Developing", "gameicon"), (activity.Details, activity.State, activity.Assets.LargeImage));
        bool ran = false;
        discord.GetActivityManager().UpdateActivity(activity, r => ran = true);
        Run("wait 1");
        Assert.True(ran);
    }

    [Fact]
    public void O2_CameraFollowsAndSnapsParallaxMovesAndTilesOrbLinesPointAtTheOrbsLeft()
    {
        Play(1);
        var spawnLines = GM.Instance.orbLineParentSpawn.GetComponentsInChildren<MultiLineRenderer2D>();
        Assert.Equal(new[] { new Vector2(0, 3), new Vector2(0.5f, 8.5f) }, spawnLines.Select(l => l.Points[1]));
        Assert.All(spawnLines, l => Assert.Equal(Vector2.zero, l.Points[0]));

        Run("key Space\nwait 20\nkey Escape"); // jump through orb 1, pause
        Transform cam = Camera.main.transform;
        Assert.False(GM.Instance.orbLineParentSpawn.activeSelf);
        var pauseLine = GM.Instance.orbLineParentPause.GetComponentsInChildren<MultiLineRenderer2D>().Single();
        Assert.Equal((Vector2)P.transform.position, pauseLine.Points[0]);
        Assert.Equal(new Vector2(0.5f, 8.5f), pauseLine.Points[1]);
        Assert.InRange(cam.position.y, 1, P.transform.position.y - 1); // follows, lagging behind

        // Each layer moves by its share of the camera's move, shifted by whole sprite heights once outrun.
        float[] shifts = GM.Instance.parallaxManager.layers.Select(l => l.transform.position.y - cam.position.y * l.paralaxEffect).ToArray();
        Assert.All(shifts, s => Assert.Equal(Mathf.Round(s), s, 0.001f));
        Assert.Equal(0, shifts[0], 0.001f);
        Assert.Equal(1, shifts[2], 0.001f);

        // After the fall and death the player waits at the spawn; the camera closes the gap much faster with the snap key.
        Run("key Escape\nwait 70");
        float Gap() => new Vector2(cam.position.x, cam.position.y).magnitude;
        float gap0 = Gap();
        Run("wait 4");
        float gap1 = Gap();
        Run("down LeftShift\nwait 3");
        float gap2 = Gap();
        Assert.True(gap0 > 1);
        Assert.True(gap2 / gap1 < gap1 / gap0 / 2, $"{gap0} {gap1} {gap2}");
    }

    // Landing on a wall's top kills.
    [Fact]
    public void Walls_TopLandingKills()
    {
        Play(1);
        string shown = Run("key Space\nwait 8\nkey Space\ndown RightArrow\nwait 50\nup RightArrow\nshow"); // jump, orb 1, jump again while drifting right
        Assert.Matches(@"Wall\(Clone\)/Tomb\d \[sprite\] \([\d.]+, 5\)", shown);
        Assert.Contains("Game/Orbs: 2", shown);
    }

    // Apprentice's three flags are checked in L4; mage allows one, custom the count typed.
    [Theory]
    [InlineData("Mage", 1)]
    [InlineData("Custom\ntype FlagCount 2", 2)]
    public void Flags_CountFollowsTheDifficulty(string difficulty, int count)
    {
        Play(1, difficulty: difficulty);
        Run(AirFlag + WallFlags + FourthFlag);
        Assert.Equal(count, Flags());
    }

    // Shrink: two flags placed on the wall's side during the star, the second picked up: the star runs on its own time,
    // and the death when it ends goes back to the first flag with the star time left there.
    [Fact]
    public void Flags_KeepTheStarTimeTheyWerePlacedWith()
    {
        Beaten("Mossy Keep/Leap", "Mossy Keep/Climb", "Sky Ruins/Ghost");
        Play(2, "Levels/Level2", "Apprentice");
        Run("key Space\nwait 20\nkey Space\nwait 40\ndown LeftArrow\nwait 24\nkey Mouse0\nwait 6\nkey Mouse0"); // the star, then the flags
        float left = P.invulernableTimer;
        Run("key Mouse0\nup LeftArrow");
        Assert.Equal(1, Flags());
        Assert.True(P.invulernableTimer < left);

        Run("wait 150"); // on the bottom edge until the star ends
        Assert.Equal(P.flag.transform.position, P.transform.position);
        Assert.True(P.isInvulnerable);
        Run("key Space\nwait 30");
        Assert.True(P.isInvulnerable);
    }

    // The level file keeps the best time: a faster run replaces it ("New best!"), a slower one keeps it.
    [Fact]
    public void Highscore_IsSavedOnlyWhenBetter()
    {
        const string leap = "DefaultStages/Mossy Keep/Leap.murus";
        Start();
        Edit(leap, ("beaten", 1), ("highscore", 1.0));
        Start();
        Play(1);
        string Finish(int slide)
        {
            string shown = Run(SolveLeap(slide) + Skip + "show");
            Run("key Escape\nwait 80\nclick Levels/Level1\nwait 40");
            return shown;
        }
        string shown = Finish(30);
        Assert.Contains("NewBest/Text: New best!", shown);
        Assert.Contains("Difference: -00:00:083", shown);
        Assert.Equal("00:00:916", Best(leap));
        shown = Finish(38);
        Assert.DoesNotContain("New best!", shown);
        Assert.Contains("Difference: +00:00:216", shown);
        Assert.Contains("Classic/Best: 00:00:916", shown);
        Assert.Equal("00:00:916", Best(leap));
    }
}
