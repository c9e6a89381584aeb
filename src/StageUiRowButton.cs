using TMPro;
using UnityEngine;

/// <summary>
/// A row showing a stage's name. Pressing it opens the stage: edit rows in the stage editing
/// screen, others in the stage screen.
/// </summary>
public class StageUiRowButton : MonoBehaviour
{
    public StageData stage;
    public bool isEdit;
    public TextMeshProUGUI stageName;

    public void Initialise()
    {
        stageName.text = stage.stageName;
    }

    public void OnPress()
    {
        if (isEdit)
        {
            MasterManager.Instance.stageType = stageType.created;
            MMM.Instance.OpenStageCreateScreen(stage, false);
        }
        else
        {
            MasterManager.Instance.stageType = stageType.imported;
            MMM.Instance.OpenStageScreen(stage);
        }
    }
}
