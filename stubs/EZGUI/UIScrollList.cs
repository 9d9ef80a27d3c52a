// Stand-in for EZ GUI's UIScrollList, UIListItemContainer and UIListItem: the list instantiates, parents and keeps its items and scrolls between 0 and 1; no layout.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour
{
	public Vector2 viewableArea;
	public GameObject[] sceneItems = new GameObject[0];
	readonly List<UIListItemContainer> items = new List<UIListItemContainer>();
	float pos, target, speed;

	public bool controlIsEnabled { get; set; } = true;
	public int Count { get { return items.Count; } }
	public float ScrollPosition { get { return pos; } set { pos = target = Mathf.Clamp01(value); } }

	public UIListItemContainer CreateItem(GameObject prefab) { return CreateItem(prefab, null); }

	public UIListItemContainer CreateItem(GameObject prefab, string text)
	{
		GameObject go = (GameObject)Instantiate(prefab);
		go.transform.parent = transform;
		UIListItemContainer item = go.GetComponent<UIListItemContainer>();
		if (item == null)
			item = go.AddComponent<UIListItemContainer>();
		if (text != null)
			item.Text = text;
		items.Add(item);
		return item;
	}

	public UIListItemContainer GetItem(int index) { return items[index]; }

	public void RemoveItem(int index, bool destroy)
	{
		GameObject go = items[index].gameObject;
		items.RemoveAt(index);
		if (destroy)
			Destroy(go);
	}

	public void ClearList(bool destroy)
	{
		while (items.Count > 0)
			RemoveItem(items.Count - 1, destroy);
	}

	// Item i of n sits at i / (n - 1); the list gets there in the given time.
	public void ScrollToItem(int index, float time)
	{
		target = items.Count > 1 ? Mathf.Clamp01((float)index / (items.Count - 1)) : 0f;
		speed = time > 0f ? Mathf.Abs(target - pos) / time : 0f;
		if (time <= 0f)
			pos = target;
	}

	public void ScrollToItem(UIListItemContainer item, float time) { ScrollToItem(items.IndexOf(item), time); }

	protected virtual void Update() { pos = Mathf.MoveTowards(pos, target, speed * Time.deltaTime); }

	// A drag the height of the viewable area scrolls the whole list.
	public virtual void OnInput(POINTER_INFO ptr)
	{
		if (controlIsEnabled && ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG && viewableArea.y > 0f)
			ScrollPosition = pos + ptr.inputDelta.y / viewableArea.y;
	}
}

// Text set on the container goes to its first SpriteText, if it has one.
public class UIListItemContainer : MonoBehaviour
{
	public string text;

	public string Text
	{
		set
		{
			SpriteText label = GetComponentInChildren<SpriteText>();
			if (label != null)
				label.Text = value;
			else
				text = value;
		}
	}

	internal override string HostDescribe() { return string.IsNullOrEmpty(text) ? null : "\"" + text + "\""; }
}

public class UIListItem : UIListItemContainer
{
}
