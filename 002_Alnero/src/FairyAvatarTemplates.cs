/*
 * Holds a list of FairyAvatar components assigned in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class FairyAvatarTemplates : MonoBehaviour  {
	public List<FairyAvatar> fairyTemplates;
}
