/*
 * Builds one mail row from a player message. It fills the row's title and message labels, picks a
 * sticker sprite, and shows either a reply button or an add-friend button that calls back into the
 * UI_Mail controller. Destroy later removes the row and any divider that has been assigned to it.
 */
using UnityEngine;

public class MessageContainer
{
	public MessageContainer( UI_Mail mailController, GameObject gameobject, GameObject dividerObject, PlayerManager.PlayerMessage message, bool isFriend )
	{
		m_mailController = mailController;
		m_message = message;
		m_gameObject = gameobject;

		Utils.DebugLog(message.Name);
		Utils.DebugLog(message.Message);
		Utils.DebugLog("pet=" + message.StickerCategory + ",icon=" + message.Sticker);

		gameobject.transform.FindChild("lblTitle").gameObject.GetComponent<UILabel>().text = message.Name;
		// The stored message is used as a text key, and every "(FriendName)" placeholder in the
		// looked-up text is replaced with the sender's name.
		gameobject.transform.FindChild("lblMessage").gameObject.GetComponent<UILabel>().text = TextManager.GetText( message.Message ).Replace("(FriendName)", message.Name);
	
		string spriteName = "mail_anon";

		// A category below 0 keeps "mail_anon". For categories 0 to 2, the pet prefix gets the
		// one-based sticker number appended, so category 1 with sticker 2 gives "milly_03".
		if( message.StickerCategory > -1 )
		{
			switch(message.StickerCategory)
			{
			case 0:
				spriteName = "kiko_0";
				break;
			case 1:
				spriteName = "milly_0";
				break;
			case 2:
				spriteName = "coco_0";
				break;
			}

			spriteName += message.Sticker+1;
		}

		Utils.DebugLog(spriteName);

		gameobject.transform.FindChild("imgIconBack/imgIconSticker").gameObject.GetComponent<UISprite>().spriteName = spriteName;

		if( isFriend )
		{
			GameObject buttonObject = gameobject.transform.FindChild("btnReply").gameObject;
			buttonObject.gameObject.SetActive( true );

			// EventDelegate.Set replaces any earlier click handler. The closure captures this
			// row's message, so the reply goes to this sender.
			EventDelegate.Set(buttonObject.GetComponent<UIButton>().onClick, delegate {
				
				mailController.replyPressed( message );
			});

			gameobject.transform.FindChild("btnAddFriend").gameObject.SetActive( false );
		}
		else
		{
			GameObject buttonObject = gameobject.transform.FindChild("btnAddFriend").gameObject;
			buttonObject.SetActive( true );

			EventDelegate.Set(buttonObject.GetComponent<UIButton>().onClick, delegate {
				
				mailController.addFrienndPressed( message );
			});

			gameobject.transform.FindChild("btnReply").gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// The divider is destroyed only when something has assigned m_dividerObject.
	/// </summary>
	internal void Destroy()
	{
		GameObject.Destroy( m_gameObject );

		if( m_dividerObject != null )
		{
			GameObject.Destroy( m_dividerObject );
			
		}
	}

	public GameObject m_gameObject = null;
	public GameObject m_dividerObject = null;
	
	private PlayerManager.PlayerMessage m_message;
	private UI_Mail m_mailController;
}
