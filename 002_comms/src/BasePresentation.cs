/*
 * Abstract base for presentations that holds an externally assigned session, user profile and
 * resource loader, and raises its Close event through DoClose; subclasses override the
 * dialog-asset, feature-flag and dispose defaults.
 */
using System;
using com.torvinex.wolf.config;

public abstract class BasePresentation : IDisposable, IPresentation
{
    public event Action Close;

    public Session UserSession
    {
        get;
        set;
    }

    public UserProfile UserProfile
    {
        get;
        set;
    }

    public ResourceLoader ResourceLoader
    {
        get;
        set;
    }

    public virtual UnityAsset GetDialogAssetFromConfig(GameConfig config)
    {
        // Any subclass asked for a dialog asset must override this, or the call throws.
        throw new NotImplementedException();
    }

    public virtual ClientFeatureFlags.ClientFeatureType? GetFeatureFlag()
    {
        // No flag by default.
        return null;
    }

    protected BasePresentation()
    {
    }

    public virtual void Dispose() { }

    public void DoClose()
    {
        Close();
    }
}
