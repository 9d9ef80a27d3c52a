/*
 * Shows a row of treasure sprites unlocked by fairy level and lets a pressed treasure start its
 * graduation ceremony and close the diary.
 */
using UnityEngine;

public class PopupTreasure : MonoBehaviour
{
	public PackedSprite[] treasures;	
	
	public static PopupTreasure instance = null;
	
	// -----------------------------------------
	
	public void Show()
	{
		// Treasures below FairyLevel - 1 play their own animation i + 1 and the rest play
		// animation 0. Example: level 3 with five treasures lights indices 0 and 1.
		int level = PlayerManager.FairyLevel - 1;
		level = Mathf.Clamp(level, 0, treasures.Length);
		
		for (int i=0; i<treasures.Length; i++)
		{
			if (i < level)
			{
				treasures[i].PlayAnim(i + 1);
			}
			else
			{
				treasures[i].PlayAnim(0);
			}
		}
	}
	
	public void Hide()
	{
	}
	
	// ------------------------------------------
	
	void Awake()
	{
		instance = this;
	}
	
	// ------------------------------------------
	
	private void OnTreasurePressed(int treasureIndex)
	{
		// A treasure index can be pressed only when FairyLevel is greater than it.
		if (PlayerManager.FairyLevel > treasureIndex)
		{
			PlayerManager.OnWatchGraduationCeremony(treasureIndex);
			PopupDiary.instance.Hide();
		}		
	}
}
