using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps inactive copies of objectPrefab ready for use, so that shells, tanks and effects are not
/// created while the game runs.
/// </summary>
public class ObjectPoolScript : MonoBehaviour
{
    public GameObject objectPrefab;

    public int poolSize = 10;

    private List<GameObject> freeObjects = new List<GameObject>();

    private List<GameObject> activeObjects = new List<GameObject>();

    void Awake()
    {
        for (int i = 0; i < poolSize; i++)
        {
            freeObjects.Add(CreateObject());
        }
    }

    GameObject CreateObject()
    {
        GameObject newObject = Instantiate(objectPrefab);
        newObject.SetActive(false);
        return newObject;
    }

    /// <summary>
    /// Activates a free copy and moves it to the active list. When none is free it returns null,
    /// or with grow set it makes one more copy instead.
    /// </summary>
    public GameObject GetFreeObject(bool grow)
    {
        GameObject freeObject = null;

        if (freeObjects.Count > 0)
        {
            freeObject = freeObjects[freeObjects.Count - 1];
            freeObjects.RemoveAt(freeObjects.Count - 1);
        }
        else if (grow == true)
        {
            freeObject = CreateObject();
        }

        if (freeObject != null)
        {
            freeObject.SetActive(true);
            activeObjects.Add(freeObject);
        }

        return freeObject;
    }

    /// <summary>
    /// An object released twice is only freed once.
    /// </summary>
    public void ReleaseObject(GameObject releasedObject)
    {
        releasedObject.SetActive(false);
        activeObjects.Remove(releasedObject);

        if (freeObjects.Contains(releasedObject) == false)
        {
            freeObjects.Add(releasedObject);
        }
    }

    public List<GameObject> GetAllActiveObjectsList()
    {
        return activeObjects;
    }
}
