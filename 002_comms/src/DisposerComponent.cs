/*
 * Disposes the IDisposable handed to Setup when its GameObject is destroyed. If Setup was never
 * called, destruction does nothing.
 */
using System;

using UnityEngine;


/// <summary>
/// Disposable component, for GameObject use
/// </summary>
public class DisposerComponent : MonoBehaviour
{
    private IDisposable disposable;

    public void Setup(IDisposable disposable)
    {
        this.disposable = disposable;
    }

    private void OnDestroy()
    {
        if (disposable != null)
        {
            disposable.Dispose();
        }
    }

}
