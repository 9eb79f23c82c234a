// Stand-in for NGUI's UICamera: the object under the pointer, the last touched point, and input events (OnClick, OnPress...) sent to an object.
using System;
using System.Reflection;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;
	public static Vector3 lastWorldPosition = Vector3.zero;

	private Camera m_Camera;

	/// <summary>The camera on the same object, which draws the UI.</summary>
	public Camera cachedCamera
	{
		get
		{
			if (m_Camera == null)
			{
				m_Camera = GetComponent<Camera>();
			}
			return m_Camera;
		}
	}

	/// <summary>
	/// Calls funcName on every component of go that has it, as NGUI does for input: Notify(button, "OnClick", null)
	/// clicks it.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy)
		{
			return;
		}
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			MethodInfo method = null;
			for (Type t = mb.GetType(); method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int count = m.GetParameters().Length;
					if (m.Name == funcName && !m.IsGenericMethodDefinition && (count == 0 || (count == 1 && obj != null)))
					{
						method = m;
						break;
					}
				}
			}
			if (method != null)
			{
				method.Invoke(mb, method.GetParameters().Length == 0 ? null : new object[] { obj });
			}
		}
	}
}
