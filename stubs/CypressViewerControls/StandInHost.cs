// Stands in for the ActiveX hosting of System.Windows.Forms.AxHost where none exists: Mono's AxHost
// creates no ActiveX control and throws from its window members (CreateHandle, OnHandleCreated,
// SetVisibleCore, OnLostFocus, ...), and its WndProc skips Control's. A wrapper that hosts one of
// the stand-in controls of this project instead runs, through these, the members of Control itself
// for its own window, passing over AxHost's.
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;

namespace CypressViewerControls
{
	public static class StandInHost
	{
		public delegate void MessageCall(Control host, ref Message m);
		public delegate bool PreProcessCall(Control host, ref Message m);

		public static readonly Action<Control> CreateHandle = ControlMember<Action<Control>>("CreateHandle");
		public static readonly Action<Control, EventArgs> OnHandleCreated = ControlMember<Action<Control, EventArgs>>("OnHandleCreated", typeof(EventArgs));
		public static readonly Action<Control, EventArgs> OnLostFocus = ControlMember<Action<Control, EventArgs>>("OnLostFocus", typeof(EventArgs));
		public static readonly Action<Control, bool> SetVisibleCore = ControlMember<Action<Control, bool>>("SetVisibleCore", typeof(bool));
		public static readonly MessageCall WndProc = ControlMember<MessageCall>("WndProc", typeof(Message).MakeByRefType());
		public static readonly PreProcessCall PreProcessMessage = ControlMember<PreProcessCall>("PreProcessMessage", typeof(Message).MakeByRefType());
		public static readonly Func<Control, char, bool> ProcessMnemonic = ControlMember<Func<Control, char, bool>>("ProcessMnemonic", typeof(char));
		public static readonly Func<Control, char, bool> IsInputChar = ControlMember<Func<Control, char, bool>>("IsInputChar", typeof(char));

		/// <summary>
		/// A delegate that calls Control's own implementation of the member (a non-virtual call),
		/// whatever a derived class such as AxHost overrides it with.
		/// </summary>
		static T ControlMember<T>(string name, params Type[] parameters)
		{
			MethodInfo method = typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, parameters, null);
			Type[] args = new Type[parameters.Length + 1];
			args[0] = typeof(Control);
			parameters.CopyTo(args, 1);
			DynamicMethod call = new DynamicMethod("Control." + name, method.ReturnType, args, typeof(Control), true);
			ILGenerator il = call.GetILGenerator();
			for (int i = 0; i < args.Length; i++)
				il.Emit(OpCodes.Ldarg, i);
			il.Emit(OpCodes.Call, method);
			il.Emit(OpCodes.Ret);
			return (T)(object)call.CreateDelegate(typeof(T));
		}
	}

	/// <summary>
	/// The base of the control wrappers: an AxHost that, once it hosts a stand-in control
	/// (UseStandIn), runs Control's own window members for itself instead of AxHost's.
	/// </summary>
	public abstract class StandInAxHost : AxHost
	{
		protected StandInAxHost(string clsid) : base(clsid)
		{
		}

		/// <summary>True once the wrapper hosts its stand-in control.</summary>
		protected abstract bool HostsStandIn { get; }

		/// <summary>Hosts the stand-in control in place of the ActiveX control.</summary>
		protected abstract void UseStandIn();

		protected override void CreateHandle()
		{
			if (!HostsStandIn)
			{
				try
				{
					base.CreateHandle();
					return;
				}
				catch (Exception)
				{
					UseStandIn();
				}
			}
			StandInHost.CreateHandle(this);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			if (!HostsStandIn) base.OnHandleCreated(e); else StandInHost.OnHandleCreated(this, e);
		}

		protected override void SetVisibleCore(bool value)
		{
			if (!HostsStandIn) base.SetVisibleCore(value); else StandInHost.SetVisibleCore(this, value);
		}

		protected override void WndProc(ref Message m)
		{
			if (!HostsStandIn) base.WndProc(ref m); else StandInHost.WndProc(this, ref m);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			if (!HostsStandIn) base.OnLostFocus(e); else StandInHost.OnLostFocus(this, e);
		}

		public override bool PreProcessMessage(ref Message msg)
		{
			return !HostsStandIn ? base.PreProcessMessage(ref msg) : StandInHost.PreProcessMessage(this, ref msg);
		}

		protected override bool ProcessMnemonic(char charCode)
		{
			return !HostsStandIn ? base.ProcessMnemonic(charCode) : StandInHost.ProcessMnemonic(this, charCode);
		}

		protected override bool IsInputChar(char charCode)
		{
			return !HostsStandIn ? base.IsInputChar(charCode) : StandInHost.IsInputChar(this, charCode);
		}
	}
}
