using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walks an AI character over the room's tile grid to where it is sent, around the tiles that
/// LevelManager reports blocked, turning to face its way, and plays the character's animations
/// (the Animation of its model, a child): the walk cycle while walking, custom ones when asked,
/// and the idle one otherwise.
/// </summary>
public class PathFollowingObject : MonoBehaviour
{
	/// <summary>
	/// Named by cutscene scripts (SetAIObjectMode, any case). A PlayerControlled character also
	/// walks to where the player touches the floor.
	/// </summary>
	public enum eActivityType
	{
		Scripted,
		PlayerControlled
	}

	public float m_WalkSpeed = 1.0f;	// world units per second
	public float m_TurnSpeed = 360.0f;	// degrees per second
	public string m_IdleAnim = "idle";
	public string m_WalkAnim = "walk";
	public float m_WalkCycleDistance = 1.0f;	// distance covered by one walk cycle

	private eActivityType m_ActivityMode = eActivityType.Scripted;
	private bool m_bPaused = false;

	// World points still to reach, the destination last.
	private List<Vector3> m_Path = new List<Vector3>();
	private bool m_bEndRotation = false;
	private float m_EndRotation = 0.0f;

	private List<string> m_AnimQueue = new List<string>();
	// The custom animation playing, null when none.
	private string m_CustomAnim = null;
	private bool m_bDontBlend = false;
	private Animation m_Animation = null;

	public eActivityType GetActivityMode()
	{
		return m_ActivityMode;
	}

	public void SetActivityMode(eActivityType Mode)
	{
		m_ActivityMode = Mode;
	}

	public void PauseAI(bool bPause)
	{
		m_bPaused = bPause;
	}

	/// <summary>
	/// A destination that cannot be reached leaves the character where it is.
	/// </summary>
	public void SetDestination(Vector3 Pos)
	{
		m_bEndRotation = false;
		FindPath(Pos);
	}

	/// <summary>
	/// Rot is the Y angle, in degrees, to turn to once there.
	/// </summary>
	public void SetDestinationWithEndRotation(Vector3 Pos, float Rot)
	{
		m_bEndRotation = FindPath(Pos);
		m_EndRotation = Rot;
	}

	/// <summary>
	/// Distance on the floor only; Rot is not compared.
	/// </summary>
	public bool IsNearPosition(Vector3 Pos, float Rot, float Tolerance)
	{
		Vector3 Offset = transform.position - Pos;
		Offset.y = 0.0f;
		return Offset.magnitude <= Tolerance;
	}

	/// <summary>
	/// True when it has arrived, turned and played every custom animation it was given.
	/// </summary>
	public bool IsIdle()
	{
		return m_Path.Count == 0 && !m_bEndRotation && m_CustomAnim == null && m_AnimQueue.Count == 0;
	}

	/// <summary>
	/// Plays AnimList in turn (after arriving, if walking), then ReturnAnim as the new idle.
	/// ReturnAnim may give variants split by '-'; Choice picks one, e.g. the variant matching the
	/// random pick of the sequence.
	/// </summary>
	public void PlayAnim(List<string> AnimList, string ReturnAnim, bool DontBlend, int Choice)
	{
		string[] ReturnAnims = ReturnAnim.Split('-');
		m_IdleAnim = ReturnAnims[Choice % ReturnAnims.Length];
		m_AnimQueue = new List<string>(AnimList);
		m_CustomAnim = null;
		m_bDontBlend = DontBlend;
	}

	public void SetWalkAnim(string AnimName, float CycleDistance)
	{
		m_WalkAnim = AnimName;
		m_WalkCycleDistance = CycleDistance;
		if (m_Path.Count > 0)
		{
			PlayWalk();
		}
	}

	void Start()
	{
		PlayClip(m_IdleAnim, true, false);
	}

	void Update()
	{
		if (m_bPaused)
		{
			return;
		}

		if (m_Path.Count > 0)
		{
			Vector3 Way = m_Path[0] - transform.position;
			Way.y = 0.0f;
			if (Way != Vector3.zero)
			{
				Turn(Quaternion.LookRotation(Way));
			}
			transform.position = Vector3.MoveTowards(transform.position, m_Path[0], m_WalkSpeed * Time.deltaTime);
			if (transform.position == m_Path[0])
			{
				m_Path.RemoveAt(0);
				if (m_Path.Count == 0)
				{
					PlayClip(m_IdleAnim, true, true);
				}
			}
			return;
		}

		if (m_bEndRotation)
		{
			m_bEndRotation = !Turn(Quaternion.Euler(0.0f, m_EndRotation, 0.0f));
		}

		if (m_CustomAnim != null && m_Animation != null && m_Animation.IsPlaying(m_CustomAnim))
		{
			return;
		}
		if (m_AnimQueue.Count > 0)
		{
			m_CustomAnim = m_AnimQueue[0];
			m_AnimQueue.RemoveAt(0);
			PlayClip(m_CustomAnim, false, !m_bDontBlend);
		}
		else if (m_CustomAnim != null)
		{
			m_CustomAnim = null;
			PlayClip(m_IdleAnim, true, !m_bDontBlend);
		}
	}

	// The tile under a world point: tiles run along +x and -z from the origin.
	private Vector2i ToTile(Vector3 Pos)
	{
		float TileSize = LevelManager.m_GridTileSize;
		return new Vector2i(Mathf.FloorToInt(Pos.x / TileSize), Mathf.FloorToInt(-Pos.z / TileSize));
	}

	// Through the centres of the tiles of the shortest way, then to Pos itself. False when there
	// is no way.
	private bool FindPath(Vector3 Pos)
	{
		m_Path.Clear();
		m_AnimQueue.Clear();
		m_CustomAnim = null;
		Vector2i Tile = ToTile(transform.position);
		List<Vector2i> Steps = new ShortestPathGraphSearch<Vector2i, Vector2i>(new ShortestPathFinder()).GetShortestPath(Tile, ToTile(Pos));
		if (Steps == null)
		{
			return false;
		}
		float TileSize = LevelManager.m_GridTileSize;
		Pos.y = transform.position.y;
		for (int i = 0; i < Steps.Count - 1; ++i)
		{
			Tile += Steps[i];
			m_Path.Add(new Vector3((Tile.x + 0.5f) * TileSize, Pos.y, -(Tile.y + 0.5f) * TileSize));
		}
		m_Path.Add(Pos);
		PlayWalk();
		return true;
	}

	// True once facing Target.
	private bool Turn(Quaternion Target)
	{
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Target, m_TurnSpeed * Time.deltaTime);
		return transform.rotation == Target;
	}

	// One walk cycle per m_WalkCycleDistance walked.
	private void PlayWalk()
	{
		if (PlayClip(m_WalkAnim, true, true))
		{
			AnimationState State = m_Animation[m_WalkAnim];
			State.speed = m_WalkSpeed * State.length / m_WalkCycleDistance;
		}
	}

	// False when the model has no Animation.
	private bool PlayClip(string Name, bool bLoop, bool bBlend)
	{
		if (m_Animation == null)
		{
			m_Animation = GetComponentInChildren<Animation>();
			if (m_Animation == null)
			{
				return false;
			}
		}
		AnimationState State = m_Animation[Name];
		State.wrapMode = bLoop ? WrapMode.Loop : WrapMode.Once;
		State.speed = 1.0f;
		if (bBlend)
		{
			m_Animation.CrossFade(Name);
		}
		else
		{
			m_Animation.Play(Name);
		}
		return true;
	}
}
