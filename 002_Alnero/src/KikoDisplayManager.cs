using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Kiko's news popup (RoomEditor's m_pfbGUIKikoPopup): shows the news the server's settings gave,
/// kept in PlayerPrefs NewsHead, NewsText and NewsImageURL ("NULL" when empty). Its read button
/// closes it and raises NewsOpenEvent, which opens the options' news page.
/// </summary>
public class KikoDisplayManager : MonoBehaviour
{
	public static KikoDisplayManager instance = null;

	public static event Action NewsOpenEvent;

	public GameObject m_Panel;
	public SpriteText txtNewsHead;
	public SpriteText txtNewsText;
	public SimpleSprite sprNewsImage;

	public void TriggerKikoNews()
	{
		txtNewsHead.Text = PlayerPrefs.GetString("NewsHead");
		txtNewsText.Text = PlayerPrefs.GetString("NewsText");
		sprNewsImage.gameObject.SetActive(false);
		m_Panel.SetActive(true);

		string ImageURL = PlayerPrefs.GetString("NewsImageURL");
		if (ImageURL != "NULL")
		{
			StartCoroutine(LoadNewsImage(ImageURL));
		}
	}

	// The picture shows once downloaded; without it the news shows as text only.
	private IEnumerator LoadNewsImage(string ImageURL)
	{
		WWW Request = new WWW(ImageURL);
		yield return Request;
		if (string.IsNullOrEmpty(Request.error))
		{
			sprNewsImage.SetTexture(Request.texture);
			sprNewsImage.gameObject.SetActive(true);
		}
	}

	private void OnReadNewsEvent()
	{
		m_Panel.SetActive(false);
		if (NewsOpenEvent != null)
		{
			NewsOpenEvent();
		}
	}

	private void OnCloseEvent()
	{
		m_Panel.SetActive(false);
	}

	void Awake()
	{
		instance = this;
		m_Panel.SetActive(false);
	}
}
