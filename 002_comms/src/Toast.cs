using System;
using UnityEngine;

/// <summary>
/// A notification shown on the HUD for a few seconds: a header and a line of text.
/// </summary>
public class Toast : MonoBehaviour
{
	public LabelSymbol Labels;
	public float Seconds = 5f;

	private DateTime expireTime;

	void OnEnable()
	{
		expireTime = DateTime.Now.AddSeconds(Seconds);
	}

	void Update()
	{
		if (DateTime.Now > expireTime)
		{
			Destroy(gameObject);
		}
	}
}
