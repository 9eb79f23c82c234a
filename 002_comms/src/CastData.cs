using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// All the input for a cast that's needed to calculate the effects
/// </summary>
public class CastData
{
	/// <summary>
	/// Mandatory, but could be a projectile
	/// </summary>
	public TileEntity Producer;
	
	/// <summary>
	/// Optional, but anyway can help casting an effect from the centre of the tile
	/// </summary>
	public TileEntity Target;
	
	/// <summary>
	/// By default should be the position of the target, but if the target is not a static building
	/// or if the projectile needs a precompiled position, it could be different.
	/// </summary>
	public Vector3 TargetPosition;
	
	/// <summary>
	/// Optional, any boosting effects that the Producer wants to have propagated to the Targets
	/// </summary>
	public CastModifier Modifier;

	/// <summary>
	/// When multiple abilities of the same type are cast in (it could happen with bully buff abilities)
	/// As TargetPos is just a position, I don't have info about the targetPos for the second wave.
	/// So I had to add a targetOffset in casting.
	/// </summary>
	public Vector3 TargetOffset;

	public string deathAnimationParameter;

	public bool Reflected;
	
	public bool IsCombiner;

	public CastData(TileEntity producer, TileEntity target, Vector3 position)
	{
		Producer = producer;
		Target = target;
		TargetPosition = position;
		// Combiner status is worked out once at construction, including when the producer is a
		// projectile from a combiner.
		IsCombiner = CombinerCheck();
	}

	public CastData(TileEntity producer, TileEntity target, Vector3 position, Vector3 offset)
	{
		Producer = producer;
		Target = target;
		TargetPosition = position;
		TargetOffset = offset;
		IsCombiner = CombinerCheck();
	}

	public static CastData CreateSelfCast(TileEntity self)
	{
		return new CastData(self, self, self.CenterPosition);
	}
	
	bool CombinerCheck()
	{
		return Producer != null && 
			(Producer.TemplateAsCombiner != null 
			 || (Producer.ParentEntity != null && Producer.ParentEntity.TemplateAsCombiner != null));
	}
	
	public CastData Clone()
	{
		// The new instance would recompute the flag from Producer, so the flag is saved first and
		// written back.
		bool combinerWasInvolved = IsCombiner; // In case Producer got released the combiner info will be lost on the copy
		// TargetOffset and Reflected are not copied and keep their defaults on the clone.
		CastData com = new CastData(Producer, Target, TargetPosition);
		com.Modifier = Modifier;
		com.deathAnimationParameter = deathAnimationParameter;
		com.IsCombiner = combinerWasInvolved;

		return com;
	}
	
	public TileWorld World
	{
		// Target is used when there is no Producer, so at least one of them must be set.
		get { return Producer == null ? Target.World : Producer.World; }
	}
}
