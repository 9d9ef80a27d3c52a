/*
 * Shrinks a collected room treasure away. TriggerHit creates a named effect object through
 * CutSceneManager once, and FixedUpdate then scales the parent down. At the end it fades that
 * effect out, notifies RoomEditor and destroys the parent.
 */
using UnityEngine;

public class TreasurePickupRoom : MonoBehaviour 
{
    private bool m_bCollected;
    private GameObject m_FXObject;
    private float m_CurScale = 1.0f;
	
    void Start()
    {
    }

    void FixedUpdate()
    {
        if (m_bCollected)
        {
            // Starts at 1, as set by TriggerHit, and shrinks 11 % per fixed step, passing 0.03
            // after 31 steps.
            m_CurScale *= 0.89f;
            transform.parent.localScale = new Vector3(m_CurScale, m_CurScale, m_CurScale);

            if (m_CurScale <= 0.03f)
            {
                ParticleFader Fader = m_FXObject.GetComponent(typeof(ParticleFader)) as ParticleFader;
                if (Fader != null)
                {
                    Fader.FadeOut(); 
                }
				RoomEditor.instance.OnTreasureCollectedEvent();
                enabled = false;

                // DESTROY
                Object.Destroy(transform.parent.gameObject);
            }
        }
    }

    public void TriggerHit()
    {
        if (m_bCollected) { return; }
        m_bCollected = true;
        m_CurScale = 1.0f;

        // m_FXObject is filled through the ref argument and read again when the shrink finishes.
        CutSceneManager.instance.ActionCreateObject("LikeRoomFX", transform.position.x, transform.position.y, transform.position.z, 0.0f, "pfbGameTreasurePickkUpFX", false, "", "", false, ref m_FXObject);
        CutSceneManager.instance.ActionSetFXText("LikeRoomFX", "TREASURE_COLLECTED");
    }
} 
