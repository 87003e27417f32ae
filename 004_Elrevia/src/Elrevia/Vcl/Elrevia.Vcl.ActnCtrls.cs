/*
 * Adds a 9-pixel drop-down strip to the right edge of an action-bar button. CalcBounds widens the
 * button by that amount, Paint draws a down arrow in the strip, and DrawFrame draws the main face
 * and the strip with separate pressed states. MouseOverDropDown tests the cursor against the
 * strip; MouseDown and Click use it to decide whether a press belongs to the strip. A strip click
 * goes to DropDownClick, which builds a popup of the class GetPopupClass returns and shows it
 * below the button. FDroppedDown is set by MouseDown and DropDownClick and is cleared on mouse
 * leave and after the popup call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Elrevia.Delphi;
using Elrevia.Delphi.System;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;

namespace Elrevia.Vcl
{
	// ActnCtrls
	[TUnitName("Elrevia.Vcl.ActnCtrls")]
	public class TCustomDropDownButton : TCustomButtonControl
	{
		// ActnCtrls.TCustomDropDownButton.FDroppedDown
		internal bool FDroppedDown;
		
		[MessageMethod(0xb014)]
		// ActnCtrls.TCustomDropDownButton.CMMouseleave(Self: ActnCtrls.TCustomDropDownButton; var Message: Messages.TMessage)
		public virtual void CMMouseleave(ref TMessage Message)
		{
			base.CMMouseLeave(ref Message);
			// Clearing the flag on leave stops DrawFrame from drawing the strip pressed once the
			// cursor is gone.
			FDroppedDown = false;
		}
		
		// ActnCtrls.TCustomDropDownButton.DrawFrame(Self: ActnCtrls.TCustomDropDownButton; ARect: Types.TRect; Down: bool)
		protected internal override void DrawFrame(TRect ARect, bool Down)
		{
			// Splits the rectangle at 9 pixels from the right; for Left 0 and Right 50 the face is
			// 0..41 and the strip is 41..50.
			ARect.Right = ARect.Right - 9;
			TRect b = ARect;
			int d;
			// The face looks pressed only when Down is set and the cursor is not over the strip.
			if(!Down || MouseOverDropDown())
			{
				d = 0;
			}
			else
			{
				d = 1;
			}
			base.DrawFrame(b, d != 0);
			ARect.Left = ARect.Right;
			ARect.Right = ARect.Right + 9;
			TRect g = ARect;
			int i;
			// The strip looks pressed when Down is set or while FDroppedDown holds.
			if(!Down && !FDroppedDown)
			{
				i = 0;
			}
			else
			{
				i = 1;
			}
			base.DrawFrame(g, i != 0);
		}
		
		[return: TAliasType(typeof(TCustomActionBar.ActionBarClass))]
		// ActnCtrls.TCustomDropDownButton.GetPopupClass(Self: ActnCtrls.TCustomDropDownButton)
		protected internal virtual TCustomActionBar.ActionBarClass GetPopupClass()
		{
			// The explicit cast throws InvalidCastException if the bar's style is not a
			// TActionBarStyleEx.
			TActionBarStyleEx a = (TActionBarStyleEx)ActionBar.Style();
			return a.GetPopupClass(ActionBar);
		}
		
		// ActnCtrls.TCustomDropDownButton.MouseDown(Self: ActnCtrls.TCustomDropDownButton; Button: Controls.TMouseButton; Shift: Classes.TShiftState; X: int; Y: int)
		protected internal override void MouseDown(TMouseButton Button, TShiftState Shift, int X, int Y)
		{
			base.MouseDown(Button, Shift, X, Y);
			if(MouseOverDropDown())
			{
				// Forcing bsUp after the base handler keeps the main face from drawing pressed
				// when the press lands on the strip.
				FState = TButtonState.bsUp;
			}
			TCustomDropDownButton a = this;
			int b;
			if(!MouseOverDropDown() || Button != TMouseButton.mbLeft)
			{
				b = 0;
			}
			else
			{
				b = 1;
			}
			// Only a left-button press over the strip marks the button as dropped down.
			a.FDroppedDown = b != 0;
		}
		
		// ActnCtrls.TCustomDropDownButton.MouseOverDropDown(Self: ActnCtrls.TCustomDropDownButton): bool
		protected internal bool MouseOverDropDown()
		{
			// The cursor is converted to client coordinates and tested against the rightmost 9
			// columns at full height.
			return Types.PtInRect(Types.Rect(ClientWidth - 9, 0, ClientWidth, ClientHeight), ScreenToClient(Elrevia.Vcl.Units.Controls.Mouse.CursorPos));
		}
		
		// ActnCtrls.TCustomDropDownButton.Paint(Self: ActnCtrls.TCustomDropDownButton)
		protected internal override void Paint()
		{
			base.Paint();
			if(Enabled)
			{
				Canvas.Pen.Color = ActionBar.ColorMap.FontColor;
			}
			else
			{
				Canvas.Pen.Color = ActionBar.ColorMap.DisabledFontColor;
			}
			// With ClientWidth 40 and ClientHeight 22, the arrow sits at (33, 10), inside the
			// strip 31..40.
			Elrevia.Vcl.Units.GraphUtil.DrawArrow(Canvas, TScrollDirection.sdDown, Types.Point(ClientWidth - 4 - 3, ClientHeight / 2 - 1), 2);
		}
		
		protected internal bool DroppedDown
		{
			get
			{
				return FDroppedDown;
			}
		}
		
		// ActnCtrls.TCustomDropDownButton.CalcBounds(Self: ActnCtrls.TCustomDropDownButton)
		public override void CalcBounds()
		{
			base.CalcBounds();
			// The strip is added after the base has sized the face, so the face keeps its computed
			// width.
			Width += 9;
		}
		
		// ActnCtrls.TCustomDropDownButton.Click(Self: ActnCtrls.TCustomDropDownButton)
		protected internal override void Click()
		{
			if(MouseOverDropDown())
			{
				DropDownClick();
			}
			else
			{
				base.Click();
			}
		}
		
		// ActnCtrls.TCustomDropDownButton.DropDownClick(Self: ActnCtrls.TCustomDropDownButton)
		public virtual void DropDownClick()
		{
			// The popup has no owner; the outer finally frees it even if setup or Popup throws.
			TCustomActionPopupMenu a = (TCustomActionPopupMenu)(GetPopupClass().CreateInstance(null) as TCustomActionBar);
			
			try
			{
				a.ActionClient = ActionClient;
				// ClientToScreen adds the client origin, and the code then subtracts Left again,
				// so the popup lands at the client origin's screen X, one pixel below the bottom.
				// For a client origin at screen (300,100) with Left 20 and Height 22, b is
				// (320,123) and the popup opens at (300,123).
				TPoint b = ClientToScreen(Types.Point(Left, Height + 1));
				a.ParentControl = this;
				// FDroppedDown stays true for the whole Popup call, so DrawFrame shows the strip
				// pressed while it runs.
				FDroppedDown = true;
				
				try
				{
					Flat = false;
					a.ColorMap = ActionBar.ColorMap;
					a.Popup(b.X - Left, b.Y);
				}
				finally
				{
					// Both flags are reset even if Popup throws; Flat ends up true whatever it was
					// before.
					FDroppedDown = false;
					Flat = true;
				}
				
			}
			finally
			{
				a.Free();
			}
		}
		
		static TCustomDropDownButton()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnCtrls).TypeHandle);
		}
		
		public TCustomDropDownButton(Component AOwner) : base(AOwner)
		{
		}
		
		[CLSCompliant(false)]
		[ComVisible(false)]
		public class CustomDropDownButtonFactory : TCustomButtonControl.CustomButtonControlFactory
		{
			// static instance of RTTI object for ActnCtrls.TCustomDropDownButton
			public static CustomDropDownButtonFactory Instance12;
			
			public CustomDropDownButtonFactory()
			{
				FInstanceTypeHandle = typeof(TCustomDropDownButton).TypeHandle;
				FClassParent = TCustomButtonControl.CustomButtonControlFactory.Instance11;
			}
			
			static CustomDropDownButtonFactory()
			{
				// RTTI object for ActnCtrls.TCustomDropDownButton
				Instance12 = new CustomDropDownButtonFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TCustomDropDownButton).TypeHandle);
			}
			
			public override object CreateInstance(Component AOwner)
			{
				return new TCustomDropDownButton(AOwner);
			}
		}
	}
}
