using UnityEngine;

/// <summary>
/// One clip row of the story list (PopupMyStory): the clip's title and picture. Selecting the row
/// (its button's OnSelectedEvent) opens the clip.
/// </summary>
public class ScrollListMyStoryItem : MonoBehaviour
{
	SpriteText txtTitle;
	SimpleSprite sprImage;
	StoryKey storyKey;

	public void Init(StoryKey key)
	{
		storyKey = key;
		// '#' marks in a title only tell which video the clip has.
		txtTitle.Text = key.Title.Replace("#", string.Empty).Replace("(Player)", PlayerManager.Name);
		sprImage.SetTexture(StoryManager.GetStoryTexture(key.StoryLookupKey));
	}

	// The parts are the row's children, beside this one.
	void Awake()
	{
		txtTitle = transform.parent.FindChild("txtTitle").GetComponent<SpriteText>();
		sprImage = transform.parent.FindChild("sprImage").GetComponent<SimpleSprite>();
	}

	private void OnSelectedEvent()
	{
		PopupMyStory.instance.OnStoryClipSelectedEvent(storyKey);
	}
}
