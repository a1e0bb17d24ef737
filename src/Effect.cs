/*
 * Base class for pooled effect objects. Use activates the object, clears FreeToUse and plays the
 * show sound. Free deactivates the object and sets FreeToUse. Hide frees the object and then plays
 * the hide sound. Destroying the object also frees it, and Prefab is assigned from outside.
 */
using UnityEngine;

public abstract class Effect : MonoBehaviour, IPoolable
{
    [SerializeField]
    protected string hideSound;
    [SerializeField]
    protected string showSound;

    private Transform myTransform;

    public bool FreeToUse { get; protected set; }

    public abstract float Duration { get; }

    /// <summary>
    /// Resolved on first access and kept in myTransform after that.
    /// </summary>
    protected Transform Transform
    {
        get
        {
            if (myTransform == null)
            {
                myTransform = transform;
            }

            return myTransform;
        }
    }

    public GameObject Prefab { get; set; }

    public virtual void Use()
    {
        gameObject.SetActive(true);
        FreeToUse = false;
        AudioManager.PlaySound(showSound);
    }

    protected virtual void OnDestroy()
    {
        Free();
    }

    public void Free()
    {
        gameObject.SetActive(false);
        FreeToUse = true;
    }

    public virtual void Hide()
    {
        Free();
        AudioManager.PlaySound(hideSound);
    }

    public virtual void Idle()
    { }

    public virtual void PlayDefault()
    {
        AudioManager.PlaySound(showSound);
    }
}
