/// <summary>
/// One avatar item of the AvatarItems sheet. packId is "NULL" for an item outside any style pack;
/// texture2D is the name of the item's icon texture.
/// </summary>
public class AvatarItemData
{
	public string id = string.Empty;
	public eBodyCategory type = eBodyCategory.NULL;
	public eItemState state = eItemState.NULL;
	public string packId = "NULL";
	public string texture2D = string.Empty;
	public int costInGame;
	public int costPremium;
	public int fairyLevelRequired;
}
