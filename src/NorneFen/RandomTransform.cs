/*
 * Spawns cloneCount copies from the non-clone original in Start. Each clone then jumps every frame
 * to a random local position within the per-axis ranges and takes a random uniform scale. The
 * original itself stays still.
 */
using UnityEngine;

using NorneFen;

namespace NorneFen
{
    public class RandomTransform : MonoBehaviour
    {
        /// <summary>
        /// Each Vector2 is read as (min, max) for Random.Range.
        /// </summary>
        public Vector2 moveRangeX = new Vector2(-100, 100);
        public Vector2 moveRangeY = new Vector2(-100, 100);
        public Vector2 moveRangeZ = new Vector2(-100, 100);

        public Vector2 scaleRange = new Vector2(0.1f, 10);

        public bool rotateRandom = false;

        public int cloneCount = 100;

        public bool isClone = false;

        Transform mTransform;
        // Use this for initialization
        void Start()
        {
            mTransform = transform;
            if (isClone == false)
            {
                // isClone is true only while the copies are being made, then it is restored so the
                // original takes the early return in Update.
                isClone = true;

                for (int i = 0; i < cloneCount; ++i)
                {
                    NorneFen.Util.Generic.Instantiate(this);
                }

                isClone = false;
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (isClone == false)
            {
                return;
            }

            Vector3 position = new Vector3(
                Random.Range(moveRangeX.x, moveRangeX.y),
                Random.Range(moveRangeY.x, moveRangeY.y),
                Random.Range(moveRangeZ.x, moveRangeZ.y)
                );

            mTransform.localPosition = position;

            Vector3 scale = new Vector3(1, 1, 1);
            // One factor is used for all three axes. For example, 2.5 gives (2.5, 2.5, 2.5).
            scale *= Random.Range(scaleRange.x, scaleRange.y);
            mTransform.localScale = scale;
        }
    }

}
