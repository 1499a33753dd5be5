using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectPool
{
    public GameObject prefab;

    private List<GameObject> instances = new List<GameObject>();

    /// <summary>
    /// Reuses an inactive instance, or makes a new one under the ResourceManager, then places it and
    /// switches it on.
    /// </summary>
    public GameObject Fetch(Vector3 position, Quaternion rotation)
    {
        GameObject go = instances.Find(instance => !instance.activeSelf);
        if (go == null)
        {
            go = Object.Instantiate(prefab, ResourceManager.Instance.transform);
            instances.Add(go);
        }

        go.transform.position = position;
        go.transform.rotation = rotation;
        go.SetActive(true);
        return go;
    }

    public void Reset()
    {
        for (int i = 0; i < instances.Count; i++)
        {
            Object.Destroy(instances[i]);
        }
        instances.Clear();
    }
}
