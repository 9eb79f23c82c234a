/*
 * Base for sidebar pages. SetPageStack stores the stack and sizes the page, and Interactable
 * follows the stack's CanInteract.
 */
using UnityEngine;

public abstract class SideBarPage : MonoBehaviour
{
  protected SideBarContent pageStack;

  public bool Interactable
  {
    get { return pageStack == null || pageStack.CanInteract(); }
  }
  
  public virtual void SetPageStack( SideBarContent paginator , int height )
  {
    pageStack = paginator;
    UIWidget widget = GetComponent<UIWidget>();
    if(widget)
    {
      widget.height = height;
    }
  }
}
