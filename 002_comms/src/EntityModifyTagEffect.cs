/*
 * While attached, registers the template's added and removed tags on the entity, and unregisters
 * the same two lists on removal, so each tag call is paired. A null modifyTagEffect makes both
 * steps no-ops.
 */
using com.torvinex.wolf.config;


public class EntityModifyTagEffect : EntityEffect
{
	ModifyTagEffect template;
	string[] removedTags;

	public EntityModifyTagEffect(EffectTemplate effectTemplate) : base(effectTemplate)
	{
		// effectTemplate must not be null here, unlike effects built with base(null).
		template = effectTemplate.modifyTagEffect;
	}

	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);

		if (template != null)
		{
			#region add tags
			foreach (string tag in template.addTags)
			{
				Entity.AddEffectAddedTag(tag);
			}
			#endregion
			#region remove tags
			foreach (string tag in template.removeTags)
			{
				Entity.AddEffectRemovedTag(tag);
			}
			#endregion
		}
	}

	public override void OnRemoved()
	{
		base.OnRemoved();

		if (template != null)
		{
			#region add tags
			foreach (string tag in template.addTags)
			{
				Entity.RemoveEffectAddedTag(tag);
			}
			#endregion
			#region remove tags
			foreach (string tag in template.removeTags)
			{
				Entity.RemoveEffectRemovedTag(tag);
			}
			#endregion
		}
	}
}
