using UnityEngine;

// Scroll bounds for the room
[System.Serializable]
public class RoomScrollBounds
{
	// Scroll bounds
	public float m_MinX = -200.0f;
	public float m_MinY = -50.0f;
	public float m_MaxX = 550.0f;
	public float m_MaxY = 815.0f;
	
	// Default view
	public float m_DefaultX = 71.0f;
	public float m_DefaultY = 460.0f;
	
	// Zoom
	public float m_MinZoom = 0.5f;
	public float m_MaxZoom = 2.0f;
	public float m_DefaultZoom = 0.75f;
	
	// Pixel conversion for mouse clicking
	public float m_ScreenRatio = 130.0f; // 320x480 on CLASSIC is 130.0, 640x960 on RETINA is 260.0
}

public class RoomInfo : MonoBehaviour
{

    //room is in edit room layout mode 
    public bool m_bEditRoomLayout = false;
	
	// Room name
	public string m_RoomName;
	
	// Attempt to load local assetbundle
	public bool m_bAttemptLocalRoomLoad = false;
	
	// Cutscene names
	public string[] m_CutSceneNames;
	
	// Does room have a task timer?
	public bool m_ShowTaskTimer = false;
	
	// Scroll bounds
	public RoomScrollBounds m_ScrollBounds;
	
	// Object assets list
	public LevelObjectCatalogueSource m_ObjectCatalogueSource;
	
	// Starting costume/furnit
	public eInventoryItemType m_InventoryItemType;
	
	// Location
	public eAlfeaLocation m_AlfeaLocation;
	
	// PRIVATE
	int m_CutSceneIndex;

	
	// Use this for initialization
	void Awake()
	{
		// The cutscene index is fixed once on wake; later stage changes do not alter which
		// cutscene plays.
		SetupCutSceneIndex();
	}
	
	void SetupCutSceneIndex()
	{
		m_CutSceneIndex = GetCutSceneIndex();
	}
	
	int GetCutSceneIndex()
	{
		// Tasks are updated before the stage is read so the welcome check sees current progress.
		TaskManager.Update();
		eGameStageWelcome welcomeState = PlayerManager.CurrentGameStage;
		
		// Edit layout mode forces built-in objects and returns -1, which makes GetCutSceneName
		// return null.
		if(m_bEditRoomLayout == true)
		{
			m_ObjectCatalogueSource = LevelObjectCatalogueSource.BuiltInObjects; //at the moment only built in objects are editable
			return -1; //turn off edit room layout part of cut scene
		}
		
		switch(m_RoomName)
		{
		case "PlayerDorm":
			// Always play welcome here when arriving from arrival room
			return 4;
		
		case "BloomDorm":
			if(welcomeState < eGameStageWelcome.VISITED_BLOOM)
				PlayerManager.CurrentGameStage = eGameStageWelcome.VISITED_BLOOM;
			return 0;
		
		case "PlayerGreenhouse":
            return 0;
		
		// Both branches return 0; the stage is only written the first time, so it never moves
		// backwards.
		case "FaragondaRoom":
			if(welcomeState >= eGameStageWelcome.VISITED_MS_FARAGONDA)
				return 0;
			
			PlayerManager.CurrentGameStage = eGameStageWelcome.VISITED_MS_FARAGONDA;
			return 0;
		}
		
		// Other room
		return 0;
	}
	
	public string GetCutSceneName()
	{
		int theIndex = m_CutSceneIndex;
		
		if(theIndex == -1)
			return null;
		
		// An index past the end of m_CutSceneNames yields null instead of throwing, so rooms may
		// list fewer names.
		if(theIndex >= m_CutSceneNames.Length)
			return null;
		
		return m_CutSceneNames[theIndex];
	}
	
}
