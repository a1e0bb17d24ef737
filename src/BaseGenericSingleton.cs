/*
 * Keeps the first instance of T to wake in Instance and destroys the game object of any later one.
 * UniqueAwake runs only for the kept instance, and Instance is cleared when that instance is
 * destroyed.
 */
using UnityEngine;

public class BaseGenericSingleton<T> : MonoBehaviour where T : BaseGenericSingleton<T>
{
    public static T Instance { get; private set; }

    protected void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = (T)this;
        UniqueAwake();
    }

    protected virtual void UniqueAwake()
    {
    }

    protected virtual void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
