using UnityEngine;

/// <summary>
/// The prefab for objects of one name, with prefabs for some of their types.
/// </summary>
[System.Serializable]
public class tmxMapBuildingPerObject
{
    public string objectName;
    public GameObject prefab;
    public tmxMapBuildingPerObject[] perObjectType = new tmxMapBuildingPerObject[0];
}
