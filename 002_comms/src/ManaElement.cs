using UnityEngine;

/// <summary>
/// One particle of mana flying from a fallen building to the mana bar; its animator gives it back
/// when it arrives.
/// </summary>
public class ManaElement : MonoBehaviour
{
}
