using UnityEngine;

namespace World
{
    /// <summary>
    /// Says what may be done to a selectable world object: whether it can be moved and turned,
    /// and which tilt axes stay fixed while it is turned.
    /// </summary>
    public class Transformable : Selectable
    {
        public bool isTranslatable = true;
        public bool isRotatable = true;

        /// <summary>
        /// A locked axis keeps the angle it had at Start, however the object is turned.
        /// </summary>
        public bool lockRotationX;
        public bool lockRotationZ;

        private Vector3 startAngles;

        protected virtual void Start()
        {
            startAngles = transform.eulerAngles;
        }

        protected virtual void LateUpdate()
        {
            if (!lockRotationX && !lockRotationZ)
                return;

            Vector3 angles = transform.eulerAngles;
            if (lockRotationX)
                angles.x = startAngles.x;
            if (lockRotationZ)
                angles.z = startAngles.z;
            transform.eulerAngles = angles;
        }
    }
}
