/*
 * Base for menu buttons. It requires a button, a scale effect and a collider, and gives subclasses
 * a Sync hook for their visibility.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
[RequireComponent(typeof(UIButtonScale))]
[RequireComponent(typeof(BoxCollider))]
public class SimpleButton : MonoBehaviour
{
    public void OnApplicationPause(bool paused)
    {
    }

    public void OnApplicationFocus(bool focusStatus)
    {
    }

    protected virtual void Sync()
    {
        Debug.Log("Virtual sync of simple button: " + name);
    }

    internal void SyncInternal()
    {
        Sync();
    }
}
