/*
 * On Awake, spawns the prefab at this object's position and rotation under the same parent, then
 * destroys itself; with no prefab it only logs a warning and stays.
 */
using UnityEngine;

public class AutomaticPrefabSpawner : MonoBehaviour
{
    public GameObject prefab = null;

    void Awake()
    {
        if (prefab == null)
        {
            Debug.LogWarning("Prefab not set for AutomaticPrefabSpawner");
            return;
        }

        GameObject go = (GameObject)Object.Instantiate(prefab, transform.position, transform.rotation);
        if (transform.parent)
        {
            go.transform.parent = transform.parent;
        }

        Destroy(gameObject);
    }
}
