using UnityEngine;
using System.Collections.Generic;



/// <summary>
/// Plain data for one cutscene entity. The point list starts empty, never null.
/// </summary>
public class CutSceneObject {

    public string m_ID;
    public bool m_bLevelManagerObject;

    public GameObject m_GameObject;     //What game object does this entity actually represent
    public GameObject m_AttachedToObject;   //Is this object supposed to be attached to a game object, ie is something wearing this
    public float m_AttachedObjectHeight;
    public float m_AttachedObjectXOffset;   

    public List<Vector4> m_PointList = new List<Vector4>();

}
