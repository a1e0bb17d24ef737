/*
 * An effect driven by a legacy Animation component. Use runs the base activation, plays the show
 * clip, and then starts the Show coroutine, which switches to the idle clip once the show clip's
 * length has passed. Hide plays the hide sound and the hide clip but, unlike the base Hide, does
 * not free the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationEffect : Effect
{
    [SerializeField]
    protected Animation animationComponent;
    [SerializeField]
    protected string hideAnimationName;

    [SerializeField]
    protected string idleAnimationName;
    [SerializeField]
    protected string showAnimationName;

    public override float Duration
    {
        get { return animationComponent[showAnimationName].length; }
    }

    public override void Hide()
    {
        AudioManager.PlaySound(hideSound);
        animationComponent.Play(hideAnimationName);
    }

    public override void Use()
    {
        base.Use();
        animationComponent.Play(showAnimationName);
        StartCoroutine(Show());
    }

    IEnumerator Show()
    {
        yield return new WaitForSeconds(animationComponent[showAnimationName].length);
        animationComponent.Play(idleAnimationName);
    }
}
