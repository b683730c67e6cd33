/*
 * Gives a battle character health, a layered damage-reducing shield, voice and sound playback, and
 * named attachment points. Start scans the character's child transforms by name to cache those
 * points, spawns foot and body shadows, routes the audio sources to mixer groups and records the
 * starting rotation. Other code then looks up points through boneEnum, applies damage with Hit and
 * grants shields with SetShield. Each hit spends the whole shield, and Die runs its KO animation
 * and analytics once. Voice clips come from virtual GetAttackVO and GetDeathVO, which return empty
 * strings here, so only subclasses that override them produce voice lines.
 */
using UnityEngine;
using System;


public class BattleCharacter : MonoBehaviour
{
	/// <summary>
	/// The first member is pinned to 0 and the rest number on from it. Adding members only at the
	/// end keeps the integer values of existing ones. Order here does not need to match the fields,
	/// because GetBoneGameobject maps each case by name.
	/// </summary>
	public enum boneEnum { bone_enemyWeapon = 0,
		bone_saber,
		bone_blaster,
		bone_blasterExtended,

		bone_rightFoot,
		bone_leftFoot,

		bone_rightHand,
		bone_leftHand,

		bone_tRexHead,
		bone_tRexTail,

		bone_megaSword,
		bone_megaDrill,
		bone_megaClaw,
		bone_megaBlaster,

		bone_head,

		bone_vivizordTailStart,
		bone_vivizordTailTip,
		bone_vivizordHead,

		bone_scrapperBlasterFace,
		bone_scrapperBlasterHand,

		bone_stingrageStaffTip,
		bone_stingrageStaffLeft,
		bone_stingrageStaffMiddle,
		bone_stingrageStaffRight,

		bone_dupliconPokerTip,

		bone_sledgeBlasterTip,
		bone_sledgeJetpackRight,
		bone_sledgeJetpackLeft,
		
		bone_fingerLeft_1,
		bone_fingerLeft_2,
		bone_fingerLeft_3,
		bone_fingerLeft_4,
		bone_fingerLeft_5,

		bone_fingerRight_1,
		bone_fingerRight_2,
		bone_fingerRight_3,
		bone_fingerRight_4,
		bone_fingerRight_5
	};

	//member
	protected float _shieldT = 0.0f;

	//bones
	private GameObject _enemyWeapon;
	/// <summary>
	/// Each bone field stays null unless Start finds a child with the matching name, in which case
	/// GetBoneGameobject falls back to the character itself.
	/// </summary>
	private GameObject _saber;
	private GameObject _blaster;
	private GameObject _blasterExtended;
	private GameObject _rightFoot;
	private GameObject _leftFoot;
	private GameObject _leftHand;
	private GameObject _rightHand;
	private GameObject _tRexHead;
	private GameObject _tRexTail;
	private GameObject _megaSword;
	private GameObject _megaDrill;
	private GameObject _megaClaw;
	private GameObject _megaBlaster;
	private GameObject _head;
	private GameObject _vivizordTailTip;
	private GameObject _vivizordTailStart;
	private GameObject _vivizordHead;
	private GameObject _scrapperBlasterFace;
	private GameObject _scrapperBlasterHand;
	private GameObject _stingrageStaffTip;
	private GameObject _stingrageStaffLeft;
	private GameObject _stingrageStaffMiddle;
	private GameObject _stingrageStaffRight;
	private GameObject _dupliconPokerTip;
	private GameObject _sledgeBlasterTip;
	private GameObject _sledgeJetpackRight;
	private GameObject _sledgeJetpackLeft;
	private GameObject _fingerLeft_1;
	private GameObject _fingerLeft_2;
	private GameObject _fingerLeft_3;
	private GameObject _fingerLeft_4;
	private GameObject _fingerLeft_5;
	private GameObject _fingerRight_1;
	private GameObject _fingerRight_2;
	private GameObject _fingerRight_3;
	private GameObject _fingerRight_4;
	private GameObject _fingerRight_5;

	//data
	protected float _health = 100.0F;
	/// <summary>
	/// Holds the maximum health and is the divisor in GetHealthT. SetStartingHealth sets it
	/// together with _health.
	/// </summary>
	protected float _totalHealth = 100.0F;
	/// <summary>
	/// Only Die sets this to false, and nothing shown sets it back, so Recover and
	/// SetStartingHealth do not revive a character.
	/// </summary>
	protected bool  _isAlive = true;

	//color
	protected Color _color = Color.white;
	/// <summary>
	/// The primary colour, _color, tints odd shield layers in ColorShield. This secondary colour is
	/// only stored and returned.
	/// </summary>
	protected Color _color2 = Color.white;

	//shadow
	private GameObject _shadowBodyInstance;

	//rotation
	private Quaternion _defaultRotation = new Quaternion(0,0,0,0);

	//audio sources
	AudioSource _voSource;						// the audoiSource for the voice over 
	/// <summary>
	/// Together with _voSource, this is assigned only in Start, so the Play methods rely on Start
	/// having run.
	/// </summary>
	AudioSource _sfxSource;						// the audoiSource for the sfx
	/// <summary>
	/// Stays null when the character has no SFX_SpecialSoundSource child, in which case
	/// PlaySpecialSfx falls back to _sfxSource.
	/// </summary>
	AudioSource _sfxSpecialSource;				// the audoiSource for the special attack sfx

    //shield
    private int _numActiveShieldLayers;

	//death status
	private bool _deathEffectTriggered;

    // Use this for initialization
    protected virtual void Start ()
    {
		//gater bones
		Transform[] list = gameObject.transform.GetComponentsInChildren<Transform>();
		
		// GetComponentsInChildren includes the root transform and inactive-free descendants in
		// hierarchy order. The else-if chain assigns each transform to at most one field. Two
		// naming schemes, Bip001 and Vivizord, feed the same foot and hand fields, so on a rig
		// with both, the later one in the list wins.
		for(int i = 0; i < list.Length; i++)
		{
			if (list[i].name == "EnemyWeapon")
			{
				_enemyWeapon = list[i].gameObject;
			}
			else if (list[i].name == "Saber")
			{
				_saber = list[i].gameObject;
			}
			else if (list[i].name == "Blaster")
			{
				_blaster = list[i].gameObject;
			}
			else if (list[i].name == "BlasterExtended")
			{
				_blasterExtended = list[i].gameObject;
			}
			else if (list[i].name == "Bip001 L Toe0")
			{
				_leftFoot = list[i].gameObject;
			}
			else if (list[i].name == "Bip001 R Toe0")
			{
				_rightFoot = list[i].gameObject;
			}
			else if (list[i].name == "Bip001 R Hand" )
			{
				_rightHand = list[i].gameObject;
			}
			else if (list[i].name == "Bip001 L Hand")
			{
				_leftHand = list[i].gameObject;
			}
			else if (list[i].name == "MegazordSwordTRexHead")
			{
				_tRexHead = list[i].gameObject;
			}
			else if (list[i].name == "MegazordSwordTRexTail")
			{
				_tRexTail = list[i].gameObject;
			}
			else if (list[i].name == "MegazordSword")
			{
				_megaSword = list[i].gameObject;
			}
			else if (list[i].name == "MegazordDrill")
			{
				_megaDrill = list[i].gameObject;
			}
			else if (list[i].name == "MegazordClaw")
			{
				_megaClaw = list[i].gameObject;
			}
			else if (list[i].name == "MegazordBlaster")
			{
				_megaBlaster = list[i].gameObject;
			}
			else if (list[i].name == "Bip001 Head")
			{
				_head = list[i].gameObject;
			}
			else if (list[i].name == "Vivizord_LEFT_FOOT")
			{
				// Vivizord feet and hands reuse the same fields as the Bip001 rig, so
				// bone_leftFoot and the other hand and foot values work for either rig.
				_leftFoot = list[i].gameObject;
			}
			else if (list[i].name == "Vivizord_RIGHT_FOOT")
			{
				_rightFoot = list[i].gameObject;
			}
			else if (list[i].name == "VIVIZORD_RIGHT_HAND")
			{
				_rightHand = list[i].gameObject;
			}
			else if (list[i].name == "VIVIZORD_LEFT_HAND")
			{
				_leftHand = list[i].gameObject;
			}
			else if (list[i].name == "VIVIZORD_TAIL_START")
			{
				_vivizordTailStart = list[i].gameObject;
			}
			else if (list[i].name == "VIVIZORD_TAIL_TIP")
			{
				_vivizordTailTip = list[i].gameObject;
			}
			else if (list[i].name == "VIVIZORD_HEAD")
			{
				_vivizordHead = list[i].gameObject;
			}
			else if (list[i].name == "ScrapperBlasterFace")
			{
				_scrapperBlasterFace = list[i].gameObject;
			}
			else if (list[i].name == "ScrapperBlasterHand")
			{
				_scrapperBlasterHand = list[i].gameObject;
			}
			else if (list[i].name == "StingrageStaffTip")
			{
				_stingrageStaffTip = list[i].gameObject;
			}
			else if (list[i].name == "StingrageStaffLeft")
			{
				_stingrageStaffLeft = list[i].gameObject;
			}
			else if (list[i].name == "StingrageStaffMiddle")
			{
				_stingrageStaffMiddle = list[i].gameObject;
			}
			else if (list[i].name == "StingrageStaffRight")
			{
				_stingrageStaffRight = list[i].gameObject;
			}
			else if (list[i].name == "DupliconPokerTip")
			{
				_dupliconPokerTip = list[i].gameObject;
			}
			else if (list[i].name == "SledgeBlasterTip")
			{
				_sledgeBlasterTip = list[i].gameObject;
			}
			else if (list[i].name == "SledgeJetpackRight")
			{
				_sledgeJetpackRight = list[i].gameObject;
			}
			else if (list[i].name == "SledgeJetpackLeft")
			{
				_sledgeJetpackLeft = list[i].gameObject;
			}
			else if (list[i].name == "Bip001 L Finger0Nub")
			{
				_fingerLeft_1 = list[i].gameObject;
			}
			else if (list[i].name == "Bip001 L Finger1Nub")
			{
				_fingerLeft_2 = list[i].gameObject;
			}
			else if (list[i].name == "Bip001 L Finger2Nub")
			{
				_fingerLeft_3 = list[i].gameObject;
			}
			else if (list[i].name == "Bip001 L Finger3Nub")
			{
				_fingerLeft_4 = list[i].gameObject;
			}
			else if (list[i].name == "Bip001 L Finger4Nub")
			{
				_fingerLeft_5 = list[i].gameObject;
			}
			else if (list[i].name == "Bip001 R Finger0Nub")
			{
				_fingerRight_1 = list[i].gameObject;
			}
			else if (list[i].name == "Bip001 R Finger1Nub")
			{
				_fingerRight_2 = list[i].gameObject;
			}
			else if (list[i].name == "Bip001 R Finger2Nub")
			{
				_fingerRight_3 = list[i].gameObject;
			}
			else if (list[i].name == "Bip001 R Finger3Nub")
			{
				_fingerRight_4 = list[i].gameObject;
			}
			else if (list[i].name == "Bip001 R Finger4Nub")
			{
				_fingerRight_5 = list[i].gameObject;
			}

			//create foot shadows
			if (list[i].name == "Bip001 R Toe0" || list[i].name == "Bip001 L Toe0")
			{
				//create a foot shadow
				GameObject go1 = st.Utils.Instantiate("Prefabs/BattlePrefabs/Characters/Shadow_Foot");
				// Shadow creation is a separate if, not part of the else-if chain, so it runs for
				// toe bones after the field assignment above. The shadow is parented to the
				// character root rather than to the toe, and FootShadow receives the toe transform
				// to follow.
				go1.transform.parent = gameObject.transform;
				
				//init the shadow based on the ray scale
				FootShadow fs1 = go1.GetComponent<FootShadow>() as FootShadow;
				fs1.Init(list[i]);
			}

			//create foot shadows
			if (list[i].name == "Vivizord_RIGHT_FOOT" || list[i].name == "Vivizord_LEFT_FOOT")
			{
				//create a foot shadow
				GameObject go1 = st.Utils.Instantiate("Prefabs/BattlePrefabs/Characters/Shadow_Foot");
				// Same shadow setup as above, but for Vivizord foot names. A rig containing both
				// naming schemes would get four foot shadows.
				go1.transform.parent = gameObject.transform;
				
				//init the shadow based on the ray scale
				FootShadow fs1 = go1.GetComponent<FootShadow>() as FootShadow;
				fs1.Init(list[i]);
			}
		}

		// create body shadow
		_shadowBodyInstance = st.Utils.Instantiate("Prefabs/BattlePrefabs/Characters/Shadow_Body");
		// Unlike the foot shadows, the body shadow is kept in a field so GetShadowInstance can
		// return it. It is null before Start runs.
		_shadowBodyInstance.transform.parent = gameObject.transform;
		BodyShadow bs1 = _shadowBodyInstance.GetComponent<BodyShadow>() as BodyShadow;
		bs1.Init(gameObject.transform);

		// init voSource and sfxSource
		_voSource = transform.Find("VO_SoundSource").GetComponent<AudioSource>();
		// The Find above assumes a VO_SoundSource child exists; without one, GetComponent is
		// called on null and throws. The mixer group is assigned only when a BattleScene instance
		// exists, otherwise the source keeps its own output.
		if(BattleScene.Instance)
		{
			_voSource.outputAudioMixerGroup = BattleScene.Instance.GetAudioMixerGroup("CharacterVO");
		}
		
		// Like the VO source, an SFX_SoundSource child is required, and its Sfx mixer routing is
		// again skipped when there is no BattleScene.
		_sfxSource = transform.Find("SFX_SoundSource").GetComponent<AudioSource>();
		if(BattleScene.Instance)
		{
			_sfxSource.outputAudioMixerGroup = BattleScene.Instance.GetAudioMixerGroup("Sfx");
		}

		// Only this special source is optional. The null check keeps a missing child from
		// throwing.
		if(transform.Find("SFX_SpecialSoundSource") != null)
		{
			_sfxSpecialSource = transform.Find("SFX_SpecialSoundSource").GetComponent<AudioSource>();
			if(BattleScene.Instance)
			{
				_sfxSpecialSource.outputAudioMixerGroup = BattleScene.Instance.GetAudioMixerGroup("SpecialAttackSfx");
			}
		}
		
		//save default rotation
		_defaultRotation = transform.rotation;
    }

	/// <summary>
	/// Zeroing both y values restricts the turn to yaw. For example, at (0,5,0) facing an enemy at
	/// (3,0,4), the direction is (0.6,0,0.8). Each call adds a new GameobjectRotaterComponent
	/// rather than reusing one.
	/// </summary>
	public void RotateToFaceEnemy(GameObject enemy, float time)
	{
		//get start and end positions
		Vector3 enemy_pos = enemy.transform.position;
		Vector3 mypos = transform.position;
		
		//just consider the floor plane
		enemy_pos.y = mypos.y = 0.0F;

		//get direction
		Vector3 direction = enemy_pos - mypos;
		direction.Normalize();
		
		//turn the character towards the enemy
		Quaternion endRotation = Quaternion.LookRotation(direction);

		//add component gameobject rotater
		GameobjectRotaterComponent goRotater = gameObject.AddComponent<GameobjectRotaterComponent>();
		goRotater.RotateToTarget(endRotation, time, true);
	}

	/// <summary>
	/// Targets the rotation Start captured. Called before Start, _defaultRotation is still the
	/// all-zero quaternion from its initializer.
	/// </summary>
	public void RotateBackToDefault(float time)
	{
		//add component gameobject rotater
		GameobjectRotaterComponent goRotater = gameObject.AddComponent<GameobjectRotaterComponent>();
		goRotater.RotateToTarget(_defaultRotation, time, true);
	}

	/// <summary>
	/// Starts from the character root and replaces it only when the cached bone exists. Unity's
	/// bool test on a GameObject is false for null or destroyed objects, so a missing bone yields
	/// the root instead of null.
	/// </summary>
	public GameObject GetBoneGameobject(boneEnum bone)
	{
		GameObject bone_go = gameObject;

		switch(bone)
		{
		case boneEnum.bone_enemyWeapon:
			if(_enemyWeapon)
			{
				bone_go = _enemyWeapon;
			}
			break;
		case boneEnum.bone_saber:
			if(_saber)
			{
				bone_go = _saber;
			}
			break;
		case boneEnum.bone_blaster:
			if(_blaster)
			{
				bone_go = _blaster;
			}
			break;
		case boneEnum.bone_blasterExtended:
			if(_blasterExtended)
			{
				bone_go = _blasterExtended;
			}
			break;
		case boneEnum.bone_rightFoot:
			if(_rightFoot)
			{
				bone_go = _rightFoot;
			}
			break;
		case boneEnum.bone_leftFoot:
			if(_leftFoot)
			{
				bone_go = _leftFoot;
			}
			break;
		case boneEnum.bone_rightHand:
			if(_rightHand)
			{
				bone_go = _rightHand;
			}
			break;
		case boneEnum.bone_leftHand:
			if(_leftHand)
			{
				bone_go = _leftHand;
			}
			break;
		case boneEnum.bone_tRexHead:
			if (_tRexHead) 
			{
				bone_go = _tRexHead;
			}
			break;
		case boneEnum.bone_tRexTail:
			if (_tRexTail) 
			{
				bone_go = _tRexTail;
			}
			break;
		case boneEnum.bone_megaSword:
			if (_megaSword) 
			{
				bone_go = _megaSword;
			}
			break;
		case boneEnum.bone_megaDrill:
			if (_megaDrill) 
			{
				bone_go = _megaDrill;
			}
			break;
		case boneEnum.bone_megaClaw:
			if (_megaClaw) 
			{
				bone_go = _megaClaw;
			}
			break;
		case boneEnum.bone_megaBlaster:
			if (_megaBlaster) 
			{
				bone_go = _megaBlaster;
			}
			break;
		case boneEnum.bone_head:
			if(_head)
			{
				bone_go = _head;
			}
			break;
		case boneEnum.bone_vivizordTailStart:
			if(_vivizordTailStart)
			{
				bone_go = _vivizordTailStart;
			}
			break;
		case boneEnum.bone_vivizordTailTip:
			if(_vivizordTailTip)
			{
				bone_go = _vivizordTailTip;
			}
			break;
		case boneEnum.bone_vivizordHead:
			if(_vivizordHead)
			{
				bone_go = _vivizordHead;
			}
			break;
		case boneEnum.bone_scrapperBlasterFace:
			if(_scrapperBlasterFace)
			{
				bone_go = _scrapperBlasterFace;
			}
			break;
		case boneEnum.bone_scrapperBlasterHand:
			if(_scrapperBlasterHand)
			{
				bone_go = _scrapperBlasterHand;
			}
			break;
		case boneEnum.bone_stingrageStaffTip:
			if(_stingrageStaffTip)
			{
				bone_go = _stingrageStaffTip;
			}
			break;
		case boneEnum.bone_stingrageStaffLeft:
			if(_stingrageStaffLeft)
			{
				bone_go = _stingrageStaffLeft;
			}
			break;
		case boneEnum.bone_stingrageStaffMiddle:
			if(_stingrageStaffMiddle)
			{
				bone_go = _stingrageStaffMiddle;
			}
			break;
		case boneEnum.bone_stingrageStaffRight:
			if(_stingrageStaffRight)
			{
				bone_go = _stingrageStaffRight;
			}
			break;
		case boneEnum.bone_dupliconPokerTip:
			if(_dupliconPokerTip)
			{
				bone_go = _dupliconPokerTip;
			}
			break;
		case boneEnum.bone_sledgeBlasterTip:
			if(_sledgeBlasterTip)
			{
				bone_go = _sledgeBlasterTip;
			}
			break;
		case boneEnum.bone_sledgeJetpackLeft:
			if(_sledgeJetpackLeft)
			{
				bone_go = _sledgeJetpackLeft;
			}
			break;
		case boneEnum.bone_sledgeJetpackRight:
			if(_sledgeJetpackRight)
			{
				bone_go = _sledgeJetpackRight;
			}
			break;
		case boneEnum.bone_fingerLeft_1:
			if(_fingerLeft_1)
			{
				bone_go = _fingerLeft_1;
			}
			break;
		case boneEnum.bone_fingerLeft_2:
			if(_fingerLeft_2)
			{
				bone_go = _fingerLeft_2;
			}
			break;
		case boneEnum.bone_fingerLeft_3:
			if(_fingerLeft_3)
			{
				bone_go = _fingerLeft_3;
			}
			break;
		case boneEnum.bone_fingerLeft_4:
			if(_fingerLeft_4)
			{
				bone_go = _fingerLeft_4;
			}
			break;
		case boneEnum.bone_fingerLeft_5:
			if(_fingerLeft_5)
			{
				bone_go = _fingerLeft_5;
			}
			break;
		case boneEnum.bone_fingerRight_1:
			if(_fingerRight_1)
			{
				bone_go = _fingerRight_1;
			}
			break;
		case boneEnum.bone_fingerRight_2:
			if(_fingerRight_2)
			{
				bone_go = _fingerRight_2;
			}
			break;
		case boneEnum.bone_fingerRight_3:
			if(_fingerRight_3)
			{
				bone_go = _fingerRight_3;
			}
			break;
		case boneEnum.bone_fingerRight_4:
			if(_fingerRight_4)
			{
				bone_go = _fingerRight_4;
			}
			break;
		case boneEnum.bone_fingerRight_5:
			if(_fingerRight_5)
			{
				bone_go = _fingerRight_5;
			}
			break;
		}
		return bone_go;
	}

	/// <summary>
	/// Never dereferences null for a live character, because GetBoneGameobject falls back to the
	/// root object.
	/// </summary>
	public Vector3 GetBonePosition(boneEnum bone)
	{
		GameObject bone_gameobject = GetBoneGameobject(bone);
		return bone_gameobject.transform.position;
	}

	//pseudo
	public float GetHealthT()
	{
		// Returns health as a fraction, for example 25 of 100 gives 0.25. After
		// SetStartingHealth(0), this is 0/0, which is NaN.
		return (_health/_totalHealth);
	}
	
	/// <summary>
	/// Sets current and maximum health together; it does not touch _isAlive.
	/// </summary>
	public void SetStartingHealth(float hp)
	{
		_health = hp;
		_totalHealth = hp;
	}
	
	public void SetColor(Color color, Color secondaryColor)
	{
		_color = color;
		_color2 = secondaryColor;
	}

	public Color GetColor()
	{
		return _color;
	}

	public Color GetSecondaryColor()
	{
		return _color2;
	}

	//shield methods
	public void ResetShield()
	{
		// Zeroes the damage reduction and the layer count, then broadcasts to this object and all
		// its children. That includes the shield layers parented in SpawnShieldLayer and the empty
		// FadeAwayShield receiver below.
		_shieldT = 0.0F;
		_numActiveShieldLayers = 0;
		gameObject.BroadcastMessage("FadeAwayShield");
	}

	public void FadeAwayShield()
	{

	}
	
	/// <summary>
	/// Reduction is 80% of shieldT, and the layer count is 1 + round(5*shieldT). For example, 0.5
	/// gives a 0.4 reduction, and RoundToInt(2.5) rounds to even, giving 1+2 = 3 layers. The loop
	/// only adds layers, so a smaller later value lowers the reduction but keeps the existing
	/// layers.
	/// </summary>
	public void SetShield( float shieldT )
	{
		_shieldT = 0.8f * shieldT;

		//determine number of shield layers
		int num_layers = 1 + Mathf.RoundToInt(5 * shieldT);

		while( num_layers > _numActiveShieldLayers )
		{
			SpawnShieldLayer();
		}
	}

	/// <summary>
	/// The counter is incremented before ColorShield runs, so the new layer's own number decides
	/// its parity.
	/// </summary>
	private void SpawnShieldLayer()
	{
		_numActiveShieldLayers++;

		//add a shield layer
		GameObject shield = st.Utils.Instantiate("Prefabs/BattlePrefabs/MiniGames/GuardShield");
		// Each layer sits 0.9 units above the character's origin with a random rotation. It is
		// parented to the character, so ResetShield's broadcast reaches it.
		shield.transform.position = transform.position + 0.9f*Vector3.up;
		shield.transform.rotation = UnityEngine.Random.rotation;
		shield.transform.parent = transform;

		Vector3 scale = shield.transform.localScale;

		//scale shield if it is a megazord battle
		if(BattleScene.Instance.IsMegazordBattle())
		{
			// In megazord battles the layer is scaled by 1.5 and raised to 1.2 units.
			scale *= 1.5F;
			shield.transform.localScale = scale;
			shield.transform.position = transform.position + 1.2F*Vector3.up;
		}

		//color shield
		ColorShield(shield);

	}

	/// <summary>
	/// Odd-numbered layers use the primary colour at alpha 0.5. Even-numbered layers get random
	/// near-white channels, each between 0.8 and 1.0, at alpha 0.4. For example, with a red
	/// character, layer 1 is translucent red and layer 2 is pale.
	/// </summary>
	public virtual void ColorShield(GameObject newShield)
	{
		Color c = _color;
		c.a = 0.5F;
		
		if(_numActiveShieldLayers%2 == 0)
		{
			c.r = UnityEngine.Random.Range(0.8F,1.0F);
			c.g = UnityEngine.Random.Range(0.8F,1.0F);
			c.b = UnityEngine.Random.Range(0.8F,1.0F);
			c.a = 0.4f;
		}
		
		//reset color
		newShield.GetComponent<Renderer>().material.color = c;
	}

	//pseudo
	public virtual void Hit(float damage, bool isSpecialHit = false)
	{
		//get the points deducted by the shield
		float shieldPoints = damage * _shieldT;
		
		//substract damage
		_health -= damage-shieldPoints; 

		// Damage is reduced by the shield fraction. For example, 20 damage with _shieldT 0.4
		// absorbs 8 and removes 12. Health is clamped to zero before Die, and Die returns early if
		// the character is already dead. Whatever the outcome, ResetShield afterwards means a
		// shield absorbs only one hit.
		if(_health <= 0.0f)
		{
			//set to zero
			_health = 0.0f;

			//handle death
			Die(isSpecialHit);
		}
		else
		{
			//Animate to hit
			SendMessage("AnimateToHit", isSpecialHit);
		}

		//reset shield
		ResetShield();
	}

	//pseudo
	public virtual void Die( bool isSpecialHit = false)
	{
		// already dead
		if(IsDead()){
			// This guard makes the KO animation and analytics fire at most once, even though Hit
			// can call Die repeatedly.
			return;
		}

		//adjust status
		_isAlive = false;
		
		//send message
		SendMessage("AnimateToKO", isSpecialHit);

		// REAL analytics
		if(gameObject.name == "black" || gameObject.name == "blue" || gameObject.name == "green" || gameObject.name == "pink" || gameObject.name == "red"
		   || gameObject.name == "megazord_PR" || gameObject.name == "megazord_SR" || gameObject.name == "megazord_ST")
		{
			// These eight object names count as ranger KOs; every other name is reported as an
			// enemy KO. Renaming a character's GameObject changes which event it reports.
			PR_Analytics.Instance.RangerKOEvent (gameObject.name);
		}
		else
		{
			PR_Analytics.Instance.EnemyKOEvent (gameObject.name);
		}
	}

	//pseudo
	public void Recover(float value)	{

		//already dead
		if(IsDead()){
			// Healing a dead character does nothing. Otherwise health is capped at the maximum,
			// for example 90 + 20 becomes 100.
			return;
		}

		//add health
		_health += value;

		//clamp to max health
		if(_health >= _totalHealth){
			_health = _totalHealth;
		}
	}

	//pseudo
	public bool IsDead()	{
		return !_isAlive;
	}

	public void TriggerDeathEffect()	{
		// The flag is only ever set to true here, never cleared.
		_deathEffectTriggered = true;
	}

	public bool HasDeathEffectBeenTriggered()	{
		return _deathEffectTriggered;
	}


	public float PlayAttackVO(int moveType)
	{
		string clip = GetAttackVO(moveType);
		// Returns 0 when the subclass supplies no clip or VOManager refuses playback. Otherwise it
		// passes on whatever st.Utils.PlaySound returns.
		if(clip == string.Empty || !VOManager.Instance.CanPlayVO())
		{
			return 0f;
		}
		return st.Utils.PlaySound(clip, _voSource, 1f);
	}

	public float PlayDeathVO(int index = -1)
	{
		// The default index of -1 is passed straight to GetDeathVO, which a subclass interprets.
		string clip = GetDeathVO(index);
		if(clip == string.Empty)
		{
			return 0f;
		}
		return st.Utils.PlaySound(clip, _voSource, 1f);
	}

	public float PlaySfx(string audioFile)
	{
		return st.Utils.PlaySound(audioFile, _sfxSource, 1f);
	}

	public float PlaySpecialSfx(string audioFile)
	{
		// default to normal sound source if no special sound is defined
		if(_sfxSpecialSource == null)
		{
			return PlaySfx(audioFile);
		}

		// map alive rangers to volume level
		int alive_rangers = BattleScene.Instance._rangers_live.Count;
		float vol = 1f;
		// Lowers special-attack volume as more rangers are alive, for example 3 rangers give 0.79.
		// Counts above 5 match no case and keep the initial 1.
		switch (alive_rangers)
		{
		case 0:
			vol = 1f;
			break;
		case 1:
			vol = 1f;
			break;
		case 2:
			vol = 0.89f;
			break;
		case 3:
			vol = 0.79f;
			break;
		case 4:
			vol = 0.70f;
			break;
		case 5:
			vol = 0.63f;
			break;
		}
		return st.Utils.PlaySound(audioFile, _sfxSpecialSource, vol);
	}

	/// <summary>
	/// This base version returns an empty string, which makes PlayAttackVO return 0 without playing
	/// anything, so characters need an override to speak.
	/// </summary>
	virtual protected string GetAttackVO(int moveType)
	{
		return string.Empty;
	}

	/// <summary>
	/// Likewise empty here, so PlayDeathVO returns 0 unless a subclass overrides it.
	/// </summary>
	virtual protected string GetDeathVO(int index)
	{
		return string.Empty;
	}

	/// <summary>
	/// Returns the body shadow created in Start, or null if Start has not run.
	/// </summary>
	public GameObject GetShadowInstance()
	{
		return _shadowBodyInstance;
	}
}
