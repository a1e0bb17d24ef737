/*
 * Reuses components per prefab. GetObject returns the first stored instance of that prefab that
 * reports FreeToUse; otherwise it instantiates one under parent, records its prefab and stores it.
 * Nothing is ever removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool<T> where T : Component, IPoolable
{
    private readonly List<T> objects;

    public Pool(int capacity)
    {
        objects = new List<T>(capacity);
    }

    public T GetObject(GameObject prefab, Transform parent)
    {
        foreach (var item in objects)
        {
            // A reused item keeps its current parent; the parent argument is applied only to new
            // instances.
            if (item.FreeToUse && item.Prefab == prefab)
            {
                return item;
            }
        }

        var instance = Object.Instantiate(prefab, parent).GetComponent<T>();
        instance.Prefab = prefab;
        objects.Add(instance);

        return instance;
    }
}
