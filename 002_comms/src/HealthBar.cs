using UnityEngine;

/// <summary>
/// A bar over a unit in battle: its health (green for the player's, red for an enemy's), or its
/// mana, which glows when full.
/// </summary>
public class HealthBar : MonoBehaviour
{
	private const string PrefabId = "UI/HealthBar";

	public UISprite Fill;
	public string EnemySprite = "healthbar_enemy";
	public string ManaSprite = "manabar";
	public string ManaFullSprite = "manabar_full";

	/// <summary>
	/// A bar under the parent, raised by the offset.
	/// </summary>
	public static HealthBar Create(Transform parent, float offset)
	{
		GameObject prefab = ResourceLoader.Instance.Load<GameObject>(PrefabId);
		GameObject go = prefab ? NGUITools.AddChild(parent.gameObject, prefab) : NGUITools.AddChild(parent.gameObject);
		HealthBar bar = go.GetComponent<HealthBar>();
		if (!bar)
		{
			bar = go.AddComponent<HealthBar>();
		}
		go.transform.localPosition = new Vector3(0f, offset, 0f);
		return bar;
	}

	public void Set(float fraction)
	{
		if (Fill)
		{
			Fill.fillAmount = Mathf.Clamp01(fraction);
		}
	}

	public void SetEnemy()
	{
		SetSprite(EnemySprite);
	}

	public void SetMana()
	{
		SetSprite(ManaSprite);
	}

	public void SetManaFull()
	{
		SetSprite(ManaFullSprite);
	}

	private void SetSprite(string sprite)
	{
		if (Fill)
		{
			Fill.spriteName = sprite;
		}
	}
}
