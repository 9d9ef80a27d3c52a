/*
 * Marks a scene position as an AI or human spawn point and draws the SpawnAI icon there in the
 * editor.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour 
{
	//	Member Data...
	public enum eSpawnType
	{
		ST_AI_PLAYER=0,
		ST_HUMAN_PLAYER
	}
	public eSpawnType spawnType;
	public bool Enabled = true;
	public bool DisplayGizmo = true;

	//	Member Methods...

	public void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position,"SpawnAI.png");
	}
}
