/*
 * Displays one character model with its own light at a fixed spot far from the origin, and plays
 * random idle animations on it. Show and ShowSimulatorFairy each start by calling DestroyObjects,
 * so only one avatar, wing set and light exist at a time. Both then set m_AnimTimer to 1, so
 * Update plays the first animation about a second later. After that, Update picks a new animation
 * every 3.5 to 6.5 seconds until the avatar is destroyed.
 */
using UnityEngine;

public class AvatarRenderer : MonoBehaviour
{
	public enum RenderChar
	{
		Player,
		Friend,
		Bloom
	}

	/// <summary>
	/// Set in Awake, so the most recently awakened renderer replaces any earlier one.
	/// </summary>
	public static AvatarRenderer instance;
	public GameObject m_pfbAvatar;
	public GameObject m_pfbFriendsAvatar;
	public GameObject m_pfbBloomAvatar;
	public GameObject m_pfbBackground;
	public GameObject m_pfbAvatarLight;

	private GameObject m_Avatar = null;
	private GameObject m_AvatarWings = null;
	private GameObject m_AvatarLight = null;
	private GameObject m_Background = null;

	private float m_AnimTimer = 0.0f;

    private void Awake()
    {
        instance = this;
    }

	public void Show( RenderChar renderChar )
	{
		DestroyObjects( );

		GameObject myAvatar = null;

		switch ( renderChar )
		{
			case RenderChar.Player:
				myAvatar = m_pfbAvatar;
				break;

			case RenderChar.Friend:
				myAvatar = m_pfbFriendsAvatar;
				break;

			case RenderChar.Bloom:
				myAvatar = m_pfbBloomAvatar;
				break;
		}

		// The avatar and the light share this spawn point. The avatar spawns unrotated, while the
		// light is turned 45 degrees about Y.
		m_Avatar = Instantiate( myAvatar, new Vector3( 10000f, -0.77f, 10001.9f ), Quaternion.Euler( new Vector3( 0, 0, 0 ) ) ) as GameObject;
		m_AvatarLight = Instantiate( m_pfbAvatarLight, new Vector3( 10000f, -0.77f, 10001.9f ), Quaternion.Euler( new Vector3( 0, 45, 0f ) ) ) as GameObject;
		m_AnimTimer = 1;
	}

	public void ShowSimulatorFairy( bool isBelievix )
	{
		DestroyObjects( );

		m_Avatar = Instantiate( m_pfbAvatar, new Vector3( 10000f, -0.77f, 10001.9f ), Quaternion.Euler( new Vector3( 0, 45, 0f ) ) ) as GameObject;

		FairyAvatar fairyAvatar = m_Avatar.GetComponentInChildren<FairyAvatar>();
		// The adjusted value becomes a suffix in the resource and item names below. For example,
		// House 5 gives 3, which loads "pfbWingsBelievix3" and "FemaleTop603Style01".
		int house = PlayerManager.House - 2;

		Vector3 wingsPos;
		if ( isBelievix )
		{
			GameObject wingsPrefab = (GameObject)Resources.Load( "Avatars/Prefabs/WingsSimulatorRoom/pfbWingsBelievix" + house );
			// Read from the prefab before it is instantiated, then reapplied after reparenting.
			// Assigning transform.parent keeps the world position, so the local offset has to be
			// restored.
			wingsPos = wingsPrefab.transform.localPosition;
			m_AvatarWings = Instantiate( wingsPrefab ) as GameObject;
		}
		else
		{
			GameObject wingsPrefab = (GameObject)Resources.Load( "Avatars/Prefabs/WingsSimulatorRoom/pfbWingsBloomix" + house );
			wingsPos = wingsPrefab.transform.localPosition;
			m_AvatarWings = Instantiate( wingsPrefab ) as GameObject;
		}

		Transform[] t = m_Avatar.GetComponentsInChildren<Transform>( );

		Transform bone = fairyAvatar.GetBone( "bn_spine02" );

		if ( bone != null )
		{
			m_AvatarWings.transform.parent = bone;
			m_AvatarWings.transform.localPosition = wingsPos;
			m_AvatarWings.transform.localEulerAngles = new Vector3( -77.03064f, -90f, 180f );
			m_AvatarWings.layer =  LayerMask.NameToLayer( "CharacterLight" );

			// Iterating a Transform visits only its direct children, so deeper descendants keep
			// their original layer.
			foreach ( Transform child in m_AvatarWings.transform )
			{
				child.gameObject.layer =  LayerMask.NameToLayer( "CharacterLight" );
			}
		}
		else
		{
			m_AvatarWings.transform.parent = m_Avatar.transform;
			m_AvatarWings.transform.localPosition = wingsPos;
			m_AvatarWings.transform.localEulerAngles = new Vector3( -77.03064f, -90f, 180f );
		}

		if ( m_Avatar != null )
		{
			AvatarRoomEditor roomEditor = m_Avatar.GetComponent<AvatarRoomEditor>();
			if ( isBelievix )
			{
				roomEditor.OnChangeFairyItem( eBodyCategory.TOP, "FemaleTop60" + house + "Style01" );
				roomEditor.OnChangeFairyItem( eBodyCategory.SKIRT, "FemaleSkirt60" + house + "Style01" );
				roomEditor.OnChangeFairyItem( eBodyCategory.FEET, "FemaleFeet60" + house + "Style01" );
			}
			else
			{
				roomEditor.OnChangeFairyItem( eBodyCategory.TOP, "FemaleTop61" + house + "Style01" );
				roomEditor.OnChangeFairyItem( eBodyCategory.SKIRT, "FemaleSkirt61" + house + "Style01" );
				roomEditor.OnChangeFairyItem( eBodyCategory.FEET, "FemaleFeet61" + house + "Style01" );
			}
		}

		m_AvatarLight = Instantiate( m_pfbAvatarLight, new Vector3( 10000f, -0.77f, 10001.9f ), Quaternion.Euler( new Vector3( 0, 45, 0f ) ) ) as GameObject;
		m_AnimTimer = 1;

	}

	public void OnDestroy()
	{
		Debug.Log("destroying");
		DestroyObjects( );
	}

	public void setLayer(int layer)
	{
		// Changes only the avatar's layer. The light and wings are not passed in.
		NGUITools.SetLayer(m_Avatar, layer);
	}

	public void Update()
	{
		if ( m_Avatar == null )
		{
			return;
		}

		// Random Animation Chooser
		m_AnimTimer -= Time.deltaTime;
		if ( m_AnimTimer < 0 )
		{
			m_AnimTimer = Random.Range( 3.5f, 6.5f );

			string AnimName = "Bored";
			// The integer overload excludes its upper bound, so this yields 0 to 6, and each of
			// the seven names is equally likely.
			int Rand = Random.Range( 0, 7 );
			if ( Rand == 0 ) { AnimName = "Bored"; }
			if ( Rand == 1 ) { AnimName = "Flick"; }
			if ( Rand == 2 ) { AnimName = "Laugh"; }
			if ( Rand == 3 ) { AnimName = "FistPump"; }
			if ( Rand == 4 ) { AnimName = "Spin"; }
			if ( Rand == 5 ) { AnimName = "Wave"; }
			if ( Rand == 6 ) { AnimName = "Think"; }

			PlayAnim( m_Avatar, AnimName );
		}
	}

	/// <summary>
	/// Destroy removes objects at the end of the frame. Clearing the fields right away makes Update
	/// stop on the next frame and keeps a second call from destroying the same objects again.
	/// </summary>
	private void DestroyObjects()
	{
		if ( m_AvatarWings != null )
		{
			Destroy( m_AvatarWings );
		}

		if ( m_Avatar != null )
		{
			Destroy( m_Avatar );
		}

		if ( m_AvatarLight != null )
		{
			Destroy( m_AvatarLight );
		}

		if ( m_Background != null )
		{
			Destroy( m_Background );
		}

		m_Avatar = null;
		m_AvatarWings = null;
		m_AvatarLight = null;
		m_Background = null;
	}

	/// <summary>
	/// Uses the first Animator found in the hierarchy and blends into the named state over 0.1
	/// seconds. Does nothing if there is no Animator.
	/// </summary>
	private void PlayAnim( GameObject Obj, string AnimName )
	{
		Animator CharAnimator = Obj.GetComponentInChildren<Animator>( );

		if ( CharAnimator != null )
		{
			CharAnimator.CrossFade( AnimName, 0.1f );
		}
	}
}
