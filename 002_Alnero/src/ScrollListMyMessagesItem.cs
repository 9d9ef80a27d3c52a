/*
 * Fills one message row of a scroll list from a PlayerMessage and points the row's action button
 * at one of this object's handlers. Awake finds the widgets among the siblings under the parent
 * transform and hides every sticker. The six background objects are public fields and are not
 * looked up in Awake. Init chooses the text, the red or pink style and the stickers from the
 * message's uid and type, and sets btnAction's target and method name. The handlers store the
 * sender in PlayerPrefs and then call the messages popup.
 */
using UnityEngine;

public class ScrollListMyMessagesItem : MonoBehaviour 
{
	public GameObject bgLeftPink = null;
	public GameObject bgMidPink = null;
	public GameObject bgRightPink = null;

	public GameObject bgLeftRed = null;
	public GameObject bgMidRed = null;
	public GameObject bgRightRed = null;

	private UIEZButton btnAction;
	private UIEZButton btnViewFriend;
	private Transform stickerContainer;
	private PackedSprite sprStickerBg;
	private PackedSprite sprAction; 
	private PackedSprite sprSocial;
	private PackedSprite sprHeartSapphire;
	private PackedSprite sprKiku;
	private PackedSprite sprPet01;
	private PackedSprite sprPet02;
	private PackedSprite sprPet03;
	private PackedSprite sprPet04;
	private PackedSprite sprPet05;
	private PackedSprite sprPet06;

	private SpriteText txtMessage = null;
	private SpriteText txtFrom = null;

	/// <summary>
	/// Last message passed to Init. Every handler reads it, so Init has to run before any handler.
	/// </summary>
	private PlayerManager.PlayerMessage msg;

	// Use this for initialization
	void Awake()
	{
		// The two buttons are found with Find and the rest with FindChild. Stickers are looked up
		// under stickerContainer, not under the parent.
		btnAction = transform.parent.Find("btnAction").GetComponent<UIEZButton>();
		btnViewFriend = transform.parent.Find("btnViewMyFriend").GetComponent<UIEZButton>();
		stickerContainer = transform.parent.FindChild("stickerContainer");
		sprStickerBg = transform.parent.FindChild("sprStickerBg").GetComponent<PackedSprite>();
		sprAction = transform.parent.FindChild("sprAction").GetComponent<PackedSprite>(); 
		sprSocial = stickerContainer.FindChild("sprIconSocial").GetComponent<PackedSprite>(); 
		sprHeartSapphire = stickerContainer.FindChild("sprIconHeartSapphire").GetComponent<PackedSprite>(); 
		sprKiku = stickerContainer.FindChild("sprIconKiku").GetComponent<PackedSprite>(); 
		sprPet01 = stickerContainer.FindChild("sprIconPet01").GetComponent<PackedSprite>(); 
		sprPet02 = stickerContainer.FindChild("sprIconPet02").GetComponent<PackedSprite>(); 
		sprPet03 = stickerContainer.FindChild("sprIconPet03").GetComponent<PackedSprite>(); 
		sprPet04 = stickerContainer.FindChild("sprIconPet04").GetComponent<PackedSprite>(); 
		sprPet05 = stickerContainer.FindChild("sprIconPet05").GetComponent<PackedSprite>(); 
		sprPet06 = stickerContainer.FindChild("sprIconPet06").GetComponent<PackedSprite>(); 

		sprSocial.gameObject.SetActive(false); 
		sprHeartSapphire.gameObject.SetActive(false); 
		sprKiku.gameObject.SetActive(false); 
		sprPet01.gameObject.SetActive(false); 
		sprPet02.gameObject.SetActive(false); 
		sprPet03.gameObject.SetActive(false); 
		sprPet04.gameObject.SetActive(false); 
		sprPet05.gameObject.SetActive(false); 
		sprPet06.gameObject.SetActive(false); 

		txtMessage = transform.parent.FindChild("txtMessage").GetComponent<SpriteText>();
		txtFrom = transform.parent.FindChild("txtSender").GetComponent<SpriteText>();	

		txtMessage.Text = string.Empty;
		txtFrom.Text = string.Empty;


	}

	/// <summary>
	/// Setup the gameobject and initialize the data
	/// </summary>
	/// <param name="message">Message.</param>
	public void Init( PlayerManager.PlayerMessage message)
	{
		// The action target is cleared first, so a reused row only gets a handler when a branch
		// below sets one. Red rows and the share-post rows keep it null.
		btnAction.scriptWithMethodToInvoke = null;

		msg = message;

		string text = null;
		// IsTextID marks Message as a text key: it is localized and '(FriendName)' is replaced
		// with the sender's name. Otherwise Message is shown as it is.
		if( msg.IsTextID)
		{
			text = TextManager.GetText (msg.Message); 
			text = text.Replace ("(FriendName)", msg.Name);
		}
		else
			text = msg.Message;

		txtMessage.Text =  text;

		// Every sticker and the action sprite are reset before the branches, so on a reused row
		// only what a branch turns on stays visible.
		sprStickerBg.gameObject.SetActive(true); 
		sprAction.gameObject.SetActive(false); 
		sprSocial.gameObject.SetActive(false); 
		sprHeartSapphire.gameObject.SetActive(false); 
		sprKiku.gameObject.SetActive(false); 
		sprPet01.gameObject.SetActive(false); 
		sprPet02.gameObject.SetActive(false); 
		sprPet03.gameObject.SetActive(false); 
		sprPet04.gameObject.SetActive(false); 
		sprPet05.gameObject.SetActive(false); 
		sprPet06.gameObject.SetActive(false); 

		// The uid "10000000" or an UNKNOWN type gets the red background, a sapphire sticker and
		// the VIEW action frame, with no action handler. The same test makes
		// OnMyFriendSelectedEvent and OnSendMessageEvent return early.
		if( "10000000" == msg.Uid || msg.Type ==  eMessageType.UNKNOWN) 
		{
			txtFrom.Text = TextManager.GetText("POPUP_FROM") + ": " + msg.Name;

			bgLeftPink.SetActive(false);
			bgMidPink.SetActive(false);
			bgRightPink.SetActive(false);

			bgLeftRed.SetActive(true);
			bgMidRed.SetActive(true);
			bgRightRed.SetActive(true);

			sprStickerBg.PlayAnim((int)ScrollListMyMessages.AnimState.RED); 
			sprHeartSapphire.gameObject.SetActive(true); 
			sprHeartSapphire.PlayAnim((int)ScrollListMyMessages.StickerState.SAPPHIRE); 
			sprAction.gameObject.SetActive(true); 
			sprAction.PlayAnim((int)ScrollListMyMessages.ActionState.VIEW); 


		}
		else
		{
		bgLeftPink.SetActive(true);
		bgMidPink.SetActive(true);
		bgRightPink.SetActive(true);

		bgLeftRed.SetActive(false);
		bgMidRed.SetActive(false);
		bgRightRed.SetActive(false);

		// Any type without its own case is handled like FRIEND.
		switch( msg.Type)
		{
			case eMessageType.FRIEND:		
			default:
				txtFrom.Text = TextManager.GetText("POPUP_FROM") + ": " + msg.Name;

				sprStickerBg.PlayAnim((int)ScrollListMyMessages.AnimState.PINK); 

				sprAction.gameObject.SetActive(true); 
				sprAction.PlayAnim((int)ScrollListMyMessages.ActionState.MESSAGE);
				// btnAction calls the method by name on this script, so the string must match a
				// method name below.
				btnAction.scriptWithMethodToInvoke = this;
				btnAction.methodToInvoke = "OnSendMessageEvent";


			    // StickerCategory 0 uses the kiku sprite and 1 to 6 use the matching pet sprite,
			    // each set to the Sticker frame. Any other category shows no sticker.
			    switch( message.StickerCategory)
				{
					case 0:
					  sprKiku.gameObject.SetActive(true); 
					  sprKiku.PlayAnim( message.Sticker 	);
					break;
					case 1:
					  sprPet01.gameObject.SetActive(true); 
					  sprPet01.PlayAnim( message.Sticker 	);
					break;
					case 2:
					  sprPet02.gameObject.SetActive(true); 
					  sprPet02.PlayAnim( message.Sticker 	);
					break;
					case 3:
					  sprPet03.gameObject.SetActive(true); 
					  sprPet03.PlayAnim( message.Sticker 	);
					break;
					case 4:
					  sprPet04.gameObject.SetActive(true); 
					  sprPet04.PlayAnim( message.Sticker 	);
					break;
					case 5:
					  sprPet05.gameObject.SetActive(true); 
					  sprPet05.PlayAnim( message.Sticker 	);
					break;
					case 6:
					  sprPet06.gameObject.SetActive(true); 
					  sprPet06.PlayAnim( message.Sticker 	);
					break;

				}

				break;

			case eMessageType.ADDED_AS_FRIEND:								
				txtFrom.Text = msg.Name;

				sprStickerBg.PlayAnim((int)ScrollListMyMessages.AnimState.PINK); 
				sprSocial.gameObject.SetActive(true); 
				sprSocial.PlayAnim((int)ScrollListMyMessages.StickerState.DEFAULT); 
				sprAction.gameObject.SetActive(true); 

				// A sender who is already a friend gets the send-message action. Anyone else gets
				// the add-friend action and frame instead.
				if( PopupMyMessages.instance.DoesFriendExist(msg.Uid))
				{
				  btnAction.scriptWithMethodToInvoke = this;
				  btnAction.methodToInvoke = "OnSendMessageEvent";
				  sprAction.PlayAnim((int)ScrollListMyMessages.ActionState.DEFAULT);
				}
			    else
				{
				  btnAction.scriptWithMethodToInvoke = this;
				  btnAction.methodToInvoke = "OnAddFriendEvent";
				  sprAction.PlayAnim((int)ScrollListMyMessages.ActionState.ADD_FRIEND);
				}

				break;

			case eMessageType.FRIEND_ADDED:
				txtFrom.Text = TextManager.GetText("POPUP_YOU_ADD_FRIEND");

				sprStickerBg.PlayAnim((int)ScrollListMyMessages.AnimState.PINK); 
				sprSocial.gameObject.SetActive(true); 
				sprSocial.PlayAnim((int)ScrollListMyMessages.StickerState.DEFAULT); 
				sprAction.gameObject.SetActive(true);
				sprAction.PlayAnim((int)ScrollListMyMessages.ActionState.DEFAULT);
				btnAction.scriptWithMethodToInvoke = this;
				btnAction.methodToInvoke = "OnSendMessageEvent";
			    
				break;

			case eMessageType.FACEBOOKPOST_LEVELUP:
				txtFrom.Text = TextManager.GetText("POPUP_FACEBOOK_SHARE");

				// Share rows clear the view-friend button's target and method name, and btnAction
				// keeps the null target set at the top of Init.
				btnViewFriend.scriptWithMethodToInvoke = null;
				btnViewFriend.methodToInvoke = string.Empty;

				sprStickerBg.PlayAnim((int)ScrollListMyMessages.AnimState.PINK); 
				sprSocial.gameObject.SetActive(true); 
				// Both FACEBOOKPOST types use the LEVEL_UP sticker frame, and both TWITTERPOST
				// types use the LOOK frame, whatever the post kind.
				sprSocial.PlayAnim((int)ScrollListMyMessages.StickerState.LEVEL_UP); 
				break;

			case eMessageType.FACEBOOKPOST_NEWLOOK:	
				txtFrom.Text = TextManager.GetText("POPUP_FACEBOOK_SHARE");

				btnViewFriend.scriptWithMethodToInvoke = null;
				btnViewFriend.methodToInvoke = string.Empty;

				sprStickerBg.PlayAnim((int)ScrollListMyMessages.AnimState.PINK); 
				sprSocial.gameObject.SetActive(true); 
				sprSocial.PlayAnim((int)ScrollListMyMessages.StickerState.LEVEL_UP); 

				break;

			case eMessageType.TWITTERPOST_LEVELUP:
				txtFrom.Text = TextManager.GetText("POPUP_TWITTER_SHARE");

				btnViewFriend.scriptWithMethodToInvoke = null;
				btnViewFriend.methodToInvoke = string.Empty;

				sprStickerBg.PlayAnim((int)ScrollListMyMessages.AnimState.PINK); 
				sprSocial.gameObject.SetActive(true); 
				sprSocial.PlayAnim((int)ScrollListMyMessages.StickerState.LOOK); 
				break;

			case eMessageType.TWITTERPOST_NEWLOOK:	
				txtFrom.Text = TextManager.GetText("POPUP_TWITTER_SHARE");

				btnViewFriend.scriptWithMethodToInvoke = null;
				btnViewFriend.methodToInvoke = string.Empty;

				sprStickerBg.PlayAnim((int)ScrollListMyMessages.AnimState.PINK); 
				sprSocial.gameObject.SetActive(true); 
				sprSocial.PlayAnim((int)ScrollListMyMessages.StickerState.LOOK); 

				break;
		}
        }		
	}

	void OnMyFriendSelectedEvent()
	{
		// Red-style messages are skipped, so nothing is stored and the popup is not called for
		// them.
		if( "10000000" == msg.Uid || msg.Type ==  eMessageType.UNKNOWN)
			return;
		
		// The sender's name and uid are saved under fixed PlayerPrefs keys before the popup call,
		// so they are already stored when the popup runs.
		PlayerPrefs.SetString("LastSelectedFriendNik", msg.Name);
		PlayerPrefs.SetString("LastSelectedFriendUid", msg.Uid);

		PopupMyMessages.instance.OnViewFriendEvent( msg.Uid, msg.Name);
	}

	void OnSendMessageEvent()
	{
		if( "10000000" == msg.Uid || msg.Type ==  eMessageType.UNKNOWN)
			return;

		PlayerPrefs.SetString("LastSelectedFriendNik", msg.Name);
		PlayerPrefs.SetString("LastSelectedFriendUid", msg.Uid);

		PopupMyMessages.instance.OnSendMessageEvent();
	}

	void OnAddFriendEvent()
	{
		// This handler has no uid or type check. It also sets SetAddFriendToLastSelected to 1
		// before asking the popup to add the friend.
		PlayerPrefs.SetString("LastSelectedFriendNik", msg.Name);
		PlayerPrefs.SetString("LastSelectedFriendUid", msg.Uid);
		PlayerPrefs.SetInt("SetAddFriendToLastSelected", 1);

		PopupMyMessages.instance.OnAddFriendEvent();
	}


}
