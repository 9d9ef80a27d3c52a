/*
 * Shrinks a collected treasure away and records the pickup. TriggerHit marks it once and spawns a
 * particle effect. FixedUpdate then scales the grandparent container down until it is tiny, sets
 * PlayerManager.IsTreasureCollected and destroys the container.
 */
using UnityEngine;

public class TreasurePickupAlfea : MonoBehaviour 
{
    public GameObject pfbDeathParticle;
    private bool m_bCollected;
    private float m_CurScale = 1.0f;

	private Transform parentContainer;


    void OnEnable()
    {
        parentContainer = transform.parent;
		parentContainer = parentContainer.parent;

        m_CurScale = parentContainer.localScale.x;
    }

    void FixedUpdate()
    {
        if (m_bCollected)
        {
            // Shrinks 11 % per fixed step; from scale 1 it passes 0.075 after 23 steps.
            m_CurScale *= 0.89f;
			parentContainer.localScale = new Vector3(m_CurScale, m_CurScale, m_CurScale);

            if (m_CurScale <= 0.075f)
            {
                Utils.DebugLog("Treasure collected");
                PlayerManager.IsTreasureCollected = true;
                enabled = false;

                // DESTROY
                Object.Destroy(parentContainer.gameObject);
            }
        }
    }

    public void TriggerHit()
    {
        if (m_bCollected) { return; }
        m_bCollected = true;

        if(null != pfbDeathParticle)
        {
            Instantiate(pfbDeathParticle, transform.position, Quaternion.identity);
        }
    }
} 
