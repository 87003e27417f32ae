/*
 * Paints an action-bar scroll button whose background switches to the selected colour and gains a
 * frame while it is enabled and under the mouse. The nested Meta class creates buttons for a given
 * owner and links to its parent class metadata.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Elrevia.Delphi;

namespace Elrevia.Vcl
{
	[TUnitName("Elrevia.Vcl.XPActnCtrls")]
	public class TXPStyleToolScrollBtn
		: Elrevia.Vcl.TCustomToolScrollBtn
	{
		/// <summary>
		/// The brush colour is set before the base call so the base fill uses it, and the frame is
		/// drawn afterwards so it sits on top.
		/// </summary>
		protected internal override void DrawBackground(ref TRect PaintRect)
		{
			if( (Enabled == true) && (MouseInControl == true) ) 
			{
				Canvas.Brush.Color = ActionBar.ColorMap.SelectedColor;
			}
			else
			{
				Canvas.Brush.Color = ActionBar.ColorMap.Color;
			}

			base.DrawBackground(ref PaintRect);
 
			if( (Enabled == true) && (MouseInControl == true) ) 
			{
				Canvas.Pen.Color = ActionBar.ColorMap.BtnFrameColor ;
				// The frame outlines ClientRect, the whole control, not just PaintRect.
				Canvas.Rectangle(ClientRect);
			}
		}
		[ComVisible(false)]
		[CLSCompliant(false)]
		public class Meta
			: TCustomToolScrollBtn.xf
		{
			public static TXPStyleToolScrollBtn.Meta Instance;
			public Meta()
			{
				FInstanceTypeHandle = typeof(TXPStyleToolScrollBtn).TypeHandle;
				FClassParent = TCustomToolScrollBtn.xf.bng;
			}
			static Meta()
			{
				// After creating the shared Instance, this forces the button type's static
				// constructor to run.
				Instance = new TXPStyleToolScrollBtn.Meta();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TXPStyleToolScrollBtn).TypeHandle);
			}
			public override object CreateInstance(System.ComponentModel.Component AOwner)
			{
				object instance = new TXPStyleToolScrollBtn(AOwner);
				return instance;
			}
		}
		static TXPStyleToolScrollBtn()
		{
			// Makes the unit class's static constructor run before this button type is used.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.XPActnCtrls).TypeHandle);
		}
		public TXPStyleToolScrollBtn(Component AOwner)
			: base(AOwner)
		{
		}
	}
}
