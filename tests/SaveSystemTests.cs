using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveSystemTests : IDisposable
{
    public SaveSystemTests()
    {
        StandIn.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-save-" + Guid.NewGuid().ToString("N"));
        SaveSystem.GenerateYourStageFolder();
        SaveSystem.GenerateImportedStageFolder();
        SaveSystem.GenerateBuiltInStageFolder();
    }

    public void Dispose() => Directory.Delete(Application.persistentDataPath, true);

    [Theory]
    [InlineData(stageType.created, "YourStages")]
    [InlineData(stageType.imported, "ImportedStages")]
    [InlineData(stageType.builtIn, "DefaultStages")]
    public void StageAndLevelsRoundTripInTheirTypesFolder(stageType type, string folder)
    {
        Directory.CreateDirectory(Application.persistentDataPath + "/" + folder + "/Moss");
        var walls = new[] { new ElementData(2, new Vector2(1.5f, -2), new Vector2(4, 1)) };
        var text = new[] { new DecorationData(0, new Vector2(0, 3), new Vector2(2, 1), "hello") };
        SaveSystem.SaveLevelJSON("b", "Second", "s1", "Moss", 1, 0, -1, walls, type, -1, 9, 6, 3, text, 1);
        SaveSystem.SaveLevelJSON("a", "First", "s1", "Moss", 0, 1, 4.25f, walls, type, -1, 9, 6, 3, null, 0);
        SaveSystem.SaveStageJSON("s1", "Moss", new[] { "First", "Second" }, new[] { "a", "b" }, 12.5f, type, 3, false);

        Assert.True(File.Exists(Application.persistentDataPath + "/" + folder + "/Moss/Second.murus"));
        StageData stage = SaveSystem.LoadStageJSON(null, "Moss", type);
        Assert.Equal(new[] { "First", "Second" }, stage.levelNames);
        Assert.Equal(12.5f, stage.highscore);
        Assert.Equal(3, stage.skinId);

        LevelData[] levels = SaveSystem.GetLevels(stage, type);
        Assert.Equal(new[] { "First", "Second" }, Array.ConvertAll(levels, l => l.levelName));
        Assert.Equal(4.25f, levels[0].highscore);
        Assert.Equal(1, levels[0].beaten);
        Assert.Equal(new Vector2(1.5f, -2), levels[1].elements[0].pos);
        Assert.Equal(new Vector2(4, 1), levels[1].elements[0].size);
        Assert.Equal("hello", levels[1].decorations[0].text);
        Assert.Equal(1, levels[1].worldId);
    }

    [Fact]
    public void ImportRenameKeepsOneStageFileUnderTheNewName()
    {
        // ForeignMapsScreen.ImportStage copies a clashing folder to "Moss(1)", loads the stage file
        // still named after the old folder, and saves it under the new name.
        string dir = SaveSystem.ImportedStagePath("Moss(1)");
        Directory.CreateDirectory(dir);
        SaveSystem.SaveStageJSON("s1", "Moss", new[] { "First" }, new[] { "a" }, -1, stageType.imported, 0, false, "Moss(1)");

        StageData old = SaveSystem.LoadStageJSON(null, "Moss(1)", stageType.imported, "Moss");
        SaveSystem.SaveStageJSON(old.stageId, "Moss(1)", old.levelNames, old.levelIds, old.highscore, stageType.imported, old.skinId, true, "Moss(1)");

        Assert.Equal(new[] { "Moss(1).muros" }, Array.ConvertAll(Directory.GetFiles(dir, "*.muros"), Path.GetFileName));
        Assert.Equal("s1", SaveSystem.LoadStageJSON(null, "Moss(1)", stageType.imported).stageId);
    }

    [Fact]
    public void MissingFilesLoadAsNull()
    {
        Assert.Null(SaveSystem.LoadAccount());
        Assert.Null(SaveSystem.LoadForeignMaps());
        Assert.Null(SaveSystem.LoadStageJSON(null, "Nowhere", stageType.created));
        SaveSystem.SaveDifficulty(3, 5);
        Assert.True(File.Exists(Application.persistentDataPath + "/difficulty.murus"));
        Assert.Equal(5, SaveSystem.LoadDifficulty().flagCount);
    }
}
