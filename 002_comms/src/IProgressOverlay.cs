using System;
using com.torvinex.wolf;
using UnityEngine;

/// <summary>
/// Contract for an UI element that shows progress of a building.
/// </summary>
public interface IProgressOverlay
{
	/// <summary>
	/// Text shown on the overlay, such as remaining time.
	/// </summary>
	string GetDisplayText();

	ProgressState State { get; }

	void OnReadyClicked();

	void SetupHooks();

	/// <summary>
	/// Call this for every SetupHooks so that no handlers are left attached.
	/// </summary>
	void RemoveHooks();

	// Usually used when data changes sufficiently to change the ProgressState of the overlay.
	void ResolveState();

	/// <summary>
	/// Meaningful only while the progress state is in progress.
	/// </summary>
	DateTime ProgressWillFinishAt { get; }
	Action OnNeedRefresh { get; set; }
}
