/*
 * Represents one level slot of a stage being built, showing the level's name, beaten icon, best
 * times and stars from saved data, or acting as an empty slot. A left click edits an existing
 * level or asks for a name to create one at position. A right click on a named slot asks for a new
 * name. Names are checked against StageCreateScreen's stage, and Initialise adds into that
 * screen's time and beaten totals.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CreateLevelIcon : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    public int position;
    public LevelData data;
    public Color beatenColour;
    public Color unbeatenColour;
    public TextMeshProUGUI levelNameText;
    public Image icon;
    public string lName;
    public string lId;
    public TMP_InputField nameInput;
    public TextMeshProUGUI highscoreText;
    public TextMeshProUGUI shotgunHighscoreText;
    public stageType sType;
    public MMM mmm;
    public Sprite beatenIcon;
    public Sprite unbeatenIcon;
    public Image[] stars;
    public Sprite beatenStar;
    public Sprite unbeatenStar;

    void Awake()
    { 
    }

    private void Start()
    {
        mmm = MMM.Instance;
    }

    private void Update()
    {
    }

    public virtual void OnPress()
    {
        // A slot counts as empty when it has no data or its level id is empty, and both cases open
        // the name field.
        if(data == null)
        {
            nameInput.gameObject.SetActive(true);
            nameInput.ActivateInputField();
        }
        else if(data.levelId == "")
        {
            nameInput.gameObject.SetActive(true);
            nameInput.ActivateInputField();
        }
        else
        {
            LoadEditor();
        }
        
    }

    /// <summary>
    /// Hands the level and its stage to MasterManager, then leaves for the LevelEditor scene;
    /// LoadLevel does the same for LevelScene.
    /// </summary>
    public void LoadEditor()
    {
        MasterManager.Instance.levelToLoad = data;
        StageData stage = StageCreateScreen.Instance.stage;
        MasterManager.Instance.stageToLoad = stage;
        TransManager.Instance.ExitScene("LevelEditor");
    }

    public void LoadLevel()
    {
        StageData stage = StageCreateScreen.Instance.stage;
        MasterManager.Instance.stageToLoad = stage;
        MasterManager.Instance.levelToLoad = data;
        TransManager.Instance.ExitScene("LevelScene");
    }

    public void OnNameSubmit()
    {
        string input = nameInput.text;
        // Empty names and characters invalid in file names are rejected, leaving the field open.
        if (input != "" && input.IndexOfAny(Path.GetInvalidFileNameChars()) < 0)
        {
            // Duplicates are checked against StageCreateScreen's stage, which holds the levels
            // created or renamed on this visit.
            StageData currentStage = StageCreateScreen.Instance.stage;
            bool nameAlreadyExists = false;
            for (int i =0; i < currentStage.levelNames.Length; i++)
            {
                if(input == currentStage.levelNames[i])
                {
                    nameAlreadyExists = true;
                }
            }

            // Only a unique name closes the field; a duplicate leaves it open for another try.
            if (!nameAlreadyExists)
            {
                // An empty slot asks StageCreateScreen to create the level at this slot's position
                // and keeps the returned data, while a filled slot is renamed.
                if (data == null)
                {
                    //creating a new level, save it
                    data = StageCreateScreen.Instance.CreateNewLevel(input, position);
                    levelNameText.text = data.levelName;
                    icon.color = beatenColour;
                }
                else
                {
                    ChangeNameSubmit(input);
                    //else rename the exisitng level and save it
                    levelNameText.text = data.levelName;
                }
                nameInput.gameObject.SetActive(false);
            }
        }
    }

    public void InititialiseBlank()
    {
        icon.color = unbeatenColour;
    }


    /// <summary>
    /// Loads the level's saved data by id, name and stage, using this slot's sType.
    /// </summary>
    public void Initialise(string levelName, string levelId, string stageId, string stageName)
    {
        lName = levelName;
        lId = levelId;
        levelNameText.text = lName;
        data = SaveSystem.LoadLevelJSON(lId, lName, stageId, stageName, sType);
        if (data.beaten == 1)
        {
            icon.sprite = beatenIcon;
        }
        else
        {
            icon.sprite = unbeatenIcon;
        }
        // Only levels with a positive highscore show a time, add it to StageCreateScreen's
        // classicTime and, if beaten, count toward beatenCount. Each call adds to those totals.
        if (data.highscore > 0)
        {
            highscoreText.gameObject.SetActive(true);
            highscoreText.text = GM.FormatTime(data.highscore);
            StageCreateScreen.Instance.classicTime += data.highscore;
            if (data.beaten == 1)
            {
                StageCreateScreen.Instance.beatenCount += 1;
            }

            // A star lights when the best time is at or under its threshold: time 40 with
            // thresholds 45, 38 and 30 lights only stars[0].
            if (data.highscore <= data.star1)
            {
                Debug.Log("FIRST ONE GO YELLOW");
                stars[0].sprite = beatenStar;
            }
            else
            {
                stars[0].sprite = unbeatenStar;
            }

            if (data.highscore <= data.star2)
            {
                Debug.Log("Right ONE GO YELLOW");
                stars[1].sprite = beatenStar;
            }
            else
            {
                stars[1].sprite = unbeatenStar;
            }

            if (data.highscore <= data.star3)
            {
                Debug.Log("Middle ONE GO YELLOW");
                stars[2].sprite = beatenStar;
            }
            else
            {
                stars[2].sprite = unbeatenStar;
            }
        }
        // The shotgun time is always shown, and reads NA when no time is stored.
        shotgunHighscoreText.gameObject.SetActive(true);
        if (data.shotgunHighscore > 0)
        {
            shotgunHighscoreText.text = GM.FormatTime(data.shotgunHighscore);
        }
        else
        {
            shotgunHighscoreText.text = "NA";
        }
    }

    /// <summary>
    /// Returns the slot to empty, so with data null the next press asks for a name.
    /// </summary>
    public void Reset()
    {
        icon.color = Color.white;
        data = null;
        levelNameText.text = "";
        highscoreText.gameObject.SetActive(false);
        shotgunHighscoreText.gameObject.SetActive(false);
    }

    /// <summary>
    /// The parameter named data hides the LevelData field of the same name inside this method.
    /// </summary>
    public virtual void OnPointerClick(PointerEventData data)
    {
        if (data.button == PointerEventData.InputButton.Left)
        {
            OnPress();
            return;
        }
        if (data.button == PointerEventData.InputButton.Right)
        {
            // Right clicks rename only slots that were given a name by Initialise or by a rename.
            if (lName != "")
            {
                nameInput.gameObject.SetActive(true);
                nameInput.ActivateInputField();
            }
        }
    }

    public void StartChangeName()
    {
    }

    public void ChangeNameSubmit(string newName)
    {
        // StageCreateScreen performs the rename on data, and the label is then read back from
        // data.levelName.
        StageCreateScreen.Instance.RenameLevelData(data, newName, this);
        lName = newName;
        levelNameText.text = data.levelName;
    }

    public void OnPointerDown(PointerEventData data)
    {
    }

    public void OnPointerEnter(PointerEventData data)
    {
        // Tells MMM whether the pointer is over a level slot; mmm is cached in Start.
        mmm.isOverLevel = true;
    }

    public void OnPointerExit(PointerEventData data)
    {
        mmm.isOverLevel = false;
    }
}
