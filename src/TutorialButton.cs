/*
 * Hint finger marker that starts hidden and is shown when Activate is called.
 */
using UnityEngine;

public class TutorialButton : MonoBehaviour
{
    [Required] public GameObject hintFinger;


    void Awake()
    {
        NGUITools.SetActive(hintFinger, false);
    }

    internal void Activate()
    {
        NGUITools.SetActive(hintFinger, true);
    }
}
