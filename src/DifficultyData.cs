/*
 * Serializable pair of a difficulty index and a flag count.
 */
using UnityEngine;

[System.Serializable]
public class DifficultyData
{
    public int difficultyIndex;
    public int flagCount;

    public DifficultyData(int difficulty, int flag)
    {
        difficultyIndex = difficulty;
        flagCount = flag;
    }
}
