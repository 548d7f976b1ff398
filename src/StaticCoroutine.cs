/*
 * Runs coroutines and delayed callbacks through a single static instance set in Awake. Each run
 * calls its callback and then destroys the instance's GameObject, so later calls need another
 * StaticCoroutine to have run Awake.
 */
using UnityEngine;
using System.Collections;

public class StaticCoroutine : MonoBehaviour
{
    public static StaticCoroutine instance;

    void Awake()
    {
        instance = this;
    }

    IEnumerator Perform(IEnumerator coroutine, System.Action onComplete = null)
    {
        // A missing callback becomes a no-op so the completion step can always be invoked.
        onComplete = onComplete ?? (()=>{});

        yield return StartCoroutine(coroutine);

        onComplete();
        Destroy(gameObject);
    }

    IEnumerator Wait(float sec, System.Action onComplete)
    {
        yield return new WaitForSeconds(sec);
        onComplete();
        Destroy(gameObject);
    }

    public static void Coroutine(IEnumerator coroutine, System.Action onComplete = null)
    {
        instance.StartCoroutine(instance.Perform(coroutine, onComplete));
    }

    public static void WaitCoroutine(float sec, System.Action onComplete)
    {
        instance.StartCoroutine(instance.Wait(sec, onComplete));
    }
}
