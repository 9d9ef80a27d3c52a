/*
 * Floating award label that waits m_InitialDelay seconds and then rises along local y at m_Speed.
 * It fades in, fades out, and destroys its own GameObject once m_Timer passes m_Duration.
 */
using UnityEngine;

public class RisingAwardFX : MonoBehaviour
{
	private Color m_Colour;

	public float m_InitialDelay = 0.0f;
	public float m_Speed = 1.0f;
	public float m_Duration = 1.5f;
	public float m_Angle = 45.0f;

	public int m_Type = 0;
	
	private float m_Timer = 0.0f;
	
    public PackedSprite sprAwardType;
    public SpriteText txtAwardValue;
	
	void Start()
	{
		m_Colour = txtAwardValue.Color;

		transform.eulerAngles = new Vector3( 0.0f, 315.0f, 0.0f );

		// Both parts start fully transparent and take their RGB from the text's original colour,
		// so nothing shows during the initial delay.
		sprAwardType.SetColor(new Color( m_Colour.r, m_Colour.g, m_Colour.b, 0.0f ) );
		
		txtAwardValue.SetColor(new Color( m_Colour.r, m_Colour.g, m_Colour.b, 0.0f ) );
	}
	
	public void SetText( string Text )
	{
		txtAwardValue.Text = Text;
	}
	
	void Update()
	{
		sprAwardType.PlayAnim(m_Type);
		
		m_InitialDelay -= Time.deltaTime;
		
		if( m_InitialDelay > 0.0f )
			return;
		m_Timer += Time.deltaTime * m_Speed;
		txtAwardValue.transform.localPosition = new Vector3( -0.1f, m_Timer - 0.02f, 0.0f );
		sprAwardType.transform.localPosition = new Vector3( -0.23f, m_Timer, 0.0f );
		transform.eulerAngles = new Vector3( 0.0f, 315.0f, -m_Angle );

		if( m_Timer > m_Duration )
		{
			Destroy( this.gameObject );
		}
		// Alpha ramps up over the first 0.33 of m_Timer and down over the last 0.5. With
		// m_Duration 1.5, a timer of 0.1 gives 0.3 and a timer of 1.2 gives (1.5-1.2)*2 = 0.6.
		// Between those values alpha stays at 1.
		float Alpha = 1.0f;
		if( m_Timer < 0.33f )
			Alpha = m_Timer * 3.0f;
		if( m_Timer > m_Duration - 0.5f )
			Alpha = ( m_Duration - m_Timer ) * 2.0f;
		sprAwardType.SetColor(new Color( m_Colour.r, m_Colour.g, m_Colour.b, Alpha ) );
		txtAwardValue.SetColor(new Color( m_Colour.r, m_Colour.g, m_Colour.b, Alpha ) );
	}
}
