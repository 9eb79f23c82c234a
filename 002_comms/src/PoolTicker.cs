/*
 * Lazily creates one persistent GameObject that drives Pool.Tick. Pools register in their Awake,
 * and each Update ticks just one pool, moving round-robin through the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolTicker : MonoBehaviour
{
    private static PoolTicker instance;

    private int currentPoolIndex;

    private readonly List<Pool> pools = new List<Pool>();

    public static PoolTicker Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject tickerObject = new GameObject("PoolTicker");
                instance = tickerObject.AddComponent<PoolTicker>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        Object.DontDestroyOnLoad(base.gameObject);
    }

    public void RegisterPool(Pool pool)
    {
        pools.Add(pool);
    }

    private void Update()
    {
        if (currentPoolIndex < pools.Count)
        {
            Pool pool = pools[currentPoolIndex];
            if (pool == null)
            {
                pools.RemoveAt(currentPoolIndex);
            }
            else
            {
                pool.Tick();
            }
            // The index advances even after a removal. With pools [A, null, C] at index 1, null is
            // removed, the index becomes (1+1)%2 = 0, and C waits a full round.
            currentPoolIndex = ((pools.Count > 0) ? ((currentPoolIndex + 1) % pools.Count) : 0);
        }
    }
}
