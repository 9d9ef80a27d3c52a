/*
 * Subclass of gizmoinstance that declares edit-mode states and a static instance field, and
 * overrides none of the base handlers.
 */
using UnityEngine;

public class gizmocreate : gizmoinstance {

    public enum eCreateMode
    {
        CM_INITIALPLACEMENT,
        CM_DRAGGINGSCREEN,
        CM_ZOOMINGSCREEN,
        CM_MOVINGOBJECTIDLE,
        CM_MOVINGOBJECT,
        CM_ROTATINGOBJECT,
        CM_ENDED,
    };

	static gizmocreate m_Instance;
}
