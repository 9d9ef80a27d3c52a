/*
 * Swaps two bar objects to give the price button a pressed look: purple at rest, pink while held,
 * and a tap restores purple and calls the base panel's OK handler.
 */
using UnityEngine;

public class PopupBuyShopItem : PopupMessagePanel
{
	public UIEZButton btnOkPrice;
	public PackedSprite	sprHeart;
	public GameObject	barPurple;
	public GameObject	barPink;
	
	/// <summary>
	/// Restores the rest look every time the popup is shown, whatever state the bars were in.
	/// </summary>
	private void OnEnable()
	{
		barPurple.SetActive(true);
		barPink.SetActive(false);
	}
	#region start
	void Start()
	{
		btnOkPrice.SetInputDelegate(OnTouchedDelegate);
	}

	void OnTouchedDelegate(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			barPurple.SetActive(false);
			barPink.SetActive(true);
		}
		else if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
		{
			barPurple.SetActive(true);
			barPink.SetActive(false);
		}
		else if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			barPurple.SetActive(true);
			barPink.SetActive(false);
			OnOkEvent();
		}
	}
	#endregion
}
