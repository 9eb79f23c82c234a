// Stand-in for NGUI's UIProgressBar: holds a value from 0 to 1 and runs its change handlers when it moves.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue != v)
			{
				mValue = v;
				EventDelegate.Execute(onChange);
			}
		}
	}
}
