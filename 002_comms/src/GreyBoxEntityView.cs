using UnityEngine;

/// <summary>
/// Marks a stand-in model (a grey box shown while the real art is missing or loading): it gets no
/// view components of its own.
/// </summary>
public class GreyBoxEntityView : MonoBehaviour
{
}
