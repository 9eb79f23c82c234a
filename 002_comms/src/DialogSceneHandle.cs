using UnityEngine;

/// <summary>
/// Sits on a dialog and takes the 3D scene shown behind it away when the dialog goes.
/// </summary>
public class DialogSceneHandle : MonoBehaviour
{
	private GameObject scene;
	private SABaseDialog dialog;

	public void Setup(GameObject scene, SABaseDialog dialog)
	{
		this.scene = scene;
		this.dialog = dialog;
		dialog.Closed += HandleClosed;
	}

	/// <summary>
	/// The scene stays when the dialog goes.
	/// </summary>
	public void Unlink()
	{
		if (dialog)
		{
			dialog.Closed -= HandleClosed;
		}
		scene = null;
		dialog = null;
	}

	private void HandleClosed(SABaseDialog closed)
	{
		DestroyScene();
	}

	void OnDestroy()
	{
		DestroyScene();
	}

	private void DestroyScene()
	{
		if (scene)
		{
			Destroy(scene);
		}
		scene = null;
	}
}
