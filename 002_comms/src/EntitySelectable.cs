using com.torvinex.wolf.config;

/// <summary>
/// Makes a building pickable in the village editor.
/// </summary>
public class EntitySelectable : EntityComponent
{
	/// <summary>
	/// A building shown only while being placed; it counts for nothing in the world.
	/// </summary>
	public bool Placeholder { get; set; }

	/// <summary>
	/// Tagged "movable": the player may move it in the editor.
	/// </summary>
	public bool HasMovableTag
	{
		get { return ArrayUtils.Contains(EntityTemplateCommonUtils.GetTags(Template), "movable"); }
	}

	public override void PopulateViewComponents(UnityEngine.GameObject go)
	{
		if (go.GetComponent<EntitySelectableView>() == null)
		{
			go.AddComponent<EntitySelectableView>();
		}
	}
}
