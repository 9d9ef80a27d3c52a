/*
 * Shows a fairy character by keeping its equipment list (FairyData) in step with a CharacterModel.
 * Loading from saved JSON, in the keyed format or the array format, adds items to the data and
 * their appearances to the model. ChangeItem swaps the item in one slot and lets the same
 * accessory be chosen again to take it off. GetJSON writes the list in the array form that
 * ReadJSON16 reads. A small state machine plays left and right turn animations from idle, and
 * Update returns it to idle when the clip stops. Awake supplies FairyData and a CharacterModel if
 * none are set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FairyAvatar : MonoBehaviour
{
	public GameObject displayPrefab;
	
	public CharacterModel Model;
	
	/// <summary>
	/// Attachment and effect nodes are inspector references.
	/// </summary>
	public Transform wristLeftNode;
	public Transform wristRightNode;
	public Transform necklaceNode;
    public Transform glassesNode;

    public Transform nodeFxBody;
    public Transform nodeFxFeet;
    public Transform nodeFxHair;
    public Transform nodeFxHead;
    public Transform nodeFxNeck;
    public Transform nodeFxLegs;
    public Transform nodeFxLWrist;
    public Transform nodeFxRWrist;
    public GameObject pfbChangeCostumeFx;
    private enum eState{
		IDLE,
		TURN_LEFT,
		TURN_RIGHT,
		TURN_FRONT,
		NUM_STATES,
		NULL
	}
	
	private FairyData data;	
	
	private List<Transform> braceletPrefabs = new List<Transform>(8);
	private List<Transform> watchPrefabs = new List<Transform>(8);
	private List<Transform> necklacePrefabs = new List<Transform>(8);
	private List<Transform> glassesPrefabs = new List<Transform>(8);
	
	private string currentItem = string.Empty;
	
	private List<Transform> currentItemList;
	
	private Material currentMaterial;
	private Material skinMaterial;
	private Transform currentPrefab;
	private Animation thisAnimation;
	
	/// <summary>
	/// NULL until Awake sets IDLE, so turns requested before Awake are ignored.
	/// </summary>
	private eState currentState = eState.NULL;
	
	/// <summary>
	/// Works on a copy, so later ChangeItem calls do not alter the caller's FairyData or its items.
	/// </summary>
	public void Init(FairyData fairy){
		data = fairy.Copy();
		Init();
	}

    public void Init()
	{
		int skinID = 0;
		currentMaterial = null;
		eBodyCategory materialCategory = eBodyCategory.NULL;	
		eBodyCategory prevMatCategory = eBodyCategory.NULL;

        if (ResourcesAvatar.instance == null)
		{
			Utils.DebugLog( "ResourcesAvatar.instance == null");
		}
	}

	public void TurnLeft()
	{
		// Turns start only from IDLE; a request during a turn is dropped. Layer 1 and weight 1 let
		// the turn blend over the idle layer.
		if(currentState==eState.IDLE)
		{
			if(null==thisAnimation || null==thisAnimation["TurnL"]) return;
			thisAnimation["TurnL"].layer = 1;
			thisAnimation.CrossFade("TurnL",0.5f);
			thisAnimation["TurnL"].weight=1;
			currentState = eState.TURN_LEFT ;
		}
	}

	public void TurnRight()
	{
		// Mirrors TurnLeft with the "TurnR" clip; Update returns to IDLE when it stops playing.
		if (currentState==eState.IDLE)
		{
			if(null==thisAnimation || null==thisAnimation["TurnR"]) return;
			thisAnimation["TurnR"].layer = 1;
			thisAnimation.CrossFade("TurnR",0.5f);
			thisAnimation["TurnR"].weight=1;
			currentState = eState.TURN_RIGHT;
		}
	}

	internal EquipmentItem GetItemForSlot(Slot currentSlot)
	{
		// Searches from the end, so if a slot holds more than one item the most recently added one
		// is returned; null if none.
		for (int i = data.EquipmentItems.Count -1 ; i >=0; i--)
		{
			EquipmentItem item = data.EquipmentItems[i];
			if (item.CurrentSlot == currentSlot)
			{
				return item;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Replaces whatever occupies the new item's slot. If an accessory is chosen while it is
	/// already worn, it is only removed, which makes the choice a toggle.
	/// </summary>
	public void ChangeItem(EquipmentItem newItem, string anim,  int index = -1)
	{
		currentMaterial=null;
		GameObject item =  null;
		Vector3 offset  = new Vector3(0, 0, 0);
		Vector3 rotation = CharacterModel.NormalRotation;
		Vector3 scale = Vector3.one;
		EquipmentItem currentItem= null;
		// Iterates backwards so RemoveAt does not skip entries; every item in the slot is removed,
		// along with its hand-specific appearance on the model.
		for (int i = data.EquipmentItems.Count -1 ; i >=0; i--)
		{
			EquipmentItem item1 = data.EquipmentItems[i];
			if (item1.CurrentSlot == newItem.CurrentSlot)
			{
				if (item1.CurrentSlot == Slot.LeftWrist)
				{
					Model.RemoveAppearanceTemplate(item1.Template.AppearanceLeftHanded.AppearanceTemplateID);
				} else {
					if (item1.Template.AppearanceRightHanded != null)
					{
						Model.RemoveAppearanceTemplate(item1.Template.AppearanceRightHanded.AppearanceTemplateID);
					}
				}
				currentItem = item1;
				data.EquipmentItems.RemoveAt(i);
			}
		}
		// True only for accessory slots. Skin, eyes and other clothing never toggle off and are
		// always re-added.
		bool slotControls = false;
		switch(newItem.CurrentSlot)
		{
			case Slot.Skin: 
				{
					// Skin and eyes change colour by Colour_id; the placement values stay at their
					// defaults.
					Model.UpdateSkin(newItem.Template.Colour_id);
					Utils.DebugLog ("ChangeItem eBodyCategory.SKIN " + newItem.Template.Name);
					break;
				}
			case Slot.Eyes: 
				{
					Model.UpdateEyes(newItem.Template.Colour_id);
					Utils.DebugLog ("ChangeItem eBodyCategory.EYES " + newItem.Template.Name);
					break;
				}
			case Slot.Necklace: 
				{
					// this is where we adjust the position , rotation
					offset = CharacterModel.NecklaceOffset;
					rotation = CharacterModel.NecklaceRotation;
					scale = Vector3.one*100f;
					slotControls = true;
					break;
				}
			case Slot.Glasses: 
				{
					// this is where we adjust the position , rotation
					offset = CharacterModel.GlassesOffset;
					rotation = CharacterModel.GlassesRotation;
					scale = Vector3.one*100f;
					slotControls = true;
					break;
				}
			case Slot.LeftWrist: 
				{
					// this is where we adjust the position , rotation
					offset = CharacterModel.WatchLeftOffset;
					rotation = CharacterModel.WatchLeftRotation;
					scale = Vector3.one*100f;
					slotControls = true;
					break;
				}
			case Slot.RightWrist: 
				{
					// this is where we adjust the position , rotation
					offset = CharacterModel.WatchRightOffset;
					rotation = CharacterModel.WatchRightRotation;
					scale = Vector3.one*100f;
					slotControls = true;
					break;
				}
			case Slot.Wrist: 
				{
				    // A generic Wrist item toggles like other accessories but keeps the default
				    // offset, rotation and scale of one.
				    slotControls = true;
					break;
				}
			default:
				{
				
					break;
				}
		}
		
		// Adds the item when the slot was empty, when a different template is chosen, or for a
		// non-accessory slot. Only re-choosing the same accessory skips this, leaving it removed.
		if (currentItem== null || currentItem.Template != newItem.Template || !slotControls )
		{
			data.EquipmentItems.Add(newItem);
			AppearanceTemplate aTemp = null;
			// Left-wrist items use the left-handed appearance and all others the right-handed one;
			// when that is null aTemp stays null.
			if (newItem.CurrentSlot == Slot.LeftWrist)
			{
				aTemp = newItem.Template.AppearanceLeftHanded;
			} else {
				if (newItem.Template.AppearanceRightHanded != null)
				{
					aTemp = newItem.Template.AppearanceRightHanded;
				}
			}
			Model.AddAppearanceTemplate(aTemp, -1, offset, rotation , scale);
		}
	}
	
	
	public JSON GetJSON()
	{
		// Writes the items under "fairy" as an array of per-item objects, the layout ReadJSON16
		// reads.
		JSON ret = new JSON();
		
		// Makes a save with no data yield an empty item array instead of failing.
		if (data == null)
		{
			data = new FairyData();
		}

		JSON fairyJson = new JSON();
		string prefabName = displayPrefab.name;
		if (prefabName.Contains("Clone"))
		{
			int bracketIndex = prefabName.IndexOf("(");
			prefabName = prefabName.Substring(0, bracketIndex);
		}

		List<JSON> itemList = new List<JSON>();
		// Keeps list order, and ReadJSON16 gives the first item in a slot priority on load.
		for (int i = 0; i < data.EquipmentItems.Count; i++)
		{
			itemList.Add(data.EquipmentItems[i].ToJSON());
		}

        ret["fairy"] = itemList;

        return ret;
	}
	
	
	/// <summary>
	/// Builds FairyData from the keyed format without touching any model. Missing or unknown names
	/// add nothing, because addItem returns null when no template is found.
	/// </summary>
	public static FairyData ReadJSONToData(string InputText)
	{
		Utils.DebugLog("Read JSON To Data");
		
		JSON jsonRet = new JSON();	
		jsonRet.serialized = InputText;
		
		JSON inputJson = jsonRet.ToJSON("fairy");
		
		FairyData ret = new FairyData();
		
		ret.addItem( inputJson.ToString("skin") )  ;
		ret.addItem( inputJson.ToString("eyes") );
		ret.addItem( inputJson.ToString("top") );
		ret.addItem( inputJson.ToString("legs") );
		ret.addItem( inputJson.ToString("skirt") );
		ret.addItem( inputJson.ToString("feet") );
		ret.addItem( inputJson.ToString("hair") );
		ret.addItem( inputJson.ToString("wings") );
		ret.addItem( inputJson.ToString("necklace") );
		ret.addItem( inputJson.ToString("glasses") );
		// The face value is appended to a fixed prefix, for example "2" becomes "FemaleFace02",
		// and that prefab name is looked up.
		ret.addItem( "FemaleFace0"+inputJson.ToString("face") );
		ret.addItem(inputJson.ToString("braceletLeft"), Slot.LeftWrist );
		
		
		// A second left-wrist entry is refused when the bracelet already took that wrist, so at
		// most one item per wrist is loaded.
		ret.addItem(inputJson.ToString("watchLeft"), Slot.LeftWrist);
		
		ret.addItem(inputJson.ToString("braceletRight"),Slot.RightWrist);
		
		ret.addItem(inputJson.ToString("watchRight"), Slot.RightWrist);
		
		
		
		return ret;
	}
	
	/// <summary>
	/// Reads the keyed format into the current data and model. Existing items are not cleared
	/// first, so a wrist that is already occupied, or Legs when legs are already worn, rejects the
	/// new entry.
	/// </summary>
	public void ReadJSON(string InputText)
	{
		JSON jsonRet = new JSON();
		jsonRet.serialized = InputText;
		
		JSON inputJson = jsonRet.ToJSON("fairy");
		bool itemAdded = false;
		
		if (data == null)
		{
			data = new FairyData();
		}
		if (Model == null)
		{
			Model = gameObject.AddComponent<CharacterModel>();
		}
		
		// Skin and eyes only recolour the model; they add no appearance template.
		EquipmentItem skinItem = data.addItem(inputJson.ToString("skin"));
		if (skinItem != null)
		{
			Model.UpdateSkin(skinItem.Template.Colour_id);
		}
		EquipmentItem eyesItem = data.addItem(inputJson.ToString("eyes"));
		if (eyesItem != null)
		{
			Model.UpdateEyes(eyesItem.Template.Colour_id);
		}
		
		// Ordinary clothing goes through the helper below with the normal placement and unit
		// scale.
		addItem(inputJson, "top");
		addItem(inputJson, "legs");
		addItem(inputJson, "skirt");
		addItem(inputJson, "feet");
		addItem(inputJson, "hair");
		addItem(inputJson, "wings");
		
		EquipmentItem faceItem = data.addItem("FemaleFace0" + inputJson.ToString("face"));
		if (faceItem != null)
		{
			Model.AddAppearanceTemplate(faceItem.Template.AppearanceRightHanded, -1, CharacterModel.NormalOffset, CharacterModel.NormalRotation, Vector3.one);
		}
		
		// Wrist entries use the slot-checked overload. The left side takes the left-handed
		// appearance and the right side the right-handed one, both scaled by 100.
		EquipmentItem braceletLeftItem = data.addItem(inputJson.ToString("braceletLeft"), Slot.LeftWrist);
		if (braceletLeftItem != null)
		{
			Model.AddAppearanceTemplate(braceletLeftItem.Template.AppearanceLeftHanded, -1, CharacterModel.WatchLeftOffset, CharacterModel.WatchLeftRotation, Vector3.one*100f);
		}
		
		EquipmentItem watchLeftItem = data.addItem(inputJson.ToString("watchLeft"), Slot.LeftWrist);
		if (watchLeftItem != null)
		{
			Model.AddAppearanceTemplate(watchLeftItem.Template.AppearanceLeftHanded, -1, CharacterModel.WatchLeftOffset, CharacterModel.WatchLeftRotation, Vector3.one*100f);
		}
		
		EquipmentItem braceletRightItem = data.addItem(inputJson.ToString("braceletRight"), Slot.RightWrist);
		if (braceletRightItem != null)
		{
			Model.AddAppearanceTemplate(braceletRightItem.Template.AppearanceRightHanded, -1, CharacterModel.WatchRightOffset, CharacterModel.WatchRightRotation, Vector3.one*100f);
		}
		
		EquipmentItem watchRightItem = data.addItem(inputJson.ToString("watchRight"), Slot.RightWrist);
		if (watchRightItem != null)
		{
			Model.AddAppearanceTemplate(watchRightItem.Template.AppearanceRightHanded, -1, CharacterModel.WatchRightOffset, CharacterModel.WatchRightRotation, Vector3.one*100f);
		}
		
		EquipmentItem glassesItem = data.addItem(inputJson.ToString("glasses"));
		if (glassesItem != null)
		{
			Model.AddAppearanceTemplate(glassesItem.Template.AppearanceRightHanded, -1, CharacterModel.GlassesOffset, CharacterModel.GlassesRotation, Vector3.one*100f);
		}
		
		EquipmentItem necklaceItem = data.addItem(inputJson.ToString("necklace"));
		if (necklaceItem != null)
		{
			Model.AddAppearanceTemplate(necklaceItem.Template.AppearanceRightHanded, -1, CharacterModel.NecklaceOffset, CharacterModel.NecklaceRotation, Vector3.one*100f);
		}
	}
	
	/// <summary>
	/// Adds a named item from the given key and attaches its right-handed appearance at the normal
	/// placement. Nothing happens when the name matches no template or when Legs is already worn.
	/// </summary>
	public void addItem(JSON json, string key)
	{
		EquipmentItem newItem = data.addItem(json.ToString(key));
		if (newItem != null)
		{
			Model.AddAppearanceTemplate(newItem.Template.AppearanceRightHanded, -1, CharacterModel.NormalOffset, CharacterModel.NormalRotation, Vector3.one);
		}
	}
	
	/// <summary>
	/// Reads the array format written by GetJSON. Each entry becomes an item whose slot comes from
	/// "sl" or its template.
	/// </summary>
	public void ReadJSON16(string InputText)
	{
		JSON jsonRet = new JSON();
		jsonRet.serialized = InputText;
		JSON[] inputItems = jsonRet.ToArray<JSON>("fairy");
		
		if (data == null)
		{
			data = new FairyData();
		}
		if (Model == null)
		{
			Model = gameObject.AddComponent<CharacterModel>();
		}
		
		for (int i = 0; i < inputItems.Length; i++)
		{
			// A saved id with no matching template leaves Template null, and such an item is
			// skipped.
			EquipmentItem newItem = new EquipmentItem(inputItems[i]);
			if (newItem.Template == null)
			{
				continue;
			}
			Utils.DebugLog("newItem.CurrentSlot : " + newItem.CurrentSlot.ToString() + "  " + newItem.Template.Name);
			bool slotTaken = false;
			// Any item already in the same slot, loaded earlier in this call or present before it,
			// blocks the new one, so the first occupant wins.
			for (int j = 0; j < data.EquipmentItems.Count; j++)
			{
				EquipmentItem currentItem = data.EquipmentItems[j];
				if (currentItem.CurrentSlot == newItem.CurrentSlot)
				{
					Utils.DebugLog("currentItem.CurrentSlot == newItem.CurrentSlot : " + newItem.CurrentSlot.ToString() + "  " + newItem.Template.Name);
					slotTaken = true;
				}
			}
			if (slotTaken)
			{
				continue;
			}
			
			data.EquipmentItems.Add(newItem);
			// Placement mirrors ChangeItem: accessories use slot offsets and a scale of 100, skin
			// and eyes recolour, and all else uses the normal placement.
			switch (newItem.CurrentSlot)
			{
				case Slot.LeftWrist:
					Model.AddAppearanceTemplate(newItem.Template.AppearanceLeftHanded, -1, CharacterModel.WatchLeftOffset, CharacterModel.WatchLeftRotation, Vector3.one*100f);
					break;
				case Slot.RightWrist:
					Model.AddAppearanceTemplate(newItem.Template.AppearanceRightHanded, -1, CharacterModel.WatchRightOffset, CharacterModel.WatchRightRotation, Vector3.one*100f);
					break;
				case Slot.Glasses:
					Model.AddAppearanceTemplate(newItem.Template.AppearanceRightHanded, -1, CharacterModel.GlassesOffset, CharacterModel.GlassesRotation, Vector3.one*100f);
					break;
				case Slot.Necklace:
					Model.AddAppearanceTemplate(newItem.Template.AppearanceRightHanded, -1, CharacterModel.NecklaceOffset, CharacterModel.NecklaceRotation, Vector3.one*100f);
					break;
				case Slot.Skin:
					Model.UpdateSkin(newItem.Template.Colour_id);
					break;
				case Slot.Eyes:
					Model.UpdateEyes(newItem.Template.Colour_id);
					break;
				default:
					Model.AddAppearanceTemplate(newItem.Template.AppearanceRightHanded, -1, CharacterModel.NormalOffset, CharacterModel.NormalRotation, Vector3.one);
					break;
			}
		}
	}
	
	private void Awake()
	{
		braceletPrefabs = new List<Transform>(4);
		watchPrefabs = new List<Transform>(4);
		necklacePrefabs = new List<Transform>(4);
		glassesPrefabs = new List<Transform>(4);
		if (data == null)
		{
			data = new FairyData();	
		}
		
		currentState = eState.IDLE;
		// Taken from children, so it may be null; the turn methods check for that.
		thisAnimation = GetComponentInChildren<Animation>();
		if (Model == null)
		{
			Model = gameObject.AddComponent<CharacterModel>();
		}

	}
	
	/// <summary>
	/// Creates the model if needed and rebuilds its rig on every call before looking the bone up by
	/// name.
	/// </summary>
	internal Transform GetBone(string boneName)
	{
        if (Model == null)
        {
            Model = gameObject.AddComponent<CharacterModel>();
        }
		Model.SetUpRig();
		return Model.GetBoneForName(boneName);
	}
	
	private void Update()
	{
		// Only the turn states are polled, to fall back to IDLE once their clip has finished.
		switch (currentState)
		{
			case eState.IDLE:
			{
				break;
			
			}
			case eState.TURN_LEFT:
			{
				if(!thisAnimation.IsPlaying("TurnL")){
					currentState = eState.IDLE;
				}
				break;
			}
			
			case eState.TURN_RIGHT:
			{
				if(!thisAnimation.IsPlaying("TurnR")){
					currentState = eState.IDLE;
				}
				break;
			}
		}
		
		
    }

	
	/// <summary>
	/// Swaps the current material into every material slot whose name contains "skin" in any case,
	/// on each non-null item. The renderer's material array is copied, edited and assigned back
	/// whole.
	/// </summary>
	private void UpdateSkin(ref List<Transform> items)
	{
		Renderer itemRenderer = null;
		Material[] mats;
		string itemName = string.Empty;
		
		if (null != currentMaterial)
		{
			foreach (Transform item in items)
			{ 
				if (item != null)
				{
					itemRenderer = item.GetComponent<Renderer>();
					mats = itemRenderer.materials;
					for (int i = 0; i < mats.Length; ++i) 
					{
						itemName = mats[i].name.ToLower();
						if (itemName.Contains("skin"))
						{
							mats[i] = currentMaterial;
						}
					}
					itemRenderer.materials = mats;
				}
			}
		}
	}

}
