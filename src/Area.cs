/*
 * Forwards the center calculation to the assigned AreaDef, which must be set.
 */
using UnityEngine;

public class Area : MonoBehaviour {

    public AreaDef defs;

    public void CalculateCenter(out Vector3 center) {
        defs.CalculateCenter (out center);
    }
}
