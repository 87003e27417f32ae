/*
 * Gives a component a site and container: the ISite, IContainer, IServiceProvider and IDisposable
 * members are explicit interface implementations that forward to protected internal methods, which
 * read or write FComponent, FOwner, FName, FDesignMode and FComponents. Adding and removing
 * children goes through TComponentHelper with FComponent as the parent, and Components copies
 * FComponents into a new ComponentCollection. The nested MetaClass creates instances and is
 * reached through the static Meta property, while the class-information methods forward to
 * TObjectHelper. The rest of the file declares enums for themed element parts, type kinds and
 * stream value types, and callback delegates.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Resources;
using System.Runtime.Versioning;


using Elrevia.Delphi;
using Elrevia.Delphi.Units;
namespace Elrevia.Vcl
{
	using System.Runtime.CompilerServices;



	[TUnitName("Elrevia.Vcl.Classes")]
	public partial class TComponentSite : IDisposable, ISite, IServiceProvider, IContainer
	{
		#region Class TComponentSite.MetaClass

		/// <summary>
		/// Class reference for TComponentSite. The static class-information methods below take a
		/// MetaClass as Self and hand it to TObjectHelper.
		/// </summary>
		[ComVisible(false), CLSCompliant(false)]
		public class MetaClass : ClassReference
		{
			public MetaClass()
			{
				// Records the type handle of TComponentSite in the base ClassReference field,
				// tying each MetaClass instance to that type.
				base.FInstanceTypeHandle = typeof(TComponentSite).TypeHandle;
			}
			#region Class constructor

			/// <summary>
			/// Runs before the first use of MetaClass. It fills Meta with a fresh instance, then
			/// forces TComponentSite's static constructor to run if it has not yet done so. That
			/// constructor in turn runs the Classes unit's static constructor, so the unit is
			/// initialised before instances are made through Meta.
			/// </summary>
			static MetaClass()
			{
				Meta = new TComponentSite.MetaClass();
				RuntimeHelpers.RunClassConstructor(typeof(TComponentSite).TypeHandle);
			}

			#endregion

			/// <summary>
			/// Virtual, so a derived class reference can override it. This one always returns a new
			/// TComponentSite for the given component and owner.
			/// </summary>
			public virtual Object CreateInstance(Component AInstance, Component AOwner)
			{
				Object Result = new TComponentSite(AInstance, AOwner);
				return Result;
			}

		}
		#endregion

		/// <summary>
		/// Assigned by MetaClass's static constructor.
		/// </summary>
		[CLSCompliant(false)]
		public static MetaClass Meta { get; set; }

		#region Property ISite.Container

		#region Implementation of ISite

		/// <summary>
		/// Returns the owner's site as the container only when an owner exists and its site also
		/// implements IContainer. Without an owner, or when the owner's site is a plain ISite, the
		/// result is null.
		/// </summary>
		internal IContainer get_Container()
		{
			IContainer Result;
			if (FOwner != null && FOwner.Site is IContainer)
				Result = (IContainer)FOwner.Site;
			else
				Result = null;
			return Result;
		}
		IContainer ISite.Container
		{
			get
			{
				return get_Container();
			}
		}
		#endregion

		#endregion

		#region Method TComponentSite.Dispose

		#region Implementation of IDisposable

		protected internal void Dispose()
		{
		}
		/// <summary>
		/// Each explicit interface member in this class only forwards to the protected internal
		/// method of the same role, so behaviour changes belong in those methods.
		/// </summary>
		void IDisposable.Dispose()
		{
			this.Dispose();
		}
		#endregion

		#endregion

		#region Property ISite.Component

		#region Implementation of ISite

		/// <summary>
		/// Returns FComponent, the component this site was made for, which is also the parent used
		/// by Add and Remove.
		/// </summary>
		protected internal IComponent get_Component()
		{
			IComponent Result = FComponent;
			return Result;
		}
		IComponent ISite.Component
		{
			get
			{
				return get_Component();
			}
		}
		#endregion

		#endregion

		#region Property ISite.DesignMode

		#region Implementation of ISite

		protected internal bool get_DesignMode()
		{
			bool Result = FDesignMode;
			return Result;
		}
		bool ISite.DesignMode
		{
			get
			{
				return get_DesignMode();
			}
		}
		#endregion

		#endregion

		#region Property ISite.Name

		#region Implementation of ISite

		/// <summary>
		/// The name is stored on the site only: set_Name assigns FName and does not touch the
		/// component.
		/// </summary>
		protected internal string get_Name()
		{
			string Result = FName;
			return Result;
		}
		protected internal void set_Name(string Value)
		{
			FName = Value;
		}
		string ISite.Name
		{
			get
			{
				return get_Name();
			}
			set
			{
				set_Name(value);
			}
		}
		#endregion

		#endregion

		#region Method TComponentSite.GetService

		#region Implementation of IServiceProvider

		protected internal object GetService(Type serviceType)
		{
			object Result = null;
			return Result;
		}
		object IServiceProvider.GetService(Type serviceType)
		{
			return this.GetService(serviceType);
		}
		#endregion

		#endregion

		#region Method TComponentSite.Add

		#region Implementation of IContainer

		/// <summary>
		/// Inserts the component as a child of FComponent through TComponentHelper. Both arguments
		/// go through an as cast, so anything that is not a Component arrives there as null.
		/// </summary>
		protected internal void Add(IComponent Component)
		{
			TComponentHelper.InsertComponent(FComponent as Component, Component as Component);
		}
		void IContainer.Add(IComponent Component)
		{
			this.Add(Component);
		}
		#endregion

		#endregion

		#region Method TComponentSite.Add

		#region Implementation of IContainer

		/// <summary>
		/// Sets the name first, through the IComponentDesigner view that HelperCast gives of the
		/// TComponentHelper for the component. Only then does it insert the component with the
		/// one-argument Add, so the component already carries its name when it joins FComponent.
		/// </summary>
		protected internal void Add(IComponent Component, string Name)
		{
			Component tmpClass = Component as Component;
			(Elrevia.Delphi.Units.System.HelperCast(tmpClass, typeof(TComponentHelper)) as IComponentDesigner).set_Name(Name);
			Add(Component);
		}
		void IContainer.Add(IComponent Component, string Name)
		{
			this.Add(Component, Name);
		}
		#endregion

		#endregion

		#region Method TComponentSite.Remove

		#region Implementation of IContainer

		/// <summary>
		/// Removes the component from FComponent's children through TComponentHelper, the
		/// counterpart of the one-argument Add.
		/// </summary>
		protected internal void Remove(IComponent Component)
		{
			TComponentHelper.RemoveComponent(FComponent as Component, Component as Component);
		}
		void IContainer.Remove(IComponent Component)
		{
			this.Remove(Component);
		}
		#endregion

		#endregion

		#region Property IContainer.Components

		#region Implementation of IContainer
		/// <summary>
		/// Builds a fresh array on each call, so later Add or Remove calls do not change a
		/// collection already handed out.
		/// </summary>
		ComponentCollection IContainer.Components
		{
			get
			{
				int Counter;
				int High;
				IComponent[] argArray1 = null;
				IComponent[] tempComponents = argArray1;
				int count;
				count = FComponents.Count;
				IComponent[] oldComponents = tempComponents;
				int length;
				// A negative Count is clamped to zero so the array allocation cannot throw. For
				// example, a count of 3 gives a three-slot array.
				if (count <= 0)
					length = 0;
				else
					length = count;
				IComponent[] newComponents = new IComponent[length];
				IComponent[] copyTarget = newComponents;
				if (oldComponents != null && (count > 0))
				{
					if (oldComponents.Length <= count)
						length = oldComponents.Length;
					else
						length = count;
					if (length > 0)
						Array.Copy(oldComponents, copyTarget, length);
				}
				tempComponents = newComponents;
				// Fills slot by slot from index 0 to Count - 1. With an empty list, High is -1 and
				// the loop body never runs, giving an empty collection.
				for (Counter = 0, High = FComponents.Count + -1; Counter <= High; Counter++)
					tempComponents[Counter] = (IComponent)FComponents[Counter];
				// ComponentCollection takes the filled array, so its order is the order of
				// FComponents.
				ComponentCollection Result = new ComponentCollection(tempComponents);
				return Result;
			}
		}
		#endregion

		#endregion

		#region Method TComponentSite.Free

		/// <summary>
		/// Freeing is left entirely to TObjectHelper.Free.
		/// </summary>
		public void Free()
		{
			TObjectHelper.Free(this);
		}

		#endregion

		#region Class information

		[return: TAliasType(typeof(ClassReference))]
		public ClassReference ClassType()
		{
			return TObjectHelper.ClassType(this);
		}
		/// <summary>
		/// Static class-level members take the class reference as an explicit Self parameter and
		/// pass it straight to TObjectHelper, so they can be called without an instance.
		/// </summary>
		[TMethod(4u)]
		public static string ClassName(TComponentSite.MetaClass Self)
		{
			return TObjectHelper.ClassName(Self);
		}
		[TMethod(4u)]
		public static bool ClassNameIs(TComponentSite.MetaClass Self, [In]
		string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}
		[TMethod(4u)]
		[return: TAliasType(typeof(ClassReference))]
		public static ClassReference ClassParent(TComponentSite.MetaClass Self)
		{
			return TObjectHelper.ClassParent(Self);
		}
		[TMethod(4u)]
		public static Type ClassInfo(TComponentSite.MetaClass Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}
		[TMethod(4u)]
		public static System.Boolean InheritsFrom(TComponentSite.MetaClass Self, ClassReference AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}
		#endregion

		#region Method and field lookup

		/// <summary>
		/// Lookups by name are delegated to TObjectHelper. This class adds no caching or checking
		/// of AName.
		/// </summary>
		[TMethod(4u)]
		public static MemberInfo MethodAddress(TComponentSite.MetaClass Self, [In]
		string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}
		[TMethod(4u)]
		public static string MethodName(TComponentSite.MetaClass Self, MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}

		/// <summary>
		/// Instance-level, unlike the two lookups above, because it hands this object rather than a
		/// class reference to TObjectHelper.
		/// </summary>
		public Object FieldAddress([In] string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}

		#endregion

		#region Method TComponentSite.Dispatch

		/// <summary>
		/// Message is passed by ref, so whatever TObjectHelper.Dispatch writes into it is visible
		/// to the caller.
		/// </summary>
		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		#endregion

		/// <summary>
		/// Forces the Classes unit's static constructor to run before anything in TComponentSite is
		/// used. RunClassConstructor runs a given static constructor at most once.
		/// </summary>
		static TComponentSite()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Vcl.Units.Classes).TypeHandle);
		}
	}


	/// <summary>
	/// Like the other byte-backed enums here, its members are numbered from 0 in declaration order,
	/// so ttTabDontCare is both 0 and the default.
	/// </summary>
	public enum TThemedTab : byte
	{
		ttTabDontCare, 
		ttTabRoot, 
		ttTabItemNormal, 
		ttTabItemHot, 
		ttTabItemSelected, 
		ttTabItemDisabled, 
		ttTabItemFocused, 
		ttTabItemLeftEdgeNormal, 
		ttTabItemLeftEdgeHot, 
		ttTabItemLeftEdgeSelected, 
		ttTabItemLeftEdgeDisabled, 
		ttTabItemLeftEdgeFocused, 
		ttTabItemRightEdgeNormal, 
		ttTabItemRightEdgeHot, 
		ttTabItemRightEdgeSelected, 
		ttTabItemRightEdgeDisabled, 
		ttTabItemRightEdgeFocused, 
		ttTabItemBothEdgeNormal, 
		ttTabItemBothEdgeHot, 
		ttTabItemBothEdgeSelected, 
		ttTabItemBothEdgeDisabled, 
		ttTabItemBothEdgeFocused, 
		ttTopTabItemNormal, 
		ttTopTabItemHot, 
		ttTopTabItemSelected, 
		ttTopTabItemDisabled, 
		ttTopTabItemFocused, 
		ttTopTabItemLeftEdgeNormal, 
		ttTopTabItemLeftEdgeHot, 
		ttTopTabItemLeftEdgeSelected, 
		ttTopTabItemLeftEdgeDisabled, 
		ttTopTabItemLeftEdgeFocused, 
		ttTopTabItemRightEdgeNormal, 
		ttTopTabItemRightEdgeHot, 
		ttTopTabItemRightEdgeSelected, 
		ttTopTabItemRightEdgeDisabled, 
		ttTopTabItemRightEdgeFocused, 
		ttTopTabItemBothEdgeNormal, 
		ttTopTabItemBothEdgeHot, 
		ttTopTabItemBothEdgeSelected, 
		ttTopTabItemBothEdgeDisabled, 
		ttTopTabItemBothEdgeFocused, 
		ttPane, 
		ttBody
	}
	public enum TThemedTaskBand : byte
	{
		ttbTaskBandDontCare, 
		ttbTaskBandRoot, 
		ttbGroupCount, 
		ttbFlashButton, 
		ttpFlashButtonGroupMenu
	}
	public enum TThemedTaskBar : byte
	{
		ttTaskBarDontCare, 
		ttTaskBarRoot, 
		ttbTimeNormal
	}
	public enum TThemedToolBar : byte
	{
		ttbToolBarDontCare, 
		ttbToolBarRoot, 
		ttbButtonNormal, 
		ttbButtonHot, 
		ttbButtonPressed, 
		ttbButtonDisabled, 
		ttbButtonChecked, 
		ttbButtonCheckedHot, 
		ttbDropDownButtonNormal, 
		ttbDropDownButtonHot, 
		ttbDropDownButtonPressed, 
		ttbDropDownButtonDisabled, 
		ttbDropDownButtonChecked, 
		ttbDropDownButtonCheckedHot, 
		ttbSplitButtonNormal, 
		ttbSplitButtonHot, 
		ttbSplitButtonPressed, 
		ttbSplitButtonDisabled, 
		ttbSplitButtonChecked, 
		ttbSplitButtonCheckedHot, 
		ttbSplitButtonDropDownNormal, 
		ttbSplitButtonDropDownHot, 
		ttbSplitButtonDropDownPressed, 
		ttbSplitButtonDropDownDisabled, 
		ttbSplitButtonDropDownChecked, 
		ttbSplitButtonDropDownCheckedHot, 
		ttbSeparatorNormal, 
		ttbSeparatorHot, 
		ttbSeparatorPressed, 
		ttbSeparatorDisabled, 
		ttbSeparatorChecked, 
		ttbSeparatorCheckedHot, 
		ttbSeparatorVertNormal, 
		ttbSeparatorVertHot, 
		ttbSeparatorVertPressed, 
		ttbSeparatorVertDisabled, 
		ttbSeparatorVertChecked, 
		ttbSeparatorVertCheckedHot
	}
	public enum TThemedToolTip : byte
	{
		tttToolTipDontCare, 
		tttToolTipRoot, 
		tttStandardNormal, 
		tttStandardLink, 
		tttStandardTitleNormal, 
		tttStandardTitleLink, 
		tttBaloonNormal, 
		tttBaloonLink, 
		tttBaloonTitleNormal, 
		tttBaloonTitleLink, 
		tttCloseNormal, 
		tttCloseHot, 
		tttClosePressed
	}
	public enum TThemedTrackBar : byte
	{
		ttbTrackBarDontCare, 
		ttbTrackBarRoot, 
		ttbTrack, 
		ttbTrackVert, 
		ttbThumbNormal, 
		ttbThumbHot, 
		ttbThumbPressed, 
		ttbThumbFocused, 
		ttbThumbDisabled, 
		ttbThumbBottomNormal, 
		ttbThumbBottomHot, 
		ttbThumbBottomPressed, 
		ttbThumbBottomFocused, 
		ttbThumbBottomDisabled, 
		ttbThumbTopNormal, 
		ttbThumbTopHot, 
		ttbThumbTopPressed, 
		ttbThumbTopFocused, 
		ttbThumbTopDisabled, 
		ttbThumbVertNormal, 
		ttbThumbVertHot, 
		ttbThumbVertPressed, 
		ttbThumbVertFocused, 
		ttbThumbVertDisabled, 
		ttbThumbLeftNormal, 
		ttbThumbLeftHot, 
		ttbThumbLeftPressed, 
		ttbThumbLeftFocused, 
		ttbThumbLeftDisabled, 
		ttbThumbRightNormal, 
		ttbThumbRightHot, 
		ttbThumbRightPressed, 
		ttbThumbRightFocused, 
		ttbThumbRightDisabled, 
		ttbThumbTics, 
		ttbThumbTicsVert
	}
	public enum TThemedTrayNotify : byte
	{
		ttnTrayNotifyDontCare, 
		ttnTrayNotifyRoot, 
		ttnBackground, 
		ttnAnimBackground
	}
	public enum TThemedTreeview : byte
	{
		ttTreeviewDontCare, 
		ttTreeviewRoot, 
		ttItemNormal, 
		ttItemHot, 
		ttItemSelected, 
		ttItemDisabled, 
		ttItemSelectedNotFocus, 
		ttGlyphClosed, 
		ttGlyphOpened, 
		ttBranch
	}
	/// <summary>
	/// Member order fixes each value, so inserting a member shifts every later ordinal.
	/// </summary>
	public enum TThemedWindow : byte
	{
		twWindowDontCare, 
		twWindowRoot, 
		twCaptionActive, 
		twCaptionInactive, 
		twCaptionDisabled, 
		twSmallCaptionActive, 
		twSmallCaptionInactive, 
		twSmallCaptionDisabled, 
		twMinCaptionActive, 
		twMinCaptionInactive, 
		twMinCaptionDisabled, 
		twSmallMinCaptionActive, 
		twSmallMinCaptionInactive, 
		twSmallMinCaptionDisabled, 
		twMaxCaptionActive, 
		twMaxCaptionInactive, 
		twMaxCaptionDisabled, 
		twSmallMaxCaptionActive, 
		twSmallMaxCaptionInactive, 
		twSmallMaxCaptionDisabled, 
		twFrameLeftActive, 
		twFrameLeftInactive, 
		twFrameRightActive, 
		twFrameRightInactive, 
		twFrameBottomActive, 
		twFrameBottomInactive, 
		twSmallFrameLeftActive, 
		twSmallFrameLeftInactive, 
		twSmallFrameRightActive, 
		twSmallFrameRightInactive, 
		twSmallFrameBottomActive, 
		twSmallFrameBottomInactive, 
		twSysButtonNormal, 
		twSysButtonHot, 
		twSysButtonPushed, 
		twSysButtonDisabled, 
		twMDISysButtonNormal, 
		twMDISysButtonHot, 
		twMDISysButtonPushed, 
		twMDISysButtonDisabled, 
		twMinButtonNormal, 
		twMinButtonHot, 
		twMinButtonPushed, 
		twMinButtonDisabled, 
		twMDIMinButtonNormal, 
		twMDIMinButtonHot, 
		twMDIMinButtonPushed, 
		twMDIMinButtonDisabled, 
		twMaxButtonNormal, 
		twMaxButtonHot, 
		twMaxButtonPushed, 
		twMaxButtonDisabled, 
		twCloseButtonNormal, 
		twCloseButtonHot, 
		twCloseButtonPushed, 
		twCloseButtonDisabled, 
		twSmallCloseButtonNormal, 
		twSmallCloseButtonHot, 
		twSmallCloseButtonPushed, 
		twSmallCloseButtonDisabled, 
		twMDICloseButtonNormal, 
		twMDICloseButtonHot, 
		twMDICloseButtonPushed, 
		twMDICloseButtonDisabled, 
		twRestoreButtonNormal, 
		twRestoreButtonHot, 
		twRestoreButtonPushed, 
		twRestoreButtonDisabled, 
		twMDIRestoreButtonNormal, 
		twMDIRestoreButtonHot, 
		twMDIRestoreButtonPushed, 
		twMDIRestoreButtonDisabled, 
		twHelpButtonNormal, 
		twHelpButtonHot, 
		twHelpButtonPushed, 
		twHelpButtonDisabled, 
		twMDIHelpButtonNormal, 
		twMDIHelpButtonHot, 
		twMDIHelpButtonPushed, 
		twMDIHelpButtonDisabled, 
		twHorzScrollNormal, 
		twHorzScrollHot, 
		twHorzScrollPushed, 
		twHorzScrollDisabled, 
		twHorzThumbNormal, 
		twHorzThumbHot, 
		twHorzThumbPushed, 
		twHorzThumbDisabled, 
		twVertScrollNormal, 
		twVertScrollHot, 
		twVertScrollPushed, 
		twVertScrollDisabled, 
		twVertThumbNormal, 
		twVertThumbHot, 
		twVertThumbPushed, 
		twVertThumbDisabled, 
		twDialog, 
		twCaptionSizingTemplate, 
		twSmallCaptionSizingTemplate, 
		twFrameLeftSizingTemplate, 
		twSmallFrameLeftSizingTemplate, 
		twFrameRightSizingTemplate, 
		twSmallFrameRightSizingTemplate, 
		twFrameBottomSizingTemplate, 
		twSmallFrameBottomSizingTemplate
	}
	public delegate void TThreadMethod();

	public enum TTileMode : byte
	{
		tbHorizontal, 
		tbVertical
	}
	/// <summary>
	/// A flag set whose elements are powers of two, so tbFocusRect and tbAllowTimer can be
	/// combined: both together give 3.
	/// </summary>
	[Flags]
	[TSetElementType(typeof(ToolbarOption))]
	[Serializable]
	public enum TTimeBtnState : byte
	{
		tbFocusRect = 1, 
		tbAllowTimer = 2
	}
	public enum TTimerMode : byte
	{
		tmShow, 
		tmHide
	}
	public enum TToolButtonStyle : byte
	{
		tbsButton, 
		tbsCheck, 
		tbsDropDown, 
		tbsSeparator, 
		tbsDivider
	}
	public enum TTrackButton : byte
	{
		tbRightButton, 
		tbLeftButton
	}
	public enum TTransparentMode : byte
	{
		tmAuto, 
		tmFixed
	}
	/// <summary>
	/// Ordinals run from tkUnknown 0 to tkDynArray 17, and TTypeKinds turns each ordinal into a
	/// bit.
	/// </summary>
	public enum TTypeKind : byte
	{
		tkUnknown, 
		tkInteger, 
		tkChar, 
		tkEnumeration, 
		tkFloat, 
		tkString, 
		tkSet, 
		tkClass, 
		tkMethod, 
		tkWChar, 
		tkLString, 
		tkWString, 
		tkVariant, 
		tkArray, 
		tkRecord, 
		tkInterface, 
		tkInt64, 
		tkDynArray
	}
	[Flags]
	[TSetElementType(typeof(TTypeKind))]
	[Serializable]
	public enum TTypeKinds : uint
	{
		tkUnknown = 1U, 
		tkInteger = 2U, 
		tkChar = 4U, 
		tkEnumeration = 8U, 
		tkFloat = 16U, 
		tkString = 32U, 
		tkSet = 64U, 
		tkClass = 128U, 
		tkMethod = 256U, 
		tkWChar = 512U, 
		tkLString = 1024U, 
		tkWString = 2048U, 
		tkVariant = 4096U, 
		tkArray = 8192U, 
		tkRecord = 16384U, 
		tkInterface = 32768U, 
		tkInt64 = 65536U, 
		tkDynArray = 131072U
	}
	public delegate void TUnDockEvent(object Sender, TControl Client, TWinControl NewTarget, ref bool Allow);
	public delegate void TUpdateActnMenusProc();
	/// <summary>
	/// Ordinals start at vaNull 0 and end at vaDouble 21, and each member's number is its position
	/// in this list.
	/// </summary>
	public enum TValueType : byte
	{
		vaNull, 
		vaList, 
		vaInt8, 
		vaInt16, 
		vaInt32, 
		vaExtended, 
		vaString, 
		vaIdent, 
		vaFalse, 
		vaTrue, 
		vaBinary, 
		vaSet, 
		vaLString, 
		vaNil, 
		vaCollection, 
		vaSingle, 
		vaCurrency, 
		vaDate, 
		vaWString, 
		vaInt64, 
		vaUTF8String, 
		vaDouble
	}
	public enum TVariantRelationship : byte
	{
		vrEqual, 
		vrLessThan, 
		vrGreaterThan, 
		vrNotEqual
	}
	public enum TVerticalAlignment : byte
	{
		taAlignTop, 
		taAlignBottom, 
		taVerticalCenter
	}
	public enum TViewStyle : byte
	{
		vsIcon, 
		vsSmallIcon, 
		vsList, 
		vsReport
	}
	/// <summary>
	/// Subrange type from -2 up to int.MaxValue. The attributes state the bounds, and the two
	/// members name the ends of the range.
	/// </summary>
	[TSubrange, TInt32Subrange(-2, 2147483647, typeof(int))]
	public enum TWidth
	{
		MinValue = -2, 
		MaxValue = 2147483647, 
	}
	/// <summary>
	/// Returns bool and takes the message by ref, so a hook can both change the message and report
	/// a result to its caller.
	/// </summary>
	public delegate bool TWindowHook(ref TMessage Message);
	public enum TWindowState : byte
	{
		wsNormal, 
		wsMinimized, 
		wsMaximized
	}
	/// <summary>
	/// Takes the message by ref so the handler can write results back into it.
	/// </summary>
	public delegate void TWndMethod(ref TMessage Message);
	public delegate void TWriterProc(TWriter Writer);
}
