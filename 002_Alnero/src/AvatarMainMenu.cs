/*
 * Loads a stored avatar into each of the first eight FairyAvatar entries of FairyList and then
 * calls Init on each. Only entry 0 is loaded with true. FairyList needs at least eight elements,
 * or indexing throws IndexOutOfRangeException.
 */
using UnityEngine;

public class AvatarMainMenu : MonoBehaviour
{
	public FairyAvatar[] FairyList;
	
	private void Start()
	{			
		FairyAvatar fairy = FairyList[0];
		AvatarManager.LoadAvatar("MyFairyAvatar", fairy, true);
		fairy.Init();	
		
		fairy = FairyList[1];
		AvatarManager.LoadAvatar("Bloom", fairy, false);
		fairy.Init();
		
		fairy = FairyList[2];
		AvatarManager.LoadAvatar("Flora", fairy, false);
		fairy.Init();
		
		fairy = FairyList[3];
		AvatarManager.LoadAvatar("Stella", fairy, false);
		fairy.Init();
		
		fairy = FairyList[4];
		AvatarManager.LoadAvatar("Aisha", fairy, false);
		fairy.Init();
		
		fairy = FairyList[5];
		AvatarManager.LoadAvatar("Dafne", fairy, false);
		fairy.Init();
		
		fairy = FairyList[6];
		AvatarManager.LoadAvatar("Musa", fairy, false);
		fairy.Init();
		
		fairy = FairyList[7];
		AvatarManager.LoadAvatar("Tecna", fairy, false);
		fairy.Init();
	}
}
