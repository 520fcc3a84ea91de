using System;
using UnityEngine;


    ///<summary>Used for UI objects in world space, and billboard sprites.  Will ensure a transform
    ///is always facing the main camera.</summary>
    [RequireComponent (typeof (Transform))]
    public class LookAtMainCamera : MonoBehaviour
    {
        // Specify whether you want to allow rotating around any axis
        public bool lockX, lockY, lockZ;

        // Find the Main Camera Object
        void Start (){
            // Without a camera tagged MainCamera the component is disabled.
            if (Camera.main == null) {
                this.enabled = false;
            }
        }
        
        
        // Update is called once per frame
        void Update()
        {
            //store our original rotation
            Vector3 oRot = transform.localEulerAngles;
            
            //rotate just like we normally would
            transform.LookAt(Camera.main.transform);
            
            //determine which ones we don't want rotated
            Vector3 tRot = new Vector3(
                    (lockX == true) ? oRot.x : transform.localEulerAngles.x,
                    (lockY == true) ? oRot.y : transform.localEulerAngles.y,
                    (lockZ == true) ? oRot.z : transform.localEulerAngles.z);
            
            //reset the rotation
            transform.localEulerAngles = tRot;
        }
    }
