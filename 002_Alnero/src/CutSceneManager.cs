/*
 * Runs scripted cutscenes. LoadCutScene reads a text resource, and LoadActionFile turns each
 * "Command(Key:Value,...)" line into an action in a shared list. Tick then runs that list on one
 * or more threads: each CutSceneThread keeps its own action index, registers, evaluation register
 * and wait timer. Evaluate-style actions write a number into the running thread's evaluation
 * register, and GoTo compares it to jump to a Label. Actions that create things add them to the
 * cutscene's object list under an ID, which later actions look up by that ID. Update moves
 * attached speech bubbles every frame and destroys the ones that have finished.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CutSceneManager : MonoBehaviour
{
   
   /// <summary>
   /// Filled on first access to the instance property and reused after that.
   /// </summary>
   private static CutSceneManager m_Instance;
   /// <summary>
   /// The loaded script is shared by all threads: its action list, the objects created by actions
   /// (looked up by ID), and the file name used in error messages.
   /// </summary>
   private CutScene m_CutScene;
   /// <summary>
   /// Threads run in list order on each Tick. Init adds "MainThread" at index 0. StartThread
   /// appends new threads, and DestroyThread removals wait until every thread has had its turn.
   /// </summary>
   private List<CutSceneThread> m_Threads = new List<CutSceneThread>();
   /// <summary>
   /// Tick sets this before each action, so the Action methods that read or write registers act on
   /// the thread that is running. Outside Tick it still points at the last thread that ran.
   /// </summary>
   private CutSceneThread m_CurThread;
   
   /// <summary>
   /// Eight registers shared by all threads, used when an action's Global parameter is true. An
   /// Index outside 0–7 throws IndexOutOfRangeException.
   /// </summary>
   public int[] m_GlobalRegisters = new int[8];
   /// <summary>
   /// Written by ActionConsumeHarvestItem and read by ActionEvaluateIsHerbologyFirstLesson. The
   /// script must therefore consume the harvest before it evaluates this.
   /// </summary>
   private bool m_bHerbologyLessonComplete;
   
   /// <summary>
   /// Set by ActionEvaluateFaragondaStage and put into speech bubble text in place of
   /// "(QuestName)".
   /// </summary>
   private string m_LastNarrativeQuestName;
   /// <summary>
   /// Equals 1000 minus the player's XP at the last stage evaluation, so it goes negative once XP
   /// passes 1000. It is put into bubble text in place of "(XPRequired)".
   /// </summary>
   private int m_LastRemainingXPPoints;
   
   private RoomInfo m_RoomInfo;
	private LevelObjectTypes m_ObjectStoreCmp;
	private Camera m_RenderCamera;
	private Camera m_GUICamera;

	/// <summary>
	/// Countdown in seconds that Tick lowers. Idle speech bubbles may spawn only after it drops
	/// below zero, so the first one can appear about 20 seconds after start.
	/// </summary>
	float m_TimeSinceLastIdleSpeechBubble = 20;

	/// <summary>
	/// Creates a GameObject holding this component on first use and calls Init on it. The scene
	/// must already contain the named objects that Init looks for.
	/// </summary>
	public static CutSceneManager instance
	{
		get
		{	
			if(m_Instance == null)
			{
				GameObject pNewGameObject = new GameObject("Default CutSceneManager");
				m_Instance = (CutSceneManager)pNewGameObject.AddComponent(typeof(CutSceneManager));
				m_Instance.Init();
			}
			return m_Instance;
		}
	}
	
	/// <summary>
	/// Init creates an empty cutscene and the main thread, then caches scene components. A missing
	/// object store or RoomInfo only logs, but later prefab and task lookups read those fields. The
	/// GUICamera and RenderCamera Find results are used directly, so both objects must exist.
	/// </summary>
	void Init()
	{
	 	m_CutScene = new CutScene();
	 	m_Threads.Add(new CutSceneThread("MainThread"));
	 	
		GameObject pObjectStore = GameObject.Find("ObjectTypesStore");
		m_ObjectStoreCmp = null;
		if(pObjectStore)
		{
			m_ObjectStoreCmp = pObjectStore.GetComponent("LevelObjectTypes") as LevelObjectTypes;
		}
		if(m_ObjectStoreCmp == null)
		{
			Utils.DebugLog("Object store not found!");
		}

		m_GUICamera = GameObject.Find("GUICamera").GetComponent(typeof(Camera)) as Camera;
		m_RenderCamera =  GameObject.Find("RenderCamera").GetComponent(typeof(Camera)) as Camera;
  
		GameObject pRoomInfo = GameObject.Find("RoomInfo");
		m_RoomInfo = null;
		if(pRoomInfo)
		{
 			m_RoomInfo = pRoomInfo.GetComponent("RoomInfo") as RoomInfo;
		}
		else
		{
			Debug.LogError("No RoomInfo object found!");
		}
	}
	
	/// <summary>
	/// Runs each thread's actions in turn. A handler that returns true moves the thread to the next
	/// action in the same Tick. A handler that returns false blocks the thread, which retries the
	/// same action on the next Tick. The caller drives this method; Update does not call it.
	/// </summary>
	public void Tick()
	{
		List<string> DestroyThreadList = null;
		
		// The count is taken before the loop, so threads added by StartThread during this Tick
		// first run on the next Tick.
		int numThreads = m_Threads.Count;
		for(int i = 0 ; i < numThreads;i++)
		{
			m_CurThread = m_Threads[i];
			
			bool bBreak = false;
			do
			{
				bool bAdvance = false;
				// If any thread is past the end of the list, Tick returns here. Later threads skip
				// this frame, queued DestroyThread removals are not applied, and the idle bubble
				// timer is not lowered.
				if(m_CurThread.m_CurActionIndex >= m_CutScene.m_Actions.Count)
				{
					return;
				}
				CutSceneAction pAction = m_CutScene.m_Actions[m_CurThread.m_CurActionIndex];
				switch(pAction.m_Action)
				{					
					// An unknown command leaves bAdvance false, so the thread stays on it and logs
					// the error again on every Tick.
					default:
						Debug.LogError("Unknown cutscene command: " + pAction.m_Action + " (at " + m_CutScene.m_FileName + ".txt:" + pAction.m_LineNumber + ")");
						break;
					// Stop never advances, so the thread stays on Stop and ends its turn on every
					// Tick.
					case "Stop":
						bBreak = true;
						break;
					case "SetRegister":
						bAdvance = ActionSetRegister(pAction.GetIntParam("Index"),pAction.GetIntParam("Value"), pAction.GetBoolParam("Global"));
						break;
					case "AddRegister":
						bAdvance = ActionAddRegister(pAction.GetIntParam("Index"),pAction.GetIntParam("Value"), pAction.GetBoolParam("Global"));
						break;
					case "EvaluateRegister":
						bAdvance = ActionEvaluateRegister(pAction.GetIntParam("Index"), pAction.GetBoolParam("Global"));
						break;
					// The script must use this exact command text, including its "Action" prefix,
					// to reach ActionEvaluateIsItemActive.
					case "ActionEvaluateIsItemActive":
						bAdvance = ActionEvaluateIsItemActive();
						break;
					case "EvaluateIsHerbologyFirstLesson":
						bAdvance = ActionEvaluateIsHerbologyFirstLesson();
						break;
					case "ConsumeHarvestItem":
						bAdvance = ActionConsumeHarvestItem(pAction.GetFloatParam("PosX"),pAction.GetFloatParam("PosY"),pAction.GetFloatParam("PosZ"));
						break;
					case "MarkRoomVisited":
						bAdvance = ActionMarkRoomVisited();
						break;
					case "EvaluateRoomVisited":
						bAdvance = ActionEvaluateRoomVisited();
						break;
					case "EvaluateCraftStarted":
						bAdvance = ActionEvaluateCraftStarted();
						break;
					case "EvaluateNumTriggerHits":
						bAdvance = ActionEvaluateNumTriggerHits(pAction.GetStringParam("ID"));
						break;
					case "AddErrand":
						bAdvance = ActionAddErrand(pAction.GetStringParam("ErrandId"));
						break;
					case "UnlockLocation":
						bAdvance = ActionUnlockLocation(pAction.GetStringParam("LocationId"));
						break;
					case "EvaluateRoomTaskStage":
						bAdvance = ActionEvaluateRoomTaskStage();
						break;
					case "EvaluateFaragondaStage":
						bAdvance = ActionEvaluateFaragondaStage(pAction.GetStringParam("QuestIDs"));
						break;
					case "PlaySoundFX":
						bAdvance = ActionPlaySoundFX(pAction.GetStringParam("FX"), pAction.GetStringParam("FXAlt"));
						break;
					case "IncrementFairyLevel":						
						bAdvance = ActionIncrementFairyLevel();
						break;
					case "EvaluateFairyLevel":
						bAdvance = ActionEvaluateFairyLevel();
						break;
					case "EvaluateFairyLevelAtMax":
						bAdvance = ActionEvaluateFairyLevelAtMax();
						break;
					case "AddCurrency":
						bAdvance = ActionAddCurrency(pAction.GetIntParam("InGame"), pAction.GetIntParam("Premium"));
						break;
					case "WaitUntilBloomRoomLiked":
						bAdvance = ActionWaitUntilBloomRoomLiked();
						break;
					case "EvaluateBloomRoomLiked":
						bAdvance = ActionEvaluateBloomRoomLiked();
						break;
					case "EvaluateWingsCutscenePlayed":
						bAdvance = ActionEvaluateWingsCutscenePlayed();
						break;
					case "EvaluateFriendsDormLiked":
						bAdvance = ActionEvaluateFriendsDormLiked();
						break;
					case "SetBloomRoomLiked":
						bAdvance = ActionSetBloomRoomLiked(pAction.GetBoolParam("Value"));
						break;
					case "SetWingsCutscenePlayed":
						bAdvance = ActionSetWingsCutscenePlayed(pAction.GetBoolParam("Value"));
						break;
					case "SetRoomEditorActive":
						bAdvance = ActionSetRoomEditorActive(pAction.GetBoolParam("Active"),pAction.GetBoolParam("PanelActive"),pAction.GetBoolParam("AllowObjectSelection"));
						break;
					case "SetCategoryPanelActive":
						bAdvance = ActionSetCategoryPanelActive(pAction.GetBoolParam("Active"));
						break;
					case "SetItemPanelVisible":
						bAdvance = ActionSetItemPanelVisible(pAction.GetBoolParam("Active"));
						break;
					case "SetItemPanelActive":
						bAdvance = ActionSetItemPanelActive(pAction.GetBoolParam("Active"));
						break;
					case "ShowGUISlidingMenu":
						bAdvance = ActionShowGUISlidingMenu(pAction.GetBoolParam("Active"));
						break;
					case "ShowGUIButton":
						bAdvance = ActionShowGUIButton(pAction.GetStringParam("Name"),pAction.GetBoolParam("Visible"), pAction.GetBoolParam("Active"));
						break;
					case "ShowFinalLetter":
						bAdvance = ActionShowFinalLetter(pAction.GetBoolParam("Visible"));
						break;
					case "SetCameraPos":
						bAdvance = ActionSetCameraPos(pAction.GetFloatParam("PosX"),pAction.GetFloatParam("PosY"),pAction.GetFloatParam("Zoom"));
						break;
					case "AddPoint":
						bAdvance = ActionAddPoint(pAction.GetStringParam("ID"), pAction.GetFloatParam("PosX"),pAction.GetFloatParam("PosY"),pAction.GetFloatParam("PosZ"), pAction.GetFloatParam("Rot"));
						break;
					case "CreateAIObject":
						bAdvance = ActionCreateAIObject(pAction.GetStringParam("ID"), pAction.GetIntParam("PrefabIndex"), pAction.GetStringParam("RandomID"), pAction.GetBoolParam("RandomPos"), pAction.GetIntParam("RandomMin"), pAction.GetIntParam("RandomMax"), pAction.GetFloatParam("PosX"),pAction.GetFloatParam("PosY"),pAction.GetFloatParam("PosZ"), pAction.GetFloatParam("Rot"), pAction.GetBoolParam("UsePassedY"));
						break;
					case "AttachObjectToAIObject":
						bAdvance = ActionAttachObjectToAIObject(pAction.GetStringParam("ID"), pAction.GetStringParam("AttachToObject"), pAction.GetStringParam("AttachmentNode"), pAction.GetFloatParam("PosX"),pAction.GetFloatParam("PosY"),pAction.GetFloatParam("PosZ"), pAction.GetFloatParam("Rot"));
						break;
					case "DetachObjectFromAIObject":
						bAdvance = ActionDetachObjectFromAIObject(pAction.GetStringParam("ID"));
						break;
					case "SetAIObjectMode":
						bAdvance = ActionSetAIObjectMode(pAction.GetStringParam("ID"), pAction.GetStringParam("Mode"));
						break;
					case "SetAIWalkAnim":
						bAdvance = ActionSetAIWalkAnim(pAction.GetStringParam("ID"), pAction.GetStringParam("AnimName"), pAction.GetFloatParam("CycleDistance"));
						break;
					case "SetCameraTracking":
						bAdvance = ActionSetCameraTracking(pAction.GetStringParam("ID"));
						break;
					case "SetFXText":
						bAdvance = ActionSetFXText(pAction.GetStringParam("ID"), pAction.GetStringParam("Text"));
						break;
					case "SetAICustomAnimation":
						bAdvance = ActionSetAICustomAnimation(pAction.GetStringParam("ID"), pAction.GetStringParam("Anim"), pAction.GetStringParam("ReturnAnim"), pAction.GetBoolParam("DontBlend"));
						break;
					case "SetAICustomAnimationSequence":
						bAdvance = ActionSetAICustomAnimationSequence(pAction.GetStringParam("ID"), pAction.GetStringParam("Anim"), pAction.GetStringParam("ReturnAnim"));
						break;					
					case "EvaluateNearPosition":
						bAdvance = ActionEvaluateNearPosition(pAction.GetStringParam("ID"), pAction.GetStringParam("PointID"), pAction.GetStringParam("Indices"));
						break;
					case "EvaluateNearPositionImmediate":
						bAdvance = ActionEvaluateNearPositionImmediate(pAction.GetStringParam("ID"), pAction.GetFloatParam("PosX"),pAction.GetFloatParam("PosY"),pAction.GetFloatParam("PosZ"), pAction.GetFloatParam("Rot"), pAction.GetFloatParam("Tolerance"));
						break;
					case "SetAIDestination":
						bAdvance = ActionSetAIDestination(pAction.GetStringParam("ID"),pAction.GetStringParam("PointID"), pAction.GetStringParam("Indices"));
						break;
					// Braces give each case its own outObject local; Tick does not read the
					// created object.
					case "CreateObject":
						{
							GameObject outObject = null;
							bAdvance = ActionCreateObject(pAction.GetStringParam("ID"), pAction.GetFloatParam("PosX"),pAction.GetFloatParam("PosY"),pAction.GetFloatParam("PosZ"), pAction.GetFloatParam("Rot"), pAction.GetStringParam("Prefab"), pAction.GetBoolParam("GUI"), pAction.GetStringParam("AttachToObject"), pAction.GetStringParam("Layer"), pAction.GetBoolParam("UseParentTransformOnly"), ref outObject);
						}
						break;
					case "CreateFairyWings":
						{
							GameObject outObject = null;
							bAdvance = ActionCreateFairyWings(pAction.GetStringParam("ID"), pAction.GetFloatParam("PosX"),pAction.GetFloatParam("PosY"),pAction.GetFloatParam("PosZ"), pAction.GetFloatParam("Rot"), pAction.GetStringParam("Prefab"), pAction.GetBoolParam("GUI"), pAction.GetStringParam("AttachToObject"), pAction.GetStringParam("Layer"), ref outObject);
						}
						break;
					case "CreateSimPortal":
						{
							GameObject outObject = null;
							bAdvance = ActionCreateSimPortal(pAction.GetStringParam("ID"), pAction.GetFloatParam("PosX"),pAction.GetFloatParam("PosY"),pAction.GetFloatParam("PosZ"), pAction.GetFloatParam("Rot"), pAction.GetStringParam("Prefab"), pAction.GetBoolParam("GUI"), pAction.GetStringParam("AttachToObject"), pAction.GetStringParam("Layer"), ref outObject);
						}
						break;
					case "CreateRoomEditorObject":
						bAdvance = ActionCreateRoomEditorObject(pAction.GetStringParam("ID"), pAction.GetIntParam("PosX"),pAction.GetIntParam("PosY"), pAction.GetIntParam("Rot"), pAction.GetStringParam("ObjectType"), pAction.GetBoolParam("ArchiveObject"));
						break;
					case "ResetIdleSpeechBubble":
						bAdvance = ActionResetIdleSpeechBubble();
						break;
					case "SpawnIdleSpeechBubble":
						bAdvance = ActionSpawnIdleSpeechBubble(pAction.GetStringParam("ID"), pAction.GetStringParam("AttachToObject"), pAction.GetStringParam("Text"),pAction.GetFloatParam("Duration"),pAction.GetBoolParam("AlignLeft"));
						break;
					case "ShowSpeechBubble":
						bAdvance = ActionShowSpeechBubble(pAction.GetStringParam("ID"), pAction.GetStringParam("AttachToObject"), pAction.GetStringParam("Text"), pAction.GetFloatParam("Duration"),pAction.GetBoolParam("AlignLeft"));
						break;
					case "ShowToolTip":
						bAdvance = ActionShowToolTip(pAction.GetStringParam("ID"), pAction.GetStringParam("AttachToObject"), pAction.GetStringParam("Text"), pAction.GetFloatParam("Duration"), pAction.GetIntParam("XOffset"));
						break;
					case "ActivateParticleSystem":
						bAdvance = ActionActivateParticleSystem(pAction.GetStringParam("ID"), true);
						break;
					case "DeactivateParticleSystem":
						bAdvance = ActionActivateParticleSystem(pAction.GetStringParam("ID"), false);
						break;
					case "WaitSpeechBubble":
						bAdvance = ActionWaitSpeechBubble(pAction.GetStringParam("ID"));
						break;
					case "WaitSpeechBubbleOrItemActive":
						bAdvance = ActionWaitSpeechBubbleOrItemActive(pAction.GetStringParam("ID"));
						break;
					case "EvaluateSpeechBubble":
						bAdvance = ActionEvaluateSpeechBubble(pAction.GetStringParam("ID"));
						break;
					case "WaitAIReady":
						bAdvance = ActionWaitAIReady();
						break;
					case "WaitAIIdle":
						bAdvance = ActionWaitAIIdle(pAction.GetStringParam("ID"));
						break;
					case "EvaluateAIIdle":
						bAdvance = ActionEvaluateAIIdle(pAction.GetStringParam("ID"));
						break;
					case "ShowLevelUpPopup":
						bAdvance = ActionShowLevelUpPopup();
						break;
					case "ShowIntroPopup":
						bAdvance = ActionShowIntroPopup();
						break;
					case "ShowIntroButton":
						bAdvance = ActionShowIntroButton();
						break;
					case "WaitPopupActive":
						bAdvance = ActionWaitPopupActive(pAction.GetBoolParam("Active"));
						break;
					case "EvaluateErrandsPopupState":
						bAdvance = ActionEvaluateErrandsPopupState();
						break;
					case "EvaluateErrandComplete":
						bAdvance = ActionEvaluateErrandComplete(pAction.GetStringParam("ID"));
						break;
					case "WaitUntilObjectCreated":
						bAdvance = ActionWaitUntilObjectCreated(pAction.GetStringParam("Contains"));
						break;
					case "WaitUntilCraftStarted":
						bAdvance = ActionWaitUntilCraftStarted();
						break;
					case "ResetCraftStarted":
						bAdvance = ActionResetCraftStarted();
						break;
					case "EvaluateObjectActive":
						bAdvance = ActionEvaluateObjectActive(pAction.GetStringParam("ID"));
						break;
					case "DestroyObject":
						bAdvance = ActionDestroyObject(pAction.GetStringParam("ID"));
						break;
					case "DestroyAIObject":
						bAdvance = ActionDestroyAIObject(pAction.GetStringParam("ID"));
						break;	
					case "FadeOutParticleObject":
						bAdvance = ActionFadeOutParticleObject(pAction.GetStringParam("ID"), pAction.GetFloatParam("Duration"));
						break;	
					case "Wait":
						bAdvance = ActionWait(pAction.GetFloatParam("Duration"));
						break;
					// Yield moves past itself but ends the thread's turn, so the next action runs
					// on the next Tick.
					case "Yield":
						bAdvance = true;
						bBreak = true;
						break;
					case "RevertToResourcesLevel":
						bAdvance = ActionRevertToResourcesLevel();
						break;
					case "SaveLevel":
						bAdvance = ActionSaveLevel();
						break;
					// Label only marks a position. GoTo and StartThread find it by scanning for a
					// Label whose ID matches.
					case "Label":
						bAdvance = true;
						break;
					// The new thread starts at the first Label whose ID equals EntryPoint. Its
					// first action is that Label, which simply advances. It inherits the current
					// thread's random accumulator, so both continue the same cyclic index
					// sequence. If no Label matches, no thread is added, but the current thread
					// still moves on.
					case "StartThread":
						{
							CutSceneThread pNewThread = new CutSceneThread(pAction.GetStringParam("ID"));
							int actionCount = m_CutScene.m_Actions.Count;
							string entryPointLabel = pAction.GetStringParam("EntryPoint");
							for(int actionIndex = 0 ; actionIndex < actionCount;actionIndex++)
							{
								CutSceneAction pLocalAction = m_CutScene.m_Actions[actionIndex];
								if(pLocalAction.m_Action == "Label" && pLocalAction.GetStringParam("ID") == entryPointLabel)
								{
									pNewThread.m_CurActionIndex = actionIndex;
									pNewThread.m_RandomAccumulator = m_CurThread.m_RandomAccumulator;
									m_Threads.Add(pNewThread);
									break;
								}
							}
						}
						bAdvance = true;
						bBreak = true;
						break;
					// Threads are removed by ID after all threads have run. Each queued ID removes
					// only the first thread with that ID.
					case "DestroyThread":
						if(DestroyThreadList == null)
						{
							DestroyThreadList = new List<string>();
						}
						DestroyThreadList.Add(pAction.GetStringParam("ID"));
						bAdvance = true;
						bBreak = true;
						break;
					// With no Condition, or one not listed below, DoBranch stays true, so the jump
					// is unconditional. Example: evaluation register 3, Condition "Greater", Value
					// 2 jumps; Value 5 falls through.
					case "GoTo":
						{
							string destLabel = pAction.GetStringParam("ID");
							string destCondition = pAction.GetStringParam("Condition");
							int value = pAction.GetIntParam("Value");
							bool DoBranch = true;
							// Each line changes DoBranch only when its condition name matches, so
							// at most one comparison applies.
							if(destCondition == "Greater") if(m_CurThread.m_EvaluationRegister  > value)  DoBranch = true; else DoBranch = false;
							if(destCondition == "Less") if(m_CurThread.m_EvaluationRegister  < value)  DoBranch = true; else DoBranch = false;
							if(destCondition == "Equals") if(m_CurThread.m_EvaluationRegister  == value)  DoBranch = true; else DoBranch = false;
							if(destCondition == "NotEqualTo") if(m_CurThread.m_EvaluationRegister  != value)  DoBranch = true; else DoBranch = false;
							
							// A taken jump sets the index to the Label but leaves bAdvance false.
							// The thread then ends its turn on the Label and carries on from it
							// next Tick. If no Label matches, the index is unchanged and the GoTo
							// is retried every Tick.
							if(DoBranch == true)
							{
								int numActions = m_CutScene.m_Actions.Count;
								for(int actionIndex = 0 ; actionIndex < numActions;actionIndex++)
								{
									CutSceneAction pLocalAction = m_CutScene.m_Actions[actionIndex];
									if(pLocalAction.m_Action == "Label" && pLocalAction.GetStringParam("ID") == destLabel)
									{
										m_CurThread.m_CurActionIndex = actionIndex;
										break;
									}
								}
							}
							else
							{
								bAdvance = true;
							}
						}
						break;
				}
				
				// Every handler result ends up here: advance and keep running this thread, or stop
				// it for this Tick.
				if(bAdvance)
				{
					m_CurThread.m_CurActionIndex++;
				}
				else
				{
					bBreak = true;
				}
			
			} while(!bBreak);
		}
		
		// Removal is deferred to here so that list indices do not shift while the loop above walks
		// m_Threads.
		if(DestroyThreadList != null)
		{
			foreach(string destThreadID in DestroyThreadList)
			{
				for(int threadIndex = 0 ; threadIndex < m_Threads.Count ; threadIndex++)
				{
					if(m_Threads[threadIndex].m_ID == destThreadID)
					{
						m_Threads.RemoveAt(threadIndex);
						break;
					}
				}
			}
		}

		// Lowered once per Tick by the frame time, independent of how many actions ran.
		m_TimeSinceLastIdleSpeechBubble -= Time.deltaTime;
	}
	
   /// <summary>
   /// Matches by substring, so ID "Glow" also hits "Glow2". Matched objects without a
   /// ParticleActivator are skipped.
   /// </summary>
   bool ActionActivateParticleSystem(string ID, bool bActivate)
   {
   		foreach(CutSceneObject pObject in m_CutScene.m_Objects)
		{
			if(pObject.m_ID.Contains(ID))
			{
				ParticleActivator bHud = pObject.m_GameObject.GetComponent(typeof(ParticleActivator)) as ParticleActivator;
				if(bHud)
				{
					if(bActivate)
						bHud.Activate();
					else
						bHud.Deactivate();
				}
			}
		}

		return true;
   }
   
   /// <summary>
   /// Writes 1 if the room editor reports the room visited, else 0, for a following GoTo.
   /// </summary>
   bool ActionEvaluateRoomVisited()
   {
	  if(RoomEditor.instance.IsRoomVisited())
	  {
		  m_CurThread.m_EvaluationRegister = 1;
	  }
	  else
	  {
		  m_CurThread.m_EvaluationRegister = 0;
	  }

	  return true;
   }
   
   bool ActionMarkRoomVisited()
   {
	  RoomEditor.instance.MarkRoomVisited();

	  return true;
   }

   /// <summary>
   /// Looks only at the first task for this room's location. If that task is ready, the player gets
   /// the item or skill, the rewards, a save and reward FX, and then the task is killed. Nothing
   /// happens when no task is ready, and the thread always advances.
   /// </summary>
   bool ActionConsumeHarvestItem(float PosX, float PosY, float PosZ)
   {
	   List<string> TaskIDs = TaskManager.GetTaskIdsByLocation(m_RoomInfo.m_AlfeaLocation);

	   // Cleared on every call, so the first-lesson result only reflects this harvest.
	   m_bHerbologyLessonComplete = false;
	   if(TaskIDs.Count > 0)
	   {
		   string taskID = TaskIDs[0];
		   if(TaskManager.IsTaskReadyToHarvest(taskID) == true)
		   {
			   string Item = TaskManager.GetTaskItemId(taskID);
			   // Task types other than these two give no reward, but the task is still killed
			   // below.
			   switch(TaskManager.GetTaskItemType(taskID))
			   {
			   case eTaskType.CRAFT_ITEM:
					PlayerManager.AddInventoryItemQuantity(Item, 1, false);
					Utils.DebugLog("Harvested item: " + Item);
					CraftTemplate craftTemplate = CraftTemplateManager.GetTemplateByName(Item);
					if(craftTemplate != null)
					{
						PlayerManager.UpdateExperience(craftTemplate.XPReward, false);
						PlayerManager.AddInGameCurrency(craftTemplate.CurrenyReward, false);
						PlayerManager.AddPremiumCurrency(craftTemplate.PremiumReward, false);
						PlayerManager.IsNewInventoryNotification = true;
						PlayerManager.SavePlayerData();
						
						// Three FX at the same spot: type 2 (XP) at angle -4 with no delay, type 0
						// at angle 0 after 0.6 s, type 1 at angle 4 after 1.2 s. CreateCurrencyFX
						// skips amounts of zero or less.
						CreateCurrencyFX(2, craftTemplate.XPReward,          -4.0f, PosX, PosY, PosZ, 0.0f);
						CreateCurrencyFX(0, craftTemplate.CurrenyReward,     0,     PosX, PosY, PosZ, 0.6f);
						CreateCurrencyFX(1, craftTemplate.PremiumReward,     4.0f,  PosX, PosY, PosZ, 1.2f);
					}
					else
					{
						Debug.LogError("Couldn't harvest item id: " + Item);
					}
					break;

			   case eTaskType.STUDY_SKILL:
					SkillTemplate skillTemplate = SkillTemplateManager.GetTemplateByName(Item);
					PlayerManager.AddSkillLevel(skillTemplate, -1, false);
					// The level is read after AddSkillLevel, and the currency rewards below scale
					// with it. Example: CurrenyReward 10 at level 3 adds 30.
					int skillLevel = PlayerManager.GetSkillLevel(skillTemplate);
					Utils.DebugLog("Learned skill item: " + Item);
					SkillTemplate skillTemplate2 = SkillTemplateManager.GetTemplateByName(Item);
					if(skillTemplate2 != null)
					{
						// Only the "Cultivating" skill reaching level 1 counts as the first
						// herbology lesson.
						if(Item == "Cultivating" && skillLevel == 1)
						{
							   m_bHerbologyLessonComplete = true;// this is first lesson
						}
						PlayerManager.UpdateExperience       (skillTemplate2.XPReward,       false);
						PlayerManager.AddInGameCurrency      (skillTemplate2.CurrenyReward * skillLevel,  false);							
						PlayerManager.AddPremiumCurrency     (skillTemplate2.PremiumReward * skillLevel,  false);
						PlayerManager.SavePlayerData();
						
						CreateCurrencyFX(2, skillTemplate2.XPReward,      		-4.0f, PosX, PosY, PosZ, 0.0f);
						CreateCurrencyFX(0, skillTemplate2.CurrenyReward, 		 0,    PosX, PosY, PosZ, 0.6f);
						CreateCurrencyFX(1, skillTemplate2.PremiumReward, 		 4.0f, PosX, PosY, PosZ, 1.2f);
					}
					else
					{
						Debug.LogError("Couldn't harvest skill id: " + Item);
					}
					RoomEditor.instance.RefreshGUI();
					break;
			   }
			   
			   TaskManager.KillTask(taskID, true);
		   }
	   }
	   
	   return true;
   }
   
 	/// <summary>
 	/// Spawns one floating reward number. If several store prefabs share the name, the last one
 	/// wins. The FX gets its type, angle and delay before its text is set.
 	/// </summary>
 	void CreateCurrencyFX(int Type, int Amount, float Angle, float PosX, float PosY, float PosZ, float Delay)
  	{
		if(Amount <= 0)
		{
			return;
		}
		GameObject pFXPrefab = null;
		foreach(LevelObjectCutScenePrefab pLevelObject in m_ObjectStoreCmp.m_CutScenePrefabs)
		{
			if(pLevelObject.Prefab.name == "pfbRisingAwardFX")
			{
				pFXPrefab = pLevelObject.Prefab;
			}
		}
		
		if(pFXPrefab != null)
		{
			Quaternion quat = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
			GameObject NewObject = GameObject.Instantiate(pFXPrefab, new Vector3(PosX, PosY, PosZ), quat) as GameObject;

		 	RisingAwardFX pFX = NewObject.GetComponent(typeof(RisingAwardFX)) as RisingAwardFX;
		  	pFX.m_Angle = Angle;
		 	pFX.m_Type = Type;
		 	pFX.m_InitialDelay = Delay;
		  	pFX.SetText(Amount.ToString());
		}
   	}

	/// <summary>
	/// Parents the cutscene object with this exact ID to every child transform named AttachmentNode
	/// under the scene object found by name, including that object's root. If several nodes match,
	/// the last one is the final parent. Position becomes local and local rotation is zeroed.
	/// </summary>
	bool ActionAttachObjectToAIObject(string ID, string AttachToObject, string AttachmentNode, float X, float Y, float Z, float Rot )
	{
		foreach(CutSceneObject cSceneObject in m_CutScene.m_Objects)
		{
			if(cSceneObject.m_ID.Equals(ID))
			{
				GameObject attachObject = GameObject.Find(AttachToObject);
				if(attachObject != null)
				{
					Transform[] transformArray = attachObject.GetComponentsInChildren<Transform>();
					foreach(Transform transform in transformArray)
					{
						if(transform.name == AttachmentNode)
						{
							cSceneObject.m_GameObject.transform.parent = transform;
							cSceneObject.m_GameObject.transform.localPosition = new Vector3(X,Y,Z);
							cSceneObject.m_GameObject.transform.localEulerAngles = new Vector3(0,0,0);
						}
					}
				}
			}
		}
		
		return true;
	}   
	   
	/// <summary>
	/// Index must be valid for the chosen array. The value only reaches a GoTo after an
	/// EvaluateRegister.
	/// </summary>
	bool ActionSetRegister(int Index, int Value, bool bGlobal)
   	{
   		if(bGlobal)
   		{
    		m_GlobalRegisters[Index] = Value;
   		}
   		else
   		{
	    	m_CurThread.m_Registers[Index] = Value;
   		}
   	    return true;
   	}
   	
   	/// <summary>
   	/// Adds Value in place. Example: register 2 holds 5, Value -1 gives 4.
   	/// </summary>
   	bool ActionAddRegister(int Index, int Value, bool bGlobal)
   	{
   		if(bGlobal)
   		{
    		m_GlobalRegisters[Index]+=Value;
   		}
   		else
   		{
	    	m_CurThread.m_Registers[Index]+=Value;
   		}
   	    return true;
   	}
   	
   	
   	/// <summary>
   	/// Copies a register into the evaluation register, which is the only value GoTo compares.
   	/// </summary>
   	bool ActionEvaluateRegister(int Index, bool bGlobal)
   	{
   		if(bGlobal)
   		{
    		m_CurThread.m_EvaluationRegister = m_GlobalRegisters[Index];
   		}
   		else
   		{
    		m_CurThread.m_EvaluationRegister = m_CurThread.m_Registers[Index];
   		}
		return true;
   	}
   	
   	
   	bool ActionEvaluateRoomTaskStage()
   	{
   		// 'Task in progress' is 0, 'No task' is 1, 'Task ready to harvest' is 2.
   		
		List<string> TaskIDs = TaskManager.GetTaskIdsByLocation(m_RoomInfo.m_AlfeaLocation);  
    	
    	if(TaskIDs.Count <= 0)
		{
    		m_CurThread.m_EvaluationRegister = 1;	
    	}
    	else
    	{
			// Only the first task at the location is checked. Any task that is not in progress
			// counts as ready (2).
			string taskID = TaskIDs[0];
			if( TaskManager.IsTaskInProgress(taskID)) 
			{
				m_CurThread.m_EvaluationRegister = 0;	
			}
			else
			{
				m_CurThread.m_EvaluationRegister = 2;	
			}
		}
		
		return true;
   	}
   	
   	
   	/// <summary>
   	/// In-game currency is added with false and premium with true as the last argument.
   	/// </summary>
   	bool ActionAddCurrency(int InGame, int Premium)
   	{
         PlayerManager.AddInGameCurrency(InGame, false);
        PlayerManager.AddPremiumCurrency (Premium,true);

        return true;
   	}

   	bool ActionSetBloomRoomLiked(bool bValue)
   	{
		PlayerManager.IsBloomsRoomLiked = bValue;
      	return true;
   	}
   	
   	
   	bool ActionSetWingsCutscenePlayed(bool bValue)
   	{
		PlayerManager.HasWingsCutscenePlayed = bValue;
      	return true;
   	}
   	
   	/// <summary>
   	/// Uses the friend ID stored under this PlayerPrefs key and the current time truncated to int.
   	/// </summary>
   	bool ActionEvaluateFriendsDormLiked()
   	{
		string friendUserId = PlayerPrefs.GetString("LastSelectedFriendUid");
		if(Helpers.IsFriendsDormLiked( (int)TimeManager.GetTime(), friendUserId) == true)
        {
        	m_CurThread.m_EvaluationRegister = 1;
        }
        else
        {
        	m_CurThread.m_EvaluationRegister = 0;
        }
    	return true;
   	}

	bool ActionEvaluateBloomRoomLiked()
	{
		if(PlayerManager.IsBloomsRoomLiked == true)
		{
			m_CurThread.m_EvaluationRegister = 1;
		}
		else
		{
			m_CurThread.m_EvaluationRegister = 0;
		}
		return true;
	}
	
	bool ActionEvaluateWingsCutscenePlayed()
	{
		if(PlayerManager.HasWingsCutscenePlayed == true)
		{
			m_CurThread.m_EvaluationRegister = 1;
		}
		else
		{
			m_CurThread.m_EvaluationRegister = 0;
		}
		return true;
	}
	
	/// <summary>
	/// Blocks the thread until the flag is set.
	/// </summary>
	bool ActionWaitUntilBloomRoomLiked()
	{
		if(PlayerManager.IsBloomsRoomLiked == false)
		{
			return false;
		}
		return true;
	}


   	/// <summary>
   	/// Writes the raw fairy level, so a script can branch with, for example, GoTo Condition "Less"
   	/// Value 5.
   	/// </summary>
   	bool ActionEvaluateFairyLevel()
   	{
         m_CurThread.m_EvaluationRegister = PlayerManager.GetFairyLevel();
        return true;
   	}
   	
   	bool ActionEvaluateFairyLevelAtMax()
   	{
   		// At or above the maximum counts as 1.
   		if(PlayerManager.GetFairyLevel() >= PlayerManager.MaxFairyLevel())
   		{
         	m_CurThread.m_EvaluationRegister = 1;
   		}
   		else
   		{
   		    m_CurThread.m_EvaluationRegister = 0;
   		}
        return true;
   	}
   	
   	/// <summary>
   	/// Passing the negated current XP to UpdateExperience comes before the level increase.
   	/// </summary>
   	bool ActionIncrementFairyLevel()
   	{
        PlayerManager.UpdateExperience(-PlayerManager.Experience, false);
		
        PlayerManager.UpdateFairyLevel(1, true);
		return true;
   	}
   	
   	/// <summary>
   	/// With FXAlt set, each call picks FX or FXAlt with equal odds (a draw below 50 out of 0–100).
   	/// Without a sound manager nothing plays, but the thread still advances.
   	/// </summary>
   	bool ActionPlaySoundFX(string FX, string FXAlt)
   	{
		string playFX = FX;
		if(!string.IsNullOrEmpty(FXAlt))
		{
			float random = UnityEngine.Random.Range(0.0f,100.0f);
			if(random < 50.0f)
			{
				playFX = FXAlt;
			}
		}
		
		if(null != SoundFXManager.instance)
		{
			SoundFXManager.instance.PlaySound(playFX, 1.0f);
		}
      	return true;
   	}
   	
   	/// <summary>
   	/// Combines two checks into a register value of 2 × (XP at least 1000) + (narrative errand for
   	/// the current fairy level completed). Example: 1200 XP and errand not done gives 2. 700 XP and
   	/// errand done gives 1 and m_LastRemainingXPPoints 300.
   	/// </summary>
   	bool ActionEvaluateFaragondaStage(string QuestIDs)
   	{
	    int playerFairyLevel = PlayerManager.GetFairyLevel();  
	     
		// Determine if player has achieved enough XP to unlock next level
		int playerXP = PlayerManager.Experience;
        bool bCanUnlockNextLevel = false;
        if(playerXP >= 1000)
        {
        	bCanUnlockNextLevel = true;
      	}
      	
		// Determine if player has completed narrative errand for current level
		bool bNarrativeErrandComplete = false;
		
		// Reset on each call, so the quest name never stays null once this has run, and later
		// bubbles replace "(QuestName)".
		m_LastNarrativeQuestName = "NULL";
	
		List<ErrandData> narrativeErrands = ErrandDataManager.GetErrandsByCategory(eErrandCategory.NARRATIVE);     
     	// If several narrative errands need this level, any one completed sets the flag, and the
     	// title of the last match is kept.
     	foreach(ErrandData errand in narrativeErrands)
     	{
			if(errand.fairyLevelRequired == playerFairyLevel)
			{
     			if( ErrandManager.GetErrandState(errand.id) == Errand.eState.COMPLETED )
     			{		
     				bNarrativeErrandComplete = true;
     			}
     			m_LastNarrativeQuestName = TextManager.GetText(errand.title);      			
     		}
     	}
     	
     	// These four exclusive checks give 0–3, so exactly one assignment runs.
     	if(bCanUnlockNextLevel == false && bNarrativeErrandComplete == false)
     	{
     		m_CurThread.m_EvaluationRegister = 0;
     	}
     	if(bCanUnlockNextLevel == false && bNarrativeErrandComplete == true)
     	{
     		m_CurThread.m_EvaluationRegister = 1;
     	}
     	if(bCanUnlockNextLevel == true && bNarrativeErrandComplete == false)
     	{
     		m_CurThread.m_EvaluationRegister = 2;
     	}
     	if(bCanUnlockNextLevel == true && bNarrativeErrandComplete == true)
     	{
     		m_CurThread.m_EvaluationRegister = 3;
     	}
     	
     	m_LastRemainingXPPoints = 1000-playerXP;
     	
     	return true;
   	}
   	
   	bool ActionEvaluateErrandsPopupState()
   	{
		m_CurThread.m_EvaluationRegister = RoomEditor.instance.GetErrandsPopupState();
		return true;
   	}
   	
	bool ActionEvaluateErrandComplete(string ID)
   	{
		if( ErrandManager.GetErrandState(ID) == Errand.eState.COMPLETED )
		{
			m_CurThread.m_EvaluationRegister = 1;
		}
		else
		{
			m_CurThread.m_EvaluationRegister = 0;
		}
		
		return true;
   	}
   	
   	bool ActionAddErrand(string ErrandId)
   	{
		// The errand is added in the AVAILABLE state.
		ErrandManager.AddErrand(ErrandId, Errand.eState.AVAILABLE);
		return true;
   	}
   	
   	/// <summary>
   	/// Maps script location names to locations. An unknown name unlocks nothing, and the thread
   	/// still advances.
   	/// </summary>
   	bool ActionUnlockLocation(string LocationId)
   	{
		switch(LocationId)
		{
			case "Bloom":
				PlayerManager.UnlockLocation(eAlfeaLocation.BLOOMS_DORMITORY);
				break;
			case "Dorm":
				PlayerManager.UnlockLocation(eAlfeaLocation.DORMITORY);
				break;		
			case "Faragonda":
				PlayerManager.UnlockLocation(eAlfeaLocation.FARAGONDAS_OFFICE);
				break;
			case "Greenhouse":
				PlayerManager.UnlockLocation(eAlfeaLocation.GREENHOUSE);
				break;
			case "HistoryOfMagic":
				PlayerManager.UnlockLocation(eAlfeaLocation.HISTORY_OF_MAGIC);
				break;
			case "MagicArchive":
				PlayerManager.UnlockLocation(eAlfeaLocation.MAGIC_ARCHIVE);
				break;
			case "Herbology":
				PlayerManager.UnlockLocation(eAlfeaLocation.HERBOLOGY);
				break;
			case "TecnaLab":
				PlayerManager.UnlockLocation(eAlfeaLocation.TECNA_LAB);
				break;
			case "ElementalSpells":
				PlayerManager.UnlockLocation(eAlfeaLocation.ELEMENTAL_SPELLS);
				break;
			case "PotionsLab":
				PlayerManager.UnlockLocation(eAlfeaLocation.POTIONS_LAB);
				break;
			case "PalladiumLab":
				PlayerManager.UnlockLocation(eAlfeaLocation.PALLADIUM_LAB);
				break;
			case "MainMenu":
				PlayerManager.UnlockLocation(eAlfeaLocation.ALFEA_CASTLE);
				break;
			case "AvatarCreator":
				PlayerManager.UnlockLocation(eAlfeaLocation.BOUTIQUE);
				break;
		}
		
		return true;
   	}
   	
   	/// <summary>
   	/// Writes the hit count of the first object with this exact ID that has an AITrigger. Otherwise
   	/// it logs a warning and writes 0. The trigger is not reset here.
   	/// </summary>
   	bool ActionEvaluateNumTriggerHits(string ID)
   	{
		
		foreach(CutSceneObject cSceneObject in m_CutScene.m_Objects)
		{
			if(cSceneObject.m_ID.Equals(ID))
			{
				AITrigger trigger = cSceneObject.m_GameObject.GetComponent(typeof(AITrigger)) as AITrigger;
				if(trigger != null)
				{
					m_CurThread.m_EvaluationRegister = trigger.NumHits;
					return true;
				}
			}
		}
		UnityEngine.Debug.LogWarning("evaluating hits " + ID + " false");
		m_CurThread.m_EvaluationRegister = 0;
		return true;
   	}
   	
   	/// <summary>
   	/// Public counterpart returning the count directly. It can reset the trigger after reading, so
   	/// the next read starts from the reset state.
   	/// </summary>
   	public int GetNumTriggerHits(string ID, bool bResetTrigger)
   	{
   		foreach(CutSceneObject cSceneObject in m_CutScene.m_Objects)
		{
			if(cSceneObject.m_ID.Equals(ID))
			{
				AITrigger trigger = cSceneObject.m_GameObject.GetComponent(typeof(AITrigger)) as AITrigger;
				if(trigger != null)
				{
					int Hits = trigger.NumHits;
					if(bResetTrigger == true)
					{
						trigger.Reset();
					}
					return Hits;
				}
			}
		}	

		return 0;
   	}
   	
   	/// <summary>
   	/// Unparents every object with this exact ID. Setting transform.parent keeps the world
   	/// position.
   	/// </summary>
   	bool ActionDetachObjectFromAIObject(string ID)
   	{
   		foreach(CutSceneObject cSceneObject in m_CutScene.m_Objects)
		{
			if(cSceneObject.m_ID.Equals(ID))
			{
				cSceneObject.m_GameObject.transform.parent = null;		
			}
		}	
		
		return true;
   	}
   	
   	bool ActionSetAIObjectMode(string ID, string Mode)
   	{
   		AIManager.instance.SetObjectMode(ID, Mode);
		return true;
   	}
   	
   	bool ActionSetAIWalkAnim(string ID, string AnimName, float CycleDistance)
   	{
   		AIManager.instance.SetWalkAnim(ID, AnimName, CycleDistance);
		return true;
   	}
   	
   	/// <summary>
   	/// A scene object with that name takes priority over a cutscene object ID. If neither exists,
   	/// tracking is unchanged.
   	/// </summary>
   	bool ActionSetCameraTracking(string ID)
   	{
		GameObject root = GameObject.Find(ID);
		
		if(root != null)
		{
			playarea.instance.SetCameraTracking(root);
			return true;
		}
		
		
		foreach(CutSceneObject cSceneObject in m_CutScene.m_Objects)
		{
			if(cSceneObject.m_ID.Equals(ID))
			{
				playarea.instance.SetCameraTracking(cSceneObject.m_GameObject);
				return true;
			}
		}
		return true;
   	}
   	
   	/// <summary>
   	/// Anim lists alternatives split by '-'. Example: "Wave-Jump" picks one of the two with equal
   	/// odds (the integer Range excludes its upper bound). The pick is passed as a one-item list
   	/// with loop index 0.
   	/// </summary>
   	bool ActionSetAICustomAnimation(string ID, string Anim, string ReturnAnim, bool DontBlend)
   	{
   		string[] animList = Anim.Split('-');
   		int rand = UnityEngine.Random.Range(0, animList.Length);
   		List<string> listOfAnims = new List<string>();
   		
   		listOfAnims.Add(animList[rand]);
   		AIManager.instance.SetCustomAnimation(ID, listOfAnims, ReturnAnim, DontBlend, 0);
   		return true;
   	}
   	
   	/// <summary>
   	/// Anim is a sequence of steps split by '/', and each step lists alternatives split by '-'.
   	/// Example: "A/B-C/D" becomes [A, B or C, D]. loopIndex holds the random choice index from the
   	/// last step with more than one alternative, so choosing C gives 1.
   	/// </summary>
   	bool ActionSetAICustomAnimationSequence(string ID, string Anim, string ReturnAnim)
   	{
   		List<string> listOfAnims = new List<string>();
   		
   		string[] randomAnimSequenceList = Anim.Split('/');
   		
   		int loopIndex = 0;
   		string foundAnim = string.Empty;
   		
   		foreach(string s in randomAnimSequenceList)
   		{
   			string[] animList = s.Split('-');
   			int rand = UnityEngine.Random.Range(0, animList.Length);
   			if(animList.Length > 1)
   			{
   				loopIndex = rand;
   			}
   			foundAnim = animList[rand];
   			
   			listOfAnims.Add(animList[rand]);
   		}
   		
   		AIManager.instance.SetCustomAnimation(ID, listOfAnims, ReturnAnim, false, loopIndex);
   		return true;
   	}
   	
   	/// <summary>
   	/// Blocks until the AI character is idle.
   	/// </summary>
   	bool ActionWaitAIIdle(string ID)
   	{
   		return AIManager.instance.IsIdle(ID);
   	}
   	
   	bool ActionEvaluateAIIdle(string ID)
   	{
   		if(AIManager.instance.IsIdle(ID) == true)
   		{
   			m_CurThread.m_EvaluationRegister = 1;
   		}
   		else
   		{
   			m_CurThread.m_EvaluationRegister = 0;
   		}
   		
   		return true;
   	}
   	
   	/// <summary>
   	/// Indices is a '-'-separated list of point indices used in turn through the thread's
   	/// accumulator. Example: "2-5-7" with accumulator 4 gives 4 % 3 = 1, so point 5, and the
   	/// accumulator becomes 5. Each piece must parse as an int, so an empty piece throws
   	/// FormatException.
   	/// </summary>
   	bool ActionSetAIDestination(string ID, string PointID, string Indices)
   	{
   		
		string [] indicesArray = Indices.Split('-');
		int index = int.Parse(indicesArray[m_CurThread.m_RandomAccumulator % indicesArray.Length]);   		
		m_CurThread.m_RandomAccumulator++;
		
		foreach(CutSceneObject cSceneObject in m_CutScene.m_Objects)
		{
			if(cSceneObject.m_ID.Equals(PointID))
			{
				// Points are stored as Vector4, with the rotation in w, in the order AddPoint
				// added them.
				int pointIndex = UnityEngine.Random.Range(0, cSceneObject.m_PointList.Count);
				if(index >= 0)
				{
					pointIndex = index;
				}
				
				Vector4 point = cSceneObject.m_PointList[pointIndex];
				Vector3 pos = new Vector3(point.x, point.y, point.z);
				float rot = point.w;
				
				AIManager.instance.SetObjectDestination(ID, pos, rot);
			}
		}
		
		return true;
   	}
   	
   	/// <summary>
   	/// Chooses the point like ActionSetAIDestination and uses a fixed tolerance of 0.4. The
   	/// register is cleared first, so a missing point object reads as 0. If several objects share
   	/// PointID, the last one decides.
   	/// </summary>
   	bool ActionEvaluateNearPosition(string ID, string PointID, string Indices)
   	{
   		string [] indicesArray = Indices.Split('-');
		int index = int.Parse(indicesArray[m_CurThread.m_RandomAccumulator % indicesArray.Length]);
		
		m_CurThread.m_RandomAccumulator++;
		m_CurThread.m_EvaluationRegister = 0;
   		
		foreach(CutSceneObject cSceneObject in m_CutScene.m_Objects)
		{
			if(cSceneObject.m_ID.Equals(PointID))
			{
				int pointIndex = UnityEngine.Random.Range(0, cSceneObject.m_PointList.Count);
				if(index >= 0)
				{
					pointIndex = index;
				}
				
				Vector4 point = cSceneObject.m_PointList[pointIndex];
				Vector3 pos = new Vector3(point.x, point.y, point.z);
				float rot = point.w;
				if(AIManager.instance.IsNearPosition(ID, pos, rot, 0.4f) == true)
				{
					m_CurThread.m_EvaluationRegister = 1;
				}
				else
				{
					m_CurThread.m_EvaluationRegister = 0;
				}
				
			}
		}
		return true;
   	}
   	
   	/// <summary>
   	/// Same test against explicit coordinates and a script-supplied tolerance.
   	/// </summary>
   	bool ActionEvaluateNearPositionImmediate(string ID, float PosX, float PosY, float PosZ, float Rot, float Tolerance)
   	{
   		Vector3 cSceneObjectPos = new Vector3(PosX, PosY, PosZ);
		if(AIManager.instance.IsNearPosition(ID, cSceneObjectPos, Rot, Tolerance) == true)
		{
			m_CurThread.m_EvaluationRegister = 1;
		}
		else
		{
			m_CurThread.m_EvaluationRegister = 0;
		}
		return true;
   	}
   	 
   	/// <summary>
   	/// Blocks until the AI manager reports ready.
   	/// </summary>
   	bool ActionWaitAIReady()
   	{
   		if(AIManager.instance.IsReady() == false)
   		{
   			return false;
   		}
   		return true;
   	}
   	
   	bool ActionRevertToResourcesLevel()
   	{
   		// The level is reloaded first and then saved, so the saved state is the reloaded one.
   		RoomEditor.instance.LoadLevel(false, 0);
   		RoomEditor.instance.SaveLevel(true);
   		
   		return true;
   	}
   	
   	bool ActionSaveLevel()
   	{
   		RoomEditor.instance.SaveLevel(true);
   		
   		return true;
   	}
   	
   	/// <summary>
   	/// Sets the camera focus and zoom, then clamps, so out-of-range script values are pulled back
   	/// by the play area.
   	/// </summary>
   	bool ActionSetCameraPos(float PosX, float PosY, float Zoom)
   	{
   		playarea.instance.SetPlayAreaXPOI(PosX);
   		playarea.instance.SetPlayAreaYPOI(PosY);
   		playarea.instance.SetPlayAreaZoomScale(Zoom);
   		playarea.instance.ClampGamePOI();
   		
   		return true;
   	}
   	
   	/// <summary>
   	/// Adds a point (x, y, z, rotation in w) to every object with this ID. If there is none, it
   	/// creates a point-only entry with no GameObject. SetAIDestination, EvaluateNearPosition and
   	/// CreateAIObject index these points in the order they were added.
   	/// </summary>
   	bool ActionAddPoint(string ID, float PosX, float PosY, float PosZ, float Rot)
   	{
   		bool bFound = false;
   		foreach(CutSceneObject cSceneObject in m_CutScene.m_Objects)
		{
			if(cSceneObject.m_ID.Equals(ID))
			{
				cSceneObject.m_PointList.Add(new Vector4(PosX, PosY, PosZ, Rot));
				bFound = true;	
			}
		}
		
		if(bFound == false)
		{
			CutSceneObject newObject = new CutSceneObject();
			newObject.m_ID = ID;
			newObject.m_GameObject = null;
			newObject.m_bLevelManagerObject = true;
			newObject.m_PointList.Add(new Vector4(PosX, PosY, PosZ, Rot));
			m_CutScene.m_Objects.Add(newObject);
		}
   		return true;
   	}
   	
    bool ActionSetRoomEditorActive(bool Active, bool PanelActive, bool AllowObjectSelection)
   	{
		RoomEditor.instance.SetRoomEditorActive(Active, PanelActive, AllowObjectSelection);
		return true;
   	}
   	
   	bool ActionSetCategoryPanelActive(bool Active)
   	{
		RoomEditor.instance.SetCategoryPanelActive(Active);
		return true;
   	}
   	
   	bool ActionSetItemPanelVisible(bool Active)
   	{
		RoomEditor.instance.SetItemPanelVisible(Active);
		return true;
   	}
   	
    bool ActionSetItemPanelActive(bool Active)
   	{
		// This panel switch goes through SetRoomEditorActive, with the editor and object selection
		// both passed as false.
		RoomEditor.instance.SetRoomEditorActive(false, Active, false);
		return true;
   	}
   	
   	/// <summary>
   	/// Finds the left GUI instance by its clone name and triggers its menu-open event, if present.
   	/// </summary>
   	bool ActionShowGUISlidingMenu(bool Active)
   	{
   		GameObject leftSideButtons = GameObject.Find("pfbRoomGuiLeft(Clone)");
		if(leftSideButtons != null)
		{
			GuiButtonsTopLeft leftButtons = leftSideButtons.GetComponent(typeof(GuiButtonsTopLeft)) as GuiButtonsTopLeft;
			if(leftButtons != null)
			{
				leftButtons.OnOpenMenuEvent();
			}
		}
		
		return true;
   	}
   	
   	/// <summary>
   	/// Shows the letter by moving it to (0, 0, -5) and hides it by moving it to x = -3000, instead
   	/// of toggling active. When showing, the background object must exist: it is turned on only for
   	/// the "ru" language code, and "(Player)" in the localized text becomes the player's name.
   	/// </summary>
   	public bool ActionShowFinalLetter(bool Visible)
   	{
   		GameObject pOverlay = GameObject.Find("FinalLetter");
   		GameObject pBG = GameObject.Find("BG_Overlay_RU");
   		
   		if(pOverlay != null)
   		{
   			if(Visible)
   			{
   				string languageCode = PreHelpers.GetLanguageCode();
				if(languageCode == "ru")
				{
					pBG.SetActive(true);
				}
				else
				{
					pBG.SetActive(false);
				}
   				
   				pOverlay.transform.position = new Vector3(0, 0, -5);
   				SpriteText[] textComps = pOverlay.GetComponentsInChildren<SpriteText>();
   				foreach(SpriteText text in textComps)
   				{
   					if(text.gameObject.name == "FinalText")
   					{
   						string origText = TextManager.GetText("FINAL_FARAGONDA_TEXT");
   						if(PlayerManager.Name != null)
						{
							origText = origText.Replace("(Player)", PlayerManager.Name);
						}
   						text.Text = origText;
   					}		

   				}
   			}
   			else
   			{

   				pOverlay.transform.position = new Vector3(-3000, 0, 0);
   			}
   		}
   		return true;
   	}
   	
   		/// <summary>
   		/// Same show and hide behavior for the second letter, using its own objects and text key.
   		/// No Tick command calls it.
   		/// </summary>
   		public bool ActionShowBloomixLetter(bool Visible)
   	{
   		GameObject pOverlay = GameObject.Find("BloomixLetter");
   		GameObject pBG = GameObject.Find("BloomixBG_Overlay_RU");
   		
   		if(pOverlay != null)
   		{
   			if(Visible)
   			{
   				string languageCode = PreHelpers.GetLanguageCode();
				if(languageCode == "ru")
				{
					pBG.SetActive(true);
				}
				else
				{
					pBG.SetActive(false);
				}
   				
   				pOverlay.transform.position = new Vector3(0, 0, -5);
   				SpriteText[] textComps = pOverlay.GetComponentsInChildren<SpriteText>();
   				foreach(SpriteText text in textComps)
   				{
   					if(text.gameObject.name == "BloomixText")
   					{
   						string origText = TextManager.GetText("FARAGONDA_YEAR_2_LETTER");
   						if(PlayerManager.Name != null)
						{
							origText = origText.Replace("(Player)", PlayerManager.Name);
						}
   						text.Text = origText;
   					}		

   				}
   			}
   			else
   			{

   				pOverlay.transform.position = new Vector3(-3000, 0, 0);
   			}
   		}
   		return true;
   	}
   	
   	/// <summary>
   	/// Finds the named button under the HUD root and sets its active state from Active.
   	/// </summary>
   	bool ActionShowGUIButton(string Name, bool Visible, bool Active)
    {
		GameObject pHUD = UI_Hud.GetRoot().gameObject;
		GameObject pButton = Utils.Find(pHUD, Name,true);
		if(pButton != null)
		{
			Vector3 pos = pButton.transform.localPosition;
			pButton.SetActive(Active);
		}
    	return true;
    }

    /// <summary>
    /// With RandomPos and a RandomID, it picks a point index from RandomMin to RandomMax inclusive
    /// (hence +1) from that object's points. That point's position and rotation replace the given
    /// ones, and the flag is cleared so AIManager uses the resolved spot. Example: 0 and 3 pick one
    /// of points 0–3, which must exist.
    /// </summary>
    bool ActionCreateAIObject(string ID, int PrefabIndex, string RandomID, bool bRandomPos, int RandomMin, int RandomMax, float PosX, float PosY, float PosZ, float Rot, bool bUsePassedY)
    {
    	Vector3 pos = new Vector3(PosX, PosY, PosZ);
    	if(bRandomPos == true && RandomID.Length > 0)
    	{
   		
    		int RandomPoint = UnityEngine.Random.Range(RandomMin, RandomMax+1);
    		foreach(CutSceneObject cSceneObject in m_CutScene.m_Objects)
			{
				if(cSceneObject.m_ID.Equals(RandomID))
				{
    				Vector4 point = cSceneObject.m_PointList[RandomPoint];
    				pos = new Vector3(point.x,point.y,point.z);
    				Rot  = point.w;
				}
			}
				
    		bRandomPos = false;
    	}
   		
		AIManager.instance.CreateAICharacter(ID, PrefabIndex, bRandomPos, pos, Rot, bUsePassedY);
		return true;
    }
    
    /// <summary>
    /// Places a locked static level object on grid coordinates through LevelManager and marks it
    /// created. The GameObject is renamed to ID because ActionDestroyObject finds level-manager
    /// objects by GameObject name.
    /// </summary>
    bool ActionCreateRoomEditorObject(string ID, int GridX, int GridY, int Rot, string ObjectType, bool bArchiveObject)
    {
    	gizmomoverotate.instance.Reset();
    	
    	
    	int objectIndex = LevelManager.instance.CreateStaticObject(ItemTemplateManager.getTemplateFromPrefab(ObjectType), GridX, GridY, Rot);
    	Utils.DebugLog("ActionCreateRoomEditorObject : " + ObjectType);
    	LevelObject levelObject = LevelManager.instance.GetObject(objectIndex);
    	
    	levelObject.SetCreationTimestamp( -0.5f );
		levelObject.SetArchiveObject(bArchiveObject);
        levelObject.SetSelectionType(LevelObject.eObjectSelectionType.Locked);
        levelObject.Update(TimeManager.GetTime());
        levelObject.SetCreated();
        
    
    	levelObject.m_GameObject.name = ID;
    	
		CutSceneObject newObject = new CutSceneObject();
		newObject.m_ID = ID;
		newObject.m_GameObject = levelObject.m_GameObject;
		newObject.m_bLevelManagerObject = true;
		m_CutScene.m_Objects.Add(newObject);
		
		return true;
    }

    /// <summary>
    /// Creates wings only in the player's dormitory or a friend's dormitory, at fairy level 11 or
    /// higher. The house number minus 2 is clamped to 0–5: house 1 gives 0, house 4 gives 2, house
    /// 9 gives 5. The friend's data comes from LevelManager. Elsewhere nothing is created, and the
    /// thread still advances.
    /// </summary>
    public bool ActionCreateFairyWings(string ID, float PosX, float PosY, float PosZ, float Rot, string Prefab, bool bGUI, string AttachToObject, string Layer, ref GameObject outObject)
  	{
		if(Helpers.GetCurrentAlfeaLocation() == eAlfeaLocation.DORMITORY)
		{
			if(PlayerManager.GetFairyLevel() >= 11)
			{
				int dormIndex = PlayerManager.House - 2;
				if(dormIndex < 0)
				{
					dormIndex = 0;
				}
				if(dormIndex > 5)
				{
					dormIndex = 5;
				}
					
				ActionCreateObject(ID, PosX, PosY, PosZ, Rot, Prefab, bGUI, AttachToObject, Layer, false, ref outObject);
				if(outObject != null)
				{
					(outObject.GetComponent(typeof(DormWings)) as DormWings).SetHouse(dormIndex);
				}
			}
		}
		else if(Helpers.GetCurrentAlfeaLocation() == eAlfeaLocation.FRIENDS_DORMITORY)
		{
			if(LevelManager.instance.GetFairyLevel() >= 11)
			{
				int dormIndex = LevelManager.instance.GetFairyHouse() - 2;
				if(dormIndex < 0)
				{
					dormIndex = 0;
				}
				if(dormIndex > 5)
				{
					dormIndex = 5;
				}
					
				ActionCreateObject(ID, PosX, PosY, PosZ, Rot, Prefab, bGUI, AttachToObject, Layer, false, ref outObject);
				if(outObject != null)
				{
					(outObject.GetComponent(typeof(DormWings)) as DormWings).SetHouse(dormIndex);
				}
			}
		}
		
		return true;
	}
	
	
    /// <summary>
    /// Only in the dormitory. The prefab must be in the store, because outObject is used without a
    /// null check. Afterwards the world rotation is set to (10, 270, 0), replacing the one given.
    /// </summary>
    public bool ActionCreateSimPortal(string ID, float PosX, float PosY, float PosZ, float Rot, string Prefab, bool bGUI, string AttachToObject, string Layer, ref GameObject outObject)
  	{
		if(Helpers.GetCurrentAlfeaLocation() == eAlfeaLocation.DORMITORY)
		{	
			ActionCreateObject(ID, PosX, PosY, PosZ, Rot, Prefab, bGUI, AttachToObject, Layer, false, ref outObject);
			outObject.transform.eulerAngles = new Vector3(10.0f,270.0f,0.0f);
		}
		
		return true;
	}
	
    /// <summary>
    /// Instantiates the named store prefab at a world position with Y rotation Rot and registers it
    /// under ID. The attach target is looked up by scene name first, then under the HUD root. If
    /// the prefab is missing, it only logs and still returns true.
    /// </summary>
    public bool ActionCreateObject(string ID, float PosX, float PosY, float PosZ, float Rot, string Prefab, bool bGUI, string AttachToObject, string Layer, bool UseParentTransformOnly, ref GameObject outObject)
  	{
		GameObject pFXPrefab = null;
		foreach(LevelObjectCutScenePrefab pLevelObject in m_ObjectStoreCmp.m_CutScenePrefabs)
		{
			// If several store prefabs share the name, the last one wins.
			if(pLevelObject.Prefab.name == Prefab)
			{
				pFXPrefab = pLevelObject.Prefab;
			}
		}
		
		if(pFXPrefab != null)
		{
			Quaternion quat = Quaternion.Euler(new Vector3(0.0f, Rot, 0.0f));
			GameObject NewObject = GameObject.Instantiate(pFXPrefab, new Vector3(PosX, PosY, PosZ), quat) as GameObject;
			NewObject.name = ID;
			CutSceneObject newObject = new CutSceneObject();
			newObject.m_ID = ID;
			newObject.m_GameObject = NewObject;
			newObject.m_bLevelManagerObject = false;
			
			GameObject attachedObject = GameObject.Find(AttachToObject);
			if(attachedObject == null && UI_Hud.GetRoot() != null)
			{
				attachedObject = Utils.Find(UI_Hud.GetRoot().gameObject,AttachToObject,true);
			}
			
			if(attachedObject != null)
			{
				// When parented, PosX/Y/Z become a local offset. With UseParentTransformOnly, the
				// object is not parented and is placed at the parent's world position plus the
				// offset.
				if(UseParentTransformOnly == false)
				{
					NewObject.transform.parent = attachedObject.transform;
					NewObject.transform.localPosition = new Vector3(PosX, PosY, PosZ);
					// When attached, the rotation moves to the Z axis, replacing the Y rotation
					// used at instantiation.
					NewObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, Rot);
					if(bGUI == true)
					{
						NewObject.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
					}
				}
				else
				{
					Vector3 pos = attachedObject.transform.position;
					pos += new Vector3(PosX, PosY, PosZ);
					NewObject.transform.position = pos;
					NewObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, Rot);
					if(bGUI == true)
					{
						NewObject.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
					}
				}
				
				// The layer is applied only when an attach target was found.
				if(Layer.Length > 0)
				{
					int iLayer = LayerMask.NameToLayer(Layer);
					
					NewObject.layer = iLayer;
					
					// Iterating a Transform covers only direct children, so deeper descendants
					// keep their layers.
					foreach (Transform child in NewObject.transform)
					{
						if(child)
						{
							child.gameObject.layer = iLayer;
						}
					}
				}
			}
			
			outObject = newObject.m_GameObject;
			m_CutScene.m_Objects.Add(newObject);
		}
		else
		{
			Utils.DebugLog("ActionCreateObject failed to find prefab: " + Prefab);
		}
		
		return true;
   	}
   	
   bool ActionResetIdleSpeechBubble()
   {
	   // Re-arms the idle bubble countdown to a random 25–35 seconds.
	   m_TimeSinceLastIdleSpeechBubble = UnityEngine.Random.Range(25.0f, 35.0f);
	   return true;
   }
   
    /// <summary>
    /// Shows an idle bubble only after the countdown has expired and some task at this room's
    /// location is in progress with more than 20 seconds left (task timestamp minus now). Then it
    /// re-arms the countdown. With no such task the countdown stays negative, so the next call
    /// checks again.
    /// </summary>
    bool ActionSpawnIdleSpeechBubble(string ID, string AttachToObject, string Text, float Duration, bool bAlignLeft)
  	{
		if(m_TimeSinceLastIdleSpeechBubble < 0)
		{
			List<string> TaskIDs = TaskManager.GetTaskIdsByLocation(m_RoomInfo.m_AlfeaLocation);
			bool task_ok = false;
			foreach(string taskID in TaskIDs)
			{
				if(TaskManager.IsTaskInProgress(taskID))
				{
					float remainingTime = (float)(TaskManager.GetTaskTimestamp(taskID) - TimeManager.GetTime());
					if(remainingTime > 20.0f)
					{
						task_ok = true;
					}
				}
			}
			
			if(task_ok == true)
			{
				m_TimeSinceLastIdleSpeechBubble = UnityEngine.Random.Range(25.0f,35.0f);
				// A roll of 0 keeps the script's text key. Rolls 1–5 replace it with a numbered
				// key, so 3 gives "ROOMBUSY_MISC_3".
				int rand = UnityEngine.Random.Range(0,6);
				switch(rand)
				{
				case 0:
				break;
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				Text = "ROOMBUSY_MISC_"+rand;
				break;
				}
				
				
				ActionShowSpeechBubble(ID, AttachToObject, Text, Duration,bAlignLeft);
			}
		}
		return true;
 	}
   	
   	/// <summary>
   	/// Creates a bubble from a text key with placeholders filled in. It ties the bubble to an
   	/// attach target, which Update then follows each frame, and registers it under ID. The target
   	/// is first a cutscene object with that exact ID (the last match wins), then a scene object
   	/// with that name.
   	/// </summary>
   	bool ActionShowSpeechBubble(string ID, string AttachToObject, string Text, float Duration, bool bAlignLeft)
  	{
		GameObject pFXPrefab = null;
		foreach(LevelObjectCutScenePrefab pLevelObject in m_ObjectStoreCmp.m_CutScenePrefabs)
		{
			if(pLevelObject.Prefab.name == "pfbSpeechBubble")
			{
				pFXPrefab = pLevelObject.Prefab;
			}
		}
		
		if(pFXPrefab != null)
		{
			Quaternion quat = Quaternion.Euler(new Vector3(0, 0, 0));
			GameObject NewObject = GameObject.Instantiate(pFXPrefab, new Vector3(0, 0, 0), quat) as GameObject;
			NewObject.name = ID;
		 	SpeechBubble pFX = NewObject.GetComponent(typeof(SpeechBubble)) as SpeechBubble;
			
			string localiseText = TextManager.GetText(Text);
			if(PlayerManager.Name != null)
			{
				localiseText = localiseText.Replace("(Player)", PlayerManager.Name);
			}
			
			string roomTaskItem = RoomEditor.instance.RoomTaskName;
			if(roomTaskItem != null)
			{
				localiseText = localiseText.Replace("(CraftItem)", roomTaskItem);
				localiseText = localiseText.Replace("(SkillItem)", roomTaskItem);
			}
			
			if(m_LastNarrativeQuestName != null)
			{
				localiseText = localiseText.Replace("(XPRequired)", m_LastRemainingXPPoints.ToString());
				localiseText = localiseText.Replace("(QuestName)", "'" + m_LastNarrativeQuestName + "'");
			}
			
		  	pFX.SetText(localiseText, Duration,bAlignLeft);
		  	
			GameObject attachedObject = null;
			
			if(AttachToObject.Length > 0)
			{
				bool bFound = false;
				foreach(CutSceneObject cSceneObject in m_CutScene.m_Objects)
				{
					if(cSceneObject.m_ID.Equals(AttachToObject))
					{
						attachedObject = cSceneObject.m_GameObject;
						bFound = true;
					}
				}
				
				if(bFound == false)
				{
					attachedObject = GameObject.Find(AttachToObject);
					if(attachedObject != null)
					{
						bFound = true;
					}
				}
				
				if(bFound == false)
				{
					Utils.DebugLog("Couldn't find object to attach to: " + AttachToObject);
				}
			}
			
			CutSceneObject newObject = new CutSceneObject();
			newObject.m_ID = ID;
			newObject.m_GameObject = NewObject;
			newObject.m_bLevelManagerObject = false;
			newObject.m_AttachedToObject = attachedObject;
			newObject.m_AttachedObjectHeight = 0.0f;
			// The base offset is 300 units to the right, or to the left when AlignLeft is set.
			newObject.m_AttachedObjectXOffset = bAlignLeft ? -300.0f : 300.0f;
			
			// Scaled once by 0.75 divided by the zoom at creation; UpdateAttachedObjectPosition
			// also multiplies by the current zoom. Example: zoom 1.5 gives 300 × 0.5 = 150, then
			// 225 on screen at that zoom.
			float zoom = 0.75f/playarea.instance.GetPlayAreaZoomScale();
			newObject.m_AttachedObjectXOffset *= zoom;
			
			// Find max height for text to position on top correctly
			if(attachedObject != null)
			{
				// Height is the highest world-space top of any renderer on the target, starting
				// from 0.
				Renderer[] rendererArray = attachedObject.GetComponentsInChildren<Renderer>();
				foreach (Renderer renderObject in rendererArray)
				{
					float height = renderObject.bounds.center.y + renderObject.bounds.extents.y;
					newObject.m_AttachedObjectHeight = Mathf.Max(height, newObject.m_AttachedObjectHeight);
				}
			}
			
			Utils.DebugLog("NewObject.m_AttachedObjectHeight:" + newObject.m_AttachedObjectHeight);
			// Targets with no renderer, or a top below 0.5, use 1.77 instead. The height is then
			// scaled by 180, so a top at 1.2 becomes 216.
			if(newObject.m_AttachedObjectHeight < 0.5)
			{
				newObject.m_AttachedObjectHeight = 1.77f;
			}
			
			
			newObject.m_AttachedObjectHeight *= 180.0f;
			
			
			
			
			// Positioned once now so the bubble does not show at the origin before the next
			// Update.
			UpdateAttachedObjectPosition(NewObject, attachedObject, newObject.m_AttachedObjectXOffset, newObject.m_AttachedObjectHeight);
			m_CutScene.m_Objects.Add(newObject);
		}
		else
		{
			Utils.DebugLog("ActionShowSpeechBubble failed to find prefab: pfbSpeechBubble");
		}
		
		return true;
   	}

   	/// <summary>
   	/// The tooltip is parented only to a scene object found by name. XOffset 1 puts it at local x
   	/// 46, and any other value at -500, with z -29.95. It is registered without an attach target,
   	/// so Update does not move it.
   	/// </summary>
   	bool ActionShowToolTip(string ID, string AttachToObject, string Text, float Duration, int XOffset)
  	{
		GameObject pFXPrefab = null;
		foreach(LevelObjectCutScenePrefab pLevelObject in m_ObjectStoreCmp.m_CutScenePrefabs)
		{
			if(pLevelObject.Prefab.name == "pfbToolTip")
			{
				pFXPrefab = pLevelObject.Prefab;
			}
		}
		
		if(pFXPrefab != null)
		{
			Quaternion quat = Quaternion.Euler(new Vector3(0, 0, 0));
			GameObject NewObject = GameObject.Instantiate(pFXPrefab, new Vector3(0, 0, 0), quat) as GameObject;
			NewObject.name = ID;
		 	ToolTip pFX = NewObject.GetComponent(typeof(ToolTip)) as ToolTip;
		  	pFX.SetText(TextManager.GetText(Text), Duration);
		  	
			GameObject attachedObject = GameObject.Find(AttachToObject);

			if(attachedObject != null)
			{
				NewObject.transform.parent = attachedObject.transform;
				float xOffset = 0;
				if(XOffset == 1)
				{
					xOffset = 46.0f;
				}
				else
				{
					xOffset = -500.0f;
				}
				NewObject.transform.localPosition = new Vector3(xOffset, 0.0f, -29.95f);
		 	}

			CutSceneObject newObject = new CutSceneObject();
			newObject.m_ID = ID;
			newObject.m_GameObject = NewObject;
			newObject.m_bLevelManagerObject = false;
			m_CutScene.m_Objects.Add(newObject);
		}
		else
		{
			Utils.DebugLog("ActionShowToolTip failed to find prefab: pfbToolTip");
		}
		
		return true;
   	}
   	
   	bool ActionResetCraftStarted()
   	{
		// Clears the purchase flag so a later WaitUntilCraftStarted waits for a new purchase.
		RoomEditor.instance.ResetPurchasedInventoryItemOrSkill();
		return true;
   	}
   	
   	/// <summary>
   	/// Blocks until the room editor reports a purchase, and also writes 1 or 0 to the evaluation
   	/// register on each try.
   	/// </summary>
   	bool ActionWaitUntilCraftStarted()
   	{
   		bool bPurchased = RoomEditor.instance.HasPurchasedInventoryItemOrSkill();
   		if(bPurchased == true)
   		{
   			m_CurThread.m_EvaluationRegister  = 1;
   		}
   		else
   		{
   			m_CurThread.m_EvaluationRegister  = 0;
   		}
		return bPurchased;   		
   	}
   	
   	bool ActionEvaluateCraftStarted()
   	{
   		bool bPurchased = RoomEditor.instance.HasPurchasedInventoryItemOrSkill();
   		if(bPurchased == true)
   		{
   			m_CurThread.m_EvaluationRegister  = 1;
   		}
   		else
   		{
   			m_CurThread.m_EvaluationRegister  = 0;
   		}
		return true;   		
   	}

     	
   	/// <summary>
   	/// Blocks until some level object whose template name contains the text is both created and not
   	/// highlighted.
   	/// </summary>
   	bool ActionWaitUntilObjectCreated(string Contains)
   	{
   		int NumObjects = LevelManager.instance.GetNumObjects();
		for(int i = 0 ; i < NumObjects; i++)
		{
			LevelObject levelObject = LevelManager.instance.GetObject(i);
    		if(levelObject.Template.Name.Contains(Contains))
    		{
    			if(levelObject.GetCreated() == true && levelObject.GetHighlighted() == false)
    			{
    				return true;
    			}
    		}
    	}
    	
		return false;
   	}
   	
   	bool ActionShowLevelUpPopup()
   	{
   		//no-op
   		return true;
   	}
   	
   	bool ActionShowIntroButton()
   	{
   		if(GuiConstantsCurrency.instance != null)
   		{
   			GuiConstantsCurrency.instance.ShowRoomInfoButton();
   		}
   		return true;
   	}
   	
   	bool ActionShowIntroPopup()
   	{
   		RoomEditor.instance.OnOpenRoomInfo(false);
   		return true;
   	}
   	
   	/// <summary>
   	/// Active true waits for a popup to open. False waits for it to close.
   	/// </summary>
   	bool ActionWaitPopupActive(bool bActive)
   	{
   		if(bActive) // waiting for active
   		{
   			if(RoomEditor.instance.IsPopupActive() == true)
   			{
   				return true;
   			}
   			return false;
   		}
   		
   		// waiting for popup to close
   		if(RoomEditor.instance.IsPopupActive() == false)
   		{
   			return true;
   		}
   		return false;
   	}
   	
   	bool ActionEvaluateIsHerbologyFirstLesson()
   	{
   		if(m_bHerbologyLessonComplete == true)
   		{
   			m_CurThread.m_EvaluationRegister = 1;	
   		}
   		else
		{
			m_CurThread.m_EvaluationRegister = 0;	
		}
		
		return true;
   	}
   	
   	/// <summary>
   	/// Writes 0 when the location has no task and 1 whenever it has one, whether or not that task
   	/// is in progress.
   	/// </summary>
   	bool ActionEvaluateIsItemActive()
   	{
   		
		List<string> TaskIDs = TaskManager.GetTaskIdsByLocation(m_RoomInfo.m_AlfeaLocation);  
    	
    	if(TaskIDs.Count <= 0)
		{
    		m_CurThread.m_EvaluationRegister = 0;	
    	}
    	else
    	{
			string taskID = TaskIDs[0];
			if( TaskManager.IsTaskInProgress(taskID)) 
			{
				m_CurThread.m_EvaluationRegister = 1;	
			}
			else
			{
				m_CurThread.m_EvaluationRegister = 1;	
			}
		}
		
		return true;
   	}
   	
   	/// <summary>
   	/// Done when the bubble is finished or gone. Otherwise it succeeds if the location has a task;
   	/// that check overwrites the evaluation register.
   	/// </summary>
   	bool ActionWaitSpeechBubbleOrItemActive(string ID)
   	{
		if(ActionWaitSpeechBubble(ID) == true)
		{
			return true;
		}
		
		ActionEvaluateIsItemActive();
		if(m_CurThread.m_EvaluationRegister == 1)
		{
			return true;
		}
		return false;
   	}
   	
   	/// <summary>
   	/// The first object whose ID contains ID decides. A finished bubble is destroyed through an
   	/// exact-ID lookup, so it is removed only when the IDs match exactly. A matching object without
   	/// a SpeechBubble keeps the thread waiting. No match counts as finished, which covers bubbles
   	/// Update has already removed.
   	/// </summary>
   	bool ActionWaitSpeechBubble(string ID)
   	{
		foreach(CutSceneObject cSceneObject in m_CutScene.m_Objects)
		{
			if(cSceneObject.m_ID.Contains(ID))
			{
				SpeechBubble pFX = cSceneObject.m_GameObject.GetComponent(typeof(SpeechBubble)) as SpeechBubble;
				if(pFX && pFX.IsComplete() == true)
				{
					ActionDestroyObject(ID);
					return true;
				}
				return false;
			}

		}

		return true;
   	}
   	
   	/// <summary>
   	/// Writes 1 for a finished bubble and 0 for an unfinished one. With no matching object, the
   	/// register keeps its previous value.
   	/// </summary>
   	bool ActionEvaluateSpeechBubble(string ID)
   	{
   		foreach(CutSceneObject cSceneObject in m_CutScene.m_Objects)
		{
			if(cSceneObject.m_ID.Contains(ID))
			{
				SpeechBubble pFX = cSceneObject.m_GameObject.GetComponent(typeof(SpeechBubble)) as SpeechBubble;
				if(pFX && pFX.IsComplete() == true)
				{
					m_CurThread.m_EvaluationRegister = 1;	
					return true;
				}
				m_CurThread.m_EvaluationRegister = 0;
				return true;
			}

		}

		return true;
   	}
   	
   	/// <summary>
   	/// The first call arms the thread's timer, and every call, the first included, adds the frame
   	/// time. It finishes once the total exceeds Duration. Example: Duration 1 at 0.25 s frames
   	/// finishes on the fifth Tick (1.25). A thread can run only one Wait at a time.
   	/// </summary>
   	bool ActionWait(float Duration)
   	{
   		if(!m_CurThread.m_bInWaitState)
   		{
   			m_CurThread.m_bInWaitState = true;
   			m_CurThread.m_WaitStateTimer = 0;
   		}
   		m_CurThread.m_WaitStateTimer += Time.deltaTime;
   		if(m_CurThread.m_WaitStateTimer > Duration)
   		{
   			m_CurThread.m_bInWaitState = false;
			return true;
		}
		return false;
   	}

   	/// <summary>
   	/// Sets the text of every TextRisingFX under every object whose ID contains ID.
   	/// </summary>
   	public bool ActionSetFXText(string ID, string Text)
  	{
		foreach(CutSceneObject cSceneObject in m_CutScene.m_Objects)
		{
			if(cSceneObject.m_ID.Contains(ID))
			{
				TextRisingFX[] textFX = cSceneObject.m_GameObject.GetComponentsInChildren<TextRisingFX>();
				foreach(TextRisingFX fx in textFX)
				{
					fx.SetText(Text);
				}
			}
		}
		return true;
   	}

   	/// <summary>
   	/// For objects this manager instantiated, the first exact match gets a random numeric suffix on
   	/// its ID and name, so a new object can reuse the original ID while this one fades. It fades
   	/// through ParticleFader if present, otherwise it is destroyed at once. Level-manager objects
   	/// are only dropped from the list.
   	/// </summary>
   	bool ActionFadeOutParticleObject(string ID, float Duration)
   	{
		foreach(CutSceneObject cSceneObject in m_CutScene.m_Objects)
		{
			if(cSceneObject.m_ID.Equals(ID))
			{
				if(cSceneObject.m_bLevelManagerObject == false)
				{
					cSceneObject.m_ID =  cSceneObject.m_ID+UnityEngine.Random.Range(1, 999999).ToString();
					cSceneObject.m_GameObject.name = cSceneObject.m_ID;
					ParticleFader pCmp = cSceneObject.m_GameObject.GetComponent(typeof(ParticleFader)) as ParticleFader;
					if(pCmp != null)
					{
						pCmp.FadeOut();
					}
					else
					{
						GameObject.Destroy(cSceneObject.m_GameObject);
					}	
				}

				// The method returns right after Remove, because the foreach enumerator cannot
				// continue over a changed list.
				m_CutScene.m_Objects.Remove(cSceneObject);
			
				return true;
			}
		}
		return true;
   	}
   	
	bool ActionDestroyAIObject(string ID)
	{
		AIManager.instance.DestroyAICharacter(ID);
		return true;
	}
	
  	/// <summary>
  	/// Checks only whether an entry with this exact ID is still in the object list.
  	/// </summary>
  	bool ActionEvaluateObjectActive(string ID)
  	{
		foreach(CutSceneObject cSceneObject in m_CutScene.m_Objects)
		{
			if(cSceneObject.m_ID.Equals(ID))
			{
				m_CurThread.m_EvaluationRegister = 1;
				return true;
			}
		}
		
		m_CurThread.m_EvaluationRegister = 0;

		return true;
   	}
   	
   	/// <summary>
   	/// Stops tracking the first entry with this ID without destroying its GameObject.
   	/// </summary>
   	public void ActionRemoveObject(string ID)
   	{
   		foreach(CutSceneObject cSceneObject in m_CutScene.m_Objects)
		{
			if(cSceneObject.m_ID.Equals(ID))
			{	
				m_CutScene.m_Objects.Remove(cSceneObject);
				return;
			}
		}
   	}
   	
   	/// <summary>
   	/// Level-manager entries are deleted through LevelManager by matching GameObject name to ID,
   	/// after resetting the gizmo. Point-only entries match no level object and are only removed
   	/// from the list. Other entries have their GameObject destroyed.
   	/// </summary>
   	bool ActionDestroyObject(string ID)
   	{
		foreach(CutSceneObject cSceneObject in m_CutScene.m_Objects)
		{
			if(cSceneObject.m_ID.Equals(ID))
			{
				if(cSceneObject.m_bLevelManagerObject == true)
				{
					int NumObjects = LevelManager.instance.GetNumObjects();
					for(int i = 0 ; i < NumObjects; i++)
					{
						LevelObject levelObject = LevelManager.instance.GetObject(i);
						if(levelObject.m_GameObject == null)
							continue;
    					if(levelObject.m_GameObject.name == cSceneObject.m_ID)
    					{
	    					gizmomoverotate.instance.Reset();
    						LevelManager.instance.DeleteObject(i);
    						break;
    					}
    				}
				}
				else
				{
					GameObject.Destroy(cSceneObject.m_GameObject);
				}	

				// The return right after Remove keeps the foreach from continuing over the changed
				// list.
				m_CutScene.m_Objects.Remove(cSceneObject);
			
				return true;
			}
		}
		return true;
   	}
   	
	/// <summary>
	/// Projects the target's world position through the render camera to the screen and converts it
	/// to a UI position. It then adds the offsets scaled by the current zoom. A missing target
	/// leaves the object where it is.
	/// </summary>
	void UpdateAttachedObjectPosition(GameObject CreatedObj, GameObject AttachedParentObj, float XOffset, float fMaxHeight)
	{
		if(AttachedParentObj == null)
		{
			return;
		}
		
		Vector3 pos = m_RenderCamera.WorldToScreenPoint(AttachedParentObj.transform.position);
		Vector3 pos2 = Utils.GetNGUIPosForScreenPos(pos);
		pos2.x += XOffset * playarea.instance.GetPlayAreaZoomScale();
		pos2.y += fMaxHeight * playarea.instance.GetPlayAreaZoomScale();
		CreatedObj.transform.localPosition = pos2;

		
	}

	/// <summary>
	/// Every frame, it repositions attached objects and collects finished speech bubbles. They are
	/// destroyed after the loop so the object list is not changed during enumeration.
	/// </summary>
	void Update()
  	{
		if(m_CutScene == null)
		{
			return;
		}
		
		List<string> DestroyObjectList = null;
		foreach(CutSceneObject cSceneObject in m_CutScene.m_Objects)
		{
			if(cSceneObject.m_AttachedToObject != null)
			{
				UpdateAttachedObjectPosition(cSceneObject.m_GameObject, cSceneObject.m_AttachedToObject, cSceneObject.m_AttachedObjectXOffset, cSceneObject.m_AttachedObjectHeight);
				SpeechBubble pFX = cSceneObject.m_GameObject.GetComponent(typeof(SpeechBubble)) as SpeechBubble;
				if(pFX && pFX.IsComplete() == true)
				{
					if(DestroyObjectList == null)
					{
						DestroyObjectList = new List<string>();
					}
					DestroyObjectList.Add(cSceneObject.m_ID);
				}	
			}
		}

		if(DestroyObjectList != null)
		{
			foreach(string destObject in DestroyObjectList)
			{
				ActionDestroyObject(destObject);
			}
		}
  	}
   
   
   
	
   /// <summary>
   /// Both branches build "CutScenes/" + FileName, reset the cutscene and parse the file. It
   /// returns true even when the file is missing. ResetCutScene clears only the threads' wait
   /// states, so their action indices and registers carry over.
   /// </summary>
   public bool LoadCutScene(string FileName)
   {
   		string localFolder = GetFileFolderPath();
   		if(Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			string filePath = localFolder + FileName;
			ResetCutScene(true /* bTemp*/);
			LoadActionFile(filePath);
		}
		else
		{
			string filePath = localFolder + FileName;
			ResetCutScene(true /* bTemp*/);
			LoadActionFile(filePath);
		}
		
		return true;
   }
   
   string GetFileFolderPath()
   {
		if(Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
   			string localFolder = "CutScenes/";
   			return localFolder;
		}
		else
		{
   			string localFolder = "CutScenes/";
   			return localFolder;
		}
		   		
   }
   
   /// <summary>
   /// Clears the script and every thread's wait state, so a Wait that was in progress starts over.
   /// It does nothing if the object list is null.
   /// </summary>
   public void ResetCutScene(bool bTemp)
   {
   		if(m_CutScene.m_Objects == null)
   		{
   			return;
   		}
   		m_CutScene.Reset();
   		foreach(CutSceneThread pThread in m_Threads)
   		{
   			pThread.m_bInWaitState = false;
			pThread.m_WaitStateTimer = 0;
   		}
   }
   	
	bool LoadActionFile(string FilePath)
   	{
		m_CutScene.m_FileName = FilePath;
		TextAsset actionText = (TextAsset)Resources.Load(FilePath, typeof(TextAsset));
   		if(actionText == null)
   		{
   			Utils.DebugLog(FilePath + " cutscene file not found.");
    		return false;
		}

      	StringReader reader = new StringReader(actionText.text);
      	string lineBuffer = string.Empty;
      	int lineNum = 1;
      	int commentLevel = 0;
   		while(true)
        {
            lineBuffer = reader.ReadLine();
            if(lineBuffer == null)
            {
				break;
            }
			lineBuffer = lineBuffer.Trim();
			
			bool bParse = true;
			
			if(string.IsNullOrEmpty(lineBuffer))
			{
				bParse = false;
			}
			
			if(lineBuffer.Length < 5)
			{
				bParse = false;
			}
			
			if(lineBuffer.IndexOf("/*") == 0)
			{
				commentLevel++;
			}
			if(lineBuffer.IndexOf("*/") == 0)
			{
				commentLevel--;
			}
			
			if(bParse == true)
			{
				int idxOfComment = lineBuffer.IndexOf("//");
				if(idxOfComment == 0)
				{
					bParse = false;
				}
			}
			
			
			if(bParse == true && commentLevel == 0)
			{
				// The command name must come before the first '(', and parameters end at the first
				// ')'. A value containing ')' therefore cuts the list short.
				int leftBracketIdx = lineBuffer.IndexOf("("), rightBracketIdx = lineBuffer.IndexOf(")");
				if(leftBracketIdx > 0 && rightBracketIdx > 0 && rightBracketIdx > leftBracketIdx)
				{
					CutSceneAction action = new CutSceneAction();
					string actionCmd = lineBuffer.Substring(0, leftBracketIdx);
					action.m_Action = actionCmd;
					action.m_LineNumber = lineNum;
					
					string paramList = lineBuffer.Substring(leftBracketIdx+1, rightBracketIdx - leftBracketIdx - 1);
					// Pieces are not trimmed, and only pieces with exactly one ':' are kept. A
					// value containing ',' or ':' is split or dropped.
					string[] parameters = paramList.Split(',');
					foreach(string s in parameters)
					{
						string[] cmdParam = s.Split(':');
						if(cmdParam.Length == 2)
						{
							action.m_Parameters.Add(cmdParam[0], cmdParam[1]);
						}
					}
								
					m_CutScene.m_Actions.Add(action);
				}
				else
				{
					Debug.LogError("Cutscene (" + FilePath + ") parse error on line: " + lineNum);
				}
			}
			
			// Counted for every line, including skipped ones, so error messages point at the real
			// line in the file.
			++lineNum;
        }
        reader.Close();

      	return true;
   }
}
