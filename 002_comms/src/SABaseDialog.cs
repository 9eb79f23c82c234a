using System;
using UnityEngine;

/// <summary>
/// A dialog kept by RootUI. RootUI shows the top dialog of its stack and hides the ones beneath;
/// Close takes it off the stack, transitions it out and raises Closed once.
/// </summary>
public class SABaseDialog : MonoBehaviour
{
	public event Action<SABaseDialog> Closed;

	public bool IsClosed { get; private set; }

	/// <summary>
	/// A blocking dialog holds back queued pop-ups while it is open.
	/// </summary>
	public virtual bool IsBlocking
	{
		get { return true; }
	}

	private DialogFrame dialog;

	/// <summary>
	/// The frame with the dialog's title and description, when its prefab has one.
	/// </summary>
	public DialogFrame Dialog
	{
		get
		{
			if (!dialog)
			{
				dialog = GetComponentInChildren<DialogFrame>(true);
			}
			return dialog;
		}
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}

	/// <summary>
	/// Called by RootUI each time the dialog becomes the top one.
	/// </summary>
	public virtual void DialogShown()
	{
	}

	internal void Show()
	{
		TransitionDialogIn();
		DialogShown();
	}

	internal void Hide()
	{
		TransitionDialogOut();
	}

	protected virtual void TransitionDialogIn()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// An open dialog is hidden; a closed one is destroyed.
	/// </summary>
	protected virtual void TransitionDialogOut()
	{
		if (IsClosed)
		{
			Destroy(gameObject);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public virtual void Close()
	{
		if (IsClosed)
		{
			return;
		}
		IsClosed = true;
		if (RootUI.HasInstance())
		{
			RootUI.Instance.RemoveDialog(this);
		}
		TransitionDialogOut();
		if (Closed != null)
		{
			Closed(this);
		}
	}

	/// <summary>
	/// The close button of the dialog's frame calls this.
	/// </summary>
	protected virtual void CloseClicked()
	{
		Close();
	}

	public virtual void CloseFromBackground()
	{
		Close();
	}

	public virtual void CloseFromEscKey()
	{
		Close();
	}
}
