/*
 * Drives the game's menu through text commands passed to Run (click, key, type, set, drag, scroll,
 * wait, show), then checks what `show` prints or the data files written under Data. Open, See and
 * At wrap Run to move between screens and name the open one; Beat and the Mossy Keep helpers edit
 * level files so progress exists before Start reloads the game. Tests that edit files or need
 * saved values read back call Start again, and several test that a value survives a restart.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The menu jobs M1-M11, each driven through the host's commands, and the rules they rest on.
public class MenuTests : GameTest
{
    // Clicks each path in turn, waiting for the screen it opens.
    string Open(params string[] paths) => Run(string.Concat(paths.Select(p => "click " + p + "\nwait 40\n")));

    // Opens as Open does, then returns what `show` prints.
    string See(params string[] paths) => Open(paths) + Run("show");

    // The open screen (the menu screens holding shown objects), or the scene's name outside the menu.
    string At()
    {
        // Only the first line of `show` output is checked against the menu scene's line.
        string[] lines = Run("show").Split('\n');
        // Outside the menu the first line is "scene " plus a name, so Substring(6) drops those six
        // characters: "scene LevelEditor" gives "LevelEditor".
        if (lines[0].Trim() != "scene MenuScene") return lines[0].Trim().Substring(6);
        // Lines that do not match give an empty group and are dropped; Distinct keeps first-seen
        // order, so two screens showing objects come back joined by a comma and fail an equality
        // check against one name.
        return string.Join(",", lines.Select(l => Regex.Match(l, @"^Menu/(\w+)/").Groups[1].Value).Where(s => s != "").Distinct());
    }

    /// <summary>
    /// Re-serializes one key's value compactly, so strings keep their quotes ("\"Alpha\"") and
    /// arrays print as ["First"]; a missing key gives a null node and the call throws.
    /// </summary>
    string Json(string file, string key) => JsonNode.Parse(DataFile(file))[key].ToJsonString();

    // Marks a level beaten in `time`, against star times 6, 3 and 2 (so 7.5 earns no star, 3 earns two).
    void Beat(string level, double time) => Edit(level, ("beaten", 1), ("highscore", time), ("star1", 6.0), ("star2", 3.0), ("star3", 2.0));

    /// <summary>
    /// 7.5 is slower than every star time, so Leap is beaten with no star.
    /// </summary>
    void BeatMossyLeap() => Beat("DefaultStages/Mossy Keep/Leap.murus", 7.5);

    /// <summary>
    /// Leaves both Mossy Keep levels beaten with 0 + 2 stars and the stage's series best at 11.25,
    /// which M3 and M4 expect as 2/6 and 00:11:250.
    /// </summary>
    void BeatMossyKeep()
    {
        BeatMossyLeap();
        Beat("DefaultStages/Mossy Keep/Climb.murus", 3.0);
        Edit("DefaultStages/Mossy Keep/Mossy Keep.muros", ("highscore", 11.25));
    }

    /// <summary>
    /// Sorted subfolder names of a folder under Data, so assertions don't depend on file-system
    /// order; an empty dir lists Data itself.
    /// </summary>
    string[] Folders(string dir) => Directory.GetDirectories(Path.Combine(Data, dir)).Select(Path.GetFileName).OrderBy(n => n).ToArray();

    /// <summary>
    /// Sorted relative paths of every file below root, so two trees compare with one Assert.Equal.
    /// </summary>
    static string[] Files(string root) => Directory.GetFiles(root, "*", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(root, f)).OrderBy(f => f).ToArray();

    // Creates a stage named `stage` from the your-stages screen, with a level for each name given, and leaves its editing screen open.
    void CreateStage(string stage, params string[] levels)
    {
        Open("Play", "Create");
        Run("click New\ntype NewName " + stage + "\nwait 40");
        // Slots are numbered from 1; each slot is clicked before its LevelName field is typed
        // into.
        for (int i = 0; i < levels.Length; i++) Run($"click Slot{i + 1}\ntype Slot{i + 1}/LevelName {levels[i]}");
    }

    [Fact]
    public void M1_FirstStartSetsUpFoldersDefaultsAndCopiesOnlyStageFolders()
    {
        // A folder with no stage files is put beside the built-in stages before the first Start,
        // and removed in finally even if Start throws.
        string notAStage = Path.Combine(Application.streamingAssetsPath, "Stages", "NotAStage");
        Directory.CreateDirectory(notAStage);
        File.WriteAllText(Path.Combine(notAStage, "readme.txt"), "no stage here");
        try { Start(); } finally { Directory.Delete(notAStage, true); }

        Assert.Contains("Tips/Tip1: Welcome!", Run("show"));
        Assert.Equal(new[] { "DefaultStages", "ImportedStages", "YourStages" }, Folders(""));
        // With NotAStage already deleted from the source, this only passes if its readme.txt was
        // never copied.
        Assert.Equal(Files(Application.streamingAssetsPath + "/Stages"), Files(Path.Combine(Data, "DefaultStages")));
        Assert.Equal("{\"difficultyIndex\":2,\"flagCount\":0}", DataFile("difficulty.murus"));
        Assert.Equal("[0]", Json("account.murus", "unlockedPlayerSkins"));
        Assert.Matches("\"jumpKey\":\"Space\".*\"restartKey\":\"R\".*\"MasterVolume\":-5", DataFile("PlayerPrefs.json"));

        // Built-in stages are recopied only when the Version pref differs.
        string leap = Path.Combine(Data, "DefaultStages/Mossy Keep/Leap.murus");
        // After Leap is deleted, a second Start with the same Version pref shows no first-start
        // tip and does not bring the file back.
        File.Delete(leap);
        Start();
        Assert.DoesNotContain("Tip1", Run("show"));
        Assert.False(File.Exists(leap));
        // Changing the Version pref to another value makes the next Start recopy the built-in
        // stages.
        Edit("PlayerPrefs.json", ("Version", "0.9"));
        Start();
        Assert.True(File.Exists(leap));
    }

    [Fact]
    public void M2_MovesBetweenScreensGoesBackAndQuits()
    {
        Open("Play");
        Assert.Equal("PlayScreen", At());
        // Each sub-screen is left a different way: Escape, the right mouse button (Mouse1) or the
        // Back button.
        foreach (var (button, name, back) in new[] { ("Campaign", "CampaignScreen", "key Escape"), ("Foreign", "ForeignScreen", "key Mouse1"), ("Create", "CreateScreen", "click Back") })
        {
            Open(button);
            Assert.Equal(name, At());
            Run(back + "\nwait 40");
            Assert.Equal("PlayScreen", At());
        }
        // Back returns to the title screen, from which Difficulty is opened.
        Open("Back", "Difficulty");
        Assert.Equal("DifficultyScreen", At());
        Run("key Escape\nwait 40");
        Open("Settings");
        Assert.Equal("SettingsScreen", At());

        // Escape while a key binding waits is taken as the key, not as going back.
        Run("click Jump\nkey Escape\nwait 40");
        Assert.Equal("SettingsScreen", At());
        Run("exit Jump\nkey Escape\nwait 40");
        Assert.Equal("TitleScreen", At());

        // A right-click over a level slot does not go back; elsewhere it does.
        Open("Play", "Campaign", "Map1");
        // The right-click lands on a level slot, so the stage screen stays open.
        Run("click Level1 right\nwait 40");
        Assert.Equal("StageScreen", At());
        Run("exit Level1\nkey Mouse1\nwait 40");
        Assert.Equal("CampaignScreen", At());

        // Two Escapes step from the campaign screen to the play screen and then the title screen,
        // whose Quit sets StandIn.QuitRequested.
        Run("key Escape\nwait 40\nkey Escape\nwait 40\nclick Quit");
        Assert.True(StandIn.QuitRequested);
    }

    [Fact]
    public void M3_CampaignMapShowsProgressAndOpensOnlyUnlockedMaps()
    {
        // With no progress, times read NA and star counts are 0.
        string shown = See("Play", "Campaign");
        Assert.Contains("Map1/Title: Mossy Keep\nMenu/CampaignScreen/Map1/Time: NA\nMenu/CampaignScreen/Map1/Stars: 0/6", shown);
        Assert.Contains("Map2/Title: Sky Ruins\nMenu/CampaignScreen/Map2/Time: NA\nMenu/CampaignScreen/Map2/Stars: 0/9", shown);
        // Sky Ruins is still locked, so clicking it leaves the campaign screen open.
        Open("Map2");
        Assert.Equal("CampaignScreen", At());

        BeatMossyKeep();
        Start();
        shown = See("Play", "Campaign");
        // 11.25 seconds is printed as minutes:seconds:milliseconds, 00:11:250; the 2 stars come
        // from Climb's 3.0 meeting the 6 and 3 star times but not 2.
        Assert.Contains("Map1/Time: 00:11:250\nMenu/CampaignScreen/Map1/Stars: 2/6", shown);
        shown = See("Map2");
        Assert.Contains("StageScreen/Title: Sky Ruins", shown);
    }

    [Fact]
    public void M4_StageScreenShowsTimesOpensPlayableLevelsAndPlaysTheSeries()
    {
        Start();
        BeatMossyKeep();
        Start();
        // In Sky Ruins the second level stays shut while the first is unbeaten, but the first
        // opens the game.
        Open("Play", "Campaign", "Map2", "Level2");
        Assert.Equal("StageScreen", At());
        Assert.Contains("UI/Game/Name: Ghost", See("Level1"));

        Start();
        string shown = See("Play", "Campaign", "Map1");
        // Best is the sum of level bests, 7.5 + 3.0 = 10.5, while Series is the stage's stored
        // 11.25; Leap's 7.5 misses every star and Climb's 3.0 misses the 2.0 one.
        foreach (string s in new[] { "Series: SERIES 00:11:250", "Best: BEST 00:10:500", "Level1/Best: 00:07:500", "Level1/Star1 [image] star off",
                                     "Level2/Name: Climb", "Level2/Best: 00:03:000", "Level2 [button] level open", "Level2/Star2 [image] star on", "Level2/Star3 [image] star off" })
            Assert.Contains(s, shown);
        // Play on the stage screen runs the series from its first level, Leap.
        Assert.Contains("UI/Game/Name: Leap", See("Play"));
    }

    [Fact]
    public void M5_CreatesStagesFromTypedNamesAndPagesTheirMaps()
    {
        CreateStage("Alpha");
        Assert.Contains("StageEditScreen/Title: Alpha", Run("show"));
        Assert.Equal("\"Alpha\"", Json("YourStages/Alpha/Alpha.muros", "stageName"));
        // Each round leaves the editing screen of the stage just made for the list, then makes the
        // next.
        foreach (string name in new[] { "Beta", "Gamma", "Delta" })
            Run("key Escape\nwait 40\nclick New\ntype NewName " + name + "\nwait 40");
        Run("key Escape\nwait 40");

        // Returns the page label and how many map buttons show, e.g. "2/2 1"; clones after the
        // first print with a one-digit [n] suffix.
        string Page(string command)
        {
            string shown = Run(command + "\nshow");
            return Regex.Match(shown, @"Page: (\S+)").Groups[1].Value + " " + Regex.Matches(shown, @"YourMap\(Clone\)(\[\d\])? \[button\]").Count;
        }
        // Four stages fill one page exactly, with no empty page after it.
        Assert.Equal("1/1 4", Page(""));
        Assert.Equal("1/1 4", Page("key RightArrow"));
        // A fifth stage starts a second page holding one map, reachable by arrow keys or the Left
        // and Right buttons.
        Run("click New\ntype NewName Epsilon\nwait 40\nkey Escape\nwait 40");
        Assert.Equal("1/2 4", Page(""));
        Assert.Equal("2/2 1", Page("key RightArrow"));
        Assert.Equal("1/2 4", Page("key LeftArrow"));
        Assert.Equal("2/2 1", Page("click Right"));
        Assert.Equal("1/2 4", Page("click Left"));
    }

    // The name checks of a new stage: a name that fails the character check, and a taken name, are refused.
    [Theory]
    [InlineData("Bad(1")]
    [InlineData("Taken")]
    public void M5_RefusesBadStageNames(string name)
    {
        // "Taken" is created first, so the second attempt clashes; "Bad(1" is tried on an empty
        // list.
        if (name == "Taken") { CreateStage("Taken"); Run("key Escape\nwait 40"); }
        else Open("Play", "Create");
        Run("click New\ntype NewName " + name + "\nwait 40");
        Assert.Equal("CreateScreen", At());
        // Only the folder made before the refused attempt may exist.
        Assert.Equal(name == "Taken" ? new[] { "Taken" } : new string[0], Folders("YourStages"));
    }

    [Fact]
    public void M6_EditingScreenCreatesAndRenamesLevelsRenamesAndReskinsTheStage()
    {
        // The second slot's "First" repeats the first's name and is refused, as is "a/b" next, so
        // levelNames holds one name until "Second".
        CreateStage("Works", "First", "First");
        Run("type Slot2/LevelName a/b");
        Assert.Equal("[\"First\"]", Json("YourStages/Works/Works.muros", "levelNames"));
        Run("type Slot2/LevelName Second");
        Assert.Equal("[\"First\",\"Second\"]", Json("YourStages/Works/Works.muros", "levelNames"));

        Run("key Escape\nwait 40"); // back to the list, whose icon holds the levels just made
        Open("Grid/YourMap(Clone)");
        // Renaming Slot1 to the other level's name is refused, so First.murus keeps its name.
        Run("click Slot1 right\ntype Slot1/LevelName Second");
        Assert.True(File.Exists(Path.Combine(Data, "YourStages/Works/First.murus")));
        // Renaming the level to "Renamed" takes effect, then the stage rename to "Works(2)" is
        // refused and the folder stays "Works".
        Run("type Slot1/LevelName Renamed\nclick Title\ntype Rename Works(2)");
        Assert.Equal(new[] { "Works" }, Folders("YourStages"));
        // A taken rename moves the folder and renames the .muros inside it, keeping the level
        // files and names; the skin is stored as skinId and shown as icon map3.
        Run("type Rename Works Two\nset Skin 3");
        Assert.Equal(new[] { "Works Two" }, Folders("YourStages"));
        Assert.True(File.Exists(Path.Combine(Data, "YourStages/Works Two/Renamed.murus")));
        Assert.Equal("[\"Renamed\",\"Second\"]", Json("YourStages/Works Two/Works Two.muros", "levelNames"));
        Assert.Equal("3", Json("YourStages/Works Two/Works Two.muros", "skinId"));
        Assert.Contains("StageEditScreen/MapIcon [image] map3", Run("show"));

        Open("Slot1");
        Assert.Equal("LevelEditor", At());

        // Back from the editor, a new stage can't be renamed to an empty name or to the other stage's.
        Run("key Escape\nwait 80\nkey Escape\nwait 40\nclick New\ntype NewName Other\nwait 40\nclick Title\ntype Rename");
        Assert.Equal(new[] { "Other", "Works Two" }, Folders("YourStages"));
        Run("type Rename Works Two");
        Assert.Equal(new[] { "Other", "Works Two" }, Folders("YourStages"));
        Assert.Equal("[\"Renamed\",\"Second\"]", Json("YourStages/Works Two/Works Two.muros", "levelNames"));
    }

    [Fact]
    public void M6_ExportsOnceEveryLevelIsBeatenDeletesThroughPopupAndPlaysTheSeries()
    {
        // A folder under Data stands for the folder the export browser returns.
        string export = Path.Combine(Data, "export");
        Directory.CreateDirectory(export);
        CreateStage("Works", "One");
        // While One is unbeaten, Export opens no folder browser and nothing is copied anywhere.
        Assert.DoesNotContain("folder browser", Run("click Export"));
        Assert.Empty(Folders("ImportedStages"));

        Beat("YourStages/Works/One.murus", 5.5);
        Start();
        Open("Play", "Create", "Grid/YourMap(Clone)");
        // The line after "click Export" is the folder picked in the browser.
        Run("click Export\n" + export);
        Assert.Equal(new[] { "One.murus", "Works.muros" }, Files(Path.Combine(export, "Works")));
        // Export also leaves a copy in ImportedStages, with each level's beaten flag reset to 0.
        Assert.Equal("0", Json("ImportedStages/Works/One.murus", "beaten"));

        // Delete first asks in a popup; No leaves the stage in place.
        Assert.Contains("DeletePopup/Question", Run("click Delete\nshow"));
        Run("click No");
        Assert.Equal(new[] { "Works" }, Folders("YourStages"));
        // Play on the editing screen starts the series at its first level, One.
        Assert.Contains("UI/Game/Name: One", See("Play"));

        Start();
        Open("Play", "Create", "Grid/YourMap(Clone)");
        // Yes removes the stage's folder and returns to the your-stages list.
        Run("click Delete\nclick Yes\nwait 40");
        Assert.Empty(Folders("YourStages"));
        Assert.Equal("CreateScreen", At());
    }

    [Fact]
    public void M6_SemicolonRebuildsTheStageFromItsFilesOnlyInCupMode()
    {
        CreateStage("Works", "First", "Second");
        // Outside cup mode Semicolon does nothing seen here: no quit is requested.
        Run("key Semicolon");
        Assert.False(StandIn.QuitRequested);

        Start(cup: true);
        Open("Play", "Create", "Grid/YourMap(Clone)");
        File.Delete(Path.Combine(Data, "YourStages/Works/Second.murus"));
        // In cup mode levelNames is rebuilt from the level files left, so the deleted Second drops
        // out, and then quit is requested.
        Run("key Semicolon");
        Assert.Equal("[\"First\"]", Json("YourStages/Works/Works.muros", "levelNames"));
        Assert.True(StandIn.QuitRequested);
    }

    [Fact]
    public void M7_ForeignMapsImportRenamesClashesKeepsDraggedPlacesResetsAndOpens()
    {
        string mossy = Path.Combine(Data, "DefaultStages", "Mossy Keep");
        Open("Play", "Foreign");
        // Importing the same folder twice gives the second copy a "(1)" suffix on its folder,
        // stage file and stageName; the first keeps its name.
        Run("click Import\n" + mossy + "\nclick Import\n" + mossy);
        Assert.Equal(new[] { "Mossy Keep", "Mossy Keep(1)" }, Folders("ImportedStages"));
        Assert.Equal(new[] { "Climb.murus", "Leap.murus", "Mossy Keep(1).muros" }, Files(Path.Combine(Data, "ImportedStages/Mossy Keep(1)")));
        Assert.Equal("\"Mossy Keep(1)\"", Json("ImportedStages/Mossy Keep(1)/Mossy Keep(1).muros", "stageName"));
        Assert.Equal("\"Mossy Keep\"", Json("ImportedStages/Mossy Keep/Mossy Keep.muros", "stageName"));

        // Dragging a map from the panel onto the map places it; leaving saves its position and id
        // to foreignMaps.murus.
        Run("drag Panel/ForeignMap(Clone) Map\nclick Back\nwait 40");
        Assert.Equal("{\"positionsX\":[0],\"positionsY\":[0],\"mapIds\":[\"mossykeep\"]}", DataFile("foreignMaps.murus"));
        Start();
        // Reset moves the placed map to -700, -70 and saves that.
        string shown = Open("Play", "Foreign") + Run("click Reset\nshow");
        Assert.Contains("ForeignScreen/Map/ForeignMap(Clone)/Name: Mossy Keep", shown);
        Assert.Equal("{\"positionsX\":[-700],\"positionsY\":[-70],\"mapIds\":[\"mossykeep\"]}", DataFile("foreignMaps.murus"));

        Assert.Contains("StageScreen/Title: Mossy Keep", See("Map/ForeignMap(Clone)"));
        // Dragging it back to the panel removes it from the saved ids.
        Run("key Escape\nwait 40\ndrag Map/ForeignMap(Clone) Panel\nclick Back\nwait 40");
        Assert.Equal("[]", Json("foreignMaps.murus", "mapIds"));
    }

    [Fact]
    public void M8_StageRowsCreateImportAndOpenStages()
    {
        Open("Play", "Create");
        // An empty row name is refused: the list stays open and no folder is made.
        Run("click NewRow\ntype RowName\nwait 40");
        Assert.Equal("CreateScreen", At());
        Assert.Empty(Folders("YourStages"));
        Run("type RowName Row Stage\nwait 40\nkey Escape\nwait 40");
        Assert.Equal(new[] { "Row Stage" }, Folders("YourStages"));
        Assert.Contains("Rows/List/StageRow(Clone)/Name: Row Stage", Run("show"));
        Assert.Contains("StageEditScreen/Title: Row Stage", See("Rows/List/StageRow(Clone)"));

        Run("key Escape\nwait 40\nkey Escape\nwait 40");
        Open("Foreign");
        // The line after "click ImportRow" is the picked folder; an imported row opens the stage
        // screen, not the editing one.
        string shown = Run("click ImportRow\n" + Path.Combine(Data, "DefaultStages", "Sky Ruins") + "\nshow");
        Assert.Contains("Rows/List/StageRow(Clone)/Name: Sky Ruins", shown);
        Assert.Contains("StageScreen/Title: Sky Ruins", See("Rows/List/StageRow(Clone)"));
    }

    [Fact]
    public void M9_DifficultyIsSavedAndReadBackAndBadFlagCountsAreRefused()
    {
        // Runs commands and returns the saved difficulty file.
        string Chosen(string commands) { Run(commands); return DataFile("difficulty.murus"); }
        Open("Difficulty");
        Assert.Equal("{\"difficultyIndex\":1,\"flagCount\":0}", Chosen("click Apprentice"));
        Assert.Equal("{\"difficultyIndex\":2,\"flagCount\":0}", Chosen("click Mage"));
        // Custom is index 0; slider value 2 saves flagCount 3.
        Assert.Equal("{\"difficultyIndex\":0,\"flagCount\":3}", Chosen("click Custom\nset Flags 2"));
        Assert.Equal("{\"difficultyIndex\":0,\"flagCount\":5}", Chosen("type FlagCount 5"));
        // A non-number and a negative count are both refused, leaving 5.
        Assert.Equal("{\"difficultyIndex\":0,\"flagCount\":5}", Chosen("type FlagCount abc\ntype FlagCount -2"));

        Start();
        Assert.Contains("DifficultyScreen/FlagCount [input] 5", See("Difficulty"));
    }

    [Fact]
    public void M10_SettingsRebindKeysRememberMuteAndSensitivity()
    {
        Open("Settings");
        // Flag is bound to Mouse1 by a right-click while it waits for a key; exit leaves the
        // button.
        Run("click Jump\nkey J\nclick Snap\nkey LeftControl\nclick Pause\nkey P\nclick TimeSlow\nkey Q\nclick Restart\nkey T\nclick Flag\nclick Flag right\nexit Flag");
        // Sensitivity 0 is refused, so 7.5 stays saved.
        Run("click Mute\nset Sensitivity 7.5\nset Sensitivity 0");
        string prefs = DataFile("PlayerPrefs.json");
        Assert.Contains("\"jumpKey\":\"J\",\"snapKey\":\"LeftControl\",\"pauseKey\":\"P\",\"flagKey\":\"Mouse1\",\"timeSlowKey\":\"Q\",\"restartKey\":\"T\"", prefs);
        Assert.Contains("\"CamSensitivity\":7.5", prefs);
        Assert.Contains("\"muted\":1", prefs);

        Start();
        string shown = See("Settings");
        Assert.Contains("Jump/Key: J", shown);
        Assert.Contains("Mute [button] muted", shown);
        Assert.Contains("Sensitivity [slider] 7.5", shown);
        // Mute toggles back and ResetSensitivity restores 5, both saved at once.
        shown = Run("click Mute\nclick ResetSensitivity\nshow");
        Assert.Contains("Mute [button] unmuted", shown);
        Assert.Contains("Sensitivity [slider] 5", shown);
        Assert.Matches("\"CamSensitivity\":5,.*\"muted\":0", DataFile("PlayerPrefs.json"));
    }

    [Fact]
    public void M11_SkinsBrowseWithinTheEndsShowLockTextsAndEquipUnlockedOnes()
    {
        // Returns the skin's name, or its lock text when locked.
        string Skin(string commands) => Regex.Match(Run(commands + "\nshow"), @"Skins/(SkinName|Locked/LockedText): (.*)").Groups[2].Value.Trim();
        // Scrolling back from the first skin stays on Wisp, and past the last stays on Sky Ruins'
        // lock.
        Assert.Equal("Wisp", Skin("scroll -1"));
        Assert.Equal("Beat Mossy Keep", Skin("click SkinRight"));
        Assert.Equal("Beat Sky Ruins", Skin("scroll 1"));
        Assert.Equal("Beat Sky Ruins", Skin("scroll 1"));
        Assert.Equal("Wisp", Skin("click SkinLeft\nscroll -1"));
        // Browsing locked skins leaves skin 0 equipped.
        Assert.Contains("\"skin\":0", DataFile("PlayerPrefs.json"));

        // With skin 1 unlocked, moving onto Ember equips it, and it is shown again after a
        // restart.
        Edit("account.murus", ("unlockedPlayerSkins", new JsonArray(0, 1)));
        Start();
        Assert.Equal("Ember", Skin("click SkinRight"));
        Assert.Contains("\"skin\":1", DataFile("PlayerPrefs.json"));
        Start();
        Assert.Equal("Ember", Skin(""));

        Edit("account.murus", ("unlockedPlayerSkins", new JsonArray(0, 1, 3))); // Frost's id 3 is not its place in the list
        Start();
        Assert.Equal("Frost", Skin("click SkinRight"));
        Assert.Contains("\"skin\":3", DataFile("PlayerPrefs.json"));
    }

    [Fact]
    public void ConflictNameCountsUp()
    {
        Start();
        // An existing "(1)" suffix is counted up to "(2)".
        Assert.Equal("Name(2)", MasterManager.Instance.MapConflictName("Name(1)"));
    }
}
