/*
 * Lays out a stretchable title banner and two optional bars, one showing a timer only and one
 * showing a timer plus a bonus. Each bar is a middle sprite resized to fit its text, with left and
 * right end caps placed against its edges. Icons and texts are placed relative to that middle
 * sprite. UpdateBanner redoes the layout and is called from the Title setter, from Start and
 * whenever a bar is shown.
 */
using UnityEngine;

public class RoomBanner : MonoBehaviour
{
	public SpriteText title;

	public PackedSprite sprLeft;
	public PackedSprite sprMiddle;
	public PackedSprite sprRight;
	
	public PackedSprite sprLeftBonusBar;
	public PackedSprite sprMiddleBonusBar;
	public PackedSprite sprRightBonusBar;

	public PackedSprite sprLeftTimeOnlyBar;
	public PackedSprite sprMiddleTimeOnlyBar;
	public PackedSprite sprRightTimeOnlyBar;

	public PackedSprite sprBonusIcon;
	public PackedSprite sprTimerBonusIcon;
	public PackedSprite sprTimerOnlyIcon;
	
	public GameObject timeAndBonus;
	public GameObject timeOnly;

	public SpriteText timeBonusTimer;
	public SpriteText timeBonusItemName;
	public SpriteText bonusValue;

	public SpriteText timeOnlyTimer;
	public SpriteText timeOnlyItemName;

	/// <summary>
	/// Setting Title re-runs the layout so the banner fits the new text. The timer and bonus
	/// setters do not re-run it.
	/// </summary>
	public string Title
	{
		get
		{
			return this.title.Text;
		}
		set
		{
			this.title.Text = value;
			this.UpdateBanner();
		}
	}
	
	public string TimeOnlyTimer
	{
		get
		{
			return this.timeOnlyTimer.Text;
		}
		set
		{
			this.timeOnlyTimer.Text = value;
		}
	}

	public string TimeBonusTimer
	{
		get
		{
			return this.timeBonusTimer.Text;
		}
		set
		{
			this.timeBonusTimer.Text = value;
		}
	}

	public string BonusValue
	{
		get
		{
			return this.bonusValue.Text;
		}
		set
		{
			this.bonusValue.Text = value;
		}
	}

	/// <summary>
	/// The getter returns the time-only bar's name when it is not empty, otherwise the bonus bar's
	/// name. The setter writes the same value to both.
	/// </summary>
	public string ItemName
	{
		get
		{
			if (this.timeOnlyItemName.Text != string.Empty) 
				return this.timeOnlyItemName.Text;

			return this.timeBonusItemName.Text;
		}
		set
		{
			this.timeBonusItemName.Text = value;
			this.timeOnlyItemName.Text = value;
		}
	}

	public static RoomBanner instance = null;

	public bool hideTimeBonusAtStart = true;
	public bool hideTimeOnlyAtStart = true;

	/// <summary>
	/// The item name is written even when the bar is being hidden. The bar is activated before
	/// UpdateBanner because the layout branches on activeSelf.
	/// </summary>
	public void HideTimeAndBonus(bool isHidden, string taskItemName = "")
	{
		timeBonusItemName.Text = taskItemName;
		
		if (isHidden == false)
		{
			timeAndBonus.SetActive(true);
			UpdateBanner();
		}
		else
		{
			timeAndBonus.SetActive(false);
		}
	}
	
	public void HideTimeOnly(bool isHidden, string taskItemName = "")
	{
		timeOnlyItemName.Text = taskItemName;
		
		if (isHidden == false)
		{
			timeOnly.SetActive(true);
			UpdateBanner ();
		}
		else
		{
			timeOnly.SetActive(false);
		}
	}

	void Awake()
	{
		RoomBanner.instance = this;
	}

	void Start()
	{
		// The Start flags set the initial visibility. The last UpdateBanner call sizes the title
		// even when both bars stay hidden.
		HideTimeAndBonus (this.hideTimeBonusAtStart, string.Empty);
		HideTimeOnly (this.hideTimeOnlyAtStart, string.Empty);

		this.UpdateBanner();
	}

	private void UpdateBanner()
	{
		float titleTextWidth = this.title.GetWidth( this.title.Text );

		this.sprMiddle.SetSize( titleTextWidth + 60, this.sprMiddle.height );

		// Each cap is placed half the middle's width plus half its own width from the middle's
		// centre, overlapping by 1 unit, and offset 5 units in z. For example, with the middle at
		// x 0, width 200 and a left cap 40 wide, the cap goes to 0 - 100 - 20 + 1 = -119.
		this.sprLeft.transform.localPosition = new Vector3( this.sprMiddle.transform.localPosition.x - this.sprMiddle.width * 0.5f - this.sprLeft.width * 0.5f + 1, 0, this.sprMiddle.transform.localPosition.z - 5 );
		this.sprRight.transform.localPosition = new Vector3( this.sprMiddle.transform.localPosition.x + this.sprMiddle.width * 0.5f + this.sprRight.width * 0.5f - 1, 0, this.sprMiddle.transform.localPosition.z - 5 );

		// When both bars are active, only the time-only bar is laid out, because it is checked
		// first.
		if (timeOnly.activeSelf == true)
		{
			titleTextWidth = timeOnlyItemName.GetWidth (timeOnlyItemName.Text);
				
			// The time-only bar is twice the item-name width, with no fixed padding. Its icon sits
			// 1.5 icon widths right of the bar's centre, and the timer text follows 10 units past
			// the icon's right edge.
			this.sprMiddleTimeOnlyBar.SetSize( titleTextWidth * 2, this.sprMiddleTimeOnlyBar.height );
			this.sprLeftTimeOnlyBar.transform.localPosition = new Vector3( this.sprMiddleTimeOnlyBar.transform.localPosition.x - this.sprMiddleTimeOnlyBar.width * 0.5f - this.sprLeftTimeOnlyBar.width * 0.5f + 1, this.sprMiddleTimeOnlyBar.transform.localPosition.y, this.sprMiddleTimeOnlyBar.transform.localPosition.z - 5 );
			this.sprRightTimeOnlyBar.transform.localPosition = new Vector3( this.sprMiddleTimeOnlyBar.transform.localPosition.x + this.sprMiddleTimeOnlyBar.width * 0.5f + this.sprRightTimeOnlyBar.width * 0.5f - 1, this.sprMiddleTimeOnlyBar.transform.localPosition.y, this.sprMiddleTimeOnlyBar.transform.localPosition.z - 5 );
			
			this.sprTimerOnlyIcon.transform.localPosition = new Vector3( this.sprMiddleTimeOnlyBar.transform.localPosition.x + this.sprTimerOnlyIcon.width * 1.5f, this.sprMiddleTimeOnlyBar.transform.localPosition.y, 0 );
			this.timeOnlyTimer.transform.localPosition = new Vector3( this.sprTimerOnlyIcon.transform.localPosition.x + this.sprTimerOnlyIcon.width * 0.5f + 10, this.sprMiddleTimeOnlyBar.transform.localPosition.y, 0 );
		}
		else if (timeAndBonus.activeSelf == true)
		{
			titleTextWidth = timeBonusItemName.GetWidth (timeBonusItemName.Text);
			
			// The bonus bar is the name width plus 230, which leaves room for the timer group at
			// the left edge and the bonus group on the right.
			this.sprMiddleBonusBar.SetSize( titleTextWidth + 230, this.sprMiddleBonusBar.height );
			this.sprLeftBonusBar.transform.localPosition = new Vector3( this.sprMiddleBonusBar.transform.localPosition.x - this.sprMiddleBonusBar.width * 0.5f - this.sprLeftBonusBar.width * 0.5f + 1, this.sprMiddleBonusBar.transform.localPosition.y, this.sprMiddleBonusBar.transform.localPosition.z - 5 );
			this.sprRightBonusBar.transform.localPosition = new Vector3( this.sprMiddleBonusBar.transform.localPosition.x + this.sprMiddleBonusBar.width * 0.5f + this.sprRightBonusBar.width * 0.5f - 1, this.sprMiddleBonusBar.transform.localPosition.y, this.sprMiddleBonusBar.transform.localPosition.z - 5 );
			
			// The timer icon's centre is 10 units inside the bar's left edge. The bonus icon sits
			// at 40% of the bar width right of centre, less 5. For example, a 300-wide bar centred
			// at 0 puts the timer icon at -140 and the bonus icon at 115.
			this.sprTimerBonusIcon.transform.localPosition = new Vector3( this.sprMiddleBonusBar.transform.localPosition.x - this.sprMiddleBonusBar.width * 0.5f + 10, this.sprMiddleBonusBar.transform.localPosition.y, 0 );
			this.timeBonusTimer.transform.localPosition = new Vector3( this.sprTimerBonusIcon.transform.localPosition.x + this.sprTimerBonusIcon.width * 0.5f + 10, this.sprMiddleBonusBar.transform.localPosition.y, 0 );

			this.sprBonusIcon.transform.localPosition = new Vector3( this.sprMiddleBonusBar.transform.localPosition.x + this.sprMiddleBonusBar.width * 0.4f - 5, this.sprMiddleBonusBar.transform.localPosition.y, 0 );
			this.bonusValue.transform.localPosition = new Vector3( this.sprBonusIcon.transform.localPosition.x + this.sprBonusIcon.width * 0.5f + 5, this.sprMiddleBonusBar.transform.localPosition.y, 0 );
			
		}
	}
}
