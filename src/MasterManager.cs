/*
 * Keeps a single manager alive across scene loads that holds the selected stage and level, the
 * content arrays, unlocked skins, key bindings and difficulty. The first Awake creates the user
 * stage folders when they are missing. On a first launch or a changed version string, it empties
 * DefaultStages and copies in every streaming-assets stage folder that holds a .muros file. Awake
 * then either writes default bindings, difficulty and volumes when no difficulty file exists, or
 * reads the bindings back from PlayerPrefs, and finally loads difficulty and the account. Menu
 * scripts pass stageToLoad and levelToLoad through Instance, and ResumeScreen uses prevScreen to
 * reopen the earlier menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class MasterManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; any later copy destroys its own GameObject, and
    /// other scripts reach the manager through this field.
    /// </summary>
    public static MasterManager Instance;

    /// <summary>
    /// PlayLevelIcon.LoadLevel writes this and stageToLoad just before leaving for LevelScene, and
    /// DontDestroyOnLoad keeps both across the scene change.
    /// </summary>
    public LevelData levelToLoad;
    public StageData stageToLoad;
    public bool isEditing, isShotgun;
    public float shotGunTimer;

    [Header("Stuff")]
    public stageType stageType;
    public Element[] elements;
    public Decoration[] decorations;
    public World[] worlds;
    public MapSkin[] mapSkins;
    public Skin[] playerSkins;

    [Header("Unlocks")]
    public List<MapSkin> unlockedMapSkins = new List<MapSkin>();
    public List<Skin> unlockedPlayerSkins = new List<Skin>();
    public List<float> shotgunTimes = new List<float>();

    [Header("Other")]

    public int pageIndex;
    public screen prevScreen;
    public string version;
    public bool murosCup;
    public Skin equippedSkin;
    public MMM mmm;
    public GameObject toolTip;
    public bool easyMode;
    public AccountData account;
    public SettingsScreen settingsScreen;
    public difficulty currentDifficulty;
    public DifficultyData difficultyData;

    //Controls
    public KeyCode jump { get; set; }
    public KeyCode snap { get; set; }
    public KeyCode pause { get; set; }
    public KeyCode flag { get; set; }
    public KeyCode timeSlow { get; set; }
    public KeyCode restart { get; set; }



    private void Awake()
    {
        if (Instance == null)
        {
            // True only when YourStages was missing, which marks a first launch and forces the
            // built-in stage copy below even if the stored version matches.
            bool firstTime = false;
            DontDestroyOnLoad(gameObject);
            Instance = this;

            if (!System.IO.Directory.Exists(Application.persistentDataPath + "/YourStages"))
            {
                firstTime = true;
                mmm.FirstTimeStartup();
                //generate your stages file
                SaveSystem.GenerateYourStageFolder();
            }
            
            if (!System.IO.Directory.Exists(Application.persistentDataPath + "/ImportedStages"))
            {
                //generate imported stages file
                SaveSystem.GenerateImportedStageFolder();
            }

            if(!System.IO.Directory.Exists(Application.persistentDataPath + "/DefaultStages"))
            {
                SaveSystem.GenerateBuiltInStageFolder();
            }

            // A stored version that differs from the version field, or a first launch, wipes and
            // re-copies the built-in stages; a matching version on a later launch skips the copy.
            if (PlayerPrefs.GetString("Version") != version || firstTime)
            {
                PlayerPrefs.SetString("Version", version);
                //reset built in stages
                foreach (var d in new System.IO.DirectoryInfo(Application.persistentDataPath + "/DefaultStages").GetDirectories())
                {
                    // Files are deleted first because DirectoryInfo.Delete without the recursive
                    // flag throws on a folder that still has contents.
                    foreach (var file in d.GetFiles())
                        file.Delete();
                    d.Delete();
                }

                string pathToStages = Application.streamingAssetsPath + "/Stages";
                //copy new built in stages
                
                foreach (var d in new System.IO.DirectoryInfo(pathToStages).GetDirectories())
                {
                    Debug.Log(d.FullName);
                    // A subfolder counts as a stage only if it directly holds at least one .muros
                    // file; other folders are left out of the copy.
                    bool isStageFolder = false;

                    System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(pathToStages + "/" + d.Name);
                    foreach (var file in d.GetFiles())
                    {
                        if (file.Extension == ".muros")
                        {
                            isStageFolder = true;
                        }
                    }

                    if(isStageFolder)
                    {
                        string stageName = di.Name;
                        string path = pathToStages + '/' + stageName;
                        Debug.Log(path);
                        //copy stage to built in folder
                        string targetPath = SaveSystem.DefaultStagePath(stageName);

                        if (!System.IO.Directory.Exists(targetPath))
                        {
                            System.IO.Directory.CreateDirectory(targetPath);
                        }

                        if (System.IO.Directory.Exists(path))
                        {
                            string[] files = System.IO.Directory.GetFiles(path);

                            foreach (string s in files)
                            {
                                // Use static Path methods to extract only the file name from the path.
                                string fileName = System.IO.Path.GetFileName(s);
                                string destFile = System.IO.Path.Combine(targetPath, fileName);
                                // Every file in the stage folder is copied, not just the .muros
                                // file, and overwrite is true so existing files with the same name
                                // are replaced.
                                System.IO.File.Copy(s, destFile, true);
                            }
                        }
                    }
                }

                
            }

        }
        else
        {
            // A second manager, for example from reloading the scene that holds one, removes its
            // GameObject so Instance stays the first.
            Destroy(this.gameObject);
        }

        //difficulty
        if (!System.IO.File.Exists(Application.persistentDataPath + "/difficulty.murus"))
        {
            // A missing difficulty.murus is treated as a fresh install: default difficulty index 2
            // with flag count 0, default keys saved to PlayerPrefs, and default mixer volumes.
            Debug.Log("NO difficulty file");
            SaveSystem.SaveDifficulty(2, 0);
            
            
            jump = KeyCode.Space;
            snap = KeyCode.LeftShift;
            pause = KeyCode.Escape;
            flag = KeyCode.Mouse0;
            timeSlow = KeyCode.Mouse1;
            restart = KeyCode.R;


            // Keys are saved as enum names so the Enum.Parse calls in the else branch can read
            // them back.
            PlayerPrefs.SetString("jumpKey", KeyCode.Space.ToString());
            PlayerPrefs.SetString("snapKey", KeyCode.LeftShift.ToString());
            PlayerPrefs.SetString("pauseKey", KeyCode.Escape.ToString());
            PlayerPrefs.SetString("flagKey", KeyCode.Mouse0.ToString());
            PlayerPrefs.SetString("timeSlowKey", KeyCode.Mouse1.ToString());
            PlayerPrefs.SetString("restartKey", KeyCode.R.ToString());

            settingsScreen.ChangeVolume("MasterVolume", -5);
            settingsScreen.ChangeVolume("MusicVolume", -10);
            settingsScreen.ChangeVolume("UIVolume", -10);
            settingsScreen.ChangeVolume("SoundEffectsVolume", 0);
        }
        else
        {
            // The second GetString argument is the fallback when a key is absent; a stored string
            // that isn't a KeyCode name makes Enum.Parse throw.
            jump = (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("jumpKey", KeyCode.Space.ToString()));


            snap = (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("snapKey", KeyCode.LeftShift.ToString()));
            pause = (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("pauseKey", KeyCode.Escape.ToString()));

            flag = (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("flagKey", KeyCode.Mouse0.ToString()));

            timeSlow = (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("timeSlowKey", KeyCode.Mouse1.ToString()));

            restart = (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString("restartKey", KeyCode.R.ToString()));

            toolTip.SetActive(false);
        }
        // Runs after the block above, which saves a difficulty when no file exists, so
        // LoadDifficulty has data to read.
        LoadDifficulty();
        LoadAccount();

    }

    void Start()
    {
        Debug.Log(MapConflictName("Fungal Town"));
    }

    /// <summary>
    /// Rebuilds unlockedPlayerSkins from the saved account's skin ids. With no saved account it
    /// saves one with skin id 0 unlocked and calls itself again to load it. An account whose id
    /// array is null leaves the list cleared.
    /// </summary>
    public void LoadAccount()
    {
        account = SaveSystem.LoadAccount();


        if (account != null)
        {
            unlockedPlayerSkins.Clear();
            int[] ids = account.unlockedPlayerSkins;
            if (ids != null)
            {
                //unlock player skins
                for (int i = 0; i < ids.Length; i++)
                {
                    // An id with no matching skin adds null, since GetPlayerSkinForId returns null
                    // for it.
                    unlockedPlayerSkins.Add(GetPlayerSkinForId(ids[i]));
                }

                return;
            }

        }
        else
        {
            //if account is null set account with defaults
            List<int> unlockedSkins = new List<int>();
            unlockedSkins.Add(0);

            account = SaveSystem.SaveAccount(unlockedSkins.ToArray());
            LoadAccount();
        }
    }

    /// <summary>
    /// Linear search of playerSkins that returns the first skin with the given id; it logs an error
    /// and returns null when none matches.
    /// </summary>
    public Skin GetPlayerSkinForId(int id)
    {
        for (int i = 0; i < playerSkins.Length; i++)
        {
            if (playerSkins[i].id == id)
            {
                return playerSkins[i];
            }
        }
        Debug.LogError("No skin found");
        return null;
    }

    /// <summary>
    /// Sets the chosen binding and stores its name under the same PlayerPrefs key Awake reads; a
    /// type with no case changes nothing.
    /// </summary>
    public void ChangeKeyCode(keyType type, KeyCode newValue)
    {
        switch (type)
        {
            default:
                break;
            case keyType.jump:
                jump = newValue;
                PlayerPrefs.SetString("jumpKey", jump.ToString());
                break;

            case keyType.snap:
                snap = newValue;
                PlayerPrefs.SetString("snapKey", snap.ToString());
                break;

            case keyType.pause:
                pause = newValue;
                PlayerPrefs.SetString("pauseKey", pause.ToString());
                break;

            case keyType.flag:
                flag = newValue;
                PlayerPrefs.SetString("flagKey", flag.ToString());
                break;

            case keyType.timeSlow:
                timeSlow = newValue;
                PlayerPrefs.SetString("timeSlowKey", timeSlow.ToString());
                break;

            case keyType.restart:
                restart = newValue;
                PlayerPrefs.SetString("restartKey", restart.ToString());
                break;

        }
    }

    public void SetDifficulty(difficulty d, int flagCount = 0)
    {
        // Saving is skipped when the difficulty is unchanged, except for custom, which always
        // saves so a new flag count is stored.
        if (d != currentDifficulty || d == difficulty.custom)
        {
            // Reloading right after saving keeps currentDifficulty and easyMode in step with what
            // was written.
            difficultyData = SaveSystem.SaveDifficulty((int)d, flagCount);
            LoadDifficulty();
        }
    }

    public void LoadDifficulty()
    {
        difficultyData = SaveSystem.LoadDifficulty();
        currentDifficulty = (difficulty)difficultyData.difficultyIndex;

        // Only apprentice plays in easy mode; mage and custom turn it off.
        if (currentDifficulty == difficulty.apprentice)
        {
            easyMode = true;
        }
        else
        {
            easyMode = false;
        }
    }

    /// <summary>
    /// Returns to the menu the player came from. From the campaign or foreign stage lists it sets
    /// MMM's stage and opens the matching map screen. From a map screen it opens the stage screen
    /// for stageToLoad, and from cartographyMap it opens the stage creation screen. Any other
    /// prevScreen does nothing.
    /// </summary>
    public void ResumeScreen()
    {
        switch (prevScreen)
        {
            default:
                break;

            case screen.campaign:
                MMM.Instance.stage = stageToLoad;
                MMM.Instance.OpenScreen(screen.campaignMap, false);
                break;

            case screen.foreign:
                MMM.Instance.stage = stageToLoad;
                MMM.Instance.OpenScreen(screen.foriegnMap, false);
                break;

            case screen.campaignMap:
                MMM.Instance.OpenStageScreen(stageToLoad, true);
                break;

            case screen.cartographyMap:
                MMM.Instance.OpenStageCreateScreen(stageToLoad, true);
                break;

            case screen.foriegnMap:

                MMM.Instance.OpenStageScreen(stageToLoad, true);
                break;


        }
    }


    void Update()
    {
    }

    const string glyphs = "abcdefghijklmnopqrstuvwxyz0123456789"; //add the characters you want in your ID here


    /// <summary>
    /// Builds a string of length characters, each drawn from glyphs by Random.Range, whose int form
    /// excludes the upper bound so every index from 0 to 35 can be picked; a length of 0 or less
    /// adds no characters.
    /// </summary>
    public static string GenerateID(int length)
    {
        string s = "";

        for (int i = length; i > 0; i--)
            s += glyphs[Random.Range(0, glyphs.Length)];
        return s;
    }

    /// <summary>
    /// Lists the stages of one kind by scanning that kind's folder. Each subfolder that directly
    /// holds a .muros file is loaded by name, and a stage whose stageId was already seen is
    /// dropped, so the first folder in GetDirectories order wins.
    /// </summary>
    public StageData[] GetStages(stageType type, bool renameConflicts = false)
    {
        string path = "";

        switch (type)
        {
            case stageType.builtIn:
                path = Application.streamingAssetsPath + "/Stages";
                break;
            case stageType.created:
                path = Application.persistentDataPath + "/YourStages";
                break;
            case stageType.imported:
                path = Application.persistentDataPath + "/ImportedStages";
                break;

        }
        List<StageData> stages = new List<StageData>();
        List<string> stageIds = new List<string>();
        foreach (var d in new System.IO.DirectoryInfo(path).GetDirectories())
        {
            bool isStageFolder = false;

            System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(path + "/" + d.Name);
            foreach (var file in d.GetFiles())
            {
                if (file.Extension == ".muros")
                {
                    isStageFolder = true;
                }

            }

            if (isStageFolder)
            {
                StageData stage = SaveSystem.LoadStageJSON(null, d.Name, type);
                if (!stageIds.Contains(stage.stageId))
                {
                    stages.Add(stage);
                    stageIds.Add(stage.stageId);

                }
            }
        }
        return stages.ToArray();
    }

    /// <summary>
    /// Appends a bumped bracketed number to a stage name, taking the number from the text after the
    /// last '(' via IntInString. For example, "Fungal Town" has no '(' and no digits, which gives 0
    /// and the result "Fungal Town(1)". "Fungal Town(1)" splits into "Fungal Town" and "1)", which
    /// gives "Fungal Town(2)". A name with digits but no brackets, such as "Stage 3", becomes
    /// "Stage 3(4)".
    /// </summary>
    public string MapConflictName(string originalStageName)
    {
        string stageName = originalStageName;
        char delimiter = '(';

        string[] parts = stageName.Split(delimiter);
        for (int i = 0; i < parts.Length; i++)
        {
            Debug.Log(parts[i]);
        }
        string originalname = parts[0];
        string versionNumber = parts[parts.Length - 1];

        int conversion = IntInString(versionNumber);

        int newVersionNumber = conversion + 1;

        string newStageName = "";

        int length = parts.Length - 1;

        if (length <= 0)
            length = 1;

        // The brackets the split dropped between the kept parts are put back.
        for (int i = 0; i < length; i++)
        {
            if (i > 0)
                newStageName += delimiter;
            newStageName += parts[i];
        }

        newStageName += "(" + newVersionNumber + ")";
        return newStageName;
    }

    /// <summary>
    /// Joins every digit in input in order and parses the result, ignoring other characters: "a1b2"
    /// gives 12, no digits gives 0, and more digits than an int can hold make int.Parse throw.
    /// </summary>
    public int IntInString(string input)
    {
        string s = input;
        string result = string.Empty;
        int result2 = 0;
        for (int i = 0; i < s.Length; i++)
        {
            if (char.IsDigit(s[i]))
                result += s[i];

        }
        if (result.Length > 0)
        {
            result2 = int.Parse(result);
        }

        return result2;
    }
}
