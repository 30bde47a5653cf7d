// Stand-in for PlayMaker (Hutong Games): the base of every FSM action.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// A step of a state. Reset runs once when the action is added to a state (set-up; fields the caller set before
	/// adding keep their values, as if set in the editor afterwards), Awake once when the FSM starts, OnEnter on each
	/// entry of its state, OnUpdate/OnFixedUpdate/OnLateUpdate each frame until it calls Finish(), OnExit when the
	/// state is left.
	/// </summary>
	public abstract class FsmStateAction
	{
		public string Name;
		public bool Enabled = true;

		public Fsm Fsm { get; internal set; }
		public FsmState State { get; internal set; }
		public GameObject Owner { get { return Fsm != null ? Fsm.Owner : null; } }
		public bool Finished { get; internal set; }

		public virtual void Reset() { }
		public virtual void Awake() { }
		public virtual void OnEnter() { }
		public virtual void OnUpdate() { }
		public virtual void OnFixedUpdate() { }
		public virtual void OnLateUpdate() { }
		public virtual void OnExit() { }

		/// <summary>Marks the action done for this entry of its state; when all are done the FSM sends FINISHED.</summary>
		public void Finish()
		{
			Finished = true;
			if (Fsm != null) Fsm.ActionFinished(State);
		}

		/// <summary>
		/// Set-up: runs Reset, but a field the caller changed from its value in a newly constructed action keeps the
		/// caller's value.
		/// </summary>
		internal void ResetKeepingGiven()
		{
			FsmStateAction given = (FsmStateAction)MemberwiseClone(), fresh = null;
			try { fresh = (FsmStateAction)Activator.CreateInstance(GetType(), true); }
			catch (Exception) { }
			Reset();
			foreach (FieldInfo f in OwnFields())
			{
				object v = f.GetValue(given);
				object untouched = fresh != null ? f.GetValue(fresh) : (f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				if (!Equals(v, untouched)) f.SetValue(this, v);
			}
		}

		internal FsmStateAction Copy(Func<object, object> remap)
		{
			FsmStateAction c = (FsmStateAction)MemberwiseClone();
			foreach (FieldInfo f in OwnFields()) f.SetValue(c, remap(f.GetValue(this)));
			return c;
		}

		IEnumerable<FieldInfo> OwnFields()
		{
			for (Type t = GetType(); t != typeof(FsmStateAction); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly) yield return f;
		}

		public void LogError(string text) { Debug.LogError(Describe() + text); }
		public void LogWarning(string text) { Debug.LogWarning(Describe() + text); }

		string Describe()
		{
			return (Fsm != null ? Fsm.Name : "") + " : " + (State != null ? State.Name : "") + " : " + GetType().Name + " : ";
		}
	}
}
