using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools counts[i] inactive copies of prefabs[i] under this object, each named as its prefab.
/// </summary>
public class MultipleObjectPooler : ObjectPooler
{
    public GameObject[] prefabs;
    public int[] counts;

    List<GameObject> pool = new List<GameObject>();

    protected override void FillObjectPool()
    {
        for (int i = 0; i < prefabs.Length; i++)
        {
            for (int j = 0; j < counts[i]; j++)
            {
                AddCopy(prefabs[i]);
            }
        }
    }

    /// <summary>
    /// The prefab is made inactive while copied, so the copy wakes only when it is handed out.
    /// </summary>
    GameObject AddCopy(GameObject prefab)
    {
        bool active = prefab.activeSelf;
        prefab.SetActive(false);
        GameObject copy = Instantiate(prefab, Vector3.zero, Quaternion.identity);
        prefab.SetActive(active);
        copy.name = prefab.name;
        copy.transform.SetParent(transform);
        pool.Add(copy);
        return copy;
    }

    /// <summary>
    /// An inactive copy of that name; one more is made when all are in use, null for an unknown name.
    /// </summary>
    public GameObject GetPooledGameObjectOfType(string type)
    {
        foreach (GameObject item in pool)
        {
            if (!item.activeSelf && item.name == type)
            {
                return item;
            }
        }
        foreach (GameObject prefab in prefabs)
        {
            if (prefab.name == type)
            {
                return AddCopy(prefab);
            }
        }
        return null;
    }

    public override GameObject GetPooledGameObject()
    {
        foreach (GameObject item in pool)
        {
            if (!item.activeSelf)
            {
                return item;
            }
        }
        return null;
    }
}
