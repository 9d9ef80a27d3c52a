using UnityEngine;

public static class Utils
{
	public static void DebugLog(object message)
	{
		Debug.Log(message);
	}

	/// <summary>
	/// The first object called name below root, searched depth first. Inactive objects (and what
	/// lies below them) are searched only when includeInactive is true.
	/// </summary>
	public static GameObject Find(GameObject root, string name, bool includeInactive = false)
	{
		foreach (Transform child in root.transform)
		{
			if (!includeInactive && !child.gameObject.activeSelf)
				continue;
			if (child.name == name)
				return child.gameObject;
			GameObject found = Find(child.gameObject, name, includeInactive);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// Places child at the origin of root (at the top of the scene when root is null).
	/// </summary>
	public static void parent(GameObject root, GameObject child)
	{
		child.transform.parent = (root != null) ? root.transform : null;
		child.transform.localPosition = Vector3.zero;
		child.transform.localRotation = Quaternion.identity;
	}

	public static Category getCategoryFromInventoryItemType(eInventoryItemType type)
	{
		switch (type)
		{
			case eInventoryItemType.HERB: return Category.Herb;
			case eInventoryItemType.POTION: return Category.Potion;
			case eInventoryItemType.SPELL: return Category.Spell;
			case eInventoryItemType.ARTIFACT: return Category.Artifact;
		}
		return Category.NA;
	}

	public static eInventoryItemType getInventoryItemTypeFromCategory(Category category)
	{
		switch (category)
		{
			case Category.Herb: return eInventoryItemType.HERB;
			case Category.Potion: return eInventoryItemType.POTION;
			case Category.Spell: return eInventoryItemType.SPELL;
			case Category.Artifact: return eInventoryItemType.ARTIFACT;
		}
		return eInventoryItemType.NULL;
	}

	/// <summary>
	/// A screen point as a local position under the HUD's UIRoot: the screen centre is 0,0 and the
	/// root's active height spans the screen height.
	/// </summary>
	public static Vector3 GetNGUIPosForScreenPos(Vector3 screenPos)
	{
		float adjustment = (float)UI_Hud.GetRoot().activeHeight / Screen.height;
		return new Vector3((screenPos.x - Screen.width * 0.5f) * adjustment, (screenPos.y - Screen.height * 0.5f) * adjustment, 0f);
	}

	/// <summary>
	/// Opens a message popup (prefab UI/pfbPopupMessage: PopupMessage with its labels; its OK button
	/// calls btnOkPressed, which closes it) under parent, or under the HUD's UIRoot when parent is
	/// null.
	/// </summary>
	public static PopupMessage showMessage(GameObject parent, string title, string message)
	{
		if (parent == null && UI_Hud.GetRoot() != null)
			parent = UI_Hud.GetRoot().gameObject;

		GameObject popupObj = (GameObject)Object.Instantiate(Resources.Load("UI/pfbPopupMessage"));
		Utils.parent(parent, popupObj);
		popupObj.transform.localScale = Vector3.one;

		PopupMessage popup = popupObj.GetComponent<PopupMessage>();
		popup.m_TitleLabel.text = title;
		popup.m_TextLabel.text = message;
		return popup;
	}
}
