/*
 * Shows an offer popup with text and an image downloaded from a URL. Show and Hide switch the
 * panel camera and "GuiElements" together and raise BlockInputEvent. Show starts the image
 * download as a coroutine. After the panel closes, callers can read WasOfferTaken and GetOfferType
 * to learn how it was dismissed and which offer it was.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupSpecialOffer : MonoBehaviour
{
	private GameObject guiElements = null;
	
	public Camera renderCamera = null;
	public SpriteText infoText;
	public SimpleSprite sprOfferImage;	
	
	string offerType = null;
	bool offerTaken = false;
	bool offerPanelActive = false;

	
	public static event Action<bool> BlockInputEvent;
	public static PopupSpecialOffer instance = null;
	
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}
	
	public bool WasOfferTaken()
	{
		return offerTaken;
	}

	public string GetOfferType()
	{
		return offerType;
	}
	
	public void Show( string Type, string Image, string Text )
	{
		if( BlockInputEvent!=null )
		{
			BlockInputEvent( true );
		}
		renderCamera.gameObject.SetActive( true );
		guiElements.SetActive( true );

		// offerTaken is reset on every Show, so a result from an earlier offer does not carry
		// over.
		offerTaken = false;

		infoText.Text = Text;
		offerType = Type;
		sprOfferImage.gameObject.SetActive( false );
		StartCoroutine(LoadOfferImage(Image));
		offerPanelActive = true;
	}
	
	public void Hide( )
	{
		if( BlockInputEvent!=null )
		{
			BlockInputEvent( false );
		}
		
		offerPanelActive = false;
		renderCamera.gameObject.SetActive( false );
		guiElements.SetActive( false );
	}

	IEnumerator LoadOfferImage(string Image)
	{
		Texture2D OfferImage = null;
		
		// A null Image skips the download. The sprite stays hidden because OfferImage remains
		// null.
		if (Image != null)
		{
			WWW imagewww = new WWW(Image); 
			yield return imagewww;
			if( string.IsNullOrEmpty( imagewww.error ) && imagewww.texture!=null  )
			{
				OfferImage = imagewww.texture;
			}
		}
		// offerPanelActive is checked after the yield, so an image that arrives after Hide is not
		// applied to a closed panel.
		if (offerPanelActive && OfferImage != null)
		{
			sprOfferImage.gameObject.SetActive(true);
			MeshRenderer sprRenderer = sprOfferImage.GetComponent( typeof( MeshRenderer ) ) as MeshRenderer;
			sprRenderer.material.mainTexture = OfferImage;
		}
	}
	
	public void OnOfferButtonPressed()
	{
		// The same event is logged with value 1 when the offer is accepted and 0 when the user
		// taps outside.
		GoogleAnalytics.LogEvent("UI", "Close", "SpecialOffer", 1);
		offerTaken = true;
		Hide();
	}
	
	void Update( )
	{
	} 
	
	void Awake()
	{
		PopupSpecialOffer.instance = this;
		// caching some transforms
		guiElements = transform.FindChild("GuiElements").gameObject;
		
		if( (null != guiElements) ) // null check to avoid crash
			guiElements.SetActive( false );
	}
	
	void OnItemSelectedEvent()
	{
	}
	
	void OnTapOutsidePanelEvent()
	{
		GoogleAnalytics.LogEvent("UI", "Close", "SpecialOffer", 0);
		offerTaken = false;
		Hide();
	}	
}
