/*
 * Ties a GameObject to its Pool. Release invokes OnReleased, which Pool subscribes so the object
 * returns to its queue. Awake caches every child Animation component, inactive ones included.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public sealed class PooledObject : MonoBehaviour
{
    private Action<PooledObject> _onReleased;

    public event Action<PooledObject> OnReleased
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            _onReleased += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            _onReleased -= value;
        }
    }

    public Animation[] Animations { get; private set; }

    private void Awake()
    {
        Animations = GetComponentsInChildren<Animation>(true);
    }

    private void Start()
    {
    }

    public void Release()
    {
        if (_onReleased != null)
        {
            _onReleased(this);
        }
    }
}
