/*
 * Turns a hit on the like button into a one-shot sequence: TriggerHit plays a sound and spawns a
 * text effect, then FixedUpdate shrinks the parent object each step until it is nearly gone. At
 * that point it fades the effect, notifies the room editor, removes both cutscene objects and
 * destroys the parent. TriggerHit must run first, since it sets the flag and fills m_FXObject
 * through the ref argument.
 */
using UnityEngine;

public class LikeRoom : MonoBehaviour
{
	//--------------------
	// Member Data
	//--------------------

	private bool m_bLiked = false;
	private GameObject m_FXObject = null;
	private float m_CurScale = 1.0f;

	//--------------------
	// Main Methods
	//--------------------

	// Use this for initialization
	void Start()
	{
	}

	// Shrink the button away once the room has been liked
	void FixedUpdate()
	{
		if (m_bLiked)
		{
			// Starting from 1.0 and multiplying by 0.89 each fixed step, the scale first drops to
			// 0.03 or below on step 31, because 0.89^30 is about 0.0303.
			m_CurScale *= 0.89f;
			transform.parent.localScale = new Vector3(m_CurScale, m_CurScale, m_CurScale);

			if (m_CurScale <= 0.03f)
			{
				ParticleFader fader = m_FXObject.GetComponent(typeof(ParticleFader)) as ParticleFader;
				if (fader != null)
				{
					fader.FadeOut();
				}

				RoomEditor.instance.OnLikeRoomButtonEvent();
				CutSceneManager.instance.ActionRemoveObject("LikeButton");
				CutSceneManager.instance.ActionRemoveObject("LikeRoomFX");
				Destroy(transform.parent.gameObject);
			}
		}
	}

	// Called when the like button is hit
	public void TriggerHit()
	{
		// Later hits are ignored, so the sound and the effect are spawned only once.
		if (m_bLiked)
		{
			return;
		}

		if (SoundFXManager.instance != null)
		{
			SoundFXManager.instance.PlaySound("LikeRoom", 1.0f);
		}

		m_bLiked = true;
		m_CurScale = 1.0f;

		CutSceneManager.instance.ActionCreateObject("LikeRoomFX", transform.position.x, transform.position.y, transform.position.z, 0.0f, "pfbSpellStartFX", false, string.Empty, string.Empty, false, ref m_FXObject);
		CutSceneManager.instance.ActionSetFXText("LikeRoomFX", "ROOM_LIKED");
	}
}
