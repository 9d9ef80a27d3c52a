using UnityEngine;

/// <summary>
/// One row in the story list, with an optional button to replay its video.
/// </summary>
public class UI_StoryEntry : MonoBehaviour {


    // Private members
    UI_MenuStory m_storyRoot;
    
    // Public members
    public UISprite m_imgBackground;
    public UILabel m_lblTitle;
    public UISprite m_imgStoryIcon;
    public UIButton m_btnPlayMovie;
    
    // Private members
    StoryKey m_storyKey;

    bool m_startComplete;
    bool m_isNarrativeOutro = false;
    int m_narrativeLevel = -1;

    /// <summary>
    /// Return Background reference
    /// </summary>
    internal UISprite ImgBackground
    {
        get {return m_imgBackground; }
    }

    /// <summary>
    /// Returns the story ID for this story
    /// </summary>
    internal StoryKey StoryID
    {
        get { return m_storyKey; }
    }

	// Use this for initialization
	void Start () {

        // SetUp may run before Start; the key is kept and applied here once references are ready.
        m_startComplete = true;

        if (m_storyKey != null)
            SetUpGameObjectsForStory(m_storyKey);
	}

	// Update is called once per frame
	void Update () {
	    
	}

    /// <summary>
    /// Set up the narrative GameObect for the newly added/instantiated
    /// Story.
    /// </summary>
    /// <param name="storyKey"></param>
    void SetUpGameObjectsForStory(StoryKey storyKey)
    {
        StoryKey storyData = storyKey;

        string iconLookUpKey = storyKey.StoryLookupKey + "_SMALL";
        
        // Main title
        string text_title = storyKey.Title;
        text_title = text_title.Replace("#", string.Empty);
        text_title = text_title.Replace("(Player)", PlayerManager.Name);
        m_lblTitle.text = text_title;

        //. Story Icon
        m_imgStoryIcon.spriteName = iconLookUpKey;
        m_imgStoryIcon.MarkAsChanged();

        // Show/Hide media playback button
        StoryKey entry = m_storyKey;
        bool isMovieAvailable = false;
        string title = entry.Title; 
        string text = entry.Text;
        m_isNarrativeOutro = false;
        m_narrativeLevel = -1;
        if (title.Contains("#"))
        {
            // Two "#" mark an intro video, three an outro; the level is the two digits at index 8
            // of the lookup key.
            int count = title.Split("#"[0]).Length - 1;

            switch (count)
            {
                case (2):
                    isMovieAvailable = true;
                    // Throws if the lookup key is shorter than 10 characters or those digits are
                    // not numeric.
                    string output_intro = entry.StoryLookupKey.Substring(8, 2);
                    m_narrativeLevel = System.Convert.ToInt32(output_intro);
                    break;
                
                case (3):
                    m_isNarrativeOutro = true;
                    isMovieAvailable = true;
                    string output_endgame = entry.StoryLookupKey.Substring(8, 2);
                    m_narrativeLevel = System.Convert.ToInt32(output_endgame);                
                    break;
            }
        }

        m_btnPlayMovie.gameObject.SetActive(isMovieAvailable);
    }

    /// <summary>
    /// Move to appropriate list position
    /// </summary>
    /// <param name="listPos"></param>
    internal void MoveForListPosition(int listPos)
    {
        // Rows are 90 units apart, going down: position 2 sits at y -180.
        this.gameObject.transform.localPosition = new Vector3(0, (-90) * (listPos), 0);
    }

    /// <summary>
    /// Set up the object
    /// </summary>
    /// <param name="storyKey"></param>
    internal void SetUp(UI_MenuStory storyRoot, StoryKey storyKey)
    {
        m_storyKey = storyKey;

        if (m_startComplete)
            SetUpGameObjectsForStory(m_storyKey);

        // Set after setup; ReadPressed and PlayMoviePressed need it.
        m_storyRoot = storyRoot;
    }

    /// <summary>
    /// Destroy the object
    /// </summary>
    internal void Destroy()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// When the story button is pressed, open a dialouge to read the content
    /// in more detail.
    /// </summary>
    public void ReadPressed()
    {
        m_storyRoot.m_menuRoot.OpenStoryDetails(m_storyKey);
    }

    /// <summary>
    /// Play the media
    /// </summary>
    public void PlayMoviePressed()
    {
        bool played = Helpers.PlayVideo(m_isNarrativeOutro, m_narrativeLevel);

        if (!played)
        {
            string msg = TextManager.GetText("POPUP_VIDEO_FAIL");
            Utils.showMessage(m_storyRoot.gameObject, string.Empty, msg);
        }
    }
}
