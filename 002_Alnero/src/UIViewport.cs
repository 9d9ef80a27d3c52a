/*
 * Makes this camera render only the screen rectangle between two anchor transforms, as seen by a
 * source camera. It also scales the orthographic size with that rectangle's height, in edit mode
 * too.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1f;
    private Camera mCam;

    private void LateUpdate()
    {
        if ((this.topLeft != null) && (this.bottomRight != null))
        {
            Vector3 topLeftScreen = this.sourceCamera.WorldToScreenPoint(this.topLeft.position);
            Vector3 bottomRightScreen = this.sourceCamera.WorldToScreenPoint(this.bottomRight.position);
            // Screen y grows upward, so the bottom-right anchor gives the rect's origin y. On a
            // 1000x800 screen, anchors at (100,600) and (500,200) give (0.1, 0.25, 0.4, 0.5).
            Rect rect = new Rect(topLeftScreen.x / Screen.width, bottomRightScreen.y / Screen.height, (bottomRightScreen.x - topLeftScreen.x) / Screen.width, (topLeftScreen.y - bottomRightScreen.y) / Screen.height);
            // Orthographic size scales with the viewport's height fraction; the height of 0.5
            // above halves fullSize.
            float size = this.fullSize * rect.height;
            if (rect != this.mCam.rect)
            {
                this.mCam.rect = rect;
            }
            if (this.mCam.orthographicSize != size)
            {
                this.mCam.orthographicSize = size;
            }
        }
    }

    private void Start()
    {
        this.mCam = base.camera;
        if (this.sourceCamera == null)
        {
            // Falls back to the main camera when no source camera is assigned.
            this.sourceCamera = Camera.main;
        }
    }
}
