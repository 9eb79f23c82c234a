using com.torvinex.wolf.config;
using com.torvinex.wolf;
using UnityEngine;

/// <summary>
/// High-level action hint. Determines what types the ActionConfig in the sequence will have.
/// </summary>
public enum ActionHighlightType
{
	/// <summary>
	/// Disabled comes first, so it is the default value of this enum.
	/// </summary>
	Disabled,
	DownArrow,
	RotatingArrow
}

/// <summary>
/// Shows a highlighted action sequence to the player and reports whether it blocks deployment.
/// </summary>
public interface IActionPrompt
{
    void Set(ActionSequence sequence);

    /// <summary>
    /// The returned bool reports whether the prompt accepted the new sequence.
    /// </summary>
    bool TryRepopulate(ActionSequence sequence);
    void Close();
    bool BlocksDeployment();
    bool IsValid();

    /// <summary>
    /// Should the ActionPrompt close when the entity changes? If not, the user must close the Prompt (by tapping it) to see updates.
    /// </summary>
    bool GetsClosedByContextInvalidation();

    bool IsClosed();
}

public interface IUIActionHandler
{
    void Close();
}
