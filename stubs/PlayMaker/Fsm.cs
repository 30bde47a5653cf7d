// Stand-in for PlayMaker (Hutong Games): the state machine (states, transitions, events, variables).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>A named state: its actions and its event -> target-state transitions.</summary>
	public class FsmState
	{
		internal readonly List<FsmStateAction> actions = new List<FsmStateAction>();
		internal readonly Dictionary<string, string> transitions = new Dictionary<string, string>();
		FsmStateAction[] actionArray = new FsmStateAction[0];
		internal bool finishedSent;

		public string Name { get; private set; }
		public Fsm Fsm { get; private set; }
		public FsmStateAction[] Actions { get { return actionArray; } }

		public FsmState(Fsm fsm, string name) { Fsm = fsm; Name = name; }

		internal void Adopt(FsmStateAction action)
		{
			action.Fsm = Fsm;
			action.State = this;
			actions.Add(action);
			actionArray = actions.ToArray();
		}

		/// <summary>Adds the action and runs its set-up Reset (fields set before this call are kept).</summary>
		public T AddAction<T>(T action) where T : FsmStateAction
		{
			action.Fsm = Fsm;
			action.State = this;
			action.ResetKeepingGiven();
			Adopt(action);
			return action;
		}

		/// <summary>Creates, resets and then configures an action: state.AddAction&lt;HeroControl&gt;(a => a.gameObject = go).</summary>
		public T AddAction<T>(Action<T> setup) where T : FsmStateAction, new()
		{
			T action = AddAction(new T());
			if (setup != null) setup(action);
			return action;
		}

		public FsmState AddTransition(string eventName, string toState)
		{
			transitions[eventName] = toState;
			return this;
		}

		public string GetTransitionTarget(string eventName)
		{
			string to;
			return eventName != null && transitions.TryGetValue(eventName, out to) ? to : null;
		}

		internal bool AllFinished()
		{
			foreach (FsmStateAction a in actionArray)
				if (a.Enabled && !a.Finished) return false;
			return true;
		}

		public override string ToString() { return Name; }
	}

	/// <summary>
	/// The machine. Start() enters the start state (OnEnter of each action in order). Update/FixedUpdate/LateUpdate
	/// call the matching hook of every unfinished action. When all actions of the active state are finished, FINISHED
	/// is sent. Event(name) with a transition in the active state (or a global one) calls OnExit of every action and
	/// enters the target; events with no transition are ignored. Events raised while the FSM is entering, updating or
	/// exiting are queued and handled when that step ends (an update pass stops at the first such event).
	/// </summary>
	public class Fsm
	{
		public const string FinishedEventName = "FINISHED";
		const int MaxTransitionsPerStep = 1000;

		readonly List<FsmState> states = new List<FsmState>();
		readonly Dictionary<string, string> globalTransitions = new Dictionary<string, string>();
		readonly Dictionary<string, NamedVariable> variables = new Dictionary<string, NamedVariable>();
		readonly Queue<string> pending = new Queue<string>();
		GameObject owner;
		bool busy;

		public string Name = "FSM";
		/// <summary>Name of the state entered by Start(); the first added state when unset.</summary>
		public string StartState;
		public PlayMakerFSM FsmComponent { get; internal set; }
		public GameObject Owner
		{
			get { return (object)owner != null ? owner : (FsmComponent != null ? FsmComponent.gameObject : null); }
			set { owner = value; }
		}
		public FsmState ActiveState { get; private set; }
		public string ActiveStateName { get { return ActiveState != null ? ActiveState.Name : ""; } }
		public bool Started { get; private set; }

		public Fsm() { }
		public Fsm(string name) { Name = name; }

		// ---- building ----

		/// <summary>Adds a state holding the given actions, in order (each gets its set-up Reset, see AddAction).</summary>
		public FsmState AddState(string name, params FsmStateAction[] actions)
		{
			FsmState state = new FsmState(this, name);
			states.Add(state);
			if (actions != null)
				foreach (FsmStateAction a in actions) state.AddAction(a);
			return state;
		}

		public FsmState GetState(string name)
		{
			foreach (FsmState s in states)
				if (s.Name == name) return s;
			return null;
		}

		public void AddGlobalTransition(string eventName, string toState) { globalTransitions[eventName] = toState; }

		// ---- variables (created on first ask) ----

		T GetVariable<T>(string name) where T : NamedVariable, new()
		{
			NamedVariable v;
			if (!variables.TryGetValue(name, out v) || !(v is T))
				variables[name] = v = new T { Name = name };
			return (T)v;
		}

		public FsmBool GetFsmBool(string name) { return GetVariable<FsmBool>(name); }

		/// <summary>The owner when UseOwner (or when no target was configured), else the specified object.</summary>
		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			if (ownerDefault == null || ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner) return Owner;
			return ownerDefault.GameObject != null ? ownerDefault.GameObject.Value : null;
		}

		/// <summary>
		/// A fresh, not started copy for another PlayMakerFSM (what Instantiate of the owner needs): states,
		/// transitions and variable values are copied; actions are member-wise copies (not Reset) whose references to
		/// objects of the copied tree (GameObjects, components, owner-default targets) point into the new tree.
		/// </summary>
		public Fsm Copy(PlayMakerFSM component)
		{
			Fsm c = new Fsm(Name) { StartState = StartState, FsmComponent = component };
			Transform to = component.transform, from = Owner != null ? Owner.transform : null;
			for (Transform t = to; from != null && t.parent != null; t = t.parent) from = from.parent;
			Func<object, object> remap = delegate(object v) { return Remap(v, from, to.root); };
			foreach (FsmState s in states)
			{
				FsmState ns = new FsmState(c, s.Name);
				c.states.Add(ns);
				foreach (KeyValuePair<string, string> t in s.transitions) ns.transitions[t.Key] = t.Value;
				foreach (FsmStateAction a in s.Actions) ns.Adopt(a.Copy(remap));
			}
			foreach (KeyValuePair<string, string> t in globalTransitions) c.globalTransitions[t.Key] = t.Value;
			foreach (KeyValuePair<string, NamedVariable> v in variables) c.variables[v.Key] = (NamedVariable)remap(v.Value);
			return c;
		}

		static object Remap(object v, Transform fromRoot, Transform toRoot)
		{
			FsmOwnerDefault d = v as FsmOwnerDefault;
			if (d != null)
				return new FsmOwnerDefault { OwnerOption = d.OwnerOption, GameObject = (FsmGameObject)Remap(d.GameObject, fromRoot, toRoot) };
			NamedVariable nv = v as NamedVariable;
			if (nv != null)
			{
				NamedVariable copy = nv.Copy();
				FsmGameObject g = copy as FsmGameObject;
				if (g != null) g.Value = (GameObject)Remap(g.Value, fromRoot, toRoot);
				return copy;
			}
			UnityEngine.Object o = v as UnityEngine.Object;
			GameObject go = o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);
			if (go == null || fromRoot == null) return v;
			List<int> path = new List<int>();
			Transform t = go.transform;
			for (; t != null && t != fromRoot; t = t.parent) path.Add(t.GetSiblingIndex());
			if (t == null) return v;
			Transform m = toRoot;
			for (int i = path.Count - 1; i >= 0; i--)
			{
				if (path[i] >= m.childCount) return v;
				m = m.GetChild(path[i]);
			}
			if (o is GameObject) return m.gameObject;
			int index = Array.IndexOf(go.GetComponents<Component>(), o);
			Component[] mapped = m.gameObject.GetComponents<Component>();
			return index >= 0 && index < mapped.Length ? mapped[index] : v;
		}

		// ---- running ----

		public void Start()
		{
			if (Started) return;
			FsmState start = StartState != null ? GetState(StartState) : (states.Count > 0 ? states[0] : null);
			if (start == null) return; // nothing built yet: call Start() again once states are added
			Started = true;
			foreach (FsmState s in states)
				foreach (FsmStateAction a in s.Actions) a.Awake();
			Step(delegate { Enter(start); });
		}

		/// <summary>Leaves the active state (OnExit of its actions) and stops; Start() may start it again.</summary>
		public void Stop()
		{
			bool wasBusy = busy;
			busy = true;
			try { if (ActiveState != null) Exit(); }
			finally { busy = wasBusy; }
			pending.Clear();
			ActiveState = null;
			Started = false;
		}

		public void Update() { Tick(0); }
		public void FixedUpdate() { Tick(1); }
		public void LateUpdate() { Tick(2); }

		public void Event(FsmEvent fsmEvent)
		{
			if (fsmEvent != null) Event(fsmEvent.Name);
		}

		public void Event(string eventName)
		{
			if (!Started || ActiveState == null || FindTarget(eventName) == null) return;
			pending.Enqueue(eventName);
			if (!busy) Step(null);
		}

		public void SendEvent(string eventName) { Event(eventName); }

		string FindTarget(string eventName)
		{
			if (ActiveState == null || eventName == null) return null;
			string to = ActiveState.GetTransitionTarget(eventName);
			if (to == null) globalTransitions.TryGetValue(eventName, out to);
			return to;
		}

		void Tick(int hook)
		{
			if (!Started || ActiveState == null || busy) return;
			Step(delegate
			{
				FsmState s = ActiveState;
				foreach (FsmStateAction a in s.Actions)
				{
					if (pending.Count > 0 || ActiveState != s) break;
					if (!a.Enabled || a.Finished) continue;
					if (hook == 0) a.OnUpdate();
					else if (hook == 1) a.OnFixedUpdate();
					else a.OnLateUpdate();
				}
			});
		}

		internal void ActionFinished(FsmState state)
		{
			if (!busy && state != null && state == ActiveState) Step(null);
		}

		/// <summary>Runs one piece of FSM work, then the queued events and the FINISHED check, without re-entrancy.</summary>
		void Step(System.Action work)
		{
			busy = true;
			try
			{
				if (work != null) work();
				int guard = 0;
				while (true)
				{
					if (pending.Count == 0)
					{
						FsmState s = ActiveState;
						if (s == null || s.finishedSent || !s.AllFinished()) break;
						s.finishedSent = true;
						if (FindTarget(FinishedEventName) == null) break;
						pending.Enqueue(FinishedEventName);
					}
					string to = FindTarget(pending.Dequeue());
					if (to == null) continue;
					FsmState target = GetState(to);
					if (target == null)
					{
						Debug.LogError(Name + " : no state named " + to);
						continue;
					}
					if (++guard > MaxTransitionsPerStep)
					{
						Debug.LogError(Name + " : too many transitions in one step, stopping at " + ActiveStateName);
						pending.Clear();
						break;
					}
					Exit();
					Enter(target);
				}
			}
			finally { busy = false; }
		}

		void Exit()
		{
			foreach (FsmStateAction a in ActiveState.Actions)
				if (a.Enabled) a.OnExit();
		}

		void Enter(FsmState state)
		{
			ActiveState = state;
			state.finishedSent = false;
			foreach (FsmStateAction a in state.Actions) a.Finished = false;
			foreach (FsmStateAction a in state.Actions)
				if (a.Enabled) a.OnEnter();
		}
	}
}
