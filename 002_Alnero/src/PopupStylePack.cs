/*
 * Fills one style pack tile from StylePacksManager data for a given id and, when the tile is
 * pressed, asks the shop popup to show that pack; Init must run before a press because the press
 * uses the stored id.
 */
using UnityEngine;

public class PopupStylePack : MonoBehaviour
{
	public SimpleSprite sprIconPack = null;	
	public PackedSprite sprIconCurrencyInGame = null;
	public PackedSprite sprIconTick = null;
	public SpriteText txtTitle = null;
	public SpriteText txtCostInGame = null;
	
	private int currentCostInGame = 0;
	private string id = string.Empty;
	
	
	public void Init(string packId)
	{
		id = packId;
		
		currentCostInGame = StylePacksManager.GetPackInGameCost(id);
		
		sprIconPack.SetTexture(StylePacksManager.GetPackIcon(id));
		txtTitle.Text = StylePacksManager.GetPackName(id);
		
		// Only the OWNED state shows the tick; every other state shows the cost.
		if (eItemState.OWNED == PlayerManager.GetStylePackState(id)) // acquired
		{
			sprIconTick.gameObject.SetActive(true);
			sprIconCurrencyInGame.gameObject.SetActive(false);
			txtCostInGame.Text = string.Empty;
		}
		else	// not acquired
		{
			sprIconCurrencyInGame.gameObject.SetActive(true);
			sprIconTick.gameObject.SetActive(false);
			txtCostInGame.Text = currentCostInGame.ToString();
		}
	}
	
	
	/// <summary>
	/// Uses the id stored by Init; before Init it is the empty string.
	/// </summary>
	private void OnStylePackPressed()
	{
		PopupShop.instance.ShowStylePack(id);
	}
}
