/*
 * Drives one castle location object: whether it can be entered, whether its outer wall is shown,
 * and what task status its GUI marker shows. Lock and unlock arrive as static CastleManager
 * events, and each instance reacts only when the event names its own currentLocation. Task status
 * is read once, on the first Update after LocationGui has been assigned, and is later raised to
 * GREEN by TaskManager completion events. Wall fading runs one step per frame from Update, driven
 * by the fade flags. ReadJSON fills a lazily created data record and then copies its location and
 * title into the public fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


public class CastleLocation : MonoBehaviour
{
	public eLocationState currentState;
	public Transform cameraTarget;
	public Renderer rendererLocation;
	public GameObject outerWall;
	public BoxCollider locationCollider;
	public Character character;

	private Transform thisTransform;
	private MeshRenderer outerWallRenderer;
    private GuiCastleLocation locationGui;

	public eAlfeaLocation currentLocation = eAlfeaLocation.NULL;
	public string targetScene = string.Empty;
	public string title = string.Empty;
	private string currentTaskId = string.Empty;
    /// <summary>
    /// Starts at AMBER, which IsTaskActive treats as no task, until InitTaskState replaces it.
    /// </summary>
    private eLocationTaskState currentTaskState = eLocationTaskState.AMBER;
	private CastleLocationData data;

    private bool isTaskStateInitialised = false;

	private Color color = Color.black;
	private float startingAlpha = 1.0f;
	private float endAlpha = 1.0f;
	private float duration = 0.5f;
	private bool isFadeOutOn = false;
	private bool isFadeInOn = false;
	private float alpha = 0.0f;

	#region properties
	public eLocationState State {
        get { return currentState; }
        set { currentState = value; }
    }
    public eLocationTaskState TaskState {
        get { return currentTaskState; }
        set { currentTaskState = value; }
    }
    public eAlfeaLocation CurrentLocation {
        get { return currentLocation; }
        set { currentLocation = value; }
    }

	public Transform ThisTransform {
        get { return thisTransform; }
    }
	public Vector3 Position {
        get { return thisTransform.position; }
    }
    public Vector3 WallPosition {
        get { return outerWall.transform.position; }
    }

    public GuiCastleLocation LocationGui {
        get { return locationGui; }
        set { locationGui = value; }
    }

	public Character MainCharacter {
        get { return character; }
    }

    public string Title {
        // The stored title is passed through TextManager.GetText, so this returns that lookup's
        // result rather than the raw field.
        get { return TextManager.GetText(title); }
    }
    public string TargetScene {
        get { return targetScene; }
    }

    public bool IsTaskActive {
        // True for both RED (in progress) and GREEN (ready to harvest).
        get { return (currentTaskState != eLocationTaskState.AMBER) ? true : false; }
    }
    public string TaskItemName {
        get { return TaskManager.GetTaskItemName(currentTaskId); }
    }
    public double TaskTimeRemaining
    {
        get { return TaskManager.GetTaskTimeRemaining(currentTaskId); }
    }

    public bool IsInFrustrum {
        get { return rendererLocation.isVisible; }
    }

    #endregion properties

    /// <summary>
    /// Only an UNLOCKED location registers with GuiCastle and gets a clickable collider. The GUI is
    /// set to GREEN here, but if InitTaskState has not yet run, a later Update overwrites this with
    /// the real task state.
    /// </summary>
    public void InitDefaults() {
        if(eLocationState.UNLOCKED == currentState) {
            GuiCastle.instance.RegisterForGuiLocation(this);
            locationCollider.enabled = true;
        } else {
            locationCollider.enabled = false;
        }

        if(null != locationGui) {
            locationGui.ParentLocation = this;
            locationGui.TaskState = eLocationTaskState.GREEN;
        }
    }

    public bool IsUnlocked() {
        return (eLocationState.UNLOCKED == currentState) ? true : false;
    }

    /// <summary>
    /// Returns Vector3.zero when no character is set, so callers cannot tell a missing character
    /// from one standing at the origin.
    /// </summary>
    public Vector3 GetCharacterPosition() {
        if(null != character) {
            return character.transform.position;
        }
        return Vector3.zero;
    }

	#region unity_methods
    void Awake()
    {
        thisTransform = base.gameObject.transform;
		if(null != outerWall) {
			outerWallRenderer = outerWall.GetComponent<MeshRenderer>();
		}
    }
    
    void OnEnable() {
        // These are static events, so OnDisable must remove each handler again or the event would
        // keep calling this component after it is disabled or destroyed.
        CastleManager.LockLocation += OnLockLocation;
    	CastleManager.UnlockLocation += OnUnlockLocation;
		CameraMainMenu.ExitingNormalViewEvent += OnExitingNormalViewEvent;
		CameraMainMenu.ExitingZoomedViewEvent += OnExitingZoomedViewEvent;
		TaskManager.TaskCompletedEvent += OnTaskCompletedEvent;
    }
    void OnDisable() {
        CastleManager.LockLocation -= OnLockLocation;
    	CastleManager.UnlockLocation -= OnUnlockLocation;
		CameraMainMenu.ExitingNormalViewEvent -= OnExitingNormalViewEvent;
		CameraMainMenu.ExitingZoomedViewEvent -= OnExitingZoomedViewEvent;
		TaskManager.TaskCompletedEvent -= OnTaskCompletedEvent;
    }

    // Use this for initialization
    void Start () {
        isTaskStateInitialised = false;
	}

    // Update is called once per frame
	void Update () {
        // Task state waits until LocationGui is assigned, because InitTaskState writes to
        // locationGui without a null check. The flag keeps it to a single run.
        if(false == isTaskStateInitialised && null != locationGui) {
            InitTaskState();
            isTaskStateInitialised = true;
        }

		// Fade-in takes priority; fade-out only runs on frames when no fade-in is in progress.
		if(isFadeInOn) {
			FadeWallIn();
		} else if(isFadeOutOn) {
			FadeWallOut();
		}
	}
	#endregion unity_methods

	#region instance_methods
	private void InitFromData() {
		currentLocation = data.location;
		title = data.title;
    }

	private void InitTaskState() {
		// Only the first task id for this location is used. In progress gives RED, ready to
		// harvest gives GREEN, and anything else, or no tasks at all, gives AMBER.
		List<string> list = TaskManager.GetTaskIdsByLocation(currentLocation);
		if(null != list && list.Count > 0) {
			currentTaskId = list[0];
			if(TaskManager.IsTaskInProgress(currentTaskId)) {
				currentTaskState = eLocationTaskState.RED;
				locationGui.TaskState = currentTaskState;
			} else if(TaskManager.IsTaskReadyToHarvest(currentTaskId)) {
				currentTaskState = eLocationTaskState.GREEN;
				locationGui.TaskState = currentTaskState;
			} else {
				currentTaskState = eLocationTaskState.AMBER;
				locationGui.TaskState = currentTaskState;
			}
		} else {
			currentTaskState = eLocationTaskState.AMBER;
			locationGui.TaskState = currentTaskState;
		}
	}
	#endregion instance_methods

    #region event_handling
    private void OnTaskCompletedEvent(string taskId) {
		// Completion only updates the GUI; currentTaskState keeps its old value.
		if(taskId == currentTaskId) {
			locationGui.TaskState = eLocationTaskState.GREEN;
		}
	}

    private void OnDrawGizmos() {
        // thisTransform is set in Awake, so in edit mode before Awake nothing is drawn.
        if(null != thisTransform && null != cameraTarget) {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(thisTransform.position, cameraTarget.position);
        }
    }

	private void OnLockLocation(eAlfeaLocation loc) {
		// Locking an already locked location is ignored. The wall is shown at once, with no fade.
		if(currentLocation == loc && eLocationState.LOCKED != currentState) {
			currentState = eLocationState.LOCKED;
			if(null != locationCollider) {
				locationCollider.enabled = false;
			}
			if(null != outerWallRenderer) {
				outerWallRenderer.enabled = true;
			}
		}
	}
	
	private void OnUnlockLocation(eAlfeaLocation loc) {
		// Only a LOCKED location can be unlocked, so a repeated unlock event does nothing.
		if(currentLocation == loc && eLocationState.LOCKED == currentState) {
			currentState = eLocationState.UNLOCKED;
        	GuiCastle.instance.RegisterForGuiLocation(this);
        
			if(null != locationGui) {
				locationGui.ParentLocation = this;
				locationGui.TaskState = eLocationTaskState.GREEN;
			}
			if(null != locationCollider) {
				locationCollider.enabled = true;
			}
			// FARAGONDAS_OFFICE fades its wall out over several frames; every other location hides
			// the wall immediately.
			if(eAlfeaLocation.FARAGONDAS_OFFICE != loc) {
				if(null != outerWallRenderer) {
					outerWallRenderer.enabled = false;
				}
			} else {
				isFadeOutOn = true;
			}
		}
	}
	
	private void OnExitingNormalViewEvent() {
		if(eLocationState.ACTIVE == currentState) {
		}
	}
	
	private void OnExitingZoomedViewEvent() {
		// Leaving the zoomed view returns an ACTIVE location to UNLOCKED.
		if(eLocationState.ACTIVE == currentState) {
			currentState = eLocationState.UNLOCKED;
		}
	}

    #endregion event_handling

    #region handling_fading
	private void FadeWallIn() {
		//fade in wall color
        if(null == outerWall || null == outerWallRenderer || null == outerWallRenderer.material) return;
        if(false == outerWall.activeSelf) {
            return;
        }

		color = outerWallRenderer.material.color;
		if(color.a < 1.0f) {
			alpha = color.a;
			// With endAlpha 1 and duration 0.5, alpha rises by deltaTime * 2 per frame, so going
			// from 0 to 1 takes about half a second. The value is clamped to 1, and the next frame
			// ends the fade.
			alpha += (Time.deltaTime * endAlpha / duration);
			if(alpha > 1) {
				alpha = 1.0f;
			}
			color = new Color(color.r, color.g, color.b, alpha);
			outerWallRenderer.material.color = color;
		} else {
			isFadeInOn = false;
		}
	}

	private void FadeWallOut() {
		//fade out wall color
        if(null == outerWall || null == outerWallRenderer || null == outerWallRenderer.material) return;
        if(false == outerWall.activeSelf) {
            return;
        }
		color = outerWallRenderer.material.color;
		// With startingAlpha 1, duration 0.5 and a deltaTime of 0.02, alpha drops by 0.04 per
		// frame, reaching zero after about 25 frames. The renderer is disabled only on the
		// following frame, once alpha reads exactly 0.
		if(color.a > 0.0f) {
			alpha = color.a;
			alpha -= (Time.deltaTime * startingAlpha / duration);
			// Values below 0.01 snap to 0, so the color.a > 0 test is guaranteed to fail on the
			// next frame.
			if(alpha < 0.01f) {
				alpha = 0.0f;
			}
			color = new Color(color.r, color.g, color.b, alpha);
			outerWallRenderer.material.color = color;
		} else {
			outerWallRenderer.enabled = false;
			isFadeOutOn = false;
		}
	}
	#endregion handling_fading

    #region JSON_methods
    public void ReadJSON(JSON node) {
        // The data record is created on the first read and seeded with the current location, so
        // InitFromData leaves currentLocation unchanged.
        if(null == data) {
            data = new CastleLocationData();
            data.location = currentLocation;
        }

        bool DEBUG = true;
        JSON locJSON = node.ToJSON("location");

        // The title is overwritten only when the "location" node contains one; otherwise the
        // previous title is kept.
        if(null != locJSON["title"]) {
            data.title = locJSON.ToString("title");
            if(DEBUG) Utils.DebugLog("title: " + data.title);
        }

        InitFromData();
	}

    /// <summary>
    /// Writes the same "location" → "title" shape that ReadJSON reads, but only the title; location
    /// and task state are not saved.
    /// </summary>
    public JSON WriteJSON() {
        JSON anode = new JSON();
        JSON locJSON = new JSON();

        locJSON["title"] = title;

        //root node
        anode["location"] = locJSON;

        return anode;
    }

    #endregion JSON_methods
}
