/*
 * Opens a player-created stage in the stage creation screen when pressed.
 */
using UnityEngine;

public class CMapIcon : MapIcon
{
    public override void OnPress()
    {
        MasterManager.Instance.stageType = stageType.created;
        MMM.Instance.OpenStageCreateScreen(stage, false);
    }
}
