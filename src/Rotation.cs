/*
 * On Awake, starts an endlessly looping z-axis rotation tween that covers a full turn every
 * duration seconds, going from 180 to -180 by default or from -180 to 180 when ccw is set.
 */
using UnityEngine;

public class Rotation : MonoBehaviour
{
    public bool ccw = false;
    public int duration = 2;

    void Awake()
    {
        if ( !ccw )
        {
            TweenRotation tw = TweenRotation.Begin( this.gameObject, duration, Quaternion.Euler( 0, 0, 180 ) );
            tw.from = new Vector3( 0, 0, 180 );
            tw.to = new Vector3( 0, 0, -180 );
            tw.style = UITweener.Style.Loop;
        }
        else
        {
            TweenRotation tw = TweenRotation.Begin( this.gameObject, duration, Quaternion.Euler( 0, 0, 180 ) );
            tw.from = new Vector3( 0, 0, -180 );
            tw.to = new Vector3( 0, 0, 180 );
            tw.style = UITweener.Style.Loop;
        }
    }
}
