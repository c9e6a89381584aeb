/*
 * Edits a player-created stage. Inititialise loads its level list into the icons and makes it
 * MasterManager's current stage, and the other methods add, rename, reorder, export, reskin or
 * delete it. Each change writes through SaveSystem and, where a StageData is returned, replaces
 * stage with it, so the in-memory stage, the levels list and the files stay in step. levelIds and
 * levelNames are parallel arrays: index i in each names the same level. StageData at the end holds
 * that per-stage metadata.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using AnotherFileBrowser.Windows;
using UnityEngine.UI;

public class StageCreateScreen : MonoBehaviour
{
    public StageData stage;
    /// <summary>
    /// Loaded LevelData in stage order. Clear empties it, and Inititialise, CreateNewLevel and
    /// RefreshStageData add to it.
    /// </summary>
    public List<LevelData> levels = new List<LevelData>();
    public static StageCreateScreen Instance;

    //Ui element
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI shotgunTimerText;
    public TextMeshProUGUI classicTimerText;
    public GameObject createLevelIcon;
    public Transform iconParent;
    public CreateLevelIcon[] icons;
    /// <summary>
    /// Clear resets this and beatenCount to 0. The timer texts and CanExport compare beatenCount
    /// with the stage's level count.
    /// </summary>
    public float classicTime;
    public int beatenCount;
    public AudioSource aS;
    public AudioClip scrollRoll;
    public CartographyMapsScreen cartScreen;
    /// <summary>
    /// Target positions read by HOTFIXOrder2, one per loaded level by list index.
    /// </summary>
    public int[] HOTFIX;

    public GameObject deletePopup;
    public Image mapIcon;
    public TMP_Dropdown skinDropdown;
    public TMP_InputField renameInput;

    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {
    }

    public void Update()
    {
        // The semicolon key rebuilds the stage from its folder only when MasterManager's murosCup
        // flag is set.
        if(Input.GetKeyDown(KeyCode.Semicolon))
        {
            if (MasterManager.Instance.murosCup)
            {
                RefreshStageData();
                Debug.Log("REFRESHED");
            }
            else
            {
                Debug.Log("AAA");
            }
        }
    }

    /// <summary>
    /// Rebuilds the stage from the files in its folder. Each file whose extension is not .muros is
    /// loaded as a level named by its file name, then resaved with its folder-order position and
    /// both highscores set to -1. The stage is resaved from the result before the application
    /// quits.
    /// </summary>
    public void RefreshStageData()
    {
        string[] files = System.IO.Directory.GetFiles(SaveSystem.YourStagePath(stage.stageName));
        int amnt = 0;
        levels.Clear();
        foreach (var file in files)
        {
            var fileName = System.IO.Path.GetFileName(file);
            if(System.IO.Path.GetExtension(fileName) != ".muros")
            {
                var fileWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(file);
                // The level is looked up with the id UNKNOWN, and the id kept afterwards is the
                // one in the returned data.
                LevelData data = SaveSystem.LoadLevelJSON("UNKNOWN", fileWithoutExtension, stage.stageId, stage.stageName, stageType.created);
                levels.Add(SaveSystem.SaveLevelJSON(data.levelId, data.levelName, stage.stageId, stage.stageName, amnt, data.beaten, -1, data.elements, stageType.created, -1, data.star1, data.star2, data.star3, data.decorations, data.worldId));
                amnt++;
            }
        }
        //Resave the joined array
        stage.levelIds = new string[levels.Count];
        stage.levelNames = new string[levels.Count];
        for(int i = 0; i < levels.Count; i++)
        {
            stage.levelIds[i] = levels[i].levelId;
            stage.levelNames[i] = levels[i].levelName;
        }
        // The stage is saved with highscore -1, so any series best is dropped.
        SaveSystem.SaveStageJSON(stage.stageId, stage.stageName, stage.levelNames, stage.levelIds, -1, stageType.created, stage.skinId, false, null);
        // The app quits right after the rewrite; in the Unity editor Application.Quit has no
        // effect.
        Application.Quit();
    }

    /// <summary>
    /// Resets the totals, resets every create icon and empties levels; unlike StageScreen.Clear, it
    /// does not hide the icons.
    /// </summary>
    public void Clear()
    {
        classicTime = 0;
        beatenCount = 0;
        for (int i = 0; i < icons.Length; i++)
        {
            icons[i].GetComponent<CreateLevelIcon>().Reset();
        }
        Debug.Log("CLEAR");
        levels.Clear();
    }

    /// <summary>
    /// Makes s the current created stage in MasterManager, then loads one LevelData for each icon
    /// slot a level fills. Slots past the level count are blanked, and levels beyond the icon count
    /// are not loaded.
    /// </summary>
    public void Inititialise(StageData s)
    {
        aS.PlayOneShot(scrollRoll);
        Clear();
        MasterManager.Instance.stageType = stageType.created;
        MasterManager.Instance.stageToLoad = s;

        stage = s;

        // skinId indexes MasterManager.mapSkins directly, so it must be within that array.
        mapIcon.sprite = MasterManager.Instance.mapSkins[s.skinId].icon;
        skinDropdown.image.sprite = MasterManager.Instance.mapSkins[s.skinId].icon;

        titleText.text = stage.stageName;
        renameInput.text = stage.stageName;
        if(stage.levelIds!=null)
        {
            int amnt = stage.levelIds.Length;
            for(int i = 0; i < icons.Length; i++)
            {
                if (i < amnt)
                {
                    LevelData data = SaveSystem.LoadLevelJSON(stage.levelIds[i], stage.levelNames[i], stage.stageId, stage.stageName, MasterManager.Instance.stageType);
                    levels.Add(data);
                    icons[i].Initialise(stage.levelNames[i], stage.levelIds[i], stage.stageId, stage.stageName);
                }
                else
                {
                    icons[i].InititialiseBlank();
                }
            }

            // Example: an empty, non-null level array has count 0, which equals the beatenCount of
            // 0 set by Clear, so the timers take this branch. A null array takes the else branch
            // at the end.
            if(beatenCount == stage.levelIds.Length)
            {
                classicTimerText.text = GM.FormatTime(classicTime);

                if(stage.highscore > 0)
                {
                    shotgunTimerText.text = GM.FormatTime(stage.highscore);
                }
                else
                {
                    shotgunTimerText.text = "NA";
                }
            }
            else
            {
                classicTimerText.text = "NA";
                shotgunTimerText.text = "NA";
            }

        }
        else
        {
            shotgunTimerText.text = "NA";
            classicTimerText.text = "NA";
            for(int i = 0; i < icons.Length; i++)
            {
                icons[i].InititialiseBlank();
            }
        }
    }

    /// <summary>
    /// Saves a new level with a six-character id, beaten 0, highscores and stars -1, no elements or
    /// decorations and world 0. It then appends the level's name and id to copies of the stage
    /// arrays and resaves the stage. The position is whatever posInStage the caller passes; it is
    /// not checked against the arrays.
    /// </summary>
    public LevelData CreateNewLevel(string levelName, int posInStage)
    {
        LevelData data = SaveSystem.SaveLevelJSON(MasterManager.GenerateID(6), levelName, stage.stageId, stage.stageName, posInStage, 0, -1, null, stageType.created, -1, -1, -1, -1, null, 0);
        List<string> newLevelNames = new List<string>();
        List<string> newLevelIds = new List<string>();
        if (stage.levelIds != null)
        {
            for (int i = 0; i < stage.levelNames.Length; i++)
            {
                newLevelNames.Add(stage.levelNames[i]);
                newLevelIds.Add(stage.levelIds[i]);
            }
        }
        newLevelNames.Add(data.levelName);
        newLevelIds.Add(data.levelId);
        levels.Add(data);

        stage = SaveSystem.SaveStageJSON(stage.stageId, stage.stageName, newLevelNames.ToArray(), newLevelIds.ToArray(), stage.highscore, stageType.created, stage.skinId, false, null);
        // Called once the stage file already holds the new level.
        CartographyMapsScreen.Instance.UpdateMaps();

        return data;
    }

    /// <summary>
    /// Returns the first index whose name matches exactly, so with duplicate names only the first
    /// is found. Returns -1 after logging an error when none match.
    /// </summary>
    public int GetLevelDataIndex(string level)
    {
        for (int i = 0; i < stage.levelNames.Length; i++)
        {
            if (stage.levelNames[i] == level)
            {
                return i;
            }
        }
        Debug.LogError("Level data not found");
        return -1;
    }

    /// <summary>
    /// Moves the level file to the new name first, then updates the name in the stage arrays,
    /// resaves the stage and saves the level under the new name, storing the result on the icon.
    /// File.Move throws if a file already has the new name, and that happens before any metadata
    /// changes.
    /// </summary>
    public void RenameLevelData(LevelData data, string newName, CreateLevelIcon cIcon)
    {
        string stagePath = SaveSystem.YourStagePath(stage.stageName);
        string oldPath = stagePath + "/" + data.levelName + ".murus";
        string newPath = stagePath + "/" + newName + ".murus";

        System.IO.File.Move(oldPath, newPath);

        stage.levelNames[GetLevelDataIndex(data.levelName)] = newName;

        //Re save stage meta
        stage = SaveSystem.SaveStageJSON(stage.stageId, stage.stageName, stage.levelNames, stage.levelIds, stage.highscore, stageType.created, stage.skinId, false, null);
        //Create a new level data with the name;
        cIcon.data = SaveSystem.SaveLevelJSON(data.levelId, newName, data.stageId, stage.stageName, data.posInStage, data.beaten, data.highscore, data.elements, stageType.created, data.shotgunHighscore, data.star1, data.star2, data.star3, data.decorations, data.worldId);
    }

    public void PlayButton()
    {
        // Play always starts from the first level in the stage's order, so a stage with no levels
        // does not play.
        if (stage.levelIds.Length == 0)
        {
            return;
        }
        MasterManager.Instance.levelToLoad = SaveSystem.LoadLevelJSON(stage.levelIds[0], stage.levelNames[0], stage.stageId, stage.stageName, MasterManager.Instance.stageType);
        MasterManager.Instance.stageToLoad = stage;
        MasterManager.Instance.isEditing = false;
        MasterManager.Instance.isShotgun = true;
        TransManager.Instance.ExitScene("LevelScene");
    }
    /// <summary>
    /// Export is allowed only when beatenCount equals the level count.
    /// </summary>
    public bool CanExport()
    {
        Debug.Log(stage.levelIds.Length);

        if (beatenCount == stage.levelIds.Length)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Copies the stage into the imported location under a fresh id with all progress reset. It
    /// then lets the user pick a folder and copies every file of that imported stage folder into a
    /// subfolder named after the stage, overwriting files of the same name. Nothing happens when
    /// CanExport is false.
    /// </summary>
    public void ExportButton()
    {
        if (CanExport())
        {
            string stagePath = SaveSystem.YourStagePath(stage.stageName);

            string exportPath = SaveSystem.ImportedStagePath(stage.stageName);


            if (!System.IO.Directory.Exists(exportPath))
            {
                System.IO.Directory.CreateDirectory(exportPath);
            }

            if (System.IO.Directory.Exists(stagePath))
            {
                // The exported copy gets a fresh six-character id; the created stage keeps its own.
                string exportId = MasterManager.GenerateID(6);
                SaveSystem.SaveStageJSON(exportId, stage.stageName, stage.levelNames, stage.levelIds, -1, stageType.imported, stage.skinId, false, null);
                for (int i = 0; i < stage.levelIds.Length; i++)
                {
                    //Save the levels to the imported location
                    LevelData data = SaveSystem.LoadLevelJSON(stage.levelIds[i], stage.levelNames[i], stage.stageId, stage.stageName, stageType.created);
                    // Each exported level keeps its elements, stars, decorations and position, but
                    // gets beaten 0 and both highscores -1.
                    SaveSystem.SaveLevelJSON(data.levelId, data.levelName, exportId, stage.stageName, data.posInStage, 0, -1, data.elements, stageType.imported, -1, data.star1, data.star2, data.star3, data.decorations, data.worldId);
                }
            }

            var properties = new BrowserProperties();
            properties.filter = ".muros files (*.muros)|*.muros|All Files (*.*)|*.*";
            properties.filterIndex = 0;
            // The chosen folder receives the copy, and the files come from the imported location,
            // not from the stage's own folder.
            new FileBrowser().OpenFolderBrowser(properties, path =>  
            {
                string internalExportPath = SaveSystem.ImportedStagePath(stage.stageName);
                string newPath = path + "/" + stage.stageName;
                if (!System.IO.Directory.Exists(newPath))
                {
                    System.IO.Directory.CreateDirectory(newPath);
                }

                if (System.IO.Directory.Exists(internalExportPath))
                {
                    foreach (var file in System.IO.Directory.GetFiles(internalExportPath))
                    {
                    var fileName = System.IO.Path.GetFileName(file);
                    var destFile = System.IO.Path.Combine(newPath, fileName);
                    System.IO.File.Copy(file, destFile, true);
                    }
                }
            });
            MMM.Instance.customStageScreen.UpdateStages();
        }
    }

    //Skin for screen stuff
    public void ChangeSkin()
    {
        // Saves the dropdown's selected index as the stage's skin id, so the dropdown options must
        // follow the order of mapSkins. It then shows that skin's icon on the map and the dropdown
        // and refreshes the maps.
        stage = SaveSystem.SaveStageJSON(stage.stageId, stage.stageName, stage.levelNames, stage.levelIds, stage.highscore, stageType.created, skinDropdown.value, false, null);
        mapIcon.sprite = MasterManager.Instance.mapSkins[stage.skinId].icon;
        skinDropdown.image.sprite = MasterManager.Instance.mapSkins[stage.skinId].icon;
        CartographyMapsScreen.Instance.UpdateMaps();
    }

    public void DeletePopup()
    {
        deletePopup.SetActive(true);
    }
    public void CloseDeletePopup()
    {
        deletePopup.SetActive(false);
    }
    /// <summary>
    /// Deletes the stage folder and everything in it, refreshes the maps and opens the create
    /// screen; the delete popup is not closed here.
    /// </summary>
    public void DeleteStage()
    {
        System.IO.Directory.Delete(SaveSystem.YourStagePath(stage.stageName), true);
        cartScreen.UpdateMaps();
        MMM.Instance.OpenScreen(screen.create, false);
    }

    /// <summary>
    /// Renames by copying. The files go to a new YourStages folder, the stage and each level are
    /// resaved with the new name, and only then is the old folder deleted, so a failure midway
    /// leaves the old folder in place.
    /// </summary>
    public void RenameStage()
    {
        string newName = renameInput.text;
        if(newName !=null)
        {
            foreach(char c in System.IO.Path.GetInvalidFileNameChars())
            {
                Debug.Log(c);
            }
            // Empty names, names with parentheses or characters invalid in file names, and the
            // name of a stage folder that already exists are rejected without any message.
            if(newName != "" && !newName.Contains("(") && !newName.Contains(")") && newName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0
                && !System.IO.Directory.Exists(SaveSystem.YourStagePath(newName)))
            {
                Debug.Log("PASS THE CHECK");

                string oldPath = SaveSystem.YourStagePath(stage.stageName);
                string newPath = Application.persistentDataPath + "/YourStages/" + newName;

                if (!System.IO.Directory.Exists(newPath))
                {
                    System.IO.Directory.CreateDirectory(newPath);
                }

                foreach (var file in System.IO.Directory.GetFiles(oldPath))
                {
                    var fileName = System.IO.Path.GetFileName(file);
                    var destFile = System.IO.Path.Combine(newPath, fileName);
                    System.IO.File.Copy(file, destFile, true);
                }

                // The name is set before the loop, so the level loads below already pass the new
                // stage name.
                stage.stageName = newName;
                stage = SaveSystem.SaveStageJSON(stage.stageId, stage.stageName, stage.levelNames, stage.levelIds, stage.highscore, stageType.created, stage.skinId, false, null);
                titleText.text = stage.stageName;

                for (int i = 0; i < stage.levelIds.Length; i++)
                {
                    //Save the levels under the new stage name
                    LevelData data = SaveSystem.LoadLevelJSON(stage.levelIds[i], stage.levelNames[i], stage.stageId, stage.stageName, stageType.created);
                    SaveSystem.SaveLevelJSON(data.levelId, data.levelName, data.stageId, newName, data.posInStage, data.beaten, data.highscore, data.elements, stageType.created, data.shotgunHighscore, data.star1, data.star2, data.star3, data.decorations, data.worldId);
                }

                System.IO.Directory.Delete(oldPath, true);
                CartographyMapsScreen.Instance.UpdateMaps();
            }       
        }
    }

    /// <summary>
    /// Shows the rename field and focuses it; RenameStage reads its text.
    /// </summary>
    public void OnTitlePress()
    {
        renameInput.gameObject.SetActive(true);
        renameInput.Select();
    }

    /// <summary>
    /// Saves every loaded level with its list index as posInStage and replaces the list entry with
    /// the saved result, so the list order becomes the stored order.
    /// </summary>
    public void HOTFIXOrder()
    {
        for(int i = 0; i < levels.Count;i++)
        {
            LevelData oldLevelData = levels[i];
            levels[i].posInStage = i;
            levels[i] = SaveSystem.SaveLevelJSON(oldLevelData.levelId, oldLevelData.levelName, oldLevelData.stageId, stage.stageName, i, oldLevelData.beaten, oldLevelData.highscore, oldLevelData.elements, stageType.created, oldLevelData.shotgunHighscore, oldLevelData.star1, oldLevelData.star2, oldLevelData.star3, oldLevelData.decorations, oldLevelData.worldId);
        }
    }
    /// <summary>
    /// Sets each level's in-memory posInStage to its list index, but saves it with HOTFIX at that
    /// index as its position, so HOTFIX needs at least as many entries as there are levels. The
    /// stage is then resaved with its name and id arrays copied unchanged.
    /// </summary>
    public void HOTFIXOrder2()
    {
        for(int i = 0; i < levels.Count; i++)
        {
            LevelData oldLevelData = levels[i];
            levels[i].posInStage = i;
            levels[i] = SaveSystem.SaveLevelJSON(oldLevelData.levelId, oldLevelData.levelName, oldLevelData.stageId, stage.stageName, HOTFIX[i], oldLevelData.beaten, oldLevelData.highscore, oldLevelData.elements, stageType.created, oldLevelData.shotgunHighscore, oldLevelData.star1, oldLevelData.star2, oldLevelData.star3, oldLevelData.decorations, oldLevelData.worldId);
        }

        List<string> newLevelNames = new List<string>();
        List<string> newLevelIds = new List<string>();
        if (stage.levelIds != null)
        {
            for (int i = 0; i < stage.levelNames.Length; i++)
            {
                newLevelNames.Add(stage.levelNames[i]);
                newLevelIds.Add(stage.levelIds[i]);
            }
        }
        stage = SaveSystem.SaveStageJSON(stage.stageId, stage.stageName, newLevelNames.ToArray(), newLevelIds.ToArray(), stage.highscore, stageType.created, stage.skinId, false, null);

    }

    /// <summary>
    /// Rebuilds the stage order from positions 0 to one less than the level count; a missing
    /// position gives null and fails when its name is read.
    /// </summary>
    public void Hotfix3()
    {
        // levelForId(i) finds the level whose posInStage is i. Example: levels at positions 2, 0,
        // 1 give newData in the order 0, 1, 2.
        List<LevelData> newData = new List<LevelData>();
        for(int i = 0; i < levels.Count; i++)
        {
            newData.Add(levelForId(i));
        }
        List<string> newLevelNames = new List<string>();
        List<string> newLevelIds = new List<string>();
        for(int i = 0; i < newData.Count; i++)
        {
            newLevelNames.Add(newData[i].levelName);
            newLevelIds.Add(newData[i].levelId);
        }
        stage = SaveSystem.SaveStageJSON(stage.stageId, stage.stageName, newLevelNames.ToArray(), newLevelIds.ToArray(), stage.highscore, stageType.created, stage.skinId, false, null);
    }
    /// <summary>
    /// Returns the first loaded level whose posInStage equals pos, or null.
    /// </summary>
    public LevelData levelForId(int pos)
    {
        for(int i = 0; i < levels.Count; i++)
        {
            if (levels[i].posInStage == pos)
            {
                return levels[i];
            }
        }
        return null;
    }
}

/// <summary>
/// Serialized per-stage metadata. The constructor takes level names before level ids but stores
/// each in its own field.
/// </summary>
[System.Serializable]
public class StageData
{
    public string stageId;
    public string stageName;
    public string[] levelIds;
    public string[] levelNames;
    /// <summary>
    /// Best series time. The screens treat values of 0 or below as no time, and saves here pass -1
    /// to clear it.
    /// </summary>
    public float highscore;
    public int skinId;

    public StageData(string id, string name, string[] lNames, string[] lIds, float hs, int sId)
    {
        stageId = id;
        stageName = name;
        levelIds = lIds;
        levelNames = lNames;
        highscore = hs;
        skinId = sId;
    }
}
