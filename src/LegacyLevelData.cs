/*
 * Serializable level record that keeps each element and decoration property in its own array: ids,
 * x and y positions, x and y sizes, and decoration text. It also holds the level's identity, its
 * position in its stage, beaten state, classic and shotgun highscores, three star thresholds and
 * world id. The constructor only assigns: arrays are stored as references, so later edits by the
 * caller show through.
 */
using System;
using UnityEngine;
using static LemDLL;

[System.Serializable]
public class LegacyLevelData
{
	//stored info
	public string levelId;

	public string levelName;
	public string stageId;
	public int posInStage;

	public int beaten;
	public float highscore;
	public float shotgunHighscore;

	public int[] elementId;
	public float[] posX;
	public float[] posY;
	public float[] sizeX;
	public float[] sizeY;

	public int[] decorationId;
	public float[] dPosX;
	public float[] dPosY;
	public float[] dSizeX;
	public float[] dSizeY;
	public string[] decorationText;
	public float star1;
	public float star2;
	public float star3;
	public int worldId;

	/// <summary>
	/// Parameter order differs from field order. timer fills highscore, sHighscore fills
	/// shotgunHighscore, the star values come before the decoration arrays, and world is last.
	/// </summary>
	public LegacyLevelData(string lId, string lName, string sId, int stagePos, int beat, float timer,
		int[] eId, float[] pX, float[] pY, float[] sX, float[] sY, float sHighscore, float s1, float s2, float s3,
		int[] dId, float[] dPX, float[] dPY, float[] dSX, float[] dSY, string[] text, int world)
	{
		levelId = lId;
		levelName = lName;
		stageId = sId;
		posInStage = stagePos;
		beaten = beat;
		highscore = timer;

		shotgunHighscore = sHighscore;
		worldId = world;

		elementId = eId;
		posX = pX;
		posY = pY;
		sizeX = sX;
		sizeY = sY;

		decorationId = dId;
		dPosX = dPX;
		dPosY = dPY;
		dSizeX = dSX;
		dSizeY = dSY;
		decorationText = text;
		star1 = s1;
		star2 = s2;
		star3 = s3;
	}
}
