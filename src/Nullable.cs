/*
 * Lets any Nullable instance be tested as a bool, which is true when the instance is non-null.
 */
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public class Nullable {

    public static implicit operator bool(Nullable o) {
        return o != null;
    }
}
