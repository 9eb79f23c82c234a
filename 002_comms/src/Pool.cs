/*
 * Keeps a reusable set of GameObjects, each carrying a PooledObject component, as children of the
 * pool's own GameObject. Create builds the pool object and sets the template, and Allocate
 * (blocking) or AllocateAsync (coroutine) instantiates copies of the template, or empty objects
 * when there is none. Each new object runs Constructor, is deactivated and is queued as available.
 * Get dequeues an object and marks it in use, and PooledObject.Release sends it back through the
 * OnReleased handler, which deactivates and requeues it. When the pool is empty, EmptyPoolPolicy
 * either returns null or grows the pool, and with SmoothGrowth part of the growth is left to Tick,
 * which PoolTicker calls on later frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class Pool : MonoBehaviour
{
    public enum EEmptyPoolPolicy
    {
        ReturnNothing = 0,
        Grow = 1
    }

    private const int ALLOCATIONS_PER_FRAME = 20;

    private const bool Used = true;

    [NonSerialized]
    public int GrowthAmount = 3;

    [NonSerialized]
    public int FramesBetweenSmoothAllocations = 5;

    private GameObject template;

    private int pendingAllocations;

    /// <summary>
    /// Maps every object this pool created to true while it is handed out and false while it is
    /// available; IsContained checks its keys.
    /// </summary>
    private readonly Dictionary<PooledObject, bool> pooledObjects = new Dictionary<PooledObject, bool>();

    private readonly Queue<PooledObject> availableObjects = new Queue<PooledObject>();

    public int NumInstancesLeft
    {
        get
        {
            return availableObjects.Count;
        }
    }

    public EEmptyPoolPolicy EmptyPoolPolicy { get; set; }

    public bool SmoothGrowth { get; set; }

    public int Count { get; private set; }

    public Action<PooledObject> Constructor { get; set; }

    private void Awake()
    {
        PoolTicker.Instance.RegisterPool(this);
    }

    private void Init(GameObject template)
    {
        this.template = template;
    }

    public void Allocate(int count)
    {
        // Draining the enumerator synchronously makes the yields inside Allocate_Task no-ops, so
        // all count objects exist when this returns.
        IEnumerator enumerator = Allocate_Task(count);
        while (enumerator.MoveNext())
        {
        }
    }

    public Coroutine AllocateAsync(int count)
    {
        return StartCoroutine(Allocate_Task(count));
    }

    private IEnumerator Allocate_Task(int count)
    {
        // Count grows by the full amount before any object is made, so during AllocateAsync it can
        // exceed the number of objects created so far.
        Count += count;
        for (int i = 0; i < count; i++)
        {
            GameObject pooledGO = ((!(template != null)) ? new GameObject() : ((GameObject)ResourceLoader.Instantiate((UnityEngine.Object)template)));
            // The object is active when PooledObject is added, so the component's Awake runs
            // straight away and caches Animations. The object is deactivated only after
            // Constructor has run.
            pooledGO.SetActive(true);
            pooledGO.transform.parent = base.transform;
            PooledObject pooled = pooledGO.AddComponent<PooledObject>();
            pooled.OnReleased += Release;
            pooledObjects.Add(pooled, false);
            availableObjects.Enqueue(pooled);
            if (Constructor != null)
            {
                Constructor(pooled);
            }
            pooled.gameObject.SetActive(false);
            // Yields come after objects 0, 20, 40 and so on. An async batch of 45 therefore pauses
            // three times.
            if (i % 20 == 0)
            {
                yield return null;
            }
        }
    }

    private void ConsumePendingAllocation()
    {
        Allocate(1);
        pendingAllocations--;
    }

    public PooledObject Get(int recursionCount = 0)
    {
        if (NumInstancesLeft == 0)
        {
            switch (EmptyPoolPolicy)
            {
                case EEmptyPoolPolicy.ReturnNothing:
                    return null;
                case EEmptyPoolPolicy.Grow:
                    {
                        if (SmoothGrowth)
                        {
                            // Pending is set to GrowthAmount, not increased by it. One object is
                            // made now so this Get can return it, and the rest (2 by default) are
                            // left to Tick.
                            pendingAllocations = GrowthAmount;
                            ConsumePendingAllocation();
                        }
                        else
                        {
                            Allocate(GrowthAmount);
                        }
                        break;
                    }
            }
        }
        PooledObject pooledObject = availableObjects.Dequeue();
        // Destroyed Unity objects compare equal to null and are discarded. The method retries
        // until recursionCount reaches 10, which means at most 11 dequeues before it returns null.
        if (pooledObject == null)
        {
            if (recursionCount >= 10)
            {
                return null;
            }
            return Get(recursionCount + 1);
        }
        pooledObjects[pooledObject] = true;
        return pooledObject;
    }

    private void Release(PooledObject pooledInstance)
    {
        pooledInstance.gameObject.SetActive(false);
        pooledObjects[pooledInstance] = false;
        availableObjects.Enqueue(pooledInstance);
    }

    public bool IsContained(PooledObject pooledInstance)
    {
        return pooledObjects.ContainsKey(pooledInstance);
    }

    public void Tick()
    {
        if (pendingAllocations > 0)
        {
            // Tick runs only when PoolTicker reaches this pool in its rotation, and even then only
            // on frames divisible by FramesBetweenSmoothAllocations, so the real spacing between
            // allocations can be longer.
            if (Time.frameCount % FramesBetweenSmoothAllocations == 0)
            {
                ConsumePendingAllocation();
            }
        }
    }

    public static Pool Create(GameObject template, Transform parent = null)
    {
        // Init runs after AddComponent, so Awake has already registered the pool with PoolTicker
        // before the template is set.
        GameObject poolObject = new GameObject("pool_" + (template ? template.name : string.Empty));
        Pool pool = poolObject.AddComponent<Pool>();
        pool.transform.parent = parent;
        pool.Init(template);
        return pool;
    }
}
