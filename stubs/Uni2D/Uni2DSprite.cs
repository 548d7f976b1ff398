// Stands in for the Uni2D asset's sprite component (the game only looks it up).
using UnityEngine;

public class Uni2DSprite : MonoBehaviour
{
}
