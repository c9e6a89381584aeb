using System.IO;
using UnityEngine;

/// <summary>
/// Reads and writes the game's JSON files under Application.persistentDataPath: stages (.muros)
/// and levels (.murus) in one folder per stage, plus the difficulty, account and foreign map files.
/// </summary>
public static class SaveSystem
{
    public static void GenerateYourStageFolder()
    {
        Directory.CreateDirectory(Application.persistentDataPath + "/YourStages");
    }

    public static void GenerateImportedStageFolder()
    {
        Directory.CreateDirectory(Application.persistentDataPath + "/ImportedStages");
    }

    public static void GenerateBuiltInStageFolder()
    {
        Directory.CreateDirectory(Application.persistentDataPath + "/DefaultStages");
    }

    public static string YourStagePath(string stageName)
    {
        return Application.persistentDataPath + "/YourStages/" + stageName;
    }

    public static string ImportedStagePath(string stageName)
    {
        return Application.persistentDataPath + "/ImportedStages/" + stageName;
    }

    public static string DefaultStagePath(string stageName)
    {
        return Application.persistentDataPath + "/DefaultStages/" + stageName;
    }

    static string StagePath(string stageName, stageType type)
    {
        switch (type)
        {
            case stageType.created:
                return YourStagePath(stageName);
            case stageType.imported:
                return ImportedStagePath(stageName);
            default:
                return DefaultStagePath(stageName);
        }
    }

    /// <summary>
    /// Writes the stage to its folder (folder, or the stage name when null). removeOld deletes
    /// every other .muros file in that folder, such as the file a renamed import was copied under.
    /// </summary>
    public static StageData SaveStageJSON(string id, string name, string[] levelNames, string[] levelIds, float highscore, stageType type, int skinId, bool removeOld, string folder = null)
    {
        StageData data = new StageData(id, name, levelNames, levelIds, highscore, skinId);
        string dir = StagePath(folder ?? name, type);
        Save(dir + "/" + name + ".muros", data);

        if (removeOld)
        {
            foreach (string file in Directory.GetFiles(dir, "*.muros"))
            {
                if (Path.GetFileName(file) != name + ".muros")
                    File.Delete(file);
            }
        }
        return data;
    }

    /// <summary>
    /// Reads folder name/fileName.muros (fileName defaults to the stage name); null if missing.
    /// </summary>
    public static StageData LoadStageJSON(string id, string name, stageType type, string fileName = null)
    {
        return Load<StageData>(StagePath(name, type) + "/" + (fileName ?? name) + ".muros");
    }

    public static LevelData SaveLevelJSON(string levelId, string levelName, string stageId, string stageName, int posInStage, int beaten, float highscore, ElementData[] elements, stageType type, float shotgunHighscore, float star1, float star2, float star3, DecorationData[] decorations, int worldId)
    {
        LevelData data = new LevelData(levelId, levelName, stageId, posInStage, beaten, highscore, elements, shotgunHighscore, star1, star2, star3, decorations, worldId);
        return Save(StagePath(stageName, type) + "/" + levelName + ".murus", data);
    }

    public static LevelData LoadLevelJSON(string levelId, string levelName, string stageId, string stageName, stageType type)
    {
        return Load<LevelData>(StagePath(stageName, type) + "/" + levelName + ".murus");
    }

    /// <summary>
    /// Loads the stage's levels in the stage's order.
    /// </summary>
    public static LevelData[] GetLevels(StageData stage, stageType type)
    {
        LevelData[] levels = new LevelData[stage.levelIds.Length];
        for (int i = 0; i < levels.Length; i++)
        {
            levels[i] = LoadLevelJSON(stage.levelIds[i], stage.levelNames[i], stage.stageId, stage.stageName, type);
        }
        return levels;
    }

    public static DifficultyData SaveDifficulty(int difficultyIndex, int flagCount)
    {
        return Save(Application.persistentDataPath + "/difficulty.murus", new DifficultyData(difficultyIndex, flagCount));
    }

    public static DifficultyData LoadDifficulty()
    {
        return Load<DifficultyData>(Application.persistentDataPath + "/difficulty.murus");
    }

    public static AccountData SaveAccount(int[] playerSkins, int[] mapSkins = null)
    {
        return Save(Application.persistentDataPath + "/account.murus", new AccountData(playerSkins, mapSkins));
    }

    /// <summary>
    /// Null when no account has been saved yet.
    /// </summary>
    public static AccountData LoadAccount()
    {
        return Load<AccountData>(Application.persistentDataPath + "/account.murus");
    }

    public static ForeignMapsData SaveForeignMaps(float[] x, float[] y, string[] mapIds)
    {
        return Save(Application.persistentDataPath + "/foreignMaps.murus", new ForeignMapsData(x, y, mapIds));
    }

    /// <summary>
    /// Null when no positions have been saved yet.
    /// </summary>
    public static ForeignMapsData LoadForeignMaps()
    {
        return Load<ForeignMapsData>(Application.persistentDataPath + "/foreignMaps.murus");
    }

    static T Save<T>(string path, T data)
    {
        File.WriteAllText(path, JsonUtility.ToJson(data));
        return data;
    }

    /// <summary>
    /// Null when the file does not exist.
    /// </summary>
    static T Load<T>(string path) where T : class
    {
        if (!File.Exists(path))
            return null;
        return JsonUtility.FromJson<T>(File.ReadAllText(path));
    }
}
