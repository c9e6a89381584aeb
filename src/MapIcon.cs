using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapIcon : MonoBehaviour
{
	public StageData stage;
	public Image icon;
	public TextMeshProUGUI stageName;
	public TextMeshProUGUI stageTime;

	// Start is called before the first frame update
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}

	public void Initialise(StageData s)
	{
		stage = s;
		// skinId must be a valid index into mapSkins or this throws.
		icon.sprite = MasterManager.Instance.mapSkins[s.skinId].icon;
		stageName.text = s.stageName;
		// A highscore of zero or below means no recorded time, shown as NA.
		if (s.highscore > 0)
		{
			stageTime.text = GM.FormatTime(s.highscore);
		}
		else
		{
			stageTime.text = "NA";
		}
	}

	/// <summary>
	/// Virtual so derived icons can open their stages another way; this one marks the stage as
	/// imported.
	/// </summary>
	public virtual void OnPress()
	{
		MasterManager.Instance.stageType = stageType.imported;
		MMM.Instance.OpenStageScreen(stage);
	}
}
