using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The root of an instantiated model; Release gives it back to the pool or factory it came from.
/// </summary>
public class Model : MonoBehaviour
{
	public UnityAsset Asset { get; set; }

	/// <summary>
	/// A model of a pool goes back to its pool.
	/// </summary>
	public void Release()
	{
		PooledObject pooled = GetComponent<PooledObject>();
		if (pooled != null)
		{
			pooled.Release();
		}
		else if (EntityModelFactory.Instance)
		{
			EntityModelFactory.Instance.ReleaseModel(this);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
