// Stand-in for PlayMaker (Hutong Games): the attributes that decorate FSM actions (editor metadata only).
using System;

namespace HutongGames.PlayMaker
{
	public enum ActionCategory
	{
		Animation, Application, Audio, Camera, Debug, Effects, GameLogic, GameObject, GUI, Input, Logic,
		Math, Physics, StateMachine, String, Time, Transform, MyGroup
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActionCategoryAttribute : Attribute
	{
		public string Category { get; private set; }
		public ActionCategoryAttribute(string category) { Category = category; }
		public ActionCategoryAttribute(ActionCategory category) { Category = category.ToString(); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class CheckForComponentAttribute : Attribute
	{
		public Type Type0 { get; private set; }
		public Type Type1 { get; private set; }
		public CheckForComponentAttribute(Type type0) { Type0 = type0; }
		public CheckForComponentAttribute(Type type0, Type type1) { Type0 = type0; Type1 = type1; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RequiredFieldAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute
	{
		public string Text { get; private set; }
		public TooltipAttribute(string text) { Text = text; }
	}
}
