using System;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// Presentation view factory
/// </summary>
public static class ViewFactory
{
    /// <summary>
    /// Mapping holding correct view components.
    /// </summary>
    static readonly Dictionary<Type, Type> ViewType;


    /// <summary>
    /// Each presentation type must be registered here before Show is used, because SetUpDialog
    /// indexes the map directly and an unregistered type throws.
    /// </summary>
    static ViewFactory()
    {
        ViewType = new Dictionary<Type, Type>();

        // Register each view component with corresponding presentation.
        Register<CombinerLabPresentation, CombinerLabDialog>();
        Register<CombinerUpgradePresentation, CombinerUpgradeDialog>();
    }

    /// <summary>
    /// Create correct instance of presentation for supplied type.
    /// Injects all required dependencies
    /// </summary>
    public static P Create<P>()
        where P : IPresentation, new()
    {
        // The new presentation gets its loader and session injected here; the profile is set only
        // when the session already has one.
        var presentation = new P();
        presentation.ResourceLoader = ResourceLoader.Instance;
        presentation.UserSession = Session.Instance;

        if (Session.HasProfile)
        {
            presentation.UserProfile = Session.Instance.Profile;
        }

        return presentation;
    }

    /// <summary>
    /// Builds the mapping for each View to its respective presentation
    /// </summary>
    static void Register<P, V>()
        where P : IPresentation
        where V : IPresentationView<P>
    {
        ViewType[typeof(P)] = typeof(V);
    }

    /// <summary>
    /// Shows the dialog.
    /// </summary>
    /// <returns> The dialog. </returns>
    /// <param name="presentation"> Presentation. </param>
    /// <param name="autoDispose">If set to <c>true</c> auto dispose when view is destroyed.</param>
    /// <typeparam name="P"></typeparam>
    public static IPresentationView<P> Show<P>(P presentation, bool autoDispose = true)
         where P : IPresentation
    {
        IPresentationView<P> view = null;
        // Returns null when the presentation's feature flag is disabled, and in that case no
        // dialog is created.
        var dialogPrefab = LoadDialogCheckFeatureFlags(presentation);
        if (dialogPrefab != null)
        {
            view = SetUpDialog(presentation, dialogPrefab);
        }

        // When autoDispose is set, a view that is a MonoBehaviour gets a disposer.
        if (autoDispose && view is MonoBehaviour)
        {
            IDisposable disposable = (IDisposable)presentation;
            var viewObj = (view as MonoBehaviour).gameObject;
            var disp = viewObj.AddMissingComponent<DisposerComponent>();
            disp.Setup(disposable);
        }
        return view;
    }

    private static UnityEngine.Object LoadDialogCheckFeatureFlags(IPresentation presentation)
    {
        var featureFlag = presentation.GetFeatureFlag();
        if (featureFlag != null && !ClientFeatureFlags.IsFeatureEnabled(featureFlag.Value))
        {
            return null;
        }

        var dialogPrefab = presentation.ResourceLoader.LoadWithFallback(config =>
        {
            return presentation.GetDialogAssetFromConfig(config);
        });
        return dialogPrefab;
    }

    private static IPresentationView<P> SetUpDialog<P>(P presentation, UnityEngine.Object dialogPrefab) where P : IPresentation
    {
        // Find matching view type
        var viewType = ViewType[presentation.GetType()];

        // Add prefab to World UI
        var view = RootUI.AddDialogPrefab(dialogPrefab);

        // Find view componnet
        var viewComponent = view.GetComponent(viewType);

        // Null check
        if (viewComponent != null)
        {
            // Stamp Presentation onto view component
            var newView = viewComponent as IPresentationView<P>;
            // The view receives its presentation before being returned, so callers get a view that
            // is already set up.
            newView.Setup(presentation);

            return newView;
        }
        return null;  // if failed return null
    }

}
