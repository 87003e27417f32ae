/*
 * Gives drop-down buttons, popup menus, menu expand buttons and menu-bar buttons a flat look built
 * from the action bar's colour map. The drop-down button replaces the base bevel with a
 * BtnFrameColor outline, fills with SelectedColor while hot, checked or dropped down, and draws
 * its glyph over an offset shadow. Its popup class is the popup menu defined here. The popup
 * paints its own one-pixel bevel in NCPaint, and together with TXPStyleMenuButton.DrawBackground
 * it draws a BtnSelectedColor line where the popup meets the menu button that opened it, so the
 * two look joined. PositionPopup nudges the popup one pixel to overlap its parent, and the popup
 * keeps a second shadow window for the opening button.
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
	// XPActnCtrls
	[TUnitName("Elrevia.Vcl.XPActnCtrls")]
	public class TXPStyleDropDownBtn : TCustomDropDownButton
	{
		// XPActnCtrls.TXPStyleDropDownBtn.DrawFrame(ARect: Types.TRect; Down: bool)
		protected internal override void DrawFrame(TRect ARect, bool Down)
		{
			// The base is never called, so no frame is drawn when the control is disabled, in
			// design mode, idle, or has no ActionClient.
			if(Enabled && !ActionBar.DesignMode)
			{
				if(MouseInControl || IsChecked() || DroppedDown)
				{
					if((ActionClient != null))
					{
						Canvas.Brush.Style = TBrushStyle.bsClear;
						Canvas.Pen.Color = ActionBar.ColorMap.BtnFrameColor;
						// For Right 50 the face outline covers 0..41 and the strip outline covers
						// 40..50; the one-pixel overlap gives the two boxes a single shared edge.
						ARect.Right = ARect.Right - 9;
						Canvas.Rectangle(ARect);
						ARect.Left = ARect.Right - 1;
						ARect.Right = ARect.Right + 9;
						Canvas.Rectangle(ARect);
					}
				}
			}
		}
		
		// XPActnCtrls.TXPStyleDropDownBtn.DrawBackground(PaintRect: Types.TRect)
		protected internal override void DrawBackground(ref TRect PaintRect)
		{
			// Uses the same conditions as DrawFrame, so the SelectedColor fill always appears
			// together with the outline.
			if(Enabled && !ActionBar.DesignMode && (MouseInControl || IsChecked() || DroppedDown) && (ActionClient != null))
			{
				Canvas.Brush.Color = ActionBar.ColorMap.SelectedColor;
			}
			else
			{
				Canvas.Brush.Color = ActionBar.ColorMap.Color;
			}
			base.DrawBackground(ref PaintRect);
		}
		
		[return: TAliasType(typeof(TCustomActionBar.ActionBarClass))]
		// XPActnCtrls.TXPStyleDropDownBtn.GetPopupClass()
		protected internal override TCustomActionBar.ActionBarClass GetPopupClass()
		{
			// Returns the popup factory directly instead of asking the bar's style as the base
			// does.
			return TXPStylePopupMenu.PopupMenuFactory.Instance24;
		}
		
		// XPActnCtrls.TXPStyleDropDownBtn.DrawGlyph(Location: Types.TPoint)
		protected internal override void DrawGlyph([In] TPoint Location)
		{
			TBitmap a;
			TColor b;
			TCustomActionList d;
			TPoint f = Location;
			// The shadow pass runs only for an enabled, hot, unchecked button with a glyph outside
			// design mode.
			if((((((((((((!ActionBar.DesignMode) && MouseInControl)) && !IsChecked()))) && Enabled))) && ActionClient.HasGlyph())))
			{
				// The brush colour is saved so the finally can restore it after the shadow is
				// drawn with a darker brush.
				b = Canvas.Brush.Color;
				a = new TBitmap();
				
				try
				{
					if((Action != null))
					{
						d = ((Action as TAction) as TAction).ActionList;
						if(d.Images.GetBitmap(ActionClient.ImageIndex, a))
						{
							// The shadow brush is SelectedColor darkened by 50 and is drawn at one
							// pixel down and to the right of the glyph position.
							Canvas.Brush.Color = Elrevia.Vcl.Units.GraphUtil.GetShadowColor(ActionBar.ColorMap.SelectedColor, -50);
							a.Width = d.Images.Width;
							a.Height = d.Images.Width;
							Elrevia.Vcl.Units.Windows.DrawState(Canvas.Handle, Canvas.Brush.Handle, null, (int)(a.Handle), 0, (int)(f.X + 1), (int)(f.Y + 1), 0, 0, 0x0084u);
						}
					}
				}
				finally
				{
					a.Free();
					Canvas.Brush.Color = b;
				}
				
				// This always holds here because the outer condition already requires an unchecked
				// button. It lifts the glyph one pixel up-left, two pixels away from its shadow.
				if(!IsChecked())
				{
					f.X = f.X - 1;
					f.Y = f.Y - 1;
				}
			}
			// A pressed look moves the glyph back down-right; a hot button pressed with the mouse
			// ends at its original position, since the -1 and +1 cancel.
			if(((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) == 0) && (FState == TButtonState.bsDown) && !IsChecked() && Elrevia.Vcl.Units.XPActnCtrls.IsMouseButtonPressed())
			{
				f.X = f.X + 1;
				f.Y = f.Y + 1;
			}
			base.DrawGlyph(f);
		}
		
		static TXPStyleDropDownBtn()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.XPActnCtrls).TypeHandle);
		}
		
		public TXPStyleDropDownBtn(Component AOwner) : base(AOwner)
		{
		}
		
		[CLSCompliant(false)]
		[ComVisible(false)]
		public class DropDownButtonFactory : TCustomDropDownButton.CustomDropDownButtonFactory
		{
			// static instance of RTTI object for XPActnCtrls.TXPStyleDropDownBtn
			public static DropDownButtonFactory Instance22;
			
			public DropDownButtonFactory()
			{
				FInstanceTypeHandle = typeof(TXPStyleDropDownBtn).TypeHandle;
				FClassParent = TCustomDropDownButton.CustomDropDownButtonFactory.Instance12;
			}
			
			static DropDownButtonFactory()
			{
				// RTTI object for XPActnCtrls.TXPStyleDropDownBtn
				Instance22 = new DropDownButtonFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TXPStyleDropDownBtn).TypeHandle);
			}
			
			public override object CreateInstance(Component AOwner)
			{
				return new TXPStyleDropDownBtn(AOwner);
			}
		}
	}
	
	// XPActnCtrls
	[TUnitName("Elrevia.Vcl.XPActnCtrls")]
	public class TXPStylePopupMenu : TCustomActionPopupMenu
	{
		// XPActnCtrls.TXPStylePopupMenu.FBtnShadow
		internal TShadowWindow FBtnShadow;
		
		/// <summary>
		/// Makes expand buttons in this popup the XP-style expand button below.
		/// </summary>
		[return: TAliasType(typeof(TCustomMenuExpandBtn.CustomMenuExpandBtnFactory))]
		// XPActnCtrls.TXPStylePopupMenu.GetExpandBtnClass()
		protected internal override TCustomMenuExpandBtn.CustomMenuExpandBtnFactory GetExpandBtnClass()
		{
			return TXPStyleExpandBtn.ExpandBtnFactory.Instance23;
		}
		
		// XPActnCtrls.TXPStylePopupMenu.NCPaint(DC: HDC)
		protected internal override void NCPaint([HDC] uint DC)
		{
			TRect a;
			int b;
			TRect d;
			// The window rectangle is mapped from the screen into client coordinates, then both
			// rectangles are shifted so the window's top-left is (0,0). Example: a 150x300 window
			// with a 2-pixel border gives a = (-2,-2,148,298) and client (0,0,146,296); after the
			// shifts the client is (2,2,148,298) and a is (0,0,150,300).
			Elrevia.Vcl.Units.Windows.GetClientRect(Handle, out d);
			Elrevia.Vcl.Units.Windows.GetWindowRect(Handle, out a);
			Elrevia.Vcl.Units.Windows.MapWindowPoints(0, Handle, ref a, 2);
			Types.OffsetRect(ref d, -a.Left, -a.Top);
			// Excluding the client area leaves only the border ring paintable on this DC.
			Elrevia.Vcl.Units.Windows.ExcludeClipRect(DC, d.Left, d.Top, d.Right, d.Bottom);
			Types.OffsetRect(ref a, -a.Left, -a.Top);
			// The canvas's own handle is kept and put back in the finally, because the canvas is
			// temporarily pointed at the non-client DC.
			b = (int)(Canvas.Handle);
			
			try
			{
				Canvas.Handle = DC;
				Canvas.Pen.Width = 1;
				// Draws four nested one-pixel lines: outer and inner top-left at offsets 0 and 1,
				// then outer and inner bottom-right at Right/Bottom minus 1 and minus 2.
				Canvas.Pen.Color = ColorMap.FrameTopLeftOuter;
				Canvas.MoveTo(a.Right, a.Top);
				Canvas.LineTo(a.Left, a.Top);
				Canvas.LineTo(a.Left, a.Bottom);
				Canvas.Pen.Color = ColorMap.FrameTopLeftInner;
				Canvas.MoveTo(a.Right - 1, a.Top + 1);
				Canvas.LineTo(a.Left + 1, a.Top + 1);
				Canvas.LineTo(a.Left + 1, a.Bottom - 2);
				Canvas.Pen.Color = ColorMap.FrameBottomRightOuter;
				Canvas.MoveTo(a.Right - 1, a.Top);
				Canvas.LineTo(a.Right - 1, a.Bottom - 1);
				Canvas.LineTo(a.Left - 1, a.Bottom - 1);
				Canvas.Pen.Color = ColorMap.FrameBottomRightInner;
				Canvas.MoveTo(a.Right - 2, a.Top + 1);
				Canvas.LineTo(a.Right - 2, a.Bottom - 2);
				Canvas.LineTo(a.Left, a.Bottom - 2);
				// The joining line is drawn only when the popup belongs to a TXPStyleMenuButton
				// and BtnSelectedColor would differ from the frame edge it overwrites.
				if((ActionClient != null) && (ColorMap.BtnSelectedColor != ColorMap.FrameTopLeftOuter) && (((ParentControl as TXPStyleMenuButton) as TXPStyleMenuButton) != null))
				{
					TPoint f = ParentControl.Parent.ClientToScreen(ParentControl.BoundsRect.TopLeft);
					// BoundsRect is compared with a screen Y, so the popup's bounds are treated as
					// screen-based. A popup ending at or above the button's top opened upward, and
					// the line goes on its bottom row; otherwise it goes on row 0.
					if((BoundsRect.Bottom <= f.Y))
					{
						f.Y = a.Bottom - 1;
					}
					else
					{
						f.Y = 0;
					}
					// f.X - Left turns the button's screen X into popup-window X; the line spans
					// the button's width minus one pixel at each end.
					Canvas.MoveTo(f.X - Left + 1, f.Y);
					Canvas.Pen.Color = ColorMap.BtnSelectedColor;
					Canvas.LineTo(f.X - Left + ParentControl.Width - 1, f.Y);
				}
				
			}
			finally
			{
				Canvas.Handle = (uint)(b);
			}
		}
		
		// XPActnCtrls.TXPStylePopupMenu.PositionPopup(AnOwner: ActnCtrls.TCustomActionBar; ParentItem: ActnCtrls.TCustomActionControl)
		protected internal override void PositionPopup(TCustomActionBar AnOwner, TCustomActionControl ParentItem)
		{
			base.PositionPopup(AnOwner, ParentItem);
			// A submenu that opened to the right of its parent bar is snapped to the bar's right
			// edge minus one, so the borders overlap by a pixel.
			if(((ParentItem as TCustomMenuItem) != null) && (Left > ParentItem.Parent.BoundsRect.Left))
			{
				Left = ParentItem.Parent.BoundsRect.Right - 1;
			}
			else if(((ParentItem as TCustomMenuButton) != null))
			{
				// A popup under a menu button is pulled one pixel left only when it starts right
				// of the button's left edge.
				if((Left > ParentItem.BoundsRect.Left))
				{
					Left = Left - 1;
				}
			}
		}
		
		// XPActnCtrls.TXPStylePopupMenu.VisibleChanging()
		protected internal override void VisibleChanging()
		{
			// Repaints the opening button before the base changes visibility, so its selected and
			// joined look follows the popup.
			if(((ParentControl as TCustomButtonControl) as TCustomButtonControl) != null)
			{
				ParentControl.Invalidate();
			}
			base.VisibleChanging();
		}
		
		// XPActnCtrls.TXPStylePopupMenu.DisplayShadow()
		protected internal override void DisplayShadow()
		{
			base.DisplayShadow();
			if((Shadow && !DesignMode))
			{
				// The extra shadow window is created once, and only when the client's control is a
				// menu button; later calls reuse it.
				if((ActionClient != null) && (ActionClient as TActionClientItem) != null && ((ActionClient as TActionClientItem).Control as TCustomMenuButton) != null && (FBtnShadow == null))
				{
					FBtnShadow = new TShadowWindow(this, default(TControlSide), default(ResultKind));
				}
				if((FBtnShadow != null))
				{
					// The shadow is reattached on each display, so it follows whichever control
					// the current client item has.
					FBtnShadow.Control = (ActionClient as TActionClientItem).Control;
				}
			}
		}
		
		// XPActnCtrls.TXPStylePopupMenu.HideShadow()
		protected internal override void HideShadow()
		{
			base.HideShadow();
			if((FBtnShadow != null))
			{
				FBtnShadow.Hide();
			}
		}
		
		public TXPStylePopupMenu(Component AOwner) : base(AOwner)
		{
			// The vertical margin is zeroed for this popup style.
			VertMargin = 0;
		}
		
		// XPActnCtrls.TXPStylePopupMenu.Destroy()
		public override void Dispose()
		{
			if(!Disposed_)
			{
				// FreeAndNil takes a ref object, so the field is passed through an object local
				// and the nulled result is copied back.
				object a = FBtnShadow;
				SysUtils.FreeAndNil(ref a);
				FBtnShadow = a as TShadowWindow;
				base.Dispose();
				// The Disposed_ guard makes a repeated Dispose do nothing.
				Disposed_ = true;
			}
		}
		
		static TXPStylePopupMenu()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.XPActnCtrls).TypeHandle);
		}
		
		[CLSCompliant(false)]
		[ComVisible(false)]
		public class PopupMenuFactory : TCustomActionPopupMenu.PopupMenuFactory
		{
			// static instance of RTTI object for XPActnCtrls.TXPStylePopupMenu
			public static PopupMenuFactory Instance24;
			
			public PopupMenuFactory()
			{
				FInstanceTypeHandle = typeof(TXPStylePopupMenu).TypeHandle;
				FClassParent = TCustomActionPopupMenu.PopupMenuFactory.Instance9;
			}
			
			static PopupMenuFactory()
			{
				// RTTI object for XPActnCtrls.TXPStylePopupMenu
				Instance24 = new PopupMenuFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TXPStylePopupMenu).TypeHandle);
			}
			
			public override object CreateInstance(Component AOwner)
			{
				return new TXPStylePopupMenu(AOwner);
			}
		}
	}
	
	// XPActnCtrls
	[TUnitName("Elrevia.Vcl.XPActnCtrls")]
	public class TXPStyleExpandBtn : TCustomMenuExpandBtn
	{
		// XPActnCtrls.TXPStyleExpandBtn.DrawBackground(PaintRect: Types.TRect)
		protected internal override void DrawBackground(ref TRect PaintRect)
		{
			// Fills the whole area with MenuColor, then a left strip up to x = 24 with
			// BtnSelectedColor; the base is never called.
			Canvas.Brush.Color = Menu.ColorMap.MenuColor;
			Canvas.FillRect(PaintRect);
			TRect a = PaintRect;
			a.Right = 24;
			Canvas.Brush.Color = Menu.ColorMap.BtnSelectedColor;
			Canvas.FillRect(a);
			if((FState == TButtonState.bsDown) || !Flat || MouseInControl || IsChecked())
			{
				// For PaintRect (0,0,100,20) this gives (0,1,100,21) and then (2,5,98,17). The
				// shrunk rectangle is passed back to the caller through ref.
				Types.OffsetRect(ref PaintRect, 0, 1);
				Elrevia.Vcl.Units.Windows.InflateRect(ref PaintRect, -2, -4);
				Canvas.Brush.Color = Menu.ColorMap.SelectedColor;
				Canvas.FillRect(PaintRect);
			}
		}
		
		// XPActnCtrls.TXPStyleExpandBtn.DrawFrame(ARect: Types.TRect; Down: bool)
		protected internal override void DrawFrame(TRect ARect, bool Down)
		{
			if(Enabled)
			{
				// Applies the same offset and inset as DrawBackground, so the outline surrounds
				// exactly the SelectedColor fill.
				if((FState == TButtonState.bsDown) || !Flat || MouseInControl || IsChecked())
				{
					Types.OffsetRect(ref ARect, 0, 1);
					Elrevia.Vcl.Units.Windows.InflateRect(ref ARect, -2, -4);
					Canvas.Pen.Color = ActionBar.ColorMap.BtnFrameColor;
					Canvas.Rectangle(ARect);
				}
			}
		}
		
		static TXPStyleExpandBtn()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.XPActnCtrls).TypeHandle);
		}
		
		public TXPStyleExpandBtn(Component AOwner) : base(AOwner)
		{
		}
		
		[CLSCompliant(false)]
		[ComVisible(false)]
		public class ExpandBtnFactory : TCustomMenuExpandBtn.CustomMenuExpandBtnFactory
		{
			// static instance of RTTI object for XPActnCtrls.TXPStyleExpandBtn
			public static ExpandBtnFactory Instance23;
			
			public ExpandBtnFactory()
			{
				FInstanceTypeHandle = typeof(TXPStyleExpandBtn).TypeHandle;
				FClassParent = TCustomMenuExpandBtn.CustomMenuExpandBtnFactory.Instance14;
			}
			
			static ExpandBtnFactory()
			{
				// RTTI object for XPActnCtrls.TXPStyleExpandBtn
				Instance23 = new ExpandBtnFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TXPStyleExpandBtn).TypeHandle);
			}
			
			public override object CreateInstance(Component AOwner)
			{
				return new TXPStyleExpandBtn(AOwner);
			}
		}
	}
	
	// XPActnCtrls
	[TUnitName("Elrevia.Vcl.XPActnCtrls")]
	public class TXPStyleMenuButton : TCustomMenuButton
	{
		// XPActnCtrls.TXPStyleMenuButton.DrawBackground(PaintRect: Types.TRect)
		protected internal override void DrawBackground(ref TRect PaintRect)
		{
			// Color is the fallback brush when none of the selected cases below applies.
			Canvas.Brush.Color = ActionBar.ColorMap.Color;
			if(((ActionBar as TCustomActionMenuBar) != null) && (ActionBar as TCustomActionMenuBar).InMenuLoop)
			{
				if(Selected)
				{
					if((ActionClient.ChildActionBar == null))
					{
						// Without an open child bar, the selected look is drawn only when the root
						// menu's popup stack holds exactly one entry.
						if((Menu.RootMenu.PopupStack.Count() == 1))
						{
							DrawSelectedFrame(ref PaintRect, this);
							Canvas.Brush.Color = Menu.ColorMap.SelectedColor;
						}
					}
					else
					{
						// With a child bar open, the button is filled with BtnSelectedColor and
						// outlined in FrameTopLeftOuter, matching the popup's outer bevel.
						Canvas.Brush.Color = Menu.ColorMap.BtnSelectedColor;
						Canvas.Pen.Color = ActionBar.ColorMap.FrameTopLeftOuter;
						Canvas.Rectangle(0, 0, Width, Height);
						TPoint a = Parent.ClientToScreen(BoundsRect.TopLeft);
						// A button at or below the child bar's bottom means the popup opened
						// above, so the joining line goes on row 0; otherwise it goes on the
						// bottom row, Height - 1. This mirrors the line the popup's NCPaint draws.
						if((a.Y >= ActionClient.ChildActionBar.BoundsRect.Bottom))
						{
							a.Y = 0;
						}
						else
						{
							a.Y = Height - 1;
						}
						Canvas.Pen.Color = ActionBar.ColorMap.BtnSelectedColor;
						Canvas.MoveTo(1, a.Y);
						Canvas.LineTo(Width - 1, a.Y);
						// Shrinking the rectangle by one keeps the base background inside the
						// drawn border.
						Elrevia.Vcl.Units.Windows.InflateRect(ref PaintRect, -1, -1);
					}
				}
			}
			else
			{
				if(MouseInControl)
				{
					DrawSelectedFrame(ref PaintRect, this);
				}
			}
			base.DrawBackground(ref PaintRect);
		}
		
		// XPActnCtrls.TXPStyleMenuButton.DrawText(ARect: Types.TRect; Flags: Controls.TTextFormat; Text: string)
		protected internal override void DrawText(ref TRect ARect, ref uint Flags, string Text)
		{
			// Moves the caption one pixel right before the base draws it.
			Types.OffsetRect(ref ARect, 1, 0);
			base.DrawText(ref ARect, ref Flags, Text);
		}
		
		static TXPStyleMenuButton()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.XPActnCtrls).TypeHandle);
		}
		
		public TXPStyleMenuButton(Component AOwner) : base(AOwner)
		{
		}
		
		/// <summary>
		/// A shared helper for both hot cases: it fills the whole control with SelectedColor inside
		/// a BtnFrameColor border and returns PaintRect shrunk by one through ref.
		/// </summary>
		private static void DrawSelectedFrame([In] ref TRect PaintRect, [In] TXPStyleMenuButton Self)
		{
			Self.Canvas.Brush.Color = Self.Menu.ColorMap.SelectedColor;
			Self.Canvas.Pen.Color = Self.ActionBar.ColorMap.BtnFrameColor;
			Self.Canvas.Rectangle(0, 0, Self.Width, Self.Height);
			Elrevia.Vcl.Units.Windows.InflateRect(ref PaintRect, -1, -1);
		}
		
		[CLSCompliant(false)]
		[ComVisible(false)]
		public class MenuButtonFactory : TCustomMenuButton.CustomMenuButtonFactory
		{
			// static instance of RTTI object for XPActnCtrls.TXPStyleMenuButton
			public static MenuButtonFactory Instance;
			
			public MenuButtonFactory()
			{
				FInstanceTypeHandle = typeof(TXPStyleMenuButton).TypeHandle;
				FClassParent = TCustomMenuButton.CustomMenuButtonFactory.Instance;
			}
			
			static MenuButtonFactory()
			{
				// RTTI object for XPActnCtrls.TXPStyleMenuButton
				Instance = new MenuButtonFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TXPStyleMenuButton).TypeHandle);
			}
			
			public override object CreateInstance(Component AOwner)
			{
				return new TXPStyleMenuButton(AOwner);
			}
		}
	}
}
