/// <summary>
/// Lifts a building's view while the village editor has it selected.
/// </summary>
public class EntitySelectableView : ViewComponent
{
	private const float LIFT = 0.25f;

	private bool lifted;

	public override void OnUpdate()
	{
		WorldEditor editor = Entity.World.Editor;
		bool selected = editor != null && Entity.Selectable != null && editor.Selections.Contains(Entity.Selectable);
		if (selected != lifted)
		{
			lifted = selected;
			transform.position = Entity.ViewPosition + (lifted ? UnityEngine.Vector3.up * LIFT : UnityEngine.Vector3.zero);
		}
	}

	public override void OnRelease()
	{
		lifted = false;
	}
}
