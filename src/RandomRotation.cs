/*
 * On Awake, picks each Euler axis uniformly between from and to and applies the result as the
 * local rotation.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;

    public void Awake()
    {
        Vector3 rot = new Vector3( Random.Range( from.x, to.x ), Random.Range( from.y, to.y ), Random.Range( from.z, to.z ) );
        transform.localRotation = Quaternion.Euler( rot );
    }
}
