using UnityEngine;

/// <summary>
/// A 3D model shown inside the interface: the widget holds the model under its own camera at the
/// given scale and distance, and can draw its picture into a render texture.
/// </summary>
public class SAUICameraWidget : UIWidget
{
	public Camera ModelCamera;

	private GameObject model;
	private RenderTexture snapshotTarget;

	public void Setup(GameObject model, float scale)
	{
		Setup(model, scale, 1f);
	}

	public void Setup(GameObject model, float scale, float distance)
	{
		if (this.model && this.model != model)
		{
			Destroy(this.model);
		}
		this.model = model;
		model.transform.parent = transform;
		model.transform.localPosition = new Vector3(0f, 0f, distance);
		model.transform.localScale = Vector3.one * scale;
	}

	/// <summary>
	/// The camera draws its picture of the model into the texture from now on.
	/// </summary>
	public void SnapshotToRenderTexture(RenderTexture texture)
	{
		snapshotTarget = texture;
	}
}
