/*
 * Wraps a timer message. TimerID reads and writes the WParam slot, and TimerProc reads and writes
 * LParam as a pointer. Meta overrides both CreateInstance forms so that construction through the
 * class reference produces a TWMTimer.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
	[TUnitName("Elrevia.Vcl.Messages")]
	public class TWMTimer: TWMNoParams
	{
		protected internal IntPtr GetTimerProc()
		{
			// new IntPtr(Int32) sign-extends the 32-bit LParam, so the pointer read back is never
			// wider than 32 bits.
			IntPtr Result = new IntPtr(LParam);
			return Result;
		}

		protected internal void SetTimerProc([In] IntPtr Value)
		{
			// The explicit IntPtr-to-Int32 conversion throws OverflowException when a 64-bit
			// pointer value does not fit in 32 bits.
			LParam = (Int32) Value;
		}

		[Browsable(false)]
		public Int32 TimerID
		{
			get
			{
				Int32 Result = GetWParam();
				return Result;
			}
			[param: In]
			set
			{
				SetWParam(value);
			}
		}

		[Browsable(false)]
		public IntPtr TimerProc
		{
			get
			{
				IntPtr Result = GetTimerProc();
				return Result;
			}
			[param: In]
			set
			{
				SetTimerProc(value);
			}
		}
		static TWMTimer()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Messages).TypeHandle);
		}

		public TWMTimer()
		{
		}

		public TWMTimer(TMessage Message): base(Message)
		{
		}

		[ComVisible(false)]
		[CLSCompliant(false)]
		public new class Meta: TWMNoParams.Meta
		{
			public new static TWMTimer.Meta Instance;
			public Meta()
			{
				FInstanceTypeHandle = typeof(TWMTimer).TypeHandle;
				// FClassParent points to the TWMNoParams class reference, so class-parent queries
				// move up from here.
				FClassParent = TWMNoParams.Meta.Instance;
			}
			static Meta()
			{
				Instance = new TWMTimer.Meta();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TWMTimer).TypeHandle);
			}
			public override Object CreateInstance()
			{
				Object Result = new TWMTimer();
				return Result;
			}
			public override Object CreateInstance(TMessage Message)
			{
				Object Result = new TWMTimer(Message);
				return Result;
			}
		}
	}
}
