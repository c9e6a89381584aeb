using UnityEngine;

//This is the foreign maps json save data
[System.Serializable]
public class ForeignMapsData
{
    /// <summary>
    /// Parallel arrays: index i of positionsX, positionsY and mapIds describe the same icon.
    /// </summary>
    public float[] positionsX;
    public float[] positionsY;
    public string[] mapIds;

    //Each array is for storing positions of maps on the foreign maps canvas
    public ForeignMapsData(float[] x, float[] y, string[] map)
    {
        // The new arrays are replaced straight away, so the fields hold the passed arrays
        // themselves.
        positionsX = new float[x.Length];
        positionsX = x;

        positionsY = new float[y.Length];
        positionsY = y;

        mapIds = new string[map.Length];
        mapIds = map;
    }
}
