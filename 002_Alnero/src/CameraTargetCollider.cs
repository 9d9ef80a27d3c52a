/*
 * Tells whether the owner may move toward a point. It casts a 15-unit ray from its own position
 * toward nextPos against layer 20 only and returns false on any hit, whatever the real distance to
 * nextPos.
 */
using UnityEngine;
using System;

public class CameraTargetCollider : MonoBehaviour
{
    #region public methods
    public bool CheckNextPosition(Vector3 nextPos)
    {
        nextDirection = nextPos - thisTransform.position;
        nextDirection.Normalize();

        int layerMask = 1 << 20;
        
        if (Physics.Raycast(thisTransform.position, nextDirection, 15, layerMask))
        {
            return false;
        }
        else
        {
            return true;
        }
    }
    #endregion

    #region private members
    private Transform thisTransform;
    private Vector3 nextDirection = Vector3.zero;
    #endregion 

    #region methods
    void Awake()
    {
        thisTransform = gameObject.transform;
    }
    #endregion
}
