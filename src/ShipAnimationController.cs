/*
 * Starts two endless coroutines. Each fires an animator trigger first after a fixed delay and then
 * after a random delay in its range.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class ShipAnimationController : MonoBehaviour {
    private Animator animator;

    private void Start() {
        animator = GetComponent<Animator>();
        StartCoroutine(ShowAnimation("ShowCircle", 0.3f, 15f, 20f));
        StartCoroutine(ShowAnimation("ShowGun", 5f, 25f, 27f));
    }

    private IEnumerator ShowAnimation(string animationName, float defaultTimeout, float timeoutMin, float timeoutMax) {
        var timeout = defaultTimeout;
        while (true) {
            timeout -= Time.deltaTime;
            if (timeout <= 0f) {
                animator.SetTrigger(animationName);
                // ShowCircle, for example, fires at 0.3 s and then every 15 to 20 s.
                timeout = Random.Range(timeoutMin, timeoutMax);
            }
            yield return null;
        }
    }
}
