/*
 * What Pool needs from an item: a free flag and its source prefab.
 */
using UnityEngine;

public interface IPoolable
{
    bool FreeToUse { get; }

    GameObject Prefab { get; set; }
}
