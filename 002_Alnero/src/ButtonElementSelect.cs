/*
 * Inspector data for a button: a body category, an animation name and a select-next flag.
 */
using UnityEngine;

public class ButtonElementSelect : MonoBehaviour
{
	public bool selectNextElement = true;

	public eBodyCategory element = eBodyCategory.NULL;

	public string animation = string.Empty;
}
