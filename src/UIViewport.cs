using UnityEngine;

/// <summary>
/// This script will help you set up a perfectly dynamically adjustable UI perspective camera.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Reference camera.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Top-left corner used for the viewport calculations.
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Bottom-right corner used for the viewport calculations.
	/// </summary>

	public Transform bottomRight;

	/// <summary>
	/// Camera's size at which the rect corners reach the specified margins.
	/// </summary>

	public float fullSize = 1f;

	/// <summary>
	/// Set in Start; LateUpdate relies on it and on sourceCamera being set.
	/// </summary>
	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 p0 = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 p1 = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Rect is in 0..1 screen fractions, with y taken from the lower marker because screen
			// y grows upward. Markers at (100,500) and (300,200) on a 1000x1000 screen give (0.1,
			// 0.2, 0.2, 0.3).
			Rect rect = new Rect(
				p0.x / Screen.width,
				p1.y / Screen.height,
				(p1.x - p0.x) / Screen.width,
				(p0.y - p1.y) / Screen.height);

			// Size follows rect height, so rect height 0.3 with fullSize 1 gives size 0.3.
			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
