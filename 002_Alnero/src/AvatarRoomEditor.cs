using UnityEngine;

public class AvatarRoomEditor : MonoBehaviour {
	public GameObject fairyMesh;
	public string FairyName;
	public bool IsLocalFairy;
	public bool KeepParentScale;

	private FairyAvatar thisFairy = null;

	public AvatarRoomEditor() {
	}
	
	public bool OnChangeFairyItem( eBodyCategory category, string itemMaterial )
	{
		if( thisFairy != null )
		{
			ItemTemplate template = ItemTemplateManager.getTemplateFromPrefab( itemMaterial );
			EquipmentItem equipItem = new EquipmentItem( template, (template.ItemSlot == Slot.Wrist? Slot.RightWrist: template.ItemSlot) );
			thisFairy.ChangeItem( equipItem, string.Empty, -1 );
			return true;
		}
		return false;
	}
	
	
	void Awake()
	{
		GameObject fairyObj = null;

		// Small lift avoids z-fighting with the floor; the 180 degree turn makes the fairy face
		// back toward the room.
		Vector3 pos		= transform.position;	pos.y += 0.01f;
		Vector3 rot		= transform.eulerAngles;rot.y += 180;
		fairyObj = (GameObject)GameObject.Instantiate(fairyMesh, pos, Quaternion.Euler(rot));
		fairyObj.transform.parent = transform;


		// Delete all the legacy characters, we wont have a row of 20
		Character[] ccharacters = GetComponentsInChildren<Character>();
		foreach(Character ccharacter in ccharacters)
		{
			// Destroys only the Character components, not their GameObjects.
			GameObject.Destroy(ccharacter);
		}

		// Delete all the NEW legacy characters
		NewCharacter[] lcharacters = GetComponentsInChildren<NewCharacter>();
		foreach(NewCharacter lcharacter in lcharacters)
		{
			GameObject.Destroy(lcharacter);
		}


		// Load up the avatar as an Legacy fairy
		FairyAvatar[] fairies = GetComponentsInChildren<FairyAvatar>();
		foreach(FairyAvatar fairy in fairies)
		{
			AvatarManager.LoadAvatar(FairyName, fairy, IsLocalFairy);
			fairy.Init();
		}

		// something is wrong if there isnt exactly one fairy
		if (fairies.Length > 0)
			thisFairy = fairies[0];
		
		if (KeepParentScale == true)
		{
			// Resets the instance's own scale to one relative to the parent.
			fairyObj.transform.localScale = new Vector3(1,1,1);
		}
	}
	
	void Update()
	{
	}
}
