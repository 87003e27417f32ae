/*
 * Gives an action-bar colour map a fixed palette. UpdateColors first runs the base version, then
 * overwrites each of the 20 colour properties this class exposes. Most get constants;
 * HighlightColor and UnusedColor get a colour computed by GraphUtil.GetHighLightColor. The
 * properties only forward to the base members, adding Browsable and, where the value is constant,
 * a DefaultValue equal to what UpdateColors assigns. The nested ColorMapFactory links into a
 * parent chain of class factories through FClassParent and creates instances on request.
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
	// ActnColorMaps
	[TUnitName("Elrevia.Vcl.ActnColorMaps")]
	public class TXPColorMap : TCustomActionBarColorMap
	{
		// ActnColorMaps.TXPColorMap.UpdateColors(Self: ActnColorMaps.TXPColorMap)
		public override void UpdateColors()
		{
			// The base runs first so every assignment below overrides whatever it set.
			base.UpdateColors();
			// The unchecked casts keep the top bit set and give a negative int; for example
			// 0xFF000015 becomes -16777195, the figure on ShadowColor's DefaultValue.
			Color = (TColor)(unchecked((int)(0xFF00000F)));
			MenuColor = (TColor)(unchecked((int)(0xFF000005)));
			BtnFrameColor = (TColor)(0x00C66931);
			BtnSelectedColor = (TColor)(unchecked((int)(0xFF00000F)));
			BtnSelectedFont = (TColor)(unchecked((int)(0xFF000008)));
			DisabledFontColor = (TColor)(unchecked((int)(0xFF000011)));
			DisabledFontShadow = (TColor)(unchecked((int)(0xFF000014)));
			DisabledColor = (TColor)(0x00808080);
			FontColor = (TColor)(unchecked((int)(0xFF000008)));
			FrameTopLeftInner = (TColor)(0x00FFFFFF);
			FrameTopLeftOuter = (TColor)(0x007A868A);
			FrameBottomRightInner = (TColor)(0x00FFFFFF);
			FrameBottomRightOuter = (TColor)(0x007A868A);
			// The same constant as Color, lightened by 15, is computed only at run time, so this
			// property and UnusedColor carry no DefaultValue.
			HighlightColor = (TColor)(Elrevia.Vcl.Units.GraphUtil.GetHighLightColor((TColor)(unchecked((int)(0xFF00000F))), 15));
			HotColor = (TColor)(0x20000000);
			HotFontColor = (TColor)(0x20000000);
			SelectedColor = (TColor)(0x00EFD3C6);
			SelectedFontColor = (TColor)(0x00000000);
			ShadowColor = (TColor)(unchecked((int)(0xFF000015)));
			// Uses the same call and arguments as HighlightColor, so the two are equal straight
			// after an update.
			UnusedColor = (TColor)(Elrevia.Vcl.Units.GraphUtil.GetHighLightColor((TColor)(unchecked((int)(0xFF00000F))), 15));
		}
		
		/// <summary>
		/// The DefaultValue equals the constant UpdateColors assigns (0xFF000015 is -16777195). A
		/// designer serializer treats a value equal to DefaultValue as unchanged and does not
		/// persist it. If either this attribute or the assignment in UpdateColors changes without
		/// the other, wrong values are stored or dropped; the same holds for every attributed
		/// property below.
		/// </summary>
		[DefaultValue(-16777195)]
		[Browsable(true)]
		public TColor ShadowColor
		{
			get
			{
				return base.ShadowColor;
			}
			set
			{
				base.ShadowColor = value;
			}
		}
		
		[DefaultValue(-16777201)]
		[Browsable(true)]
		public new TColor Color
		{
			get
			{
				return base.Color;
			}
			[param: In]
			set
			{
				base.Color = value;
			}
		}
		
		[DefaultValue(8421504)]
		[Browsable(true)]
		public TColor DisabledColor
		{
			get
			{
				return base.DisabledColor;
			}
			set
			{
				base.DisabledColor = value;
			}
		}
		
		[DefaultValue(-16777199)]
		[Browsable(true)]
		public TColor DisabledFontColor
		{
			get
			{
				return base.DisabledFontColor;
			}
			set
			{
				base.DisabledFontColor = value;
			}
		}
		
		[DefaultValue(-16777196)]
		[Browsable(true)]
		public TColor DisabledFontShadow
		{
			get
			{
				return base.DisabledFontShadow;
			}
			set
			{
				base.DisabledFontShadow = value;
			}
		}
		
		[DefaultValue(-16777208)]
		[Browsable(true)]
		public new TColor FontColor
		{
			get
			{
				return base.FontColor;
			}
			[param: In]
			set
			{
				base.FontColor = value;
			}
		}
		
		/// <summary>
		/// With no DefaultValue, the designer has no constant to compare this computed colour
		/// against.
		/// </summary>
		[Browsable(true)]
		public TColor HighlightColor
		{
			get
			{
				return base.HighlightColor;
			}
			set
			{
				base.HighlightColor = value;
			}
		}
		
		/// <summary>
		/// 536870912 is 0x20000000, the value UpdateColors gives both HotColor and HotFontColor.
		/// </summary>
		[DefaultValue(536870912)]
		[Browsable(true)]
		public TColor HotColor
		{
			get
			{
				return base.HotColor;
			}
			set
			{
				base.HotColor = value;
			}
		}
		
		[DefaultValue(536870912)]
		[Browsable(true)]
		public TColor HotFontColor
		{
			get
			{
				return base.HotFontColor;
			}
			set
			{
				base.HotFontColor = value;
			}
		}
		
		[DefaultValue(-16777211)]
		[Browsable(true)]
		public TColor MenuColor
		{
			get
			{
				return base.MenuColor;
			}
			set
			{
				base.MenuColor = value;
			}
		}
		
		[DefaultValue(16777215)]
		[Browsable(true)]
		public TColor FrameTopLeftInner
		{
			get
			{
				return base.FrameTopLeftInner;
			}
			set
			{
				base.FrameTopLeftInner = value;
			}
		}
		
		[DefaultValue(8029834)]
		[Browsable(true)]
		public TColor FrameTopLeftOuter
		{
			get
			{
				return base.FrameTopLeftOuter;
			}
			set
			{
				base.FrameTopLeftOuter = value;
			}
		}
		
		[DefaultValue(16777215)]
		[Browsable(true)]
		public TColor FrameBottomRightInner
		{
			get
			{
				return base.FrameBottomRightInner;
			}
			set
			{
				base.FrameBottomRightInner = value;
			}
		}
		
		[DefaultValue(8029834)]
		[Browsable(true)]
		public TColor FrameBottomRightOuter
		{
			get
			{
				return base.FrameBottomRightOuter;
			}
			set
			{
				base.FrameBottomRightOuter = value;
			}
		}
		
		[DefaultValue(13003057)]
		[Browsable(true)]
		public TColor BtnFrameColor
		{
			get
			{
				return base.BtnFrameColor;
			}
			set
			{
				base.BtnFrameColor = value;
			}
		}
		
		/// <summary>
		/// This default of -16777201 is the system colour reference 0xFF00000F that
		/// UpdateColors sets.
		/// </summary>
		[DefaultValue(-16777201)]
		[Browsable(true)]
		public TColor BtnSelectedColor
		{
			get
			{
				return base.BtnSelectedColor;
			}
			set
			{
				base.BtnSelectedColor = value;
			}
		}
		
		[DefaultValue(-16777208)]
		[Browsable(true)]
		public TColor BtnSelectedFont
		{
			get
			{
				return base.BtnSelectedFont;
			}
			set
			{
				base.BtnSelectedFont = value;
			}
		}
		
		[DefaultValue(15717318)]
		[Browsable(true)]
		public TColor SelectedColor
		{
			get
			{
				return base.SelectedColor;
			}
			set
			{
				base.SelectedColor = value;
			}
		}
		
		[DefaultValue(0)]
		[Browsable(true)]
		public TColor SelectedFontColor
		{
			get
			{
				return base.SelectedFontColor;
			}
			set
			{
				base.SelectedFontColor = value;
			}
		}
		
		[Browsable(true)]
		public TColor UnusedColor
		{
			get
			{
				return base.UnusedColor;
			}
			set
			{
				base.UnusedColor = value;
			}
		}
		
		/// <summary>
		/// MethodImplOptions.Synchronized locks on this instance for the call, and so does the
		/// setter and the event accessors below; all of them forward to the base.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public new TNotifyEvent get_OnColorChange()
		{
			return base.get_OnColorChange();
		}
		
		[MethodImpl(MethodImplOptions.Synchronized)]
		public new void set_OnColorChange(TNotifyEvent Value)
		{
			base.set_OnColorChange(Value);
		}
		
		/// <summary>
		/// Adding or removing a handler goes straight to the base event, so handlers attached
		/// through either type end up in the same list.
		/// </summary>
		public new event TNotifyEvent OnColorChange
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				base.OnColorChange += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				base.OnColorChange -= value;
			}
		}
		
		/// <summary>
		/// Forces the unit class's static constructor to run before this type is used.
		/// </summary>
		static TXPColorMap()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnColorMaps).TypeHandle);
		}
		
		public TXPColorMap(Component AOwner) : base(AOwner)
		{
		}
		
		[CLSCompliant(false)]
		[ComVisible(false)]
		public class ColorMapFactory : TCustomActionBarColorMap.ColorMapFactoryBase
		{
			// static instance of RTTI object for ActnColorMaps.TXPColorMap
			public static ColorMapFactory Instance;
			
			public ColorMapFactory()
			{
				FInstanceTypeHandle = typeof(TXPColorMap).TypeHandle;
				// FClassParent points at the base factory's instance, forming the parent chain of
				// class factories.
				FClassParent = TCustomActionBarColorMap.ColorMapFactoryBase.Instance;
			}
			
			/// <summary>
			/// Instance is assigned before TXPColorMap's static constructor is forced, so it is
			/// already set when that constructor runs.
			/// </summary>
			static ColorMapFactory()
			{
				// RTTI object for ActnColorMaps.TXPColorMap
				Instance = new ColorMapFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TXPColorMap).TypeHandle);
			}
			
			public override object CreateInstance(Component AOwner)
			{
				return new TXPColorMap(AOwner);
			}
		}
	}
}
