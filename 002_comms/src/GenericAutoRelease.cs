/*
 * Holds one resource shown on a sibling component and hands it back to ResourceLoader when it is
 * replaced or the component goes away. Set swaps the resource in, and Update destroys this
 * component once the subclass reports that the container no longer shows it. Destroying the
 * component runs Release.
 */
using System;
using UnityEngine;

public abstract class GenericAutoRelease<RESOURCETYPE, CONTAINERTYPE> : BaseAutoRelease where RESOURCETYPE : UnityEngine.Object where CONTAINERTYPE : Component
{
    protected RESOURCETYPE resource;
    protected CONTAINERTYPE container;

    protected override void EnsureContainer ()
    {
        if (container == null)
        {
            container = GetComponent<CONTAINERTYPE> ();
        }
    }

    public virtual void Set (RESOURCETYPE resource)
    {
        // Passing a different resource, or null, releases the old one first. Passing the same one
        // again skips the release and only reapplies it to the container.
        if (resource != this.resource)
            Release ();

        if (!container)
            container = GetComponent<CONTAINERTYPE> ();

        if (resource)
        {
            this.resource = resource;

            SetOnContainer (container, resource);
        }
    }

    protected virtual void Update ()
    {
        if (container != null && ShouldDestroy (container, resource))
        {
            Destroy (this);
        }
    }

    protected override void Release ()
    {
        // OnRelease runs only while a resource is held, and clearing the field afterwards makes a
        // second Release call do nothing, so each resource is handed back once.
        if (resource != null)
        {
            OnRelease (container, resource);
            resource = null;
        }
    }

    private void OnDestroy ()
    {
        Release ();
    }

    protected abstract void SetOnContainer (CONTAINERTYPE container, RESOURCETYPE resource);
    protected abstract bool ShouldDestroy (CONTAINERTYPE container, RESOURCETYPE resource);

    protected virtual void OnRelease (CONTAINERTYPE container, RESOURCETYPE resource)
    {
        if (ResourceLoader.HasInstance())
        {
            ResourceLoader.Instance.Release (resource);
        }
    }
}
