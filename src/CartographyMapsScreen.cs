/*
 * Lists stages of the chosen type one page at a time as map icons, paged by arrow buttons or the
 * keyboard arrows, and creates new named stages from an input field. UpdateMaps reloads the stages
 * from MasterManager each time it runs, and Start, paging and creation all go through it.
 * currentPage and totalPages are shared between UpdateMaps and the arrow handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.IO;

public class CartographyMapsScreen : MonoBehaviour
{
    public GameObject mapIcon;
    public Transform mapGrid;
    public StageData[] stages;
    public List<GameObject> stageObjs = new List<GameObject>();
    public stageType type;
    public TMP_InputField mapNameInput;
    public Animator createNew;
    public static CartographyMapsScreen Instance;
    public GameObject leftArrow;
    public GameObject rightArrow;
    public TextMeshProUGUI pageText;
    public int totalPages;
    public int currentPage;
    public int pageLength;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        UpdateMaps();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            ArrowLeft();
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            ArrowRight();
        }
    }

    public void UpdateMaps()
    {
        Debug.Log(stageObjs.Count);
        // Earlier icons are destroyed and the list emptied, so a rebuild never stacks icons from a
        // previous page.
        if (stageObjs.Count > 0)
        {
            Debug.Log(stageObjs.Count);
            for (int i =0;i < stageObjs.Count; i++)
            {
                if (stageObjs[i] != null)
                {
                    Debug.Log(stageObjs[i]);
                    Destroy(stageObjs[i]);
                }
            }
            stageObjs.Clear();
        }
        stages = MasterManager.Instance.GetStages(type, false);

        // This is integer division, so the result is already whole before CeilToInt. It is the last
        // zero-based page index: 10 stages with pageLength 4 give 2, 8 give 1, and none give 0,
        // as -1 / 4 truncates to 0.
        totalPages = Mathf.CeilToInt((stages.Length - 1) / pageLength);

        // Shown one-based, so page index 1 with last index 2 reads 2/3.
        pageText.text = (currentPage+1).ToString() +"/" + (totalPages + 1).ToString();

        // Each arrow shows only when there is a page in its direction.
        if (currentPage == 0)
        {
            leftArrow.SetActive(false);
        }
        else
        {
            leftArrow.SetActive(true);
        }

        if (currentPage < totalPages)
        {
            rightArrow.SetActive(true);
        }
        else
        {
            rightArrow.SetActive(false);
        }

        // Fills slots starting at currentPage * pageLength: page 2 with pageLength 4 covers
        // indices 8 to 11, and with 10 stages it creates 8 and 9 and then returns.
        for (int i = currentPage * pageLength; i < (currentPage * pageLength) + pageLength; i++)
        {
            if (i < stages.Length)
            {
                GameObject icon = Instantiate(mapIcon, mapGrid);
                MapIcon mapIconClass = icon.GetComponent<MapIcon>();
                mapIconClass.Initialise(stages[i]);
                stageObjs.Add(mapIconClass.gameObject);
            }
            else
            {
                return;
            }
        } 
    }

    /// <summary>
    /// Creates the stage's folder, saves a new stage under a fresh six-character id, opens it for
    /// editing, then refreshes the list so it appears.
    /// </summary>
    public void CreateNewStage(string stageName)
    {
        Directory.CreateDirectory(SaveSystem.YourStagePath(stageName));

        string stageId = MasterManager.GenerateID(6);
        SaveSystem.SaveStageJSON(stageId, stageName, null, null, -1, stageType.created, 30, false, null);

        MMM.Instance.OpenStageCreateScreen(SaveSystem.LoadStageJSON(stageId, stageName, stageType.created, null), false);

        UpdateMaps();
    }

    /// <summary>
    /// Shows and focuses an emptied name field and triggers the button's Click animation.
    /// </summary>
    public void NewStageButton()
    {
        mapNameInput.gameObject.SetActive(true);
        mapNameInput.Select();
        mapNameInput.text = "";
        createNew.SetTrigger("Click");
    }

    public void OnStageNameSubmit()
    {
        string input = mapNameInput.text;

        // A name must be non-empty and free of parentheses and of characters invalid in file
        // names, since it becomes a folder name.
        if (input != ""  && !input.Contains("(") && !input.Contains(")") && input.IndexOfAny(Path.GetInvalidFileNameChars()) < 0)
        {
            bool mapNameAlreadyExists = false;
            // A name already used by a loaded stage is rejected with no message.
            for(int i = 0; i < stages.Length; i++)
            {
                if(stages[i].stageName == input)
                {
                    mapNameAlreadyExists = true;
                }
            }

            if (!mapNameAlreadyExists)
            {
                createNew.SetTrigger("Idle");
                CreateNewStage(mapNameInput.text);
            }
        }
    }


    public void ArrowLeft()
    {
        if(currentPage > 0)
        {
            currentPage -= 1;
            UpdateMaps();
        }
    }

    public void ArrowRight()
    {
        if (currentPage < totalPages)
        {
            currentPage += 1;
            UpdateMaps();
        }
    }
}
