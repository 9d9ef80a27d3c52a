/*
 * Holds inspector lists of part transforms and matching materials for each fairy body area,
 * together with a display prefab and FairyData. RequireComponent means Unity adds an Animation
 * component to any object this is added to.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Animation))]
public class FairyBackup : MonoBehaviour  {
	
	public GameObject displayPrefab;
	public FairyData data;
	
	public List<Transform> tops;	
	public List<Transform> legs;	
	public List<Transform> feet;	
	public List<Transform> faces;	
	public List<Transform> eyes;	
	public List<Transform> eyelids;	
	public List<Transform> hairStyles;	
	public List<Transform> wings;
	
	/// <summary>
	/// Accessory lists have no matching material lists.
	/// </summary>
	public List<Transform> bracelets;
	public List<Transform> watches;
	public List<Transform> necklaces;
	public List<Transform> glasses;
	
	public List<Material> matTops;	
	public List<Material> matLegs;	
	public List<Material> matFeet;	
	public List<Material> matFaces;	
	public List<Material> matEyes;		
	public List<Material> matHairStyles;		
	public List<Material> matWings;		
	public List<Material> matSkins;
	
	private enum eState{
		IDLE,
		TURN_LEFT,
		TURN_RIGHT,
		TURN_FRONT,
		NUM_STATES,
		NULL
	}
	
}
