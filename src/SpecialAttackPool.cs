/*
 * Routes indexed special-attack calls from the owner to its SpecialAttack entries, and spawns the
 * matching visual effects mirrored to the owner's facing. Start locates the HeroControl action in
 * the active state of the GameCore object's PlayMaker FSM.
 */
using UnityEngine;
using HutongGames.PlayMaker.Actions;

public class SpecialAttackPool : MonoBehaviour {
	public const string SP_INDEX = "spIndex";
	
	[SerializeField]
	SpecialAttack[] specialAttacks;
		public SpecialAttack[] SpecialAttacks {
		get { return specialAttacks; }
		set { specialAttacks = value; }
	}
	
	[SerializeField]
	GameObject[] effectPrefabs;
	
	public int pendingSpecialAttack = 0;
	
	protected Character ownerCharacter = null;
	
	HeroControl heroControl;
	
	public Character OwnerCharacter {
		get {
			// Resolved lazily from this object's Character on first read, unless a value was set
			// earlier.
			if(ownerCharacter == null) {
				ownerCharacter = GetComponent<Character>();
			}
			return ownerCharacter;
		}
		set {
			ownerCharacter = value;
		}
	}
	
	
	// Use this for initialization
	void Start () {
		GameObject gameCore = GameObject.Find("GameCore");
		PlayMakerFSM gameCoreFsm = gameCore.GetComponent<PlayMakerFSM>();
		// Scans only the state that is active at Start. If there are several HeroControl actions
		// the last one wins; if there are none, heroControl stays null.
		for (int i = 0; i < gameCoreFsm.Fsm.ActiveState.Actions.Length; i++) {
			if (gameCoreFsm.Fsm.ActiveState.Actions[i] is HeroControl) {
				heroControl = (HeroControl)gameCoreFsm.Fsm.ActiveState.Actions[i];
			}
		}
	}
	
	/// <summary>
	/// The index must be a valid position in specialAttacks.
	/// </summary>
	void DoSpecialMeleeDamage(int index) {
		specialAttacks[index].DoMeleeDamage();
	}
	
	void FireSpecialShot(int index) {
		// FireShot reads the owner's facing, so the owner is assigned before firing.
		specialAttacks[index].OwnerCharacter = this.OwnerCharacter;
		specialAttacks[index].FireShot();
	}
	
	void DoSpecialBuff(int index) {
		specialAttacks[index].AddBuffToHero();
	}
	
	void TriggerSpecialAttackEffect(int index) {
		// The prefab's own position serves as the offset from this transform. For an
		// inverse-facing owner, x and the scale are mirrored, and an index past the end of the
		// array spawns nothing.
		if(effectPrefabs.Length > index) {
			if(!OwnerCharacter.InverseDirection) {
				Instantiate(effectPrefabs[index], new Vector3(transform.position.x + effectPrefabs[index].transform.position.x,
				                                              transform.position.y + effectPrefabs[index].transform.position.y,
				                                              transform.position.z + effectPrefabs[index].transform.position.z), Quaternion.identity);
			} else {
				GameObject effectObject = (GameObject)Instantiate(effectPrefabs[index], new Vector3(transform.position.x - effectPrefabs[index].transform.position.x,
				                                                                       transform.position.y + effectPrefabs[index].transform.position.y,
				                                                                       transform.position.z + effectPrefabs[index].transform.position.z), Quaternion.identity);
				effectObject.transform.localScale = Vector3.Scale(effectObject.transform.localScale, new Vector3(-1, 1, 1));
			}
		}
	}
		
}
