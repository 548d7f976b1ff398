// Stands in for NGUI's UIFont: a bitmap font that labels can use.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
