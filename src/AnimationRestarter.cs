/*
 * On each enable, replays the named state on layer 0 from its start, doing nothing if there is no
 * Animator.
 */
using UnityEngine;

public class AnimationRestarter : MonoBehaviour
{
    private Animator anim;
    public string animationName;

    void OnEnable()
    {
        if (anim == null)
            anim = GetComponent<Animator>();
        if (anim != null) {
            anim.Play(animationName, 0, 0);
        }
    }
}
