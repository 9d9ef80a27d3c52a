/*
 * Runs the story popup, which switches between a list of story clips and a single clip's page.
 * Awake caches the child objects of both views by name. Show opens the list view, which fills the
 * intro line from the prologue text and lists the clips. OnStoryClipSelectedEvent, also reached
 * from the previous and next buttons, opens the clip view. currentState and currentClipKey are the
 * shared state: the previous and next handlers act only in clip view and step to StoryManager's
 * neighbours of the current key. The clip page sets up its video button from the number of '#'
 * marks in the clip title.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupMyStory : MonoBehaviour
{
	public GameObject			pfbStoryListClip;
	public GameObject			pfbStoryClipTitle;
	
	private GameObject 			guiElements;
	
	private GameObject 			storyListElements;
	private GameObject 			storyClipElements;
	
	private GameObject			playVideoBtn;
	private GameObject			previousClipBtn;
	private GameObject			nextClipBtn;
	
	private EMS_UIScrollList 	scrollListStoryClips;
	private EMS_UIScrollList	scrollListClipText;
	
	private SpriteText			txtIntro;
	private SpriteText			txtTitleClip;
	private SimpleSprite		sprImageClip;
	
	/// <summary>
	/// Which view is open; the previous and next handlers check it.
	/// </summary>
	private eState				currentState;
	/// <summary>
	/// Key of the clip shown in clip view. It is never set to null here, because
	/// OnStoryClipSelectedEvent returns early on null.
	/// </summary>
	private StoryKey 			currentClipKey;
	
	public static PopupMyStory instance = null;
	/////////////////////////////////////////////////////////////////
	#region PUBLIC
	public void Show()
	{
		currentState = eState.STORY_LIST_VIEW;		
		OnShowListViewEvent();
	}
	
	public void OnStoryClipSelectedEvent(StoryKey clipKey)
	{
		// A null key, such as a missing neighbour from the previous or next button, leaves the
		// current view unchanged.
		if(null == clipKey)
			return;
		
		currentClipKey = clipKey;
		currentState = eState.STORY_CLIP_VIEW;	
		OnShowClipViewEvent();
	}
	
	public void Hide()
	{
		
	}
	#endregion
	///////////////////////////////////////////////////////////////////
	#region MONOBEHAVIOUR
	private void Awake()
	{
		instance = this;
		
		// The popup's own object is the root. Both views must exist as named children of it, and
		// each view's widgets as named children of that view.
		guiElements = gameObject;
		if(null != guiElements)
		{	
			storyListElements = guiElements.transform.FindChild("StoryListElements").gameObject;
			if( null != storyListElements )
			{
				scrollListStoryClips = storyListElements.transform.FindChild("scrollListStoryClips").GetComponent<EMS_UIScrollList>();
				txtIntro = storyListElements.transform.FindChild("txtIntro").GetComponent<SpriteText>();
			}
			
			storyClipElements = guiElements.transform.FindChild("StoryClipElements").gameObject;
			if( null != storyClipElements )
			{
				scrollListClipText = storyClipElements.transform.FindChild("scrollListClipText").GetComponent<EMS_UIScrollList>();
				txtTitleClip = storyClipElements.transform.FindChild("txtTitleClip").GetComponent<SpriteText>();
				sprImageClip = storyClipElements.transform.FindChild("sprImageClip").GetComponent<SimpleSprite>();
				playVideoBtn = storyClipElements.transform.FindChild("btnPlayVideo").gameObject;
				previousClipBtn = storyClipElements.transform.FindChild("btnPreviousClip").gameObject;
				nextClipBtn = storyClipElements.transform.FindChild("btnNextClip").gameObject;
			}
		}
	}
	#endregion
	///////////////////////////////////////////////////////////////////
	#region EVENTS
	private void OnShowListViewEvent()
	{
		storyClipElements.SetActive(false);
		storyListElements.SetActive(true);
		
		txtIntro.gameObject.SetActive(true);
		
		// The intro line is built from the story key named "MST_PROL", with its placeholders
		// filled in.
		string introClipText = StoryManager.getStoryKeyFromName("MST_PROL").Text;
		
		// players name
		introClipText = introClipText.Replace("(Player)", PlayerManager.Name);
		// year
		introClipText = introClipText.Replace("(year)", System.DateTime.Now.Year.ToString());
		
		// season
		int month = System.DateTime.Now.Month;
		// Months map to seasons as follows: November–February is winter, March–May spring,
		// June–August summer and September–October autumn. Month 10 fails every test and reaches
		// autumn, while month 11 is winter.
		if( month < 3 || month > 10 )
			introClipText = introClipText.Replace("(season)", TextManager.GetText("SEASON_WINTER"));
		else if( month < 6 )
			introClipText = introClipText.Replace("(season)", TextManager.GetText("SEASON_SPRING"));
		else if( month < 9 )
			introClipText = introClipText.Replace("(season)", TextManager.GetText("SEASON_SUMMER"));
		else
			introClipText = introClipText.Replace("(season)", TextManager.GetText("SEASON_AUTUMN"));
		
		// Keeps only the text before the first newline. The filled text must contain one, because
		// IndexOf returns -1 without it and Substring then throws.
		introClipText = introClipText.Substring(0, introClipText.IndexOf("\n"));
		
		txtIntro.Text = introClipText;
		
		// SCROLL LIST CLIPS
		BuildScrollListStoryClips();
	}
	
	private void OnShowClipViewEvent()
	{
		storyListElements.SetActive(false);
		storyClipElements.SetActive(true);
		
		txtIntro.gameObject.SetActive(false);
		
		BuildScrollListClipText();
		
		// Each arrow shows only if StoryManager returns a neighbour for the current key; the same
		// variable is reused for the next key.
		StoryKey previousKey = StoryManager.GetPreviousStoryKey(currentClipKey);
		if( null != previousKey )
			previousClipBtn.gameObject.SetActive(true);
		else
			previousClipBtn.gameObject.SetActive(false);
		
		previousKey = StoryManager.GetNextStoryKey(currentClipKey);
		if( null != previousKey )
			nextClipBtn.gameObject.SetActive(true);
		else
			nextClipBtn.gameObject.SetActive(false);
	}
	
	private void OnPreviousClipEvent()
	{
		// Acts only in clip view; a null neighbour is then ignored by OnStoryClipSelectedEvent.
		if( currentState == eState.STORY_CLIP_VIEW && null != currentClipKey )
			OnStoryClipSelectedEvent(StoryManager.GetPreviousStoryKey(currentClipKey));
	}
	
	private void OnNextClipEvent()
	{
		if( currentState == eState.STORY_CLIP_VIEW && null != currentClipKey )
			OnStoryClipSelectedEvent(StoryManager.GetNextStoryKey(currentClipKey));
	}
	#endregion
	///////////////////////////////////////////////////////////////////
	#region SCROLLLIST
	private void BuildScrollListStoryClips()
	{
		scrollListStoryClips.ClearList(true);

		List<StoryKey> storyKeys = StoryManager.GetStoryKeys();
		
		// Create the new item container we will encapsulate	
		UIListItemContainer item = null;
		ScrollListMyStoryItem scriptItem = null;
		
		// Listing starts at index 1, so the first key is never shown, and null entries are
		// skipped. With one key or fewer the list stays empty.
		if( storyKeys.Count > 1 )
		{
			for( int clipKey = 1; clipKey < storyKeys.Count; clipKey++ )
			{
				if( null != storyKeys[clipKey] )
				{
					item = scrollListStoryClips.CreateItem(pfbStoryListClip) as UIListItemContainer;
					scriptItem = item.transform.FindChild("Manager").GetComponent<ScrollListMyStoryItem>();
					scriptItem.Init(storyKeys[clipKey]);	
				}
			}
		}
	}
	
	private void BuildScrollListClipText()
	{
		scrollListClipText.ClearList(true);
		
		string txtTitle;
		string txtClip;
		
		bool hasVideo = false;
		bool hasFairyVideo = false;
		int fairyId = 0;
		
		// The image is looked up by the clip's StoryLookupKey.
		sprImageClip.SetTexture(StoryManager.GetStoryTexture(currentClipKey.StoryLookupKey));
		
		txtTitle = currentClipKey.Title;
		txtClip = currentClipKey.Text;
		
		// Determine if any videos need playing from the '#' symbols
		if( txtTitle.Contains("#") )
		{
			// Counts '#' marks by splitting: "a#b#c" splits into 3 parts, giving 2, which is a
			// plain video. Three marks select a fairy video, and any other count leaves both flags
			// false.
			int hashCount = txtTitle.Split('#').Length - 1;
			switch( hashCount )
			{
			case 2:
				hasVideo = true;
				// The fairy id is the two characters at positions 8 and 9 of the lookup key, so
				// "07" becomes 7. The key must be at least 10 characters long with digits there,
				// or Substring or Convert.ToInt32 throws.
				string fairyIdStr = currentClipKey.StoryLookupKey.Substring(8,2);
				fairyId = System.Convert.ToInt32(fairyIdStr);
				break;
				
			case 3:
				hasFairyVideo = true;
				string fairyIdStrFairy = currentClipKey.StoryLookupKey.Substring(8,2);
				fairyId = System.Convert.ToInt32(fairyIdStrFairy);
				break;
			}
		}
		
		PopupBtnPlayVideo playVideoScript = playVideoBtn.GetComponent<PopupBtnPlayVideo>();
		// Without a PopupBtnPlayVideo on the button nothing changes. Otherwise the first Init
		// argument tells a fairy video from a plain one, and a title with no video hides the
		// button.
		if( null != playVideoScript )
		{
			if( hasVideo )
				playVideoScript.Init(false, fairyId);
			else if( hasFairyVideo )
				playVideoScript.Init(true, fairyId);
			else
				playVideoScript.HidePlayButton();
		}
		
		// filter the strings for live code and replace with the correct version
		// replace player name with the players new name
		txtTitle = txtTitle.Replace("#", string.Empty);
		txtTitle = txtTitle.Replace("(Player)", PlayerManager.Name);
		txtTitleClip.Text = txtTitle;
		
		// replace player name with the players new name
		txtClip = txtClip.Replace("(Player)", PlayerManager.Name);
		// Two trailing newlines pad the end of the text inside its single list item.
		txtClip += "\n\n";
		
		// Create the new item container we will encapsulate	
		UIListItem item = null;
		item = scrollListClipText.CreateItem(pfbStoryClipTitle) as UIListItem;
		item.Text = txtClip;
	}
	#endregion
	
	private enum eState
	{
		STORY_LIST_VIEW = 0,
		STORY_CLIP_VIEW,
		NULL
	}
}
