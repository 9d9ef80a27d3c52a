using UnityEngine;

/// <summary>
/// The touch state and the room's view: a point of interest (POI, in the units RoomEditor turns
/// into the camera position: 160 to a world unit across, 95 down, turned by the isometric angle)
/// eases toward a destination kept inside the room's RoomScrollBounds, with a zoom scale. Made on
/// first use; the scene calls Init() and Update() itself.
/// </summary>
public class playarea
{
	private static playarea m_Instance = null;

	private float m_MouseX;
	private float m_MouseY;
	private float m_MouseX2;
	private float m_MouseY2;
	private bool m_bMouseDown;
	private bool m_bMouseDown2;

	private float m_PlayAreaXPOI;
	private float m_PlayAreaYPOI;
	private float m_DestPlayAreaXPOI;
	private float m_DestPlayAreaYPOI;
	private float m_ZoomScale = 1.0f;
	private RoomScrollBounds m_Bounds = new RoomScrollBounds();
	private Camera m_RenderCamera;
	private GameObject m_TrackedObject;

	public static playarea instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new playarea();
			}

			return m_Instance;
		}
	}

	/// <summary>
	/// Takes the scene's RoomInfo bounds (the defaults where there is none) and starts at their
	/// default view and zoom.
	/// </summary>
	public void Init()
	{
		GameObject RoomInfoObj = GameObject.Find("RoomInfo");
		RoomInfo Info = RoomInfoObj != null ? RoomInfoObj.GetComponent<RoomInfo>() : null;
		m_Bounds = (Info != null ? Info.m_ScrollBounds : null) ?? new RoomScrollBounds();

		GameObject RenderCameraObj = GameObject.Find("RenderCamera");
		m_RenderCamera = RenderCameraObj != null ? RenderCameraObj.GetComponent<Camera>() : Camera.main;

		m_PlayAreaXPOI = m_DestPlayAreaXPOI = m_Bounds.m_DefaultX;
		m_PlayAreaYPOI = m_DestPlayAreaYPOI = m_Bounds.m_DefaultY;
		m_ZoomScale = m_Bounds.m_DefaultZoom;
		m_TrackedObject = null;
		m_bMouseDown = m_bMouseDown2 = false;
	}

	/// <summary>
	/// Reads this frame's touch: the first finger as the mouse, a second finger apart.
	/// </summary>
	public void Update()
	{
		m_MouseX = Input.mousePosition.x;
		m_MouseY = Input.mousePosition.y;
		m_bMouseDown = Input.GetMouseButton(0);
		m_bMouseDown2 = Input.touchCount > 1 && Input.GetTouch(1).phase != TouchPhase.Ended && Input.GetTouch(1).phase != TouchPhase.Canceled;
		if (m_bMouseDown2)
		{
			m_MouseX2 = Input.GetTouch(1).position.x;
			m_MouseY2 = Input.GetTouch(1).position.y;
		}
	}

	public float GetMouseX()
	{
		return m_MouseX;
	}

	public float GetMouseY()
	{
		return m_MouseY;
	}

	public float GetMouseX2()
	{
		return m_MouseX2;
	}

	public float GetMouseY2()
	{
		return m_MouseY2;
	}

	public Vector3 GetMouseXY()
	{
		return new Vector3(m_MouseX, m_MouseY, 0.0f);
	}

	public bool GetMouseDownStatus()
	{
		return m_bMouseDown;
	}

	public bool GetMouseDown2Status()
	{
		return m_bMouseDown2;
	}

	public float GetPlayAreaXPOI()
	{
		return m_PlayAreaXPOI;
	}

	public float GetPlayAreaYPOI()
	{
		return m_PlayAreaYPOI;
	}

	public float GetDestPlayAreaXPOI()
	{
		return m_DestPlayAreaXPOI;
	}

	public float GetDestPlayAreaYPOI()
	{
		return m_DestPlayAreaYPOI;
	}

	/// <summary>
	/// Sets where the view goes (it eases there); this ends any camera tracking.
	/// </summary>
	public void SetPlayAreaXPOI(float X)
	{
		m_DestPlayAreaXPOI = X;
		m_TrackedObject = null;
	}

	public void SetPlayAreaYPOI(float Y)
	{
		m_DestPlayAreaYPOI = Y;
		m_TrackedObject = null;
	}

	/// <summary>
	/// Sets where the view is now, and stays.
	/// </summary>
	public void SetRealPlayAreaXPOI(float X)
	{
		m_PlayAreaXPOI = m_DestPlayAreaXPOI = X;
	}

	public void SetRealPlayAreaYPOI(float Y)
	{
		m_PlayAreaYPOI = m_DestPlayAreaYPOI = Y;
	}

	public float GetPlayAreaZoomScale()
	{
		return m_ZoomScale;
	}

	public void SetPlayAreaZoomScale(float Zoom)
	{
		m_ZoomScale = Zoom;
	}

	public float GetMinZoomScale()
	{
		return m_Bounds.m_MinZoom;
	}

	public float GetMaxZoomScale()
	{
		return m_Bounds.m_MaxZoom;
	}

	/// <summary>
	/// Keeps the destination and the zoom inside the room's bounds.
	/// </summary>
	public void ClampGamePOI()
	{
		m_DestPlayAreaXPOI = Mathf.Clamp(m_DestPlayAreaXPOI, m_Bounds.m_MinX, m_Bounds.m_MaxX);
		m_DestPlayAreaYPOI = Mathf.Clamp(m_DestPlayAreaYPOI, m_Bounds.m_MinY, m_Bounds.m_MaxY);
		m_ZoomScale = Mathf.Clamp(m_ZoomScale, m_Bounds.m_MinZoom, m_Bounds.m_MaxZoom);
	}

	/// <summary>
	/// Follows the tracked object, then closes the gap to the destination at a rate of 10 a second.
	/// </summary>
	public void UpdatePlayAreaPOI(float fDeltaTime)
	{
		if (m_TrackedObject != null)
			MoveToWorldPosition(m_TrackedObject.transform.position);

		float Step = Mathf.Clamp01(fDeltaTime * 10.0f);
		m_PlayAreaXPOI += (m_DestPlayAreaXPOI - m_PlayAreaXPOI) * Step;
		m_PlayAreaYPOI += (m_DestPlayAreaYPOI - m_PlayAreaYPOI) * Step;
	}

	/// <summary>
	/// Sends the view to centre on the world position: the camera point at the render camera's
	/// height that looks at it along the camera's forward, in POI units as
	/// RoomEditor.UpdatePlayAreaFromCamera reckons them.
	/// </summary>
	public void MoveToWorldPosition(Vector3 Position)
	{
		Transform CameraTransform = m_RenderCamera.transform;
		Vector3 Forward = CameraTransform.forward;
		Vector3 CameraPos = Position + Forward * ((CameraTransform.position.y - Position.y) / Forward.y);

		int Angle = RoomEditor.instance.GetIsometricAngle();
		float Turn = (Angle % 2 == 0) ? -0.78539f : 0.78539f;
		if (Angle >= 2)
			CameraPos = -CameraPos;
		m_DestPlayAreaXPOI = (CameraPos.x * Mathf.Cos(Turn) - CameraPos.z * Mathf.Sin(Turn)) * 160.0f;
		m_DestPlayAreaYPOI = (CameraPos.x * Mathf.Sin(Turn) + CameraPos.z * Mathf.Cos(Turn)) * 95.0f;
		ClampGamePOI();
	}

	/// <summary>
	/// The view follows the object until the POI is set.
	/// </summary>
	public void SetCameraTracking(GameObject Target)
	{
		m_TrackedObject = Target;
	}
}
