/*
 * Exposes the last awoken instance statically so its tutorial screen reference is reachable.
 */
using UnityEngine;

public class GamePrefabsAbstract : MonoBehaviour
{
    public static GamePrefabsAbstract instanceAbstract;
    
    public TutorialScreen tutorialScreen;

    protected virtual void Awake()
    {
        instanceAbstract = this;
    }
}
