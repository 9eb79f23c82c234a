using System;
using UnityEngine;

using com.torvinex.wolf;
using com.torvinex.wolf.config;

/// <summary>
/// this interface allows for better abstraction within our MVVM code base.
/// </summary>
public interface IPresentation : IDisposable
{
	/// <summary>
	/// Property to get and set the active session
	/// </summary>
	Session UserSession { get; set; }
	
	/// <summary>
	/// Property to Get and set the UserProfile
	/// </summary>
	UserProfile UserProfile { get; set; }

	/// <summary>
	/// Setter for the resource loader
	/// </summary>
	ResourceLoader ResourceLoader { get; set; }

	/// <summary>
	/// Defines how to get a UI asset from a GameConfig
	/// </summary>
	/// <param name="config">A GameConfig</param>
	UnityAsset GetDialogAssetFromConfig(GameConfig config);
	/// <summary>
	/// Null means the presentation is not gated by a client feature flag.
	/// </summary>
	ClientFeatureFlags.ClientFeatureType? GetFeatureFlag();
}
