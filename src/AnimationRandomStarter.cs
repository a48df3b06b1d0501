/*
 * On each enable it briefly runs the Animator at a random high speed, so instances start at
 * different points of the animation. It then settles on a speed near targetSpeed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationRandomStarter : MonoBehaviour
{
    Animator animator;
    Coroutine randomStartCoroutine;

    public bool randomizeStart = true;
    public bool randomizeSpeed = true;
    public float targetSpeed = 1f;
    void Start()
    {
    }

    private void OnEnable()
    {
        animator = gameObject.GetComponent<Animator>();
        randomStartCoroutine = StartCoroutine(RandomizeAnimationStart());
    }

    private void OnDisable()
    {
        if (randomStartCoroutine != null)
            StopCoroutine(randomStartCoroutine);
    }

    IEnumerator RandomizeAnimationStart()
    {
        if (randomizeStart)
            animator.speed = Random.Range(0, 1000f);
        // WaitForSeconds uses scaled time. At speed 500 the 0.1 s wait advances the animation by
        // about 50 s; afterwards a targetSpeed of 1 becomes 0.9 to 1.1.
        yield return new WaitForSeconds(0.1f);
        if (randomizeSpeed)
        {
            animator.speed = Random.Range(targetSpeed * 0.9f, targetSpeed * 1.1f);
        } else
        {
            animator.speed = targetSpeed;
        }
    }
}
