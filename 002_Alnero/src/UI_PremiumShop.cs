using UnityEngine;
using System.Collections.Generic;
using System;

using JsonFx.Json;

public class UI_PremiumShop : MonoBehaviour, IHudManagedPanel, IMenuTabPage
{
	
	//Local Static
	static public bool PurchasePending;
	
	//Local references
	public GameObject pfbIAPManager;
	
	// Button References
	public UIToggle m_btnHearts = null;
	public UIToggle m_btnSapphires = null;
	public UIToggle m_btnMoreGames = null;

	private UIToggle m_btnCurrentToggle = null;
	private UIToggle m_btnTargetToggle = null;

	// Premium Shop Category State
	internal enum PremiumShopCategory
	{
		None = 0,
		Hearts,
		Sapphires,
		MoreGames
	}
	private PremiumShopCategory m_nextCategory = PremiumShopCategory.None;
	private PremiumShopCategory m_currentCategory = PremiumShopCategory.None;
	
	// Shop offer categories
	public UIScrollView m_objGamesScroll = null;
	public GameObject m_objGamesSides = null;
	public UIScrollView m_objSappireScroll = null;
	public GameObject m_objSappireRoot = null;
	public UIScrollView m_objHeartScroll = null;
	public GameObject m_objHeartRoot = null;

	private static GameObject objShopEntry = null;

	private List<UI_PremiumItem> m_sapphirePurchases = new List<UI_PremiumItem>(10);
	private List<UI_PremiumItem> m_heartsPurchases = new List<UI_PremiumItem>(10);
	
	public UIWidget m_pageWidget = null;
	
	UI_Menu.MenuState m_currentOpenState = UI_Menu.MenuState.Closed;
	float m_openTransition = 0;

	private Vector3 m_openPos = new Vector3(0, 0, 0);
	private Vector3 m_closePos = new Vector3(0, -400, 0);

	private float m_timeSinceLastCheck = 0.0f;

	private UI_Hud m_uiHud = null;

	private bool m_objectsSet = false;

	public static UI_PremiumShop instance = null;

	private string iTunesURL = "http://www.appstore.com/alnerostudiosltd";
	private string KindleURL = "http://www.amazon.com/s/ref=bl_sr_mobile-apps?_encoding=UTF8&field-brandtextbin=Alnero%20Studios&node=2350149011";
	private string PlayURL = "https://play.google.com/store/apps/developer?id=alnero+studios+limited";
	
	
	// Use this for initialization
	void Start ()
	{
		instance = this;
		//Purchase this tab is on
		if( m_nextCategory == PremiumShopCategory.None && m_currentCategory == PremiumShopCategory.None )
		{
			m_nextCategory = PremiumShopCategory.Hearts;
		}
		
		if( IAPManager.instance == null )
		{
			Instantiate( pfbIAPManager );
		}
		
		SetupObjectsOfType( IAPInfo.Category.SAPPHIRES, PremiumShopCategory.Sapphires, m_objSappireRoot, m_sapphirePurchases );
		SetupObjectsOfType( IAPInfo.Category.HEARTS, PremiumShopCategory.Hearts, m_objHeartRoot, m_heartsPurchases );
		
		m_objGamesScroll.ResetPosition();
		
		ChangeState( m_nextCategory );
		SetOpenState( UI_Menu.MenuState.Closed);
		SetOpenState( UI_Menu.MenuState.Opening );
		
		UIPanel panel = this.gameObject.GetComponent<UIPanel>();
		panel.alpha = 1;
		IAPManager.DelegatePurchaseCompleted = PurchaseEventComplete;
		
		if( PurchasePending )
		{
			LockView( true );
		}
		
	}//End Start
	
	/// <summary>
	/// Sets up local variables
	/// </summary>
	/// <param name="uiHud">Ui hud.</param>
	internal void SetUp( UI_Hud uiHud )
	{
		m_uiHud = uiHud;
	}//End SetUp
	
	/// <summary>
	/// Setups up the objects of a particular type.
	/// </summary>
	/// <param name="iapCategory">Iap category.</param>
	/// <param name="shopCategory">Premium shop category.</param>
	/// <param name="parentObject">Parent GameObject these purchases pop children under</param>
	/// <param name="purchasesObjectList">PArsed items added to this list</param>
	private void SetupObjectsOfType( IAPInfo.Category iapCategory, PremiumShopCategory shopCategory, GameObject parentObject, List<UI_PremiumItem> purchasesObjectList )
	{
		List<IAPItem> iapItems = new List<IAPItem>(10);
		for( int category_pos = 0; category_pos < 5; ++category_pos )
		{
			IAPInfo.Size sizeCategory = (IAPInfo.Size)category_pos;
			IAPItem item = IAPManager.instance.GetIAPItem( iapCategory, sizeCategory );
			if( item != null )
			{
				//Check that this item is in Unibiller, if not don't add it
				PurchasableItem pItem = Unibiller.GetPurchasableItemById( item.Sku );
				if( pItem != null )
				{
					iapItems.Add( item );
				}
			}
		}

		for( int item_pos = 0; item_pos < iapItems.Count; ++item_pos )
		{
			IAPItem item = iapItems[item_pos];
			if( objShopEntry == null )
			{
				objShopEntry = (GameObject)Resources.Load("UI/PremiumShop/objShopEntry");
			}
			
			UI_PremiumItem previousObject = null;
			if( purchasesObjectList.Count > 0 )
			{
				previousObject = purchasesObjectList[purchasesObjectList.Count-1];
			}
			
			UI_PremiumItem obj = ((GameObject)Instantiate(objShopEntry)).GetComponent<UI_PremiumItem>();
			obj.SetUpForIAP( item, shopCategory );
			
			purchasesObjectList.Add( obj );
			obj.name = item.ItemTitle;
			
			obj.gameObject.transform.parent = parentObject.transform;
			obj.gameObject.transform.localScale = new Vector3(1,1,1);
			
			if( previousObject == null )
			{
				obj.gameObject.transform.localPosition = new Vector3(0, 24/2.0f, 0);
			}
			else
			{
				obj.SetAnchorFor( previousObject );
			}
			
		}
		
		// If in game currency display an offer to start a video which will reward them with a heart
		if( purchasesObjectList.Count > 0 && VideoAdManager.Instance != null )
		{
			if( shopCategory == PremiumShopCategory.Sapphires && VideoAdManager.Instance.IsAdReadyPremium() ||
			    shopCategory == PremiumShopCategory.Hearts && VideoAdManager.Instance.IsAdReadyInGame() )
			{
				AddPlayVideoButton(shopCategory, parentObject, purchasesObjectList);
			}
		}
		
		if( purchasesObjectList.Count > 0 )
		{
			UI_PremiumItem first = purchasesObjectList[0];
			UI_PremiumItem last = purchasesObjectList[purchasesObjectList.Count-1];
			UIWidget widget = parentObject.GetComponent<UIWidget>();
			widget.width = iapItems.Count*250;
			Vector3 pos = widget.transform.localPosition;
			pos.x = -(Mathf.Min( widget.width, UI_Hud.GetUIWidth()))/2;
			widget.transform.localPosition = pos;
			
			last.m_objSpacer.SetActive(false);
			widget.enabled = true;
		}
	}//End SetupObjectsOfType

	/// <summary>
	/// Creates a button that allows users to play ad for rewards.
	/// </summary>
	/// <param name="shopCategory">Shop category.</param>
	/// <param name="parentObject">Parent object.</param>
	/// <param name="purchasesObjectList">Purchases object list.</param>
	private void AddPlayVideoButton( PremiumShopCategory shopCategory, GameObject parentObject, List<UI_PremiumItem> purchasesObjectList )
	{
		if( objShopEntry == null )
		{
			objShopEntry = (GameObject)Resources.Load("UI/PremiumShop/objShopEntry");
		}

		UI_PremiumItem previousObject = null;
		if( purchasesObjectList.Count > 0 )
		{
			previousObject = purchasesObjectList[purchasesObjectList.Count-1];
		}
		
		UI_PremiumItem obj = ((GameObject)Instantiate(objShopEntry)).GetComponent<UI_PremiumItem>();
		obj.SetUpForVideos( shopCategory );

		purchasesObjectList.Add( obj );
		obj.name = "VideoOffers";

		obj.gameObject.transform.parent = parentObject.transform;
		obj.gameObject.transform.localScale = new Vector3(1,1,1);
		
		if( previousObject == null )
		{
			obj.gameObject.transform.localPosition = new Vector3(0, 24/2.0f, 0);
		}
		else
		{
			obj.SetAnchorFor( previousObject );
		}
	}//End AddPlayVideoButton

	
	// Update is called once per frame
	void Update ()
	{
		if( m_nextCategory != m_currentCategory && m_nextCategory != PremiumShopCategory.None )
		{
			ChangeState( m_nextCategory );
		}
		
		UpdateOpenState();
		
		// For some reason its possible to miss setting up the purchase items on first go
		// this is here to re-attempt to setup these purchasable items (for user experience)
		if( m_heartsPurchases.Count == 0 )
		{
			m_timeSinceLastCheck += Time.deltaTime;
			if( m_timeSinceLastCheck > 2.0f )
			{
				SetupObjectsOfType( IAPInfo.Category.SAPPHIRES, PremiumShopCategory.Sapphires, m_objSappireRoot, m_sapphirePurchases );
				SetupObjectsOfType( IAPInfo.Category.HEARTS, PremiumShopCategory.Hearts, m_objHeartRoot, m_heartsPurchases );
			}

		}
		
	}//End Update
	
	/// <summary>
	/// Queues the specified category to be set as the next state update
	/// </summary>
	/// <param name="nextCategory">Next category.</param>
	internal void SetNextState( PremiumShopCategory nextCategory )
	{
		m_nextCategory = nextCategory;
	}//End SetNextState
	
	/// <summary>
	/// Changes the state.
	/// </summary>
	/// <param name="newCategory">New category.</param>
	private void ChangeState( PremiumShopCategory newCategory )
	{
		m_objSappireScroll.gameObject.SetActive( newCategory == PremiumShopCategory.Sapphires );
		
		m_objHeartScroll.gameObject.SetActive( newCategory == PremiumShopCategory.Hearts );

		m_objGamesScroll.gameObject.SetActive( newCategory == PremiumShopCategory.MoreGames );
		m_objGamesSides.gameObject.SetActive( newCategory == PremiumShopCategory.MoreGames );

		m_currentCategory = newCategory;
		
		// Slightly convoluted way of syncing the current button toggle, to avoid recursive state update
		m_btnTargetToggle = null;
		switch( newCategory )
		{
			case PremiumShopCategory.Hearts:
				if( m_btnCurrentToggle != m_btnHearts )
				{
					m_btnTargetToggle = m_btnHearts;
				}
				break;
			case PremiumShopCategory.Sapphires:
				if( m_btnCurrentToggle != m_btnSapphires )
				{
					m_btnTargetToggle = m_btnSapphires;
				}			
				break;
			case PremiumShopCategory.MoreGames:
				if( m_btnCurrentToggle != m_btnMoreGames )
				{
					m_btnTargetToggle = m_btnMoreGames;
				}			
				break;
		}
		
		if( m_currentOpenState == UI_Menu.MenuState.Open && m_btnTargetToggle != null && m_btnTargetToggle != m_btnCurrentToggle )
		{
			m_btnCurrentToggle = m_btnTargetToggle;
			m_btnTargetToggle = null;
			m_btnCurrentToggle.value = true;
		}
		
	}//End ChangeState
	
	/// <summary>
	/// When lockView is true this dims the offer lists while a purchase is pending (so the buttons don't stand out as much)
	/// When lockView is false it resets it back to default
	/// </summary>
	/// <param name="lockView">If set to <c>true</c> lock view.</param>
	internal void LockView( bool lockView )
	{
		float dimness = 0.7f;
		int iLockDepth = 10;
		int iFreeDepth = -1;
		UIWidget heartRoot = m_objSappireRoot.GetComponent<UIWidget>();
		UIWidget sapRoot = m_objHeartRoot.GetComponent<UIWidget>();
		
		if( lockView )
		{
			heartRoot.depth = iLockDepth;
			heartRoot.alpha = dimness;
			sapRoot.depth = iLockDepth;
			sapRoot.alpha = dimness;
		}
		else
		{
			heartRoot.depth = iFreeDepth;
			heartRoot.alpha = 1.0f;
			sapRoot.depth = iFreeDepth;
			sapRoot.alpha = 1.0f;
		}
	}//End LockView
	
	
	//VIRTUAL PRODUCT PURCHASED CALLBACK
	/// <summary>
	/// Raises the purchase event complete event.
	/// </summary>
	/// <param name="bSuccess">If set to <c>true</c> b success.</param>
	/// <param name="PurchasedItem">Purchased item.</param>
	/// <param name="ErrorCode">Error code.</param>
	public static void PurchaseEventComplete( bool bSuccess, IAPItem PurchasedItem, eIAPReturnCode ErrorCode )
	{
		PurchasePending = false;
		if( instance != null )
		{
			instance.LockView( false );
		}
		if (bSuccess)
		{
			// Here, you can now give the user their purchased product.
			if (PurchasedItem != null)
			{
				Debug.Log ("Product Purchased: " + PurchasedItem.ItemTitle + "  (" + PurchasedItem.Quantity + ")");
				
				switch( PurchasedItem.Category )
				{
					case IAPInfo.Category.HEARTS:
						PlayerManager.AddInGameCurrency(PurchasedItem.Quantity, true);
						break;
					case IAPInfo.Category.SAPPHIRES:
						PlayerManager.AddPremiumCurrency(PurchasedItem.Quantity, true);
						break;
				}
				
				GoogleAnalytics.LogEvent( "Pack", "Purchase", PurchasedItem.Sku, 0 );
			}
		}
		else
		{
			if (PurchasedItem != null)
			{
				GoogleAnalytics.LogEvent( "Pack", "Cancel", PurchasedItem.Sku, 0 );
			}
			
			Debug.Log("Purchase failed!");
		}
	}//End PurchaseEventComplete
	
	/// <summary>
	/// Sets the next state for Premium Shop to be the heart offers
	/// </summary>
	public void HeartPressed()
	{
		SetNextState( PremiumShopCategory.Hearts );
		m_btnCurrentToggle = m_btnHearts;
	}//End HeartPressed
	
	/// <summary>
	/// Sets the next state for Premium Shop to be the sapphire offers
	/// </summary>
	public void SapphiresPressed()
	{
		SetNextState( PremiumShopCategory.Sapphires );
		m_btnCurrentToggle = m_btnSapphires;
	}//End SapphiresPressed
	
	/// <summary>
	/// Sets the next state for Premium Shop to be the more games list
	/// </summary>
	public void MoreGamesPressed()
	{
		SetNextState( PremiumShopCategory.MoreGames );
		m_btnCurrentToggle = m_btnMoreGames;
	}//End MoreGamesPressed
	
	/// <summary>
	/// If clicked go to the more games page on either the iTunes Appstore or google play store 
	/// </summary>
	public void GoToMoreGamesPage()
	{
		// Bit of a hack to change the URL based on if it's an Amazon device
		string URL = string.Empty;

#if UNITY_ANDROID
		AndroidJavaClass buildInfo = new AndroidJavaClass("android.os.Build");
		if( buildInfo.GetStatic<string>("MANUFACTURER") == "Amazon" )
		{
			URL = KindleURL;
		}
		else
		{
			URL = PlayURL;
		}
#elif UNITY_IOS
		URL = iTunesURL;
#endif
		Application.OpenURL( URL );
	}//End GoToMoreGamesPage
	
	//////////////////////////////////////////////////////////////////////////////////////////////////
	//
	// Menu tab page interface stuctures
	//
	//////////////////////////////////////////////////////////////////////////////////////////////////
	
	private void SetUpObjects()
	{
		if( m_objectsSet == true )
		{
			return;
		}
		
		m_objectsSet = true;
	}//End SetUpObjects
	
	public void UpdateOpenState()
	{
		SetUpObjects();
		MenuTabStatics.UpdateOpenStatePosition( (IMenuTabPage)this, ref m_currentOpenState, ref m_pageWidget, ref m_openTransition, false, true, m_openPos, m_closePos, 0.4f );
		
		switch( m_currentOpenState )
		{
			case UI_Menu.MenuState.Closing:
				if( m_uiHud != null )
				{
					m_uiHud.m_imgMenuUnderlay.alpha = 1 - m_openTransition;
				}
				break;
				
			case UI_Menu.MenuState.Opening:
			
			Utils.DebugLog( " UI_Menu.MenuState.Opening" );

			if( m_uiHud != null )
				{
					m_uiHud.m_imgMenuUnderlay.alpha = m_openTransition;
				}
			
			if( m_btnTargetToggle != null )
				{
					Utils.DebugLog( " m_btnTargetToggle != null" );
				}
			
			if( m_btnTargetToggle != null && m_btnTargetToggle != m_btnCurrentToggle )
				{
					m_btnCurrentToggle = m_btnTargetToggle;
					m_btnTargetToggle = null;
					m_btnCurrentToggle.value = true;
				}
				break;
		}
	}//End UpdateOpenState
	
	public UI_Menu.MenuState CurrentOpenState
	{
		get{ return m_currentOpenState;}
	}//End CurrentOpenState
	
	public void SetOpenState(UI_Menu.MenuState newState)
	{
		MenuTabStatics.ChangeState( (IMenuTabPage)this, newState, ref m_currentOpenState, ref m_pageWidget, ref m_openTransition, false, true, m_openPos, m_closePos );
		if( newState != UI_Menu.MenuState.Closed)
		{
			if( m_uiHud != null )
			{
				if( m_uiHud.m_imgMenuUnderlay.gameObject.activeSelf == false )
				{
					m_uiHud.m_imgMenuUnderlay.gameObject.SetActive( true );
					if( newState == UI_Menu.MenuState.Open )
					{
						m_uiHud.m_imgMenuUnderlay.alpha = 1;
					}
				}
			}
		}
		else
		{
			if( m_uiHud != null )
			{
				if( m_uiHud.m_imgMenuUnderlay.gameObject.activeSelf == true )
				{
					m_uiHud.m_imgMenuUnderlay.gameObject.SetActive( false );
					m_uiHud.m_imgMenuUnderlay.alpha = 0;
				}
			}
		}
	}//End SetOpenState

	private void RemoveProPurchase()
	{
		RemoveProPurchaseOfType( m_objSappireRoot, m_sapphirePurchases );
		RemoveProPurchaseOfType( m_objHeartRoot, m_heartsPurchases );
		
		m_objSappireScroll.ResetPosition();
		m_objHeartScroll.ResetPosition();
	}//End RemoveProPurchase
	
	private void RemoveProPurchaseOfType( GameObject parentObject, List<UI_PremiumItem> purchasesObjectList )
	{
		if( purchasesObjectList.Count > 0 )
		{
			bool updateUI = false;
			bool objFound = false;
			for ( int item_pos = 0; item_pos< purchasesObjectList.Count && !objFound; ++item_pos )
			{
				UI_PremiumItem obj = purchasesObjectList[item_pos];
				if ( obj.ItemToBuy.Category == IAPInfo.Category.UNLOCK )
				{
					objFound = true;
					UI_PremiumItem previousObject = null;
					UI_PremiumItem nextObject = null;

					if ( item_pos - 1 >= 0 )
					{
						previousObject = purchasesObjectList[item_pos-1];
					}
					if ( item_pos + 1 < purchasesObjectList.Count )
					{
						nextObject = purchasesObjectList[item_pos+1];
					}
					if ( nextObject != null )
					{
						if ( previousObject != null )
						{
							nextObject.SetAnchorFor( previousObject );
						}
						else
						{
							nextObject.ClearAnchor();
							nextObject.transform.localPosition = new Vector3( 0, 24.0f/2.0f, 0);
						}
					}

					//Destory pro purchase
					obj.Destroy();
					
					//Remove pro purchase from the list
					purchasesObjectList.Remove( obj );
					
					objFound = true;
					updateUI = true;
				}//End if IAPInfo.Category
			}//End for
			
			if( updateUI && purchasesObjectList.Count > 0 )
			{
				UI_PremiumItem first = purchasesObjectList[0];
				UI_PremiumItem last = purchasesObjectList[purchasesObjectList.Count-1];
				UIWidget widget = parentObject.GetComponent<UIWidget>();
				widget.width = purchasesObjectList.Count*250;
				Vector3 pos = widget.transform.localPosition;
				pos.x = -(Mathf.Min( widget.width, UI_Hud.GetUIWidth()))/2;
				widget.transform.localPosition = pos;
				
				last.m_objSpacer.SetActive(false);
				widget.enabled = true;
			}
		}//End if purchasesObjectList.Count > 0
	}//End RemoveProPurchaseOfType
	
	public GameObject PageObject
	{
		get{ return m_pageWidget.gameObject;}
	}
	
	public void ClosedByHud()
	{
		SetOpenState( UI_Menu.MenuState.Closed );
	}
	
}//End UI_PremiumShop
