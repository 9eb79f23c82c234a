using com.torvinex.wolf.config;

/// <summary>
/// Shows an entity's casts: beams of abilities that have one, kept while the beam persists, and
/// dropped when a cast is cancelled.
/// </summary>
public class EntityAbilityView : ViewComponent
{
	private readonly AbilityViewBeam beam = new AbilityViewBeam();
	private EntityAbilities abilities;

	public override void OnInit()
	{
		abilities = Entity.Abilities;
		if (abilities != null)
		{
			abilities.OnStartCast += HandleStartCast;
			abilities.OnCancelCast += HandleCancelCast;
		}
	}

	private void HandleStartCast(AbilityTemplate ability, CastData castData)
	{
		if (ability != null && ability.beamTemplate != null)
		{
			beam.HandleAbilityCasted(ability.beamTemplate, castData, ability, Entity.World);
		}
	}

	private void HandleCancelCast(AbilityTemplate ability)
	{
		if (ability != null && ability.beamTemplate != null)
		{
			beam.HandleAbilityCancelled(ability.beamTemplate);
		}
	}

	public override void OnUpdate()
	{
		beam.Update();
	}

	public override void OnRelease()
	{
		if (abilities != null)
		{
			abilities.OnStartCast -= HandleStartCast;
			abilities.OnCancelCast -= HandleCancelCast;
			abilities = null;
		}
		beam.DestroyBeam();
	}
}
