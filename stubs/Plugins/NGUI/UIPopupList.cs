// Stand-in for NGUI's UIPopupList: its items and the one picked. A click opens the list, one
// object per item named by it under the popup; a click on one picks it and closes the list.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public string value;

	private readonly List<GameObject> options = new List<GameObject>();

	void OnClick()
	{
		Close();
		foreach (string item in items)
		{
			GameObject option = new GameObject(item);
			option.transform.SetParent(transform, false);
			option.AddComponent<BoxCollider>();
			UIEventListener.Get(option).onClick = Pick;
			options.Add(option);
		}
	}

	private void Pick(GameObject option)
	{
		value = option.name;
		Close();
	}

	private void Close()
	{
		foreach (GameObject option in options)
		{
			Destroy(option);
		}
		options.Clear();
	}
}
