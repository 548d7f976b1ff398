using UnityEngine;

/// <summary>
/// Allows us to automatically replace our own instance by a prefab with the same orientation and rotation.
/// </summary>
public class AutoPrefabReplacer : MonoBehaviour
{
    public GameObject prefab = null;

    /// <summary>
    /// Swaps this placeholder for a prefab copy with the same world pose and parent.
    /// </summary>
    void Awake()
    {
        GameObject go = (GameObject)Object.Instantiate(prefab, transform.position, transform.rotation);
        if (transform.parent)
        {
            go.transform.parent = transform.parent;
        }

        Destroy(gameObject);
    }
}
