using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Helpers for creating objects from prefabs and Resources and for switching or deleting groups
/// of objects. A prefab or resource that is missing gives null and a warning, so callers can test
/// the result.
/// </summary>
public static class RuntimeUtil
{
    /// <summary>
    /// Instantiates the GameObject prefab at Resources/path; null when there is none.
    /// </summary>
    public static GameObject InstantiateFromResource(string path)
    {
        GameObject prefab = LoadPrefab(path);
        if (prefab == null) return null;
        return (GameObject)Object.Instantiate(prefab);
    }

    /// <summary>
    /// Instantiates the prefab at Resources/path at the parent's position and rotation, as a child
    /// of parent.
    /// </summary>
    public static GameObject InstantiateFromResource(string path, Transform parent)
    {
        return InstantiateGameObject(LoadPrefab(path), parent);
    }

    /// <summary>
    /// Instantiates the prefab at Resources/path and returns its component of the given type.
    /// </summary>
    public static Component InstantiateFromResourceWithComponent(string path, Type type)
    {
        return InstantiateGameObjectWithComponent(LoadPrefab(path), type);
    }

    /// <summary>
    /// Instantiates the prefab at Resources/path at position and rotation and returns its component
    /// of the given type.
    /// </summary>
    public static Component InstantiateFromResourceWithComponent(string path, Vector3 position, Quaternion rotation, Type type)
    {
        GameObject prefab = LoadPrefab(path);
        if (prefab == null) return null;
        return GetComponentOf((GameObject)Object.Instantiate(prefab, position, rotation), type);
    }

    /// <summary>
    /// The component of the given type on the prefab at Resources/path itself, not on a copy.
    /// </summary>
    public static Component GetResourceWithComponent(string path, Type type)
    {
        GameObject prefab = LoadPrefab(path);
        if (prefab == null) return null;
        return GetComponentOf(prefab, type);
    }

    /// <summary>
    /// Instantiates a GameObject prefab; null (with a warning) when the prefab is null.
    /// </summary>
    public static GameObject InstantiateGameObject(Object prefab)
    {
        if (prefab == null)
        {
            Debug.LogWarning("RuntimeUtil.InstantiateGameObject() no prefab given");
            return null;
        }
        return Object.Instantiate(prefab) as GameObject;
    }

    /// <summary>
    /// Instantiates a GameObject prefab at the parent's position and rotation, as a child of
    /// parent.
    /// </summary>
    public static GameObject InstantiateGameObject(Object prefab, Transform parent)
    {
        if (prefab == null)
        {
            Debug.LogWarning("RuntimeUtil.InstantiateGameObject() no prefab given");
            return null;
        }
        GameObject go = Object.Instantiate(prefab, parent.position, parent.rotation) as GameObject;
        go.transform.parent = parent;
        return go;
    }

    /// <summary>
    /// Instantiates a GameObject prefab and returns its component of the given type.
    /// </summary>
    public static Component InstantiateGameObjectWithComponent(Object prefab, Type type)
    {
        GameObject go = InstantiateGameObject(prefab);
        if (go == null) return null;
        return GetComponentOf(go, type);
    }

    /// <summary>
    /// The direct children of go as GameObjects; null when it has none.
    /// </summary>
    public static GameObject[] GetChilds(GameObject go)
    {
        int count = go.transform.childCount;
        if (count < 1) return null;

        GameObject[] childs = new GameObject[count];
        for (int i = 0; i < count; i++)
            childs[i] = go.transform.GetChild(i).gameObject;
        return childs;
    }

    /// <summary>
    /// Destroys every child of parent at once, so childCount is 0 afterwards.
    /// </summary>
    public static void DeleteChilds(Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
            Object.DestroyImmediate(parent.GetChild(i).gameObject);
    }

    /// <summary>
    /// Destroys every object of the array at once; null entries are skipped.
    /// </summary>
    public static void DeleteGameobjects(GameObject[] objects)
    {
        for (int i = 0; i < objects.Length; i++)
            if (objects[i] != null)
                Object.DestroyImmediate(objects[i]);
    }

    /// <summary>
    /// Gives every renderer of the array the shared material mat.
    /// </summary>
    public static void SetMaterialToRenderers(Renderer[] renderers, Material mat)
    {
        if (renderers == null) return;
        for (int i = 0; i < renderers.Length; i++)
            if (renderers[i] != null)
                renderers[i].sharedMaterial = mat;
    }

    /// <summary>
    /// Switches every object of the group (with its children) on or off and returns the new
    /// state. A null group is skipped.
    /// </summary>
    public static bool ToggleGroup(GameObject[] group, bool state)
    {
        if (group != null)
            for (int i = 0; i < group.Length; i++)
                if (group[i] != null)
                    group[i].SetActiveRecursively(state);
        return state;
    }

    static GameObject LoadPrefab(string path)
    {
        GameObject prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
        if (prefab == null)
            Debug.LogWarning("RuntimeUtil: no prefab at Resources/" + path);
        return prefab;
    }

    static Component GetComponentOf(GameObject go, Type type)
    {
        Component component = go.GetComponent(type);
        if (component == null)
            Debug.LogError("RuntimeUtil: " + go.name + " has no " + type.Name);
        return component;
    }
}
