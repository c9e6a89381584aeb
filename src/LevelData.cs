/*
 * Serializable level record that holds identity, stage position, beaten state, classic and shotgun
 * highscores, three star thresholds and world id. Elements and decorations are kept as arrays of
 * per-item objects.
 */
using UnityEngine;

[System.Serializable]
public class LevelData
{
	//stored info
	public string levelId;

	public string levelName;
	public string stageId;
	public int posInStage;

	public int beaten;
	public float highscore;
	public float shotgunHighscore;
	public ElementData[] elements;

	public DecorationData[] decorations;
	public float star1;
	public float star2;
	public float star3;
	public int worldId;

	/// <summary>
	/// timer goes to highscore and sHighscore to shotgunHighscore. The e and d arrays are stored by
	/// reference, not copied.
	/// </summary>
	public LevelData(string lId, string lName, string sId, int stagePos, int beat, float timer, ElementData[] e, float sHighscore, float s1, float s2, float s3, DecorationData[] d, int world)
	{
		levelId = lId;
		levelName = lName;
		stageId = sId;
		posInStage = stagePos;
		beaten = beat;
		highscore = timer;

		shotgunHighscore = sHighscore;
		worldId = world;

		elements = e;
		decorations = d;
		star1 = s1;
		star2 = s2;
		star3 = s3;
	}
}
