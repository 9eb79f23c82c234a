/*
 * Carries one attack from an attacker to a target: amount, type, shake, flags and a hit point on
 * the target's edge. ProduceAttack hands it to the attacker's status, and ReceiveOnTarget hands it
 * to the target's status. RawDamage keeps the constructor amount, while Damage is public and can
 * be changed later.
 */
using UnityEngine;

/// <summary>
/// Protagonist, attacker, the bullet that flies
/// </summary>
public class AttackData
{
	//source of the attack
	public TileEntity Attacker;
	
	//target of the attack
	public TileEntity Target;
	
	//specific target position, usually the edge of target toward the attacker, where the projectile arrives
	public Vector3 Position;
	
	public float Damage;

    public float RawDamage { get; private set; }
	
	public string Type;

	public float Shake;

    public string TargetDeathAnimationParameter;
	
	public bool Inherited;
	
	public bool Reflected;
	
	public bool FromCombiner;
	
	public bool CombatTextAllowed = true;
	
	public AttackData(TileEntity attacker, TileEntity target, float dmg, string type, float shake)
	{
		this.Attacker = attacker;
		this.Target = target;
        RawDamage = Damage = dmg;
		Type = type;
		Shake = shake;
	}
	
	public void GeneratePosition()
	{
		Vector3 pushback = Attacker.Position.Center - Target.Position.Center;
		
		// Building targets hit by a non-projectile get a point on their rectangle edge. For a 4 by
		// 2 building and pushback (4,1), the scaled values are 2 and 1, so the point is center
		// plus (2, 0.5). Other targets get center plus the pushback direction times the physical
		// radius. A zero pushback normalizes to zero and yields the center.
		if (Target.TemplateAsBuilding != null && !(Attacker.Template is ProjectileTemplate))
		{
			float width = ((float) Target.TemplateAsBuilding.width) * 0.5f;
			float height = ((float) Target.TemplateAsBuilding.height) * 0.5f;
			float xscaled = pushback.x / width;
			float yscaled = pushback.y / height;
			
			float xabs = Mathf.Abs(xscaled);
			float yabs = Mathf.Abs(yscaled);
			if (xabs > yabs)
			{
				Position = Target.Position.Center + new Vector3(Mathf.Sign(xscaled) * width, pushback.y / xabs, 0);
			}
			else if (yabs > 0)
			{
				Position = Target.Position.Center + new Vector3(pushback.x / yabs, Mathf.Sign(yscaled) * height, 0);
			}
			else
			{
				Position = Target.Position.Center;
			}
		}
		else
		{
			Position = Target.CenterPosition + pushback.normalized * EntityTemplateCommonUtils.GetPhysicalRadius(Target.Template);
		}
	}
	
	public void ProduceAttack()
	{
		Attacker.Status.ProduceAttack(this);
	}
	
	public void ReceiveOnTarget()
	{
		if (Target != null)
		{
			Target.Status.ReceiveAttack(this);
		}
	}
}
