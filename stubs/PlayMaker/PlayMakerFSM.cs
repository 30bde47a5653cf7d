// Stand-in for PlayMaker (Hutong Games): the PlayMakerFSM component that runs an Fsm on a GameObject.
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Holds one Fsm owned by this object. The FSM starts in Start (build it before the first frame, or call
/// Fsm.Start() yourself); Update/FixedUpdate/LateUpdate drive it while the component is enabled.
/// A copy made by Instantiate gets its own, not yet started copy of the original's Fsm (see Fsm.Copy).
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
	// The Fsm is not engine-serializable; a copy finds its original's Fsm through this id (a plain field copy).
	static readonly Dictionary<int, WeakReference<Fsm>> byId = new Dictionary<int, WeakReference<Fsm>>();
	static int lastId;

	[SerializeField] int fsmId;
	Fsm fsm;

	public Fsm Fsm { get { return fsm ?? Resolve(); } }

	Fsm Resolve()
	{
		Fsm template = null;
		lock (byId)
		{
			WeakReference<Fsm> w;
			if (fsmId != 0 && byId.TryGetValue(fsmId, out w)) w.TryGetTarget(out template);
			fsmId = ++lastId;
		}
		fsm = template != null ? template.Copy(this) : new Fsm { FsmComponent = this };
		lock (byId) byId[fsmId] = new WeakReference<Fsm>(fsm);
		return fsm;
	}

	public string FsmName { get { return Fsm.Name; } set { Fsm.Name = value; } }
	public string ActiveStateName { get { return Fsm.ActiveStateName; } }

	public void SendEvent(string eventName) { Fsm.Event(eventName); }

	/// <summary>Builder shortcut for Fsm.AddState.</summary>
	public FsmState AddState(string name, params FsmStateAction[] actions) { return Fsm.AddState(name, actions); }

	void Awake() { if (fsm == null && fsmId != 0) Resolve(); }
	void Start() { Fsm.Start(); }
	void Update() { if (enabled) Fsm.Update(); }
	void FixedUpdate() { if (enabled) Fsm.FixedUpdate(); }
	void LateUpdate() { if (enabled) Fsm.LateUpdate(); }
}
