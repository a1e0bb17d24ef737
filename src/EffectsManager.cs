/*
 * A scene-wide registry that maps string keys to effect prefabs, configured in the inspector
 * through EffectPrefabInformation entries. It takes instances from a Pool<Effect> created with 32.
 * Awake publishes the static Instance and builds the key map, so ShowEffect works only after Awake
 * has run.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EffectPrefabInformation
{
   
    public Effect effect;
    public string key;
}

public class EffectsManager : MonoBehaviour
{
    public EffectPrefabInformation[] effectsPrefabs;

    private Dictionary<string, Effect> effectsDictionary;
    private Pool<Effect> effectsPool;

    private Transform cachedTransform;

    public static EffectsManager Instance { get; private set; }

    public Transform CachedTransform
    {
        get
        {
            if (cachedTransform == null)
            {
                cachedTransform = transform;
            }

            return cachedTransform;
        }
    }

    protected void Awake()
    {
        Instance = this;
        effectsPool = new Pool<Effect>(32);

        MakeDictionary();
    }

    public Effect ShowEffect(string key)
    {
        // An unregistered key throws KeyNotFoundException.
        var proto = effectsDictionary[key];

        return effectsPool.GetObject(proto.gameObject, null);
    }

    private void MakeDictionary()
    {
        effectsDictionary = new Dictionary<string, Effect>(effectsPrefabs.Length);

        foreach (EffectPrefabInformation prefabInformation in effectsPrefabs)
        {
            // Add throws ArgumentException on a repeated key, so each key in effectsPrefabs must
            // be unique.
            effectsDictionary.Add(prefabInformation.key, prefabInformation.effect);
        }
    }
}
