using UnityEngine;

/// <summary>
/// The game data of type T, shipped as Resources/Data/T.
/// </summary>
public static class DataContainer<T> where T : Data.ISaveData
{
    public static T Data;

    /// <summary>
    /// Loads the shipped data and lays the saved progress over it, as a new launch does.
    /// </summary>
    public static void Load()
    {
        TextAsset file = Resources.Load("Data/" + typeof(T).Name) as TextAsset;
        Data = JsonUtility.FromJson<T>(file.text);
        Data.Restore();
    }
}
