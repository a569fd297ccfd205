/*
 * Base controller whose stopMove and holdFire flags, together with the super-skill staging state,
 * decide whether the character may move or attack. Start caches the BattleCharacterCore on the
 * same GameObject.
 */
using UnityEngine;

public abstract class BaseBattleCharacterController : MonoBehaviour {

	public bool stopMove = false;
	public bool holdFire = false;
	
	public bool freeze
	{
		// freeze reads false during any staging even when both flags are set. Setting it writes
		// both flags.
		get { return stopMove && holdFire && ( superSkillStagingState == SUPERSKILL_STAGING_STATE.NONE ); }
		set {
			stopMove = value;
			holdFire = value;
		}
	}
	public bool canMove { get { return(! stopMove) && (superSkillStagingState == SUPERSKILL_STAGING_STATE.NONE); } }
	public bool canAttack { get { return (! holdFire) && (superSkillStagingState == SUPERSKILL_STAGING_STATE.NONE); } }
	
	
	private SUPERSKILL_STAGING_STATE _superSkillStagingState = SUPERSKILL_STAGING_STATE.NONE;
	public SUPERSKILL_STAGING_STATE superSkillStagingState
	{
		get { return _superSkillStagingState; }
		// The value is stored and mirrored to BattleCharacterCore only once Start has found that
		// component, so earlier assignments are dropped.
		set {
			if( _battleCharacter )
			{
				this._superSkillStagingState = value;
				_battleCharacter.superSkillStagingState = value;
			}
		}
	}

	private BattleCharacterCore _battleCharacter = null;
	protected BattleCharacterCore battleCharacter { get { return _battleCharacter; } }
	
	public virtual void Start()
	{
		_battleCharacter = GetComponent<BattleCharacterCore>();
	}
	
	public virtual void AttackHit( AttackEntity hitObj )
	{
		// no action.
	}
	
	public abstract void ProjectileInbound( AttackEntity sender );
}
