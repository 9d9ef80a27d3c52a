using UnityEngine;

/// <summary>
/// Menu page showing a story entry's large image, title and full text.
/// </summary>
public class UI_StoryDetail : MonoBehaviour, IMenuTabPage  {


    // Public members
    public UI_Menu m_menuLink;
    public UITexture m_narrativeImage;
    public UILabel m_lblStoryTitle;
    public UILabel m_lblStoryText;
    public UIScrollView m_pnlText;
    
    // Private members
    StoryKey m_storyEntry;
    UI_Menu.MenuState m_currentOpenState;
    float m_openTransition;
    UIWidget m_pageWidget;



	// Use this for initialization
	void Start () {
        m_pageWidget = this.gameObject.GetComponent<UIWidget>();
	}

    void OnEnable()
    {
        // Scroll the text back to the top each time the page opens.
        m_pnlText.ResetPosition();
    }
	
	// Update is called once per frame
	void Update () {
        UpdateOpenState();
	}

    /// <summary>
    /// Back Button Pressed
    /// </summary>
    public void BackPressed()
    {
        m_menuLink.OpenPage(UI_Menu.MenuPage.Story);
    }

    /// <summary>
    /// Set Story Details to display
    /// </summary>
    /// <param name="storyEntry"></param>
    internal void SetData(StoryKey storyEntry)
    {
        m_storyEntry = storyEntry;
        SetUpGameObjects();
    }

    /// <summary>
    /// Set up the display
    /// </summary>
    void SetUpGameObjects()
    {
        // Get the big narrative texture for this event
        m_narrativeImage.mainTexture = StoryManager.GetStoryTexture(m_storyEntry.StoryLookupKey);

        string text_title = m_storyEntry.Title;
        // "#" marks in titles flag video entries and are never shown.
        text_title = text_title.Replace("#", string.Empty);
        text_title = text_title.Replace("(Player)", PlayerManager.Name);
        m_lblStoryTitle.text = text_title;

        string text_text = m_storyEntry.Text;
        text_text = text_text.Replace("(Player)", PlayerManager.Name);
        m_lblStoryText.text =  text_text;

        m_pnlText.ResetPosition();
    }
	#region IMenuTabpage implementation
	/// <summary>
	/// Open and close animation is handled by MenuTabStatics through these ref fields.
	/// </summary>
	public UI_Menu.MenuState CurrentOpenState {
		get {
			return m_currentOpenState;
		}
	}
	public void SetOpenState (UI_Menu.MenuState newState)
	{
		MenuTabStatics.ChangeState(this,  newState,ref m_currentOpenState,ref m_pageWidget,ref m_openTransition);
	}
	public void UpdateOpenState ()
	{
		MenuTabStatics.UpdateOpenState(this,ref m_currentOpenState,ref m_pageWidget,ref m_openTransition);
	}
	public GameObject PageObject {
		get {
			return this.gameObject;
		}
	}
	#endregion
}
