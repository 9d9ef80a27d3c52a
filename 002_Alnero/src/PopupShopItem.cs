/*
 * Fills one bundle tile with its title, currency and bundle icons, and its in-game and real
 * prices; PopupShop.SetConsumables calls Init on each tile when a bundle tab opens.
 */
using UnityEngine;

public class PopupShopItem : MonoBehaviour 
{
    public PackedSprite sprIconItem;
    public PackedSprite sprIconCurrency;
    public SpriteText txtTitle;
    public SpriteText txtPriceInGame;
    public SpriteText txtPriceReal;
    

    /// <summary>
    /// Only Init writes these fields, which keep the values of the most recent Init.
    /// </summary>
    private IAPInfo.Category currentCategory;
    private int currentPriceInGame = 0;
    private string currentPriceReal = string.Empty;
     

    public void Init(IAPInfo.Category category, IAPInfo.Size size, int priceInGame, string priceReal)
    {
        // Enum values print as their names, so the hearts category gives a key starting with
        // "POPUP_HEARTS_" followed by the size name.
        string titleId      = "POPUP_" + category + "_" + size;

        currentCategory     = category;
        currentPriceInGame  = priceInGame;
        currentPriceReal    = priceReal;
        // Hearts use currency frame 0 and item frame equal to the size index; sapphires use
        // currency frame 1 and item frames offset by 4, so size 2 plays frame 6.
        switch(currentCategory)
        {
            case IAPInfo.Category.HEARTS:
                sprIconCurrency.PlayAnim( 0 );
                sprIconItem.PlayAnim( (int)(size) );
                break;

            case IAPInfo.Category.SAPPHIRES:
                sprIconCurrency.PlayAnim(1);
                sprIconItem.PlayAnim(4 + (int)(size));
                break;
        }

        txtTitle.Text           = TextManager.GetText(titleId);
        // Position and character sizes are reset on every Init, so a tile looks the same no matter
        // what it showed before.
        txtPriceReal.gameObject.transform.localPosition = new Vector3(-140, -92, 0);
        txtPriceReal.SetCharacterSize(34);
        txtPriceInGame.SetCharacterSize(34);

        txtPriceInGame.Text     = currentPriceInGame.ToString();
        txtPriceReal.Text       = currentPriceReal;

        // Remove leading characters
        if( txtPriceReal.Text.Contains( "?" ) )
        {
            string fullString = txtPriceReal.Text;			
            int index = fullString.IndexOf("?");
            txtPriceReal.Text = fullString.Substring(index+1);		
        }
    }
}
