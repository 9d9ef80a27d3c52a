/*
 * A popup that hides itself on an outside tap, playing a close sound when the sound manager
 * exists.
 */
using UnityEngine;

public class PopupVideoFail : MonoBehaviour
{
	public static PopupVideoFail instance = null;
	
	
	public void Show()
	{
	}
	
	/// <summary>
	/// Without a SoundFXManager instance the sound is skipped, but the popup still hides.
	/// </summary>
	public void Hide()
	{
		if (null != SoundFXManager.instance)
		{
			SoundFXManager.instance.PlaySound("ClosePanel");
		}
		
		gameObject.SetActive(false);
	}
	
	// ------------------------------------------
	
	void Awake()
	{
		instance = this;
	}
	
	// ------------------------------------------
	
	private void OnTapOutsidePanelEvent()
	{
		Hide();
	}	
}
