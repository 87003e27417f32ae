/*
 * Provides XP-style versions of four action-bar pieces: the add/remove item listed in a customize
 * popup, a bare action-bar host, the customize popup itself and a toolbar scroll button. Each
 * class is paired with a nested factory. The factory's static constructor creates its single
 * Instance, and its constructor records which type it builds and the factory it derives from.
 * CreateInstance constructs the control with the given owner. The popup hands out the XP
 * add/remove factory and the XP color map factory, so the items it creates pick up these drawing
 * overrides. Every paint override takes its colors from a ColorMap and then defers to the base
 * drawing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Vcl;

namespace Elrevia.Vcl
{
	#region TXPStyleAddRemoveItem
	[TUnitName("Elrevia.Vcl.XPActnCtrls")]
	public class TXPStyleAddRemoveItem : TCustomAddRemoveItem
	{
		static TXPStyleAddRemoveItem()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.XPActnCtrls).TypeHandle);
		}
		
		public TXPStyleAddRemoveItem(System.ComponentModel.Component AOwner): base(AOwner)
		{
		}
		
		/// <summary>
		/// Paints in two passes. First the glyph column, ending at x = 44, gets the unused or
		/// button-selected color. Then the rest, from R.Left onward, gets the menu or selected
		/// color. When PaintRect.Left is 0, R.Left becomes 44 - 0 = 44, so the two fills meet
		/// exactly.
		/// </summary>
		protected internal override void DrawBackground(ref TRect PaintRect)
		{
			if (ActionClient != null)
			{
				if (ActionClient.Color != TColor.clDefault)
				{
					Canvas.Brush.Color = ActionClient.Color;
				}
				TRect TempRect;
				TRect R = PaintRect;
				TRect Temp = TextBounds;
				if (Temp.Left > GlyphPos.X)
					R.Left = 0;
				TempRect = PaintRect;
				TRect Temp_1 = TextBounds;
				if (Temp_1.Left > GlyphPos.X)
					TempRect.Right = TextBounds.Left - 3;
				else
					TempRect.Right = TextBounds.Right + 3;
				TempRect.Right = 44;
				R.Left = (TempRect.Right - TempRect.Left);
				if (ActionClient.Unused())
					Canvas.Brush.Color = Menu.ColorMap.UnusedColor;
				else
					Canvas.Brush.Color = Menu.ColorMap.BtnSelectedColor;
				// The column is filled before R, so the selected-color pass can draw its frame
				// over the full paint rect afterward.
				base.DrawBackground( ref TempRect);
				Canvas.Brush.Color = Menu.ColorMap.MenuColor;
				// This is true when the item is selected and is either enabled or not
				// MouseSelected. The same test is repeated below to decide on the frame.
				if (((Selected && Enabled) || (Selected && !(MouseSelected))))
				{
					Canvas.Brush.Color = Menu.ColorMap.SelectedColor;
					// Shrinking the right edge by one pixel keeps the right side of the frame
					// inside the item.
					PaintRect.Right = PaintRect.Right - 1;
				}
				base.DrawBackground( ref R);
				if (((Selected && Enabled) || (Selected && !(MouseSelected))))
				{
					Canvas.FillRect(PaintRect);
					Canvas.Brush.Color = ActionBar.ColorMap.BtnFrameColor;
					Canvas.FrameRect(PaintRect);
				}
			}
		}
		
		/// <summary>
		/// The first branch handles a checked custom action with no image: it draws a highlighted
		/// box when IsChecked and then a check mark. The second branch draws the real glyph, offset
		/// to suit the selection state. After either branch, a second check box is drawn if the
		/// matching item on the root menu's bar is visible.
		/// </summary>
		protected internal override void DrawGlyph([In] TPoint Location)
		{
			if (ActionClient != null && !ActionClient.HasGlyph() && ((Action as TCustomAction)) != null && ((Action as TCustomAction)).Checked)
			{
				if (IsChecked())
				{
					// The box spans from one pixel left of the glyph to 20 pixels past it, leaving
					// a one-pixel gap at the top and bottom.
					TRect R = Elrevia.Vcl.Units.Types.Rect(Location.X - 1, 1, Location.X + 20, Height - 1);
					Canvas.Brush.Color = Menu.ColorMap.SelectedColor;
					Canvas.FillRect(R);
					Canvas.Pen.Color = ActionBar.ColorMap.BtnFrameColor;
					Canvas.Rectangle(R);
				}
				Canvas.Pen.Color = Menu.ColorMap.FontColor;
				Elrevia.Vcl.Units.GraphUtil.DrawCheck(Canvas, Elrevia.Vcl.Units.Types.Point(Location.X + 6, Location.Y + 3), 2, true);
			}
			else
			{
				if (IsChecked())
				{
					TRect R_1 = Elrevia.Vcl.Units.Types.Rect(Location.X - 1, 1, Location.X + 20, Height - 1);
					Canvas.Brush.Color = Menu.ColorMap.SelectedColor;
					Canvas.Pen.Color = ActionBar.ColorMap.BtnFrameColor;
					Canvas.Rectangle(R_1);
				}
				// The brush color is saved here because both paths below change it, and it is put
				// back at the end.
				TColor OldColor = Canvas.Brush.Color;
				if (((Selected && Enabled) || (Selected && !(MouseSelected))))
					Canvas.Brush.Color = Menu.ColorMap.SelectedColor;
				else
					Canvas.Brush.Color = Menu.ColorMap.BtnSelectedColor;
				TPoint P = Location;
				if (Selected && Enabled && ActionClient.HasGlyph())
				{
					TColor NewColor = Canvas.Brush.Color;
					// The try/finally frees the temporary bitmap and restores the brush even if
					// fetching or drawing the image throws.
					TBitmap tBitmap = new TBitmap();
					try
					{
						Canvas.Brush.Color = TColor.clBtnShadow;
						TCustomActionList tCustomActionList = ((Action as TAction)).ActionList;
						if (tCustomActionList.Images.GetBitmap(ActionClient.ImageIndex, tBitmap))
						{
							tBitmap.Width = tCustomActionList.Images.Width;
							tBitmap.Height = tCustomActionList.Images.Width;
							// Draws the image at (3, 2) past the glyph origin with the shadow
							// brush. The base glyph is then drawn one pixel right of the origin,
							// which leaves the shadow visible.
							Elrevia.Vcl.Units.Windows.DrawState(Canvas.Handle, Canvas.Brush.Handle, null, (int) tBitmap.Handle, 0, P.X + 3, P.Y + 2, 0, 0, 132);
						}
					}
					finally
					{
						tBitmap.Free();
						Canvas.Brush.Color = NewColor;
					}
					P.X = P.X + 1;
					base.DrawGlyph(P);
				}
				else
				{
					P.X = P.X + 2;
					P.Y = P.Y + 1;
					base.DrawGlyph(P);
				}
				Canvas.Brush.Color = OldColor;
			}
			// Looks up the item with the same Index on the root menu's bar and checks its Visible
			// flag.
			if (Menu.RootMenu.ParentControl.ActionBar.ActionClient.Items[ActionClient.Index].Visible)
			{
				TRect R_1 = Elrevia.Vcl.Units.Types.Rect(1, 1, 18, Height - 1);
				Canvas.Brush.Color = Menu.ColorMap.SelectedColor;
				Canvas.FillRect(R_1);
				Canvas.Pen.Color = ActionBar.ColorMap.BtnFrameColor;
				Canvas.Rectangle(R_1);
				Canvas.Pen.Color = Menu.ColorMap.FontColor;
				// The mark is placed 5 pixels into the box and centered vertically: with Height
				// 22, it lands at (6, 10).
				Elrevia.Vcl.Units.GraphUtil.DrawCheck(Canvas, Elrevia.Vcl.Units.Types.Point(R_1.Left + 5, Height / 2 - 1), 2, true);
			}
		}
		
		protected internal override void DrawSeparator([In] int Offset)
		{
			// A selected separator is filled first with whatever brush is current.
			if (Selected)
				Canvas.FillRect(ClientRect);
			TPenRecall penRecall;
			// The recall objects capture the brush and pen, and the finally block frees them so
			// the canvas ends up as it was before this call.
			TBrushRecall brushRecall = new TBrushRecall(Canvas.Brush);
			penRecall = new TPenRecall(Canvas.Pen);
			try
			{
				if (ActionClient != null && ActionClient.Unused() && !(Transparent))
					Canvas.Brush.Style = TBrushStyle.bsSolid;
				else
				{
					Canvas.Brush.Color = Color;
					TRect TempRect = BoundsRect;
					Elrevia.Vcl.Units.Windows.DrawEdge(Canvas.Handle, ref TempRect, 4, 1);
					Elrevia.Vcl.Units.Windows.DrawEdge(Canvas.Handle, ref TempRect, 4, 4);
				}
				Canvas.Pen.Color = TColor.clBtnShadow;
				// The rule starts at x = 32, past the glyph column, and runs at half height: with
				// ClientHeight 3, it is drawn at y = 1.
				Canvas.MoveTo(32, ClientHeight / 2);
				Canvas.LineTo(ClientWidth, ClientHeight / 2);
			}
			finally
			{
				brushRecall.Free();
				penRecall.Free();
			}
		}
		
		protected internal override void DrawText(ref TRect Rect, ref uint Flags, string Text)
		{
			string origText = Text;
			// Pos is 1-based and returns 0 when there is no match, so only the first '&' is
			// removed. For example, "&File" becomes "File" when the bar doesn't keep hot keys.
			if (Parent is TCustomActionBar && !((Parent as TCustomActionBar)).PersistentHotKeys && Elrevia.Delphi.Units.System.Pos("&", origText) > 0)
				Elrevia.Delphi.Units.System.Delete( ref origText, Elrevia.Delphi.Units.System.Pos("&", origText), 1);
			Text = origText;
			// Moves the text 6 pixels right, clear of the glyph column.
			Elrevia.Vcl.Units.Types.OffsetRect(ref Rect, 6, 0);
			if (Enabled)
				Canvas.Font.Color = Menu.ColorMap.FontColor;
			else
				Canvas.Font.Color = Menu.ColorMap.DisabledFontColor;
			base.DrawText( ref Rect, ref Flags, Text);
		}

		/// <summary>
		/// The empty body means no unused-item edges are drawn.
		/// </summary>
		protected internal override void DrawUnusedEdges()
		{
		}
		
		/// <summary>
		/// Separators get a fixed height of 3 pixels. Other items take the base height plus 2, so
		/// 20 becomes 22.
		/// </summary>
		public override void CalcBounds()
		{
			base.CalcBounds();
			if (Separator)
				Height = 3;
			else
				Height = Height + 2;
		}

		[CLSCompliant(false), ComVisible(false)]
		public class AddRemoveItemFactory : TCustomAddRemoveItem.AddRemoveItemFactoryBase
		{
			#region Construction
			
			public static AddRemoveItemFactory Instance;
			
			static AddRemoveItemFactory()
			{
				// Instance is assigned before the item's class constructor runs, so the factory
				// already exists once that code executes.
				Instance = new AddRemoveItemFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TXPStyleAddRemoveItem).TypeHandle);
			}
			
			public AddRemoveItemFactory()
			{
				base.FInstanceTypeHandle = typeof(TXPStyleAddRemoveItem).TypeHandle;
				// Links this factory to the base item's factory, forming the parent chain.
				base.FClassParent = TCustomAddRemoveItem.AddRemoveItemFactoryBase.Instance;
			}
			
			#endregion
			
			#region Methods
			
			public override object CreateInstance(System.ComponentModel.Component AOwner)
			{
				TXPStyleAddRemoveItem tXPStyleAddRemoveItem = new TXPStyleAddRemoveItem(AOwner);
				return tXPStyleAddRemoveItem;
			}

			#endregion
		}
	}
	#endregion

	#region ActionBarHost
	/// <summary>
	/// Adds nothing to TCustomActionBar except its own factory.
	/// </summary>
	internal class ActionBarHost : TCustomActionBar
	{
		static ActionBarHost()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.XPActnCtrls).TypeHandle);
		}

		public ActionBarHost(System.ComponentModel.Component AOwner): base(AOwner)
		{
		}

		[CLSCompliant(false), ComVisible(false)]
		protected internal class ActionBarFactory : TCustomActionBar.ActionBarClass
		{
			#region Construction
			
			public static ActionBarFactory Instance25;
			
			static ActionBarFactory()
			{
				Instance25 = new ActionBarFactory();
				RuntimeHelpers.RunClassConstructor(typeof(ActionBarHost).TypeHandle);
			}
			
			public ActionBarFactory()
			{
				// Records ActionBarHost as the built type, with the plain action-bar factory as
				// its parent.
				base.FInstanceTypeHandle = typeof(ActionBarHost).TypeHandle;
				base.FClassParent = TCustomActionBar.ActionBarClass.Instance;
			}
			
			#endregion
			#region Methods
			
			public override object CreateInstance(System.ComponentModel.Component AOwner)
			{
				ActionBarHost actionBarHost = new ActionBarHost(AOwner);
				return actionBarHost;
			}

			#endregion
		}
	}
	#endregion

	#region TXPStyleCustomizePopup

	[TUnitName("Elrevia.Vcl.XPActnCtrls")]
	public class TXPStyleCustomizePopup : TCustomizeActionToolBar
	{
		static TXPStyleCustomizePopup()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.XPActnCtrls).TypeHandle);
		}
		
		public TXPStyleCustomizePopup(System.ComponentModel.Component AOwner): base(AOwner)
		{
			// Removes the vertical margin so the items sit directly against the border drawn in
			// NCPaint.
			VertMargin = 0;
		}
		
		/// <summary>
		/// Paints only the non-client border. Take a window with a one-pixel frame: mapping its
		/// rect into client coordinates gives W.Left = -1, so R is moved by +1 into window
		/// coordinates. R is then excluded from the clip, and W is shifted to start at 0.
		/// </summary>
		protected internal override void NCPaint([HDC] uint DC)
		{
			TRect R;
			TRect W;
			Elrevia.Vcl.Units.Windows.GetClientRect(Handle, out R);
			Elrevia.Vcl.Units.Windows.GetWindowRect(Handle, out W);
			Elrevia.Vcl.Units.Windows.MapWindowPoints(0, Handle, ref W, 2);
			Elrevia.Vcl.Units.Types.OffsetRect(ref R, -W.Left, -W.Top);
			Elrevia.Vcl.Units.Windows.ExcludeClipRect(DC, R.Left, R.Top, R.Right, R.Bottom);
			Elrevia.Vcl.Units.Types.OffsetRect(ref W, -W.Left, -W.Top);
			try
			{
				// The canvas borrows the caller's DC, and the finally block resets Handle to 0 so
				// the canvas does not hold onto it.
				Canvas.Handle = DC;
				Canvas.Pen.Color = ColorMap.FrameTopLeftOuter;
				Canvas.Brush.Color = ColorMap.Color;
				Canvas.Rectangle(W);
				Canvas.Pen.Color = ColorMap.BtnSelectedColor;
				Canvas.MoveTo(1, 1);
				// A one-pixel line in the button-selected color runs down the inner left edge.
				Canvas.LineTo(1, Height - 1);
			}
			finally
			{
				Elrevia.Vcl.Units.Windows.IntersectClipRect(Canvas.Handle, W.Left, W.Top, W.Right, W.Bottom);
				Canvas.Handle = 0;
			}
		}
		
		[return: TAliasType(typeof(TCustomAddRemoveItem.AddRemoveItemFactoryBase))]
		protected internal override TCustomAddRemoveItem.AddRemoveItemFactoryBase GetAddRemoveItemClass()
		{
			TCustomAddRemoveItem.AddRemoveItemFactoryBase tCustomAddRemoveItem = TXPStyleAddRemoveItem.AddRemoveItemFactory.Instance;
			return tCustomAddRemoveItem;
		}
		
		[return: TAliasType(typeof(TCustomActionBarColorMap.ColorMapFactoryBase))]
		protected internal override TCustomActionBarColorMap.ColorMapFactoryBase GetDefaultColorMapClass()
		{
			TCustomActionBarColorMap.ColorMapFactoryBase tCustomActionBarColorMap = TXPColorMap.ColorMapFactory.Instance;
			return tCustomActionBarColorMap;
		}
		
		[CLSCompliant(false), ComVisible(false)]
		public class CustomizePopupFactory : TCustomizeActionToolBar.CustomizeToolBarFactory
		{
			#region Construction
			
			public static CustomizePopupFactory Instance21;
			
			static CustomizePopupFactory()
			{
				Instance21 = new CustomizePopupFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TXPStyleCustomizePopup).TypeHandle);
			}
			
			public CustomizePopupFactory()
			{
				base.FInstanceTypeHandle = typeof(TXPStyleCustomizePopup).TypeHandle;
				base.FClassParent = TCustomizeActionToolBar.CustomizeToolBarFactory.Instance19;
			}
			
			#endregion
			
			#region Methods
			
			public override object CreateInstance(System.ComponentModel.Component AOwner)
			{
				TXPStyleCustomizePopup XPPopupActionBar = new TXPStyleCustomizePopup(AOwner);
				return XPPopupActionBar;
			}

			#endregion
		}
	}
	#endregion

	#region TXPStyleToolScrollBtn
	[TUnitName("Elrevia.Vcl.XPActnCtrls")]
	public class TXPStyleToolScrollBtn : TCustomToolScrollBtn
	{
		static TXPStyleToolScrollBtn()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.XPActnCtrls).TypeHandle);
		}
		
		public TXPStyleToolScrollBtn(System.ComponentModel.Component AOwner): base(AOwner)
		{
		}
		
		/// <summary>
		/// Hot state (enabled and under the mouse) fills with the selected color and frames the
		/// client rect. Otherwise the button just takes the bar color.
		/// </summary>
		protected internal override void DrawBackground(ref TRect PaintRect)
		{
			if (Enabled && MouseInControl)
				Canvas.Brush.Color = ActionBar.ColorMap.SelectedColor;
			else
				Canvas.Brush.Color = ActionBar.ColorMap.Color;
			base.DrawBackground(ref PaintRect);
			if (Enabled && MouseInControl)
			{
				Canvas.Pen.Color = ActionBar.ColorMap.BtnFrameColor;
				Canvas.Rectangle(ClientRect);
			}
		}
		
		[CLSCompliant(false), ComVisible(false)]
		public class ToolScrollBtnFactory : TCustomToolScrollBtn.ToolScrollBtnFactoryBase
		{
			#region Construction
			
			public static ToolScrollBtnFactory Instance;
			
			static ToolScrollBtnFactory()
			{
				Instance = new ToolScrollBtnFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TXPStyleToolScrollBtn).TypeHandle);
			}
			
			public ToolScrollBtnFactory()
			{
				// Records the XP scroll button type, with the base scroll-button factory as its
				// parent.
				base.FInstanceTypeHandle = typeof(TXPStyleToolScrollBtn).TypeHandle;
				base.FClassParent = TCustomToolScrollBtn.ToolScrollBtnFactoryBase.Instance;
			}
			
			#endregion
			#region Methods
			
			public override object CreateInstance(System.ComponentModel.Component AOwner)
			{
				TXPStyleToolScrollBtn XPStyleToolScrollBtn = new TXPStyleToolScrollBtn(AOwner);
				return XPStyleToolScrollBtn;
			}

			#endregion
		}
	}
	#endregion
}
