/*
 * Shows one narrative errand's page: a title, the opening text with the player's name, a
 * background texture and up to three goal requirements. SetData must run before btnPlayVideoClick,
 * because it stores the errand the video button reads. BackPressed returns the menu to the quest
 * page. Opening and closing go through MenuTabStatics, as for the other menu tabs.
 */
using UnityEngine;

public class UI_NarrativeQuest : MonoBehaviour, IMenuTabPage {

    public UI_Menu m_menuLink;
    private UI_Menu.MenuState m_currentOpenState;
    private float m_openTransition;

    private UIWidget m_pageWidget;
    public UITexture m_narrativeTexture;
    public UILabel m_lblTitle;
    public UILabel m_lblMainText;
    public UILabel m_requirementsTitle;

    public UI_RequirementDisplay m_requirement1;
    public UI_RequirementDisplay m_requirement2;
    public UI_RequirementDisplay m_requirement3;

    private ErrandData m_ErrandData;
    public GameObject m_btnPlayVideo;
    // Use this for initialization
    void Start()
    {
        m_pageWidget = base.gameObject.GetComponent<UIWidget>();
        m_requirementsTitle.text = TextManager.GetText("POPUP_CRAFTING_REQUIREDITEMS");
    }

    // Update is called once per frame
    void Update()
    {
        UpdateOpenState();
    }

    public void BackPressed()
    {
        m_menuLink.OpenPage(UI_Menu.MenuPage.Quest);
    }


    #region IMenuTabPage interface

    public UI_Menu.MenuState CurrentOpenState {
        get {
            return m_currentOpenState;
        }
    }

    public void SetOpenState(UI_Menu.MenuState newState)
    {
        MenuTabStatics.ChangeState(this, newState, ref m_currentOpenState, ref m_pageWidget, ref m_openTransition);
    }

    public void UpdateOpenState()
    {
        MenuTabStatics.UpdateOpenState(this, ref m_currentOpenState, ref m_pageWidget, ref m_openTransition);
    }

    public GameObject PageObject {
        get {
            return this.gameObject;
        }
    }


    internal void SetData(ErrandData playerErrand)
    {
        SetUpGameObjects(playerErrand);
    }
    private void SetUpGameObjects(ErrandData playerErrand)
    {
        m_ErrandData = playerErrand;
        m_lblTitle.text = TextManager.GetText(playerErrand.title);
        string temp = TextManager.GetText(playerErrand.textOpening);
        // The literal token "(Player)" in the localised text is replaced with the player's name.
        temp = temp.Replace("(Player)", PlayerManager.Name);
        m_lblMainText.text = temp;

        string folderPath = "Errands/Textures";
        // The texture comes from Resources under Errands/Textures/<texBackground>. If it does not
        // load, the texture already shown stays.
        string imagePath = folderPath + "/" + playerErrand.texBackground;
        Texture2D newBackground = Resources.Load(imagePath, typeof(Texture2D)) as Texture2D;
        if (newBackground) {
            m_narrativeTexture.mainTexture = newBackground;
        }

        int numRequiredItems = 1;//at least 1 always
        // The goal count comes from the highest goal slot that is set. Goal 3 set means 3 even if
        // goal 2 is NULL; otherwise goal 2 set means 2; otherwise 1.
        if (playerErrand.goal03Category != eErrandGoalCategory.NULL) {
            numRequiredItems = 3;
        } else if (playerErrand.goal02Category != eErrandGoalCategory.NULL) {
            numRequiredItems = 2;
        }

        Utils.DebugLog("requireditems == " + numRequiredItems);
        // One goal goes in the middle slot, with the outer slots blanked (NULL category, -1 amount
        // and index). Two goals use the outer slots around a blank middle, and three fill all
        // slots. The last argument is the goal number.
        if (numRequiredItems == 1) {
            m_requirement1.SetUpForRequirements(playerErrand.id, eErrandGoalCategory.NULL, string.Empty, -1, -1);
            m_requirement2.SetUpForRequirements(playerErrand.id, playerErrand.goal01Category, playerErrand.goal01Id, playerErrand.goal01Amount, 1);
            m_requirement3.SetUpForRequirements(playerErrand.id, eErrandGoalCategory.NULL, string.Empty, -1, -1);
        } else if (numRequiredItems == 2) {
            m_requirement1.SetUpForRequirements(playerErrand.id, playerErrand.goal01Category, playerErrand.goal01Id, playerErrand.goal01Amount, 1);
            m_requirement2.SetUpForRequirements(playerErrand.id, eErrandGoalCategory.NULL, string.Empty, -1, -1);
            m_requirement3.SetUpForRequirements(playerErrand.id, playerErrand.goal02Category, playerErrand.goal02Id, playerErrand.goal02Amount, 2);
        } else if (numRequiredItems == 3) {
            m_requirement1.SetUpForRequirements(playerErrand.id, playerErrand.goal01Category, playerErrand.goal01Id, playerErrand.goal01Amount, 1);
            m_requirement2.SetUpForRequirements(playerErrand.id, playerErrand.goal02Category, playerErrand.goal02Id, playerErrand.goal02Amount, 2);
            m_requirement3.SetUpForRequirements(playerErrand.id, playerErrand.goal03Category, playerErrand.goal03Id, playerErrand.goal03Amount, 3);
        }
    }

    public void btnPlayVideoClick()
    {
        // Uses the errand saved by SetUpGameObjects.
        Helpers.PlayVideo(false, m_ErrandData.fairyLevelRequired);
    }




    #endregion
}
