using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Null-safe helpers for showing, hiding and clearing objects, and checks on animators' parameters.
/// </summary>
public static class GameObjectUtils
{
	public static void SetActiveIfExists(this GameObject go, bool active)
	{
		if (go)
		{
			go.SetActive(active);
		}
	}

	public static void SetActiveIfExists(this Component component, bool value)
	{
		if (component)
		{
			component.gameObject.SetActive(value);
		}
	}

	public static void SetAllActive(bool active, IEnumerable<GameObject> objects)
	{
		if (objects == null)
		{
			return;
		}
		foreach (GameObject go in objects)
		{
			SetActiveIfExists(go, active);
		}
	}

	public static void SetAllActive<T>(bool active, IEnumerable<T> components) where T : Component
	{
		if (components == null)
		{
			return;
		}
		foreach (T component in components)
		{
			SetActiveIfExists(component, active);
		}
	}

	/// <summary>
	/// Destroys every child. With detach, the children also leave the parent at once, so it counts
	/// none before they are gone at the end of the frame.
	/// </summary>
	public static void DestroyChildren(GameObject go, bool detach)
	{
		if (!go)
		{
			return;
		}
		List<Transform> children = new List<Transform>();
		foreach (Transform child in go.transform)
		{
			children.Add(child);
		}
		foreach (Transform child in children)
		{
			if (detach)
			{
				child.SetParent(null);
			}
			Object.Destroy(child.gameObject);
		}
	}

	public static void DestroyChildren(Component component, bool detach)
	{
		if (component)
		{
			DestroyChildren(component.gameObject, detach);
		}
	}

	public static bool HasParam(this Animator animator, string name, AnimatorControllerParameterType type)
	{
		if (!animator || animator.runtimeAnimatorController == null)
		{
			return false;
		}
		foreach (AnimatorControllerParameter parameter in animator.parameters)
		{
			if (parameter.name == name && parameter.type == type)
			{
				return true;
			}
		}
		return false;
	}

	public static void SetBoolIfExists(this Animator animator, string name, bool value)
	{
		if (HasParam(animator, name, AnimatorControllerParameterType.Bool))
		{
			animator.SetBool(name, value);
		}
	}

	public static void SetTriggerIfExists(this Animator animator, string name)
	{
		if (HasParam(animator, name, AnimatorControllerParameterType.Trigger))
		{
			animator.SetTrigger(name);
		}
	}

	public static void SetIntIfExists(this Animator animator, string name, int value)
	{
		if (HasParam(animator, name, AnimatorControllerParameterType.Int))
		{
			animator.SetInteger(name, value);
		}
	}

	/// <summary>
	/// Whether the animator's base layer is playing the state of that name.
	/// </summary>
	public static bool IsAnimationPlaying(this Animator animator, string stateName)
	{
		return animator && animator.isInitialized && animator.GetCurrentAnimatorStateInfo(0).IsName(stateName);
	}
}
