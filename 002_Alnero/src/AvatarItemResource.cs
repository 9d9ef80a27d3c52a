/*
 * Holds one avatar item's body category and the names of its icon texture, avatar material and
 * accessory prefab; the constructor sets all four and each stays writable.
 */
using UnityEngine;

public class AvatarItemResource
{
	public eBodyCategory Category { get; set; }

	public string IconTexture { get; set; }

	public string AvatarMaterial { get; set; }

	public string AccessoryPrefab { get; set; }

	public AvatarItemResource(eBodyCategory category, string iconTexture, string avatarMaterial, string accessoryPrefab)
	{
		Category = category;
		IconTexture = iconTexture;
		AvatarMaterial = avatarMaterial;
		AccessoryPrefab = accessoryPrefab;
	}
}
