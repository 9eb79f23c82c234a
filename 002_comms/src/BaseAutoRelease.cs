/*
 * Ties resource handling to the Unity lifecycle: Awake resolves the container, and OnDestroy
 * releases the held resource.
 */
using UnityEngine;

public abstract class BaseAutoRelease : MonoBehaviour
{
    protected void Awake ()
    {
        EnsureContainer ();
    }

    private void OnDestroy ()
    {
        Release ();
    }

    protected abstract void EnsureContainer ();
    protected abstract void Release ();
}
