// Stand-in for NGUI's UIPopupList: its items and the one picked.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public string value;
}
