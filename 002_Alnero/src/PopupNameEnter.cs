/*
 * Asks for the player's name in a message panel and saves it once it passes validation. On enable,
 * OK is bound to OnOkEvent by method name. Focusing the text field unbinds OK, and committing the
 * field calls OnOkEvent itself 0.1 s later. A refused name restores the prompt text. An accepted
 * name is stored under "PlayerName", plays a sound and lets the base panel finish.
 */
using UnityEngine;

public class PopupNameEnter : PopupMessagePanel
{
	public UITextField txtfieldEnterCode;
	
	/// <summary>
	/// True from focus until the delayed commit handler runs; OnSubmitNameEvent refuses during that
	/// time.
	/// </summary>
	private bool isEnteringName;
	/// <summary>
	/// Lets focus and commit each act once per edit; CastleManager's keyboard view call is made on
	/// both.
	/// </summary>
	private bool isTxtfieldFocused;
	private string currentName = string.Empty;
    /////////////////////////////////////////////////////////////////
	#region OVERRIDE METHODS
	public override void OnOkEvent ()
	{
		if(!OnSubmitNameEvent())
		{
			SetMessage(TextManager.GetText("POPUP_NAME_ERROR"));
			// The field is reset to the prompt text, so a refused name must be typed again.
			txtfieldEnterCode.Text = TextManager.GetText("POPUP_PLAYER_NAME");
			return;
		}
		
		// Save the name chosen
		PlayerPrefs.SetString("PlayerName", currentName);
		
		if (null != SoundFXManager.instance)
			SoundFXManager.instance.PlaySound("LoginDetails", 1.0f);
		
		base.OnOkEvent ();
	}
	#endregion
	///////////////////////////////////////////////////////////////////
	#region MONOBEHAVIOURS
	private void OnEnable()
	{
		currentName = string.Empty;
		// OK is bound by method name to this override, so pressing it runs validation before the
		// base panel's handling.
		btnOK.methodToInvoke = "OnOkEvent";
		btnOK.scriptWithMethodToInvoke = this;
		SetMessage(TextManager.GetText("POPUP_ENTER_NAME"));
		txtfieldEnterCode.Text = TextManager.GetText("POPUP_PLAYER_NAME");
		isEnteringName = false;
	}
	
	private void Start()
	{
		txtfieldEnterCode.SetFocusDelegate(FocusDelegate);
	}
	#endregion
	///////////////////////////////////////////////////////////////////
	#region EVENTS
	private void FocusDelegate(UITextField field)
	{
		if (!isTxtfieldFocused)
		{
			// OK is unbound while typing so a press can't submit a half-typed name; in this class
			// only OnEnable binds it again.
			btnOK.methodToInvoke = string.Empty;
			btnOK.scriptWithMethodToInvoke = null;
			isEnteringName = true;
			field.Text = string.Empty;
			CastleManager.instance.OnKeyboardViewEvent();
			isTxtfieldFocused = true;
		}
	}

	private void OnTextfieldCommitEvent()
	{
		if (isTxtfieldFocused)
		{
			CastleManager.instance.OnKeyboardViewEvent();
			isTxtfieldFocused = false;
			// Submission waits 0.1 s. isEnteringName stays true until then, so an OK press in
			// between is refused.
			Invoke("DelayUnblockBtnInput", 0.1f);
		}
	}
	
	private void DelayUnblockBtnInput()
	{
		isEnteringName = false;
		OnOkEvent();
	}
	#endregion
	///////////////////////////////////////////////////////////////////
	#region PRIVATE
	private bool OnSubmitNameEvent()
	{
		if (isEnteringName)
			return false;
		
		currentName = txtfieldEnterCode.Text;

		// Checks use the lowercase copy, so reserved names match in any case and "Bloom" is
		// refused; the saved name keeps the typed case.
		string nameCheckStr = currentName.ToLower();

		// An empty entry fails; space-only entries are caught by the space rule below.
		if (string.Empty == nameCheckStr || string.Empty == nameCheckStr)
			return false;
		
		//a name may not start or end with a space
		if (nameCheckStr.Contains(" "))
		{
			// Inner spaces are allowed: "a b" passes, while " ab" and "ab " fail.
			if (nameCheckStr.IndexOf(" ") == 0 || nameCheckStr.LastIndexOf(" ") == nameCheckStr.Length - 1)
				return false;
		}
		
		//only allow certain characters in the name
		if(nameCheckStr.Contains("!")||nameCheckStr.Contains("£")||nameCheckStr.Contains("$")||nameCheckStr.Contains("%")||
		   nameCheckStr.Contains("^")||nameCheckStr.Contains("&")||nameCheckStr.Contains("*")||nameCheckStr.Contains("(")||
		   nameCheckStr.Contains(")")||nameCheckStr.Contains("-")||nameCheckStr.Contains("_")||nameCheckStr.Contains("=")||
		   nameCheckStr.Contains("+")||nameCheckStr.Contains("\\")||nameCheckStr.Contains("\"")||
		   nameCheckStr.Contains("<")||nameCheckStr.Contains(">")||nameCheckStr.Contains("?")||nameCheckStr.Contains("{")||
		   nameCheckStr.Contains("}")||nameCheckStr.Contains("[")||nameCheckStr.Contains("]")||nameCheckStr.Contains("#")||
		   nameCheckStr.Contains("~")||nameCheckStr.Contains("|")||nameCheckStr.Contains(",")||nameCheckStr.Contains(".")||
		   nameCheckStr.Contains(";")||nameCheckStr.Contains(":")||nameCheckStr.Contains("'")||nameCheckStr.Contains("¬")||
		   nameCheckStr.Contains("`")||nameCheckStr.Contains("@")||nameCheckStr.Contains("€")||nameCheckStr.Contains("¥"))
			return false;
		
		//Dont allow character names or things already used
		if( nameCheckStr == string.Empty || nameCheckStr == "fairy name" || nameCheckStr == "aisha" || nameCheckStr == "bloom" ||
		   nameCheckStr == "dafne" || nameCheckStr == "faragonda" || nameCheckStr == "flora" || nameCheckStr == "griselda" ||
		   nameCheckStr == "musa" || nameCheckStr == "palladium" || nameCheckStr == "stella" || nameCheckStr == "tecna" || 
		   nameCheckStr == "wizgiz")
		{
			return false;
		}
		
		// filter out any bad words
		if (ProfanityFilter.DoesStringContainBadWords(currentName))
			return false;
		
		// Reaching here means the name passed every check, including the profanity filter on the
		// original-case text.
		return true;
	}
	#endregion
}
