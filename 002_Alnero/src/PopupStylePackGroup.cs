/*
 * Sets up a group of two style pack tiles, each shown and initialised with a pack id, or hidden
 * when its id is empty or it has no PopupStylePack component.
 */
using UnityEngine;

public class PopupStylePackGroup : MonoBehaviour
{
	private GameObject objPack01 = null;
	private GameObject objPack02 = null;
	private PopupStylePack pack01 = null;
	private PopupStylePack pack02 = null;
	
	// ------------------------------------------
	
	public void Init(string packId01 = "", string packId02 = "")
	{
		// The first child goes to slot one if its name contains "01"; otherwise the two children
		// are swapped, so the object needs at least two children. Example: Init("a") fills slot
		// one and hides slot two.
		if (transform.GetChild(0).name.Contains("01"))
		{
			objPack01 = transform.GetChild(0).gameObject;
			objPack02 = transform.GetChild(1).gameObject;
	    }
		else
		{
			objPack02 = transform.GetChild(0).gameObject;
			objPack01 = transform.GetChild(1).gameObject;
		}
		
		if (null != objPack01)
		{
			if (packId01 != string.Empty && packId01 != "")
			{
				pack01 = objPack01.transform.GetComponent<PopupStylePack>();
				if (null != pack01)
				{
					objPack01.SetActive(true);
					pack01.Init(packId01);
				}
				else
				{
					objPack01.SetActive(false);
				}
			}
			else
			{
				objPack01.SetActive(false);
			}
		}
		
		if (null != objPack02)
		{
			if (packId02 != string.Empty && packId02 != "")
			{
				pack02 = objPack02.transform.GetComponent<PopupStylePack>();
				if (null != pack02)
				{
					objPack02.SetActive(true);
					pack02.Init(packId02);
				}
				else
				{
					objPack02.SetActive(false);
				}
			}
			else
			{
				objPack02.SetActive (false);
			}
		}
	}
}
