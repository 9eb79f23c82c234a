/*
 * Raises animation start and stop notifications to subscribers through two events, and GetOrCreate
 * returns the GameObject's existing hook or adds one.
 */
using System;
using UnityEngine;

public class AnimationEventHook : MonoBehaviour
{
    public event Action<string> OnAnimationStarted;
    public event Action OnAnimationStopped;

    public void TriggerAnimationStarted(string name)
    {
        // With no subscribers the event is null, and invoking it would throw, so raising is
        // skipped.
        if (OnAnimationStarted != null)
            OnAnimationStarted(name);
    }

    public void TriggerAnimationStopped()
    {
        if (OnAnimationStopped != null)
            OnAnimationStopped();
    }

    public static AnimationEventHook GetOrCreate(GameObject go)
    {
        var hook = go.GetComponent<AnimationEventHook>();
        // Unity's overloaded != treats a destroyed component as null, so a new hook is added in
        // that case.
        return hook != null ? hook : go.AddComponent<AnimationEventHook>();
    }
}
