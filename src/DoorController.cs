/*
 * Swings an object about its local Y axis between a closed angle and an open angle when it is
 * clicked. Start snaps the object to its starting angle. Update then eases it toward the current
 * target every frame, while OnMouseUp only swaps the target.
 */
using UnityEngine;

public class DoorController : MonoBehaviour
{

    public float closedYRot;
    public float openYRot;
    float wantRot;
    bool isOpen = false;
    float startRotX;
    float startRotZ;
    public float speedMult = 1.0f;

    public bool startOpen = false;
    // Use this for initialization
    void Start()
    {
        // The X and Z tilt from the scene is kept, so only the Y angle ever changes.
        startRotX = transform.localRotation.eulerAngles.x;
        startRotZ = transform.localRotation.eulerAngles.z;
        if (startOpen)
        {
            wantRot = openYRot;
        }
        else
        {
            wantRot = closedYRot;
        }
        transform.localRotation = Quaternion.Euler(startRotX, wantRot, startRotZ);
        isOpen = startOpen;
    }

    // Update is called once per frame
    void Update()
    {
        // Quaternion.Lerp clamps its factor to 0..1. Using deltaTime * speedMult gives an easing
        // that slows as it nears the target, and a frame where the factor reaches 1 snaps straight
        // to it.
        transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(startRotX, wantRot, startRotZ), Time.deltaTime * speedMult);
    }

    /// <summary>
    /// Unity calls this on a release that began on this object's collider. The target and the state
    /// flip together, so a click during a swing reverses it.
    /// </summary>
    private void OnMouseUp()
    {
        if (isOpen)
        {
            wantRot = closedYRot;
            isOpen = false;
        }
        else
        {
            wantRot = openYRot;
            isOpen = true;
        }
    }

}
