/*
 * Map location button that disables itself when its location is locked and shows a task badge. The
 * badge is a collect icon when the room's task is ready, an in-progress icon while the task runs,
 * and hidden otherwise. Update polls the room's status every 30 seconds, and UpdateRoomStatus only
 * touches the sprite when that status changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_MapButton : MonoBehaviour
{
	//Public settings:
	public UISprite m_notificationSprite;
	
	private static string busyImgName = "inter_inProgress";
	private static string completeImgName = "inter_collect";
	
	private static float TimeBetweenChecks = 30f;
	
	//Public internal:
	public eAlfeaLocation m_roomLocation = eAlfeaLocation.NULL;
	
	/// <summary>
	/// Starts as NULL, which GetRoomStatus never returns, so the first poll always applies the
	/// badge state.
	/// </summary>
	private eLocationTaskState m_notificationState = eLocationTaskState.NULL; //current state
	/// <summary>
	/// Starts at zero, so the first Update polls at once; later polls are 30 seconds apart.
	/// </summary>
	private double m_timeTillNextCheck;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start( )
	{
		// A locked location gets its UIButton disabled, but badge polling still runs.
		if (!PlayerManager.IsLocationUnlocked(m_roomLocation))
		{
			Utils.DebugLog("UI_MapButton Start IsLocationUnlocked==false" + m_roomLocation.ToString());
			UIButton btn = gameObject.GetComponent<UIButton>();
			if (btn != null)
			{
				Utils.DebugLog("UI_MapButton Start button != null");
				btn.isEnabled = false;
			}
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update( )
	{
		m_timeTillNextCheck -= Time.deltaTime;
        if (m_timeTillNextCheck < 0)
		{
			// Reset timer:
			m_timeTillNextCheck = TimeBetweenChecks;
			
			UpdateRoomStatus();
		}
	}
	
	/// <summary>
	/// Updates the room status.
	/// </summary>
	private void UpdateRoomStatus( )
	{
		if(m_notificationSprite != null)
		{
			eLocationTaskState roomStatus = GetRoomStatus( m_roomLocation );
			
			// Did status change:
			if(m_notificationState != roomStatus)
			{
				switch(roomStatus)
				{
					case eLocationTaskState.GREEN:
					{
						m_notificationSprite.spriteName = completeImgName;
						m_notificationSprite.MarkAsChanged();
						
						if ( !m_notificationSprite.gameObject.activeSelf )
						{
							m_notificationSprite.gameObject.SetActive( true );
						}
						break;
					}
					case eLocationTaskState.RED:
					{
						m_notificationSprite.spriteName = busyImgName;
						m_notificationSprite.MarkAsChanged();
						if ( !m_notificationSprite.gameObject.activeSelf )
						{
							m_notificationSprite.gameObject.SetActive( true );
						}
						break;
					}
					case eLocationTaskState.AMBER:
					{
						// AMBER, meaning there is no task or the task is idle, hides the badge.
						if ( m_notificationSprite.gameObject.activeSelf )
						{
							m_notificationSprite.gameObject.SetActive( false );
						}
						break;
					}
				}
				
				m_notificationState = roomStatus;
			}
		}
	}
	
	/// <summary>
	/// Gets the status of the room.
	/// </summary>
	/// <returns>The room status.</returns>
	/// <param name="room">Room.</param>
	private eLocationTaskState GetRoomStatus( eAlfeaLocation room )
	{
	    List<string> tasks = TaskManager.GetTaskIdsByLocation(room);
	    eLocationTaskState status = eLocationTaskState.AMBER;
	
	    // for now we just use the first task in each room
	    if ((tasks != null) && (tasks.Count > 0))
	    {
	        // Only the first task counts. In progress is checked first, so it wins over ready to
	        // harvest.
	        string taskId = tasks[0];
			
			if( TaskManager.IsTaskInProgress(taskId) )
			{
		        status = eLocationTaskState.RED;
			}
			else if( TaskManager.IsTaskReadyToHarvest(taskId) )
			{
		        status = eLocationTaskState.GREEN;
			}
	    }
		
	    return status;
	}
	
}
