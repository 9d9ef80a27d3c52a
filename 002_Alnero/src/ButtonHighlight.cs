/*
 * Pulses a highlight sprite's scale in a sine wave and keeps its colour opaque white.
 */
using UnityEngine;

public class ButtonHighlight : MonoBehaviour 
{
	public PackedSprite m_HighlightSprite;
	private float m_Time;


	// Use this for initialization
	void Start () 
	{
		m_Time = 0.0f;
		float Scale = 1.0f;
		m_HighlightSprite.transform.localScale = new Vector3(Scale, Scale, Scale);
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_Time += Time.deltaTime * 4.65f;
		// The scale swings between 0.85 and 1.15, with one full cycle about every 1.35 seconds (2π
		// / 4.65).
		float Scale = 1.0f + Mathf.Sin(m_Time) * 0.15f;
		m_HighlightSprite.transform.localScale = new Vector3(Scale, Scale, Scale);
		m_HighlightSprite.Color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}
}
