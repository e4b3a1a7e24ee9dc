using UnityEngine;

/// <summary>
/// Sets up the camera's viewport rect to be within the transforms specified.
/// Useful for having multiple 3D views at the same time, perfect for split screen.
/// </summary>

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		// Without both markers the viewport is left unchanged.
		if (topLeft != null && bottomRight != null)
		{
			Vector3 topLeftPos = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 bottomRightPos = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Marker screen positions become a normalized rect. The bottom-right marker gives the
			// bottom edge because screen y grows upwards.
			Rect rect = new Rect(
				topLeftPos.x / Screen.width,
				bottomRightPos.y / Screen.height,
				(bottomRightPos.x - topLeftPos.x) / Screen.width,
				(topLeftPos.y - bottomRightPos.y) / Screen.height);

			// Orthographic size follows the rect height, so content keeps its full-screen scale.
			// For example, fullSize 1 and a half-height rect give a size of 0.5.
			float scale = fullSize * rect.height;

			// Assigns only on change, so properties aren't rewritten every frame.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != scale) mCam.orthographicSize = scale;
		}
	}
}
