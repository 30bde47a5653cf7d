// Stand-in for PlayMaker (Hutong Games): FSM variables, owner-default targets and events.
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// Only the name is kept in this stub, while PlayMaker's NamedVariable also carries settings
	/// such as UseVariable.
	/// </summary>
	public abstract class NamedVariable
	{
		public string Name { get; set; }
		protected NamedVariable() { Name = ""; }
		internal NamedVariable Copy() { return (NamedVariable)MemberwiseClone(); }
	}

	public class FsmBool : NamedVariable
	{
		public bool Value { get; set; }
		public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
		public override string ToString() { return Value.ToString(); }
	}

	public class FsmInt : NamedVariable
	{
		public int Value { get; set; }
		public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
		public override string ToString() { return Value.ToString(); }
	}

	public class FsmFloat : NamedVariable
	{
		public float Value { get; set; }
		public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
		public override string ToString() { return Value.ToString(); }
	}

	public class FsmString : NamedVariable
	{
		public string Value { get; set; }
		public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
		public override string ToString() { return Value; }
	}

	public class FsmGameObject : NamedVariable
	{
		public GameObject Value { get; set; }
		public static implicit operator FsmGameObject(GameObject value) { return new FsmGameObject { Value = value }; }
	}

	public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

	/// <summary>An action's target object: the FSM's owner, or a given object.</summary>
	public class FsmOwnerDefault
	{
		public OwnerDefaultOption OwnerOption;
		public FsmGameObject GameObject;

		public FsmOwnerDefault() { GameObject = new FsmGameObject(); }
		public FsmOwnerDefault(GameObject target)
		{
			OwnerOption = OwnerDefaultOption.SpecifyGameObject;
			GameObject = target;
		}
		/// <summary>Code-side convenience: `action.gameObject = someObject;` targets that object.</summary>
		public static implicit operator FsmOwnerDefault(GameObject target) { return new FsmOwnerDefault(target); }
	}

	/// <summary>A named event; events with the same name are the same event.</summary>
	public class FsmEvent
	{
		static readonly Dictionary<string, FsmEvent> registry = new Dictionary<string, FsmEvent>();

		public string Name { get; private set; }

		public FsmEvent(string name) { Name = name; }

		public static FsmEvent GetFsmEvent(string name)
		{
			if (name == null) return null;
			FsmEvent e;
			lock (registry)
			{
				if (!registry.TryGetValue(name, out e)) registry[name] = e = new FsmEvent(name);
			}
			return e;
		}

		public static FsmEvent Finished { get { return GetFsmEvent(Fsm.FinishedEventName); } }

		public override string ToString() { return Name; }
	}
}
