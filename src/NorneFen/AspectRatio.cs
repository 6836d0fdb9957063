/*
 * In edit mode only, every frame copies the public aspectRatio onto the attached camera, so the
 * value can be edited in the inspector; Start first seeds it from the camera.
 */
using UnityEngine;
using NorneFen;

namespace NorneFen
{
	[RequireComponent(typeof(Camera))]
	[ExecuteInEditMode]
	public class AspectRatio : MonoBehaviour
	{
		protected Camera mCamera;
		public float aspectRatio = 0;
		
		#region MonoBehaviour
		void Start()
		{
			mCamera = GetComponent<Camera>();

			aspectRatio = mCamera.aspect;
		}
		void Update()
		{
			if(Application.isPlaying)
			{
				return;
			}
			mCamera.aspect = aspectRatio;
		}
		#endregion
	}
}
