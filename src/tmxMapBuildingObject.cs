using UnityEngine;

/// <summary>
/// What tmxMapReader builds for one layer or object group.
/// </summary>
[System.Serializable]
public class tmxMapBuildingObject
{
    public string layerName;
    public GameObject prefab;
    public tmxMapBuildingPerObject[] perObject = new tmxMapBuildingPerObject[0];
    public bool LoadDefaultObject;
}
