/*
 * Loads the built-in stages on Start, initialises every campaign icon against them, then unlocks
 * icons whose prerequisites are completed. Icons look up their stage by name through the static
 * Instance, so the stages must be loaded before Initialise runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class CampaignMapsScreen : MonoBehaviour
{
    public CampaignMapIcon[] campaignMaps;
    StageData[] stages;
    public static CampaignMapsScreen Instance;


    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        stages = MasterManager.Instance.GetStages(stageType.builtIn, false);
        Initialise();
    }

    public void Initialise()
    {
        foreach(CampaignMapIcon icon in campaignMaps)
        {
            icon.Initialise();
        }
        AssignUnlocks();
    }

    /// <summary>
    /// Matches on stage name and returns null when no stage matches.
    /// </summary>
    public StageData GetStage(string stageName)
    {
        foreach(StageData stage in stages)
        {
            if(stage.stageName == stageName)
            {
                return stage;
            }
        }
        Debug.LogError("AAAAAAAAA" + stageName);
        return null;
    }

    /// <summary>
    /// Unlocks any locked icon with at least one completed prerequisite, repeating whole passes
    /// until a pass unlocks nothing. Icons without prerequisites keep their current unlocked value.
    /// </summary>
    public void AssignUnlocks()
    {
        bool recurse = false;
        foreach (CampaignMapIcon icon in campaignMaps)
        {
            foreach (CampaignMapIcon prereqIcon in icon.prerequisiteMaps)
            {
                if (prereqIcon.isCompleted && !icon.unlocked)
                {
                    recurse = true;
                    icon.unlocked = true;
                    icon.icon.color = icon.unlockedColor;
                    icon.titleText.color = Color.white;
                }
            }
        }

        if(recurse)
        {
            AssignUnlocks();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
