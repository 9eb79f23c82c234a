// Stand-in for NGUI's UIInput: a text field holding its value; Insert types, Submit and value changes run their handlers.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public delegate char OnValidate(string text, int charIndex, char addedChar);

	public UILabel label;
	public int characterLimit;
	public bool isSelected;
	public OnValidate onValidate;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";

	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? "";
			if (mValue != value)
			{
				mValue = value;
				UpdateLabel();
				EventDelegate.Execute(onChange);
			}
		}
	}

	/// <summary>
	/// Shown by the label while the value is empty.
	/// </summary>
	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	/// <summary>
	/// Types text at the end of the value: each character passes onValidate (a zero char is dropped),
	/// and typing stops at characterLimit.
	/// </summary>
	public void Insert(string text)
	{
		string result = mValue;
		foreach (char c in text)
		{
			if (characterLimit > 0 && result.Length >= characterLimit)
			{
				break;
			}
			char ch = onValidate != null ? onValidate(result, result.Length, c) : c;
			if (ch != 0)
			{
				result += ch;
			}
		}
		value = result;
	}

	public void Submit()
	{
		EventDelegate.Execute(onSubmit);
	}

	void UpdateLabel()
	{
		if (label != null)
		{
			label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
		}
	}
}
