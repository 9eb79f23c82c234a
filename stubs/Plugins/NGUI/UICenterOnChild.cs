// Stand-in for NGUI's UICenterOnChild: marks a scroll view that centres on its nearest child.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
}
