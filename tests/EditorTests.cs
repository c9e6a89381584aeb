/*
 * Drives the level editor end to end through the host's text commands and checks the level file
 * the game saves under the test's data folder. Each test builds one command script from the shared
 * snippets (open a new level, reopen it, leave, undo, drag) and runs it with GameTest.Run. The
 * Level property then re-reads and parses the saved file. ReopenWith edits that file between runs
 * and starts a new host, so a test can check how a saved level loads back and how the editor
 * treats values it did not write itself.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Editor jobs E1-E6, driven through the host's commands; results read from the level file the game writes.
public class EditorTests : GameTest
{
    // menu -> your stages -> new stage Alpha -> level One in the editor
    const string Open = "click Play\nwait 31\nclick PlayScreen/Create\nwait 31\nclick New\ntype NewName Alpha\nwait 31\nclick Slot1\ntype Slot1/LevelName One\nclick Slot1\nwait 32\n";
    /// <summary>
    /// Like Open, but it clicks the stage already listed on the map instead of making a new one, so
    /// the saved level One is loaded again.
    /// </summary>
    const string Reopen = "click Play\nwait 31\nclick PlayScreen/Create\nwait 31\nclick YourMap(Clone)\nwait 31\nclick Slot1\nwait 32\n";
    /// <summary>
    /// As E6 shows, Escape leaves the editor for the menu and also saves the level, so the file can
    /// be read afterwards.
    /// </summary>
    const string Leave = "key Escape\nwait 32\n";
    /// <summary>
    /// Control is held down only while Z is pressed, so the script leaves no modifier key down
    /// after it.
    /// </summary>
    const string Undo = "down LeftControl\nkey Z\nup LeftControl\n";
    string LevelFile => Path.Combine(Data, "YourStages/Alpha/One.murus");
    /// <summary>
    /// The file is parsed again on each access, so every read after a Run shows the latest save.
    /// Walls goes through this property as well.
    /// </summary>
    LevelData Level => JsonUtility.FromJson<LevelData>(File.ReadAllText(LevelFile));

    // Presses on empty space at `from`, drags to `to`; `over` is the new piece the pointer rests on at release (its edge check needs it selected).
    static string Drag(string from, string to, string over = null) =>
        $"enter Blank\nmouse {from}\ndown Mouse0\nmouse {to}\n" + (over == null ? "" : $"enter {over}\n") + "up Mouse0\n";

    /// <summary>
    /// Matches on the element id only, so the id-1 border elements that every new level gets are
    /// included when id 1 is asked for.
    /// </summary>
    ElementData[] Walls(int id) => Level.elements.Where(e => e.elementId == id).ToArray();

    // Changes the saved level file while the game is closed, then starts again and opens the level.
    void ReopenWith(Action<LevelData> change, bool cup = false)
    {
        // The level is read before Start replaces the host, so the change is made to the file as
        // the last session saved it.
        var level = Level;
        change(level);
        File.WriteAllText(LevelFile, JsonUtility.ToJson(level));
        // A new host starts on the same data folder, and Reopen then opens the edited level in it.
        Start(cup);
        Run(Reopen);
    }

    [Fact]
    public void E1_NewLevelGetsBordersAndCupOrbs_SavedLevelLoadsBack()
    {
        // With cup set, the new level is saved with two id-1 elements at y -15 and 15 and four
        // id-6 elements.
        Start(cup: true);
        Run(Open + Leave);
        Assert.Equal(new[] { -15f, 15f }, Walls(1).Select(e => e.pos.y).OrderBy(y => y));
        Assert.Equal(4, Walls(6).Length);

        ReopenWith(l =>
        {
            // The first element is the one shown as Pane/Spawn, so moving it to (-3, -3) should
            // appear on the Spawn line.
            l.elements[0].pos = new Vector2(-3, -3);
            l.elements = l.elements.Append(new ElementData(2, new Vector2(3, -2.25f), new Vector2(6, 1.5f))).ToArray();
            l.decorations = new[] { new DecorationData(0, new Vector2(-3, 3), new Vector2(30, 10), "Hi") };
        }, cup: true);
        string shown = Run("show");
        Assert.Contains("Pane/Spawn [sprite] (-3, -3)", shown);
        Assert.Contains("Pane/Wall(Clone) [sprite] (3, -2.25) size (6, 1.5)", shown);
        Assert.Contains("Pane/Text(Clone): Hi", shown);
        // The optional [n] suffix makes the regex match both the first clone's name and the
        // indexed names of the later ones, so all four are counted.
        Assert.Equal(4, Regex.Matches(shown, @"Orb\(Clone\)(\[\d\])? \[sprite\]").Count);
    }

    [Fact]
    public void E2_PlaceFromToolbarAndWheel_WallLinedUpOnAnEdgeIsTakenBack()
    {
        Run(Open + "click Wall\n" + Drag("0 0", "3 3")
            + "click HazardWall\n" + Drag("0 1.5", "2.25 4.5", "HazardWall(Clone)")   // left side on the wall's left side
            + "click Blank right\nclick Wheel/GhostWall\n" + Drag("6 0", "9 2.25", "GhostWall(Clone)")
            + "click Orb\nmouse -4 4\nclick Blank\nclick Save\n");

        // The drag from (0, 0) to (3, 3) gives the wall a centre of (1.5, 1.5) and a width of 3.
        // The sign of size is not checked, since a drag can store it negative.
        var wall = Assert.Single(Walls(2));
        Assert.Equal((new Vector2(1.5f, 1.5f), 3f), (wall.pos, Math.Abs(wall.size.x)));
        Assert.Empty(Walls(3));
        // The drag from (6, 0) to (9, 2.25) gives a centre of (7.5, 1.125).
        Assert.Equal(new Vector2(7.5f, 1.125f), Assert.Single(Walls(4)).pos);
        // The orb was placed with the grid on, so the pointer at (-4, 4) was snapped to the
        // nearest multiple of 0.75: -4/0.75 ≈ -5.33 rounds to -5, which is -3.75.
        Assert.Equal(new Vector2(-3.75f, 3.75f), Assert.Single(Walls(6)).pos);
    }

    [Fact]
    public void E3_SelectShiftAddMoveDuplicateDeleteAndBin_UndoWithNothingDoesNothing()
    {
        Run(Open + Undo + "click Wall\n" + Drag("0 0", "3 3") + Drag("6 0", "9 3")
            + "enter Wall(Clone)\ndown LeftShift\nenter Wall(Clone)[1]\n"
            + "mouse 7.5 1.5\ndrag Wall(Clone)[1] Blank\nmouse 7.5 -3\nkey Mouse0\n"   // the press on a selected wall keeps both selected
            + "down LeftControl\nkey D\nup LeftControl\nup LeftShift\n"             // shift held: the copies join the selection
            + "enter Wall(Clone)\nkey Delete\n"                                      // no shift: the first wall alone is selected
            + "click Bin\nclick Wall(Clone)\nclick Save\n");

        // Both walls were moved by the drag from y 1.5 to y -3, a change of -4.5, so their centres
        // end at (1.5, -3) and (7.5, -3).
        Assert.Equal(new[] { new Vector2(1.5f, -3), new Vector2(7.5f, -3) }, Walls(2).Select(w => w.pos));
    }

    [Fact]
    public void E4_StampSelectResizeAndMoveText_EmptyTextIsNotStamped()
    {
        Run(Open + "click TextTool\ntype TextInput Hello there\nmouse 2 -4\nclick Blank\n"
            + "type TextInput\nmouse 2 4\nclick Blank\n"
            + "click Text(Clone)\nenter Text(Clone)/Node(Clone)[1]\ndown Mouse0\nmouse -1 -2\nup Mouse0\n"
            + "mouse 0.5 -3.5\ndrag Text(Clone) Blank\nmouse 3.5 -6.5\nkey Mouse0\nclick Save\n");

        var text = Assert.Single(Level.decorations);
        Assert.Equal("Hello there", text.text);
        // The move from (0.5, -3.5) to (3.5, -6.5) shifts the text by (3, -3). The size comes from
        // the resize made with the second node.
        Assert.Equal((new Vector2(4.125f, -6f), new Vector2(42.5f, 26.25f)), (text.pos, text.size));
    }

    [Fact]
    public void E5_GridEdgePanStarsWorldZoomAndPan_StarTimeUnderBestIsRefused()
    {
        Run(Open + Leave);
        // With the best time at 5, a star time of 3 is refused below.
        ReopenWith(l => l.highscore = 5);
        string shown = Run("click Settings\nset Grid false\nset EdgePan true\ntype Star1 3\ntype Star2 20\ntype Star3 10\nset World 1\n"
            + "click Orb\nmouse 1.3 2.2\nclick Blank\nclick Settings\n"
            + "mouse 5 0\nscroll 0.1\nshow\nmouse 0 0\ndown Mouse2\nmouse -2 0\nup Mouse2\nwait 120\nshow\n"
            + "mouse 100 0\nwait 29\nshow\nclick Save\n");   // pointer past the right edge for half a second

        var level = Level;
        // star1 stays at 0 because 3 is under the best of 5. Star2 and star3 are kept, and the
        // world choice of 1 is saved.
        Assert.Equal((0f, 20f, 10f, 1), (level.star1, level.star2, level.star3, level.worldId));
        var orb = Assert.Single(Walls(6)).pos;
        // The grid is off, so the orb keeps the pointer's exact place. Rounding only strips float
        // noise.
        Assert.Equal((1.3, 2.2), (Math.Round(orb.x, 3), Math.Round(orb.y, 3)));
        var cams = Regex.Matches(shown, @"camera \((\S+), 0\) size (\S+)").Select(m => (x: float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), size: m.Groups[2].Value)).ToArray();
        Assert.Equal((0.5f, "9"), cams[0]);       // zoomed in towards the pointer
        Assert.True(cams[1].x < -10);             // middle-button drag to the left, then glide
        // Twenty-nine frames at 1/60 s each is about 0.483 s. At 50 units a second that is about
        // 24.2, inside the 24 to 26 range.
        Assert.InRange(cams[2].x - cams[1].x, 24, 26);  // edge pan: 50 units a second

        // A new host is started with no change to the file, to check that the EdgePan setting was
        // saved and loads back.
        Start();
        Assert.Contains("EdgePan [toggle] true", Run(Reopen + "click Settings\nshow"));
    }

    [Fact]
    public void E6_PauseKeySaves_TextOnlyKeepsBest_PlaySavesAndMovedWallResetsBest()
    {
        // The drag from (0, -3) to (6, -1.5) gives a centre of (3, -2.25). Leaving with Escape
        // saves without a Save click.
        Assert.Contains("scene MenuScene", Run(Open + "click Wall\n" + Drag("0 -3", "6 -1.5") + Leave + "show"));
        Assert.Equal(new Vector2(3, -2.25f), Assert.Single(Walls(2)).pos);

        ReopenWith(l => { l.highscore = 5; l.beaten = 1; });
        Run("click TextTool\ntype TextInput Jump\nmouse -3 6\nclick Blank\nclick TextTool\nclick Save\n");
        // Adding only a text decoration keeps the saved best of 5.
        Assert.Equal((5f, "Jump"), (Level.highscore, Assert.Single(Level.decorations).text));

        string shown = Run("click Wall(Clone)\nmouse 3 -2.25\ndrag Wall(Clone) Blank\nmouse 3 -4.5\nkey Mouse0\nclick UI/Play\nwait 32\nshow");
        Assert.Contains("scene LevelScene", shown);
        // The wall's move from y -2.25 to y -4.5 sets the best to -1 and beaten to 0 when Play
        // saves.
        Assert.Equal((-1f, 0, -4.5f), (Level.highscore, Level.beaten, Assert.Single(Walls(2)).pos.y));
    }

    [Fact]
    public void UndoRevertsSeveralActionsLastFirst()
    {
        const string wall = "Pane/Wall(Clone) [sprite] ";
        string shown = Run(Open + "click Wall\n" + Drag("0 0", "3 3")
            + "click Wall(Clone)\nenter Node(Clone)[1]\ndown Mouse0\nmouse 4.5 4.5\nup Mouse0\n"
            + "mouse 2 2\ndrag Wall(Clone) Blank\nmouse 2 -1\nkey Mouse0\n"
            + "show\n" + Undo + "show\n" + Undo + "show\n" + Undo + "show\n");

        // Each show's output starts with the scene line, so splitting on it and skipping the text
        // before the first show leaves one chunk per show, in order.
        var shows = shown.Split("scene LevelEditor").Skip(1).ToArray();
        // The node drag to (4.5, 4.5) keeps the corner at (0, 0), giving a centre of 2.25 and a
        // size of -4.5. Moving the pointer from y 2 to y -1 then shifts the centre by -3, to
        // -0.75.
        Assert.Contains(wall + "(2.25, -0.75) size (-4.5, -4.5)", shows[0]);
        Assert.Contains(wall + "(2.25, 2.25) size (-4.5, -4.5)", shows[1]);
        Assert.Contains(wall + "(1.5, 1.5) size (-3, -3)", shows[2]);
        Assert.DoesNotContain(wall, shows[3]);
    }

    [Theory]
    [InlineData("Wall", "0 1.5", "2.25 4.5", true)]          // same kind on the left side
    [InlineData("HazardWall", "0.75 0.75", "2.25 2.25", true)] // overlaps, no side shared
    [InlineData("GhostWall", "0.75 0", "2.25 1.5", false)]    // other kind on the bottom side
    public void EdgeLining_PlacedWallIsTakenBackOnlyWhenAnotherKindSharesASide(string kind, string from, string to, bool kept)
    {
        Run(Open + "click Wall\n" + Drag("0 0", "3 3") + $"click {kind}\n" + Drag(from, to, kind == "Wall" ? "Wall(Clone)[1]" : kind + "(Clone)") + "click Save\n");
        // Ids above 1 leave out the border elements, so 2 means the placed wall was kept beside
        // the first, and 1 means it was taken back.
        Assert.Equal(kept ? 2 : 1, Level.elements.Count(e => e.elementId > 1));
    }

    [Fact]
    public void EdgeLining_MovedOrResizedWallThatLinesUpIsPutBack()
    {
        Run(Open + "click Wall\n" + Drag("0 0", "3 3") + "click HazardWall\n" + Drag("6 0", "9 3") + Drag("6 -6", "9 -3")
            + "enter HazardWall(Clone)\ndown LeftShift\nenter HazardWall(Clone)[1]\nmouse 7.5 -4.5\ndrag HazardWall(Clone)[1] Blank\nmouse 3 -4.5\nkey Mouse0\nup LeftShift\n"  // both moved, the first's top on the wall's top
            + "click HazardWall(Clone)\nmouse 7.5 1.5\ndrag HazardWall(Clone) Blank\nmouse 3 1.5\nkey Mouse0\n"   // top on the wall's top
            + "enter HazardWall(Clone)/Node(Clone)[2]\ndown Mouse0\nmouse 1.5 3\nup Mouse0\nclick Save\n");      // stretched over it, top on its top
        // The first hazard wall ends back at (7.5, 1.5) with width 3 after each of its three
        // changes. The second kept its move to (3, -4.5).
        var hazard = Walls(3)[0];
        Assert.Equal((new Vector2(7.5f, 1.5f), 3f), (hazard.pos, Math.Abs(hazard.size.x)));
        Assert.Equal(new Vector2(3, -4.5f), Walls(3)[1].pos);
    }

    [Fact]
    public void StarTimes_AcceptedEqualToTheBest()
    {
        Run(Open + Leave);
        ReopenWith(l => l.highscore = 5);
        // A star time equal to the best of 5 is accepted, unlike the 3 refused in E5.
        Run("click Settings\ntype Star1 5\n" + Leave);
        Assert.Equal(5f, Level.star1);
    }
}
