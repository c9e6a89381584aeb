/*
 * Fills the end-of-run summary for the stage in MasterManager.stageToLoad. It shows one row per
 * level, the stage's saved series highscore, the sum of its levels' highscores and the run's
 * timer. The prompt texts are built from MasterManager's jump and pause values. OnFinishLerp
 * switches the skip prompt to continue and fires the FinishCounter animator trigger.
 */
using UnityEngine;
using TMPro;

public class SpeedrunFinishSummary : MonoBehaviour
{
    public EndTime endTime;
    public TextMeshProUGUI shotgunHighscoreText;
    public TextMeshProUGUI goldenHighscoreText;
    public PostStageTime[] stages;
    float classicTime;
    public Animator anim;
    public TextMeshProUGUI continueText;
    public TextMeshProUGUI exitText;

    public void Initialise()
    {
        exitText.text = MasterManager.Instance.pause.ToString() + " to exit";
        continueText.text = MasterManager.Instance.jump.ToString() + " to skip";
        classicTime = 0;
        StageData stageData = MasterManager.Instance.stageToLoad;
        // Example: three levels and five rows fill rows 0 to 2, hide rows 3 and 4, and add up
        // three highscores.
        for (int i = 0; i < stages.Length; i++)
        {
            if (i < MasterManager.Instance.stageToLoad.levelIds.Length)
            {
                string levelName = stageData.levelNames[i];
                LevelData data = SaveSystem.LoadLevelJSON(stageData.levelIds[i], levelName, stageData.stageId, stageData.stageName, MasterManager.Instance.stageType);
                classicTime += data.highscore;
                stages[i].Initialise(data);
            }
            else
            {
                stages[i].gameObject.SetActive(false);
            }
        }
        shotgunHighscoreText.text = GM.FormatTime(stageData.highscore);
        goldenHighscoreText.text = GM.FormatTime(classicTime);

        endTime.Initialise(-1, MasterManager.Instance.shotGunTimer, -1);
    }

    public void OnFinishLerp()
    {
        continueText.text = MasterManager.Instance.jump.ToString() + " to continue";
        anim.SetTrigger("FinishCounter");
    }
}
