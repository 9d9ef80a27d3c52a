/*
 * A category tab toggle in the customise panel: SetUpForCategory picks its sprite and toggle
 * group, MoveToPosition lays it out, and a press reports the category to the panel. SelectTab
 * stores a wanted toggle value that Update applies once, on a frame when the button is enabled.
 */
using UnityEngine;

public class UI_CategoryButton : MonoBehaviour
{
	public Category m_btnCategory = Category.NA;

	public UISprite m_imgCategoryImage;

	public UIToggle m_toggleElement;

	private UI_CustomisePanel m_rootPanel;

	private bool m_toggleValue;

	private bool m_initialStartupCalled;

	private bool visable;

	private void Start()
	{
	}

	private void Update()
	{
		// Runs at most once, and only while enabled, so a selection made while hidden is applied
		// when the tab shows.
		if (!m_initialStartupCalled && visable && m_toggleElement.value != m_toggleValue)
		{
			m_initialStartupCalled = true;
			m_toggleElement.value = m_toggleValue;
		}
	}

	internal void SetUpForCategory(Category newCategory, UI_CustomisePanel rootPanel, int tabCategory)
	{
		m_btnCategory = newCategory;
		m_rootPanel = rootPanel;
		if (m_imgCategoryImage != null)
		{
			m_imgCategoryImage.spriteName = "btn_" + newCategory;
			m_imgCategoryImage.MarkAsChanged();
		}
		m_toggleElement.group = tabCategory;
	}

	/// <summary>
	/// Offset by half the active sprite width, on the side the spacing runs. Example: width 100,
	/// spacing -120, start 0, position 2 gives x -290.
	/// </summary>
	internal void MoveToPosition(int categoryPosition, float xspacing, float startxpos, float ypos)
	{
		float halfWidth = m_toggleElement.activeSprite.width / 2;
		if (xspacing < 0f)
		{
			halfWidth = 0f - halfWidth;
		}
		gameObject.transform.localPosition = new Vector3(startxpos + halfWidth + categoryPosition * xspacing, ypos, 0f);
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	public void ButtonPressed()
	{
		m_toggleValue = m_toggleElement.value;
		if (m_rootPanel != null)
		{
			m_rootPanel.TabPressed(m_btnCategory, gameObject);
		}
	}

	private void OnEnable()
	{
		visable = true;
	}

	private void OnDisable()
	{
		visable = false;
	}

	internal void SelectTab()
	{
		m_toggleValue = true;
	}
}
