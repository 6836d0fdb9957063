/*
 * Turns the object about its local Z axis once every rotationDuration seconds, with the angle
 * falling over time; Start caches the transform that Update writes each frame.
 */
using UnityEngine;

namespace NorneFen.UI {
    public class UIRotating : MonoBehaviour {
        private Transform mTransform;
        private float mRotationTime, mDegreeZ;
        public float rotationDuration = 2.0f; // time for 360 degree rotation

        // Use this for initialization
        void Start()
        {
            mTransform = transform;
        }

        // Update is called once per frame
        void Update()
        {
            mRotationTime += Time.deltaTime;
            if (mRotationTime >= rotationDuration) {
                // Subtracting keeps the leftover time, so turns don't drift.
                mRotationTime -= rotationDuration;
            }
            
            // Angle drops from 360 to 0 per cycle; with duration 2 and 0.5 seconds elapsed, it is
            // 270.
            mDegreeZ = Mathf.Lerp(360f, 0f, mRotationTime / rotationDuration);
            mTransform.localRotation = Quaternion.Euler(0, 0, mDegreeZ);
        }
    }

}
