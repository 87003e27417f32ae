/*
 * Declares event signatures and enumerations for a Windows UI component layer, used as callback
 * types and option values. Several enums come in pairs: one lists elements with ordinals 0, 1, 2
 * and so on, and a flags enum encodes a set of those elements with one bit per ordinal (bit value
 * 1 << ordinal). Attributes tie each set to its element enum, mark subrange enums by their bounds,
 * and tag raw integers as handles. Many delegates take ref parameters, so a handler can write a
 * value that the raising code reads back once the handler returns.
 */
using System;
using System.ComponentModel;
using Elrevia.Delphi;

namespace Elrevia.Vcl {
	/// <summary>
	/// ControlClass is passed by ref so a handler can swap in another control class; the TAliasType
	/// attribute records the nested type the parameter aliases.
	/// </summary>
	public delegate void TGetControlClassEvent(TCustomActionBar Sender, TActionClient AnItem, [TAliasType(typeof(TCustomActionControl.vk))] ref TCustomActionControl.vk ControlClass);


	/// <summary>
	/// The HWND attribute marks the uint as a window handle; because it is passed by ref, the
	/// handler supplies the handle in place.
	/// </summary>
	public delegate void TGetHandleEvent([HWND] ref uint Handle);

	public delegate void TGetItemCountEvent(TCustomListAction Sender, ref int Count);

	public delegate void TGetItemEvent(TCustomListAction Sender, int Index, ref TListControlItem Item);

	/// <summary>
	/// All four components are ref, so one handler call can set the ancestor, root, lookup root and
	/// root ancestor together.
	/// </summary>
	public delegate void TGetLookupInfoEvent(ref MarshalByRefObject Ancestor, ref Component Root, ref Component LookupRoot, ref Component RootAncestor);


	public delegate void TGetPopupClassEvent(object Sender, [TAliasType(typeof(TCustomActionPopupMenu.wg))] ref TCustomActionPopupMenu.wg PopupClass);

	public delegate void TGetSiteInfoEvent(object Sender, TControl DockClient, ref TRect InfluenceRect, TPoint MousePos, ref bool CanDock);

	public delegate void TGetStrProc(string S);
	/// <summary>
	/// For a given Index the handler fills in Value, ImageIndex and Data through ref, so items can
	/// be produced on demand instead of being stored.
	/// </summary>
	public delegate void TGetVirtualItemEvent(TCustomListAction Sender, int Index, ref string Value, ref int ImageIndex, ref object Data);

	/// <summary>
	/// The bounds are int.MinValue + 1 through int.MaxValue, so -2147483648 falls outside the
	/// declared range even though it fits the underlying int.
	/// </summary>
	[TSubrange]
	[TInt32Subrange(-2147483647, 2147483647, typeof(int))]
	public enum THelpContext : int {
		MinValue = -2147483647,
		MaxValue = 2147483647,
	}

	/// <summary>
	/// Two outputs come back: the bool result, and CallHelp, which the handler can rewrite through
	/// ref.
	/// </summary>
	public delegate bool THelpEvent(ushort Command, object Data, ref bool CallHelp);

	public enum THelpType : byte {
		htKeyword = 0,
		htContext = 1,
	}

	public delegate void THintEvent(ref string HintStr, ref bool CanShow);

	/// <summary>
	/// Ordinals 0 through 11 are the element values; THitTests stores each one as bit 1 &lt;&lt;
	/// ordinal.
	/// </summary>
	public enum THitTest : byte {
		htAbove = 0,
		htBelow = 1,
		htNowhere = 2,
		htOnItem = 3,
		htOnButton = 4,
		htOnIcon = 5,
		htOnIndent = 6,
		htOnLabel = 7,
		htOnRight = 8,
		htOnStateIcon = 9,
		htToLeft = 10,
		htToRight = 11,
	}

	/// <summary>
	/// Twelve elements need bits 0 through 11, and the top one (htToRight = 2048) does not fit in a
	/// byte, so this set is ushort. Example: a hit on an item's label is htOnItem | htOnLabel = 8 +
	/// 128 = 136.
	/// </summary>
	[Serializable]
	[Flags]
	[TSetElementType(typeof(THitTest))]
	public enum THitTests : ushort {
		htAbove = 1,
		htBelow = 2,
		htNowhere = 4,
		htOnItem = 8,
		htOnButton = 16,
		htOnIcon = 32,
		htOnIndent = 64,
		htOnLabel = 128,
		htOnRight = 256,
		htOnStateIcon = 512,
		htToLeft = 1024,
		htToRight = 2048,
	}

	public enum TIconArrangement : byte {
		iaTop = 0,
		iaLeft = 1,
	}

	public delegate bool TIdentToInt(string Ident, ref int Int);

	public delegate void TIdleEvent(object Sender, ref bool Done);

	public enum TImageType : byte {
		itImage = 0,
		itMask = 1,
	}

	public enum TImeMode : byte {
		imDisable = 0,
		imClose = 1,
		imOpen = 2,
		imDontCare = 3,
		imSAlpha = 4,
		imAlpha = 5,
		imHira = 6,
		imSKata = 7,
		imKata = 8,
		imChinese = 9,
		imSHanguel = 10,
		imHanguel = 11,
	}

	/// <summary>
	/// Include is ref, so the handler's choice for this entry is visible to the caller after the
	/// call.
	/// </summary>
	public delegate void TIncludeItemEvent([TOFNotifyEx] _OFNOTIFYEX OFN, ref bool Include);

	public delegate bool TIntToIdent(int Int, ref string Ident);

	public delegate bool TIsUniqueGlobalComponentName(string Name);

	public enum TItemChange : byte {
		ctText = 0,
		ctImage = 1,
		ctState = 2,
	}

	public enum TItemFind : byte {
		ifData = 0,
		ifPartialString = 1,
		ifExactString = 2,
		ifNearest = 3,
	}
	/// <summary>
	/// In this pair the naming is reversed: TItemRequest is the bit-flag set and TItemRequests
	/// holds the ordinals, as the element-type attribute shows. irState is ordinal 3, so its bit
	/// here is 8.
	/// </summary>
	[Serializable]
	[TSetElementType(typeof(TItemRequests))]
	[Flags]
	public enum TItemRequest : byte {
		irText = 1,
		irImage = 2,
		irParam = 4,
		irState = 8,
		irIndent = 16,
	}

	/// <summary>
	/// Ordinals 0 through 4, matching bits 1 through 16 of TItemRequest.
	/// </summary>
	public enum TItemRequests : byte {
		irText = 0,
		irImage = 1,
		irParam = 2,
		irState = 3,
		irIndent = 4,
	}

	public delegate void TItemSelectedEvent(TCustomListAction Sender, TControl Control);

	public enum TItemState : byte {
		isNone = 0,
		isCut = 1,
		isDropHilited = 2,
		isFocused = 3,
		isSelected = 4,
		isActivating = 5,
	}

	/// <summary>
	/// isNone is a real element with bit 1, so the value 0 means an empty set and is not the same
	/// as a set holding only isNone. Example: focused and selected is 8 | 16 = 24.
	/// </summary>
	[Serializable]
	[Flags]
	[TSetElementType(typeof(TItemState))]
	public enum TItemStates : byte {
		isNone = 1,
		isCut = 2,
		isDropHilited = 4,
		isFocused = 8,
		isSelected = 16,
		isActivating = 32,
	}

	/// <summary>
	/// Unlike the public delegates here, this one is internal and only visible inside this
	/// assembly.
	/// </summary>
	internal delegate bool TIterator(TMenuItem MenuItem);
	/// <summary>
	/// Key is passed by ref as a ushort key code, so a handler can overwrite the code the caller
	/// goes on to use.
	/// </summary>
	public delegate void TKeyEvent(object Sender, ref ushort Key, TShiftState Shift);


	public delegate void TKeyPressEvent(object Sender, ref char Key);


	public delegate void TLVAdvancedCustomDrawEvent(TCustomListView Sender, TRect ARect, TCustomDrawStage Stage, ref bool DefaultDraw);

	public delegate void TLVAdvancedCustomDrawItemEvent(TCustomListView Sender, TListItem Item, TCustomDrawState State, TCustomDrawStage Stage, ref bool DefaultDraw);

	public delegate void TLVAdvancedCustomDrawSubItemEvent(TCustomListView Sender, TListItem Item, int SubItem, TCustomDrawState State, TCustomDrawStage Stage, ref bool DefaultDraw);

	public delegate void TLVChangeEvent(object Sender, TListItem Item, TItemChange Change);

	public delegate void TLVChangingEvent(object Sender, TListItem Item, TItemChange Change, ref bool AllowChange);

	public delegate void TLVColumnClickEvent(object Sender, TListColumn Column);

	public delegate void TLVColumnRClickEvent(object Sender, TListColumn Column, TPoint Point);

	/// <summary>
	/// The Variant attribute marks Data as a variant-typed value carried as object; the result is
	/// written back through Compare.
	/// </summary>
	public delegate void TLVCompareEvent(object Sender, TListItem Item1, TListItem Item2, [Variant] object Data, ref int Compare);

	public delegate int TLVCompareProc(TListItem lParam1, TListItem lParam2, [Variant] object lParamSort);

	public delegate void TLVCreateItemClassEvent(TCustomListView Sender, [TAliasType(typeof(TListItem.yt))] ref TListItem.yt ItemClass);

	public delegate void TLVCustomDrawEvent(TCustomListView Sender, TRect ARect, ref bool DefaultDraw);

	public delegate void TLVCustomDrawItemEvent(TCustomListView Sender, TListItem Item, TCustomDrawState State, ref bool DefaultDraw);

	public delegate void TLVCustomDrawSubItemEvent(TCustomListView Sender, TListItem Item, int SubItem, TCustomDrawState State, ref bool DefaultDraw);

	public delegate void TLVDeletedEvent(object Sender, TListItem Item);

	public delegate void TLVDrawItemEvent(TCustomListView Sender, TListItem Item, TRect Rect, TOwnerDrawState State);

	public delegate void TLVEditedEvent(object Sender, TListItem Item, ref string S);

	public delegate void TLVEditingEvent(object Sender, TListItem Item, ref bool AllowEdit);

	public delegate void TLVInfoTipEvent(object Sender, TListItem Item, ref string InfoTip);

	public delegate void TLVNotifyEvent(object Sender, TListItem Item);

	public delegate void TLVOwnerDataEvent(object Sender, TListItem Item);

	/// <summary>
	/// The handler gets the search kind, text, position, data, start index, direction and wrap
	/// flag, and reports the matching position through the ref Index.
	/// </summary>
	public delegate void TLVOwnerDataFindEvent(object Sender, TItemFind Find, string FindString, TPoint FindPosition, object FindData, int StartIndex, TSearchDirection Direction, bool Wrap, ref int Index);

	public delegate void TLVOwnerDataHintEvent(object Sender, int StartIndex, int EndIndex);

	/// <summary>
	/// Both states are TItemStates bit sets covering items StartIndex through EndIndex.
	/// </summary>
	public delegate void TLVOwnerDataStateChangeEvent(object Sender, int StartIndex, int EndIndex, TItemStates OldState, TItemStates NewState);

	public delegate void TLVSelectItemEvent(object Sender, TListItem Item, bool Selected);

	public delegate void TLVSubItemImageEvent(object Sender, TListItem Item, int SubItem, ref int ImageIndex);

	/// <summary>
	/// Restricts TAlignment to ordinals 0 and 1, so only left and right justification are valid
	/// values here.
	/// </summary>
	[TSubrange]
	[TUInt32Subrange(0, 1, typeof(TAlignment))]
	public enum TLeftRight : byte {
		taLeftJustify = 0,
		taRightJustify = 1,
	}

	public enum TListArrangement : byte {
		arAlignBottom = 0,
		arAlignLeft = 1,
		arAlignRight = 2,
		arAlignTop = 3,
		arDefault = 4,
		arSnapToGrid = 5,
	}

	public enum TListAssignOp : byte {
		laCopy = 0,
		laAnd = 1,
		laOr = 2,
		laXor = 3,
		laSrcUnique = 4,
		laDestUnique = 5,
	}


	public delegate int TListCompareEvent(TListControlItems List, TListControlItem Item1, TListControlItem Item2);

	public enum TListHotTrackStyle : byte {
		htHandPoint = 0,
		htUnderlineCold = 1,
		htUnderlineHot = 2,
	}

	/// <summary>
	/// Bit set over TListHotTrackStyle: htUnderlineCold plus htUnderlineHot is 2 | 4 = 6.
	/// </summary>
	[Serializable]
	[Flags]
	[TSetElementType(typeof(TListHotTrackStyle))]
	public enum TListHotTrackStyles : byte {
		htHandPoint = 1,
		htUnderlineCold = 2,
		htUnderlineHot = 4,
	}

	public delegate int TListItemsCompare(TListControlItems List, int Index1, int Index2);

	public enum TListItemsSortType : byte {
		stNone = 0,
		stData = 1,
		stText = 2,
		stBoth = 3,
	}

	public enum TListNotification : byte {
		lnAdded = 0,
		lnExtracted = 1,
		lnDeleted = 2,
	}

	public delegate int TListSortCompare(object Item1, object Item2);

	public enum TLoadResource : byte {
		lrDefaultColor = 0,
		lrDefaultSize = 1,
		lrFromFile = 2,
		lrMap3DColors = 3,
		lrTransparent = 4,
		lrMonoChrome = 5,
	}

	/// <summary>
	/// Each flag is 1 &lt;&lt; its TLoadResource ordinal, for example lrTransparent (ordinal 4) is
	/// 16.
	/// </summary>
	[Serializable]
	[Flags]
	[TSetElementType(typeof(TLoadResource))]
	public enum TLoadResources : byte {
		lrDefaultColor = 1,
		lrDefaultSize = 2,
		lrFromFile = 4,
		lrMap3DColors = 8,
		lrTransparent = 16,
		lrMonoChrome = 32,
	}

	public enum TLocaleOptions : byte {
		loInvariantLocale = 0,
		loUserLocale = 1,
	}

	public enum TMDIButtonStyle : byte {
		mbMinimize = 0,
		mbRestore = 1,
		mbClose = 2,
	}


	public delegate void TMeasureItemEvent(TWinControl Control, int Index, ref int Height);

	/// <summary>
	/// As with TItemRequest, the flags enum has the singular name and its elements are in
	/// TMenuAnimations; maNone is ordinal 4 and so bit 16.
	/// </summary>
	[Serializable]
	[TSetElementType(typeof(TMenuAnimations))]
	[Flags]
	public enum TMenuAnimation : byte {
		maLeftToRight = 1,
		maRightToLeft = 2,
		maTopToBottom = 4,
		maBottomToTop = 8,
		maNone = 16,
	}

	/// <summary>
	/// Ordinals 0 through 4 used as the elements of TMenuAnimation.
	/// </summary>
	public enum TMenuAnimations : byte {
		maLeftToRight = 0,
		maRightToLeft = 1,
		maTopToBottom = 2,
		maBottomToTop = 3,
		maNone = 4,
	}
	/// <summary>
	/// Subrange 0 through 1 of TMenuItemAutoFlag, so maParent (2) is outside the range allowed
	/// here.
	/// </summary>
	[TUInt32Subrange(0, 1, typeof(TMenuItemAutoFlag))]
	[TSubrange]
	public enum TMenuAutoFlag : byte {
		maAutomatic = 0,
		maManual = 1,
	}

	public enum TMenuBreak : byte {
		mbNone = 0,
		mbBreak = 1,
		mbBarBreak = 2,
	}

	public delegate void TMenuChangeEvent(object Sender, TMenuItem Source, bool Rebuild);

	public delegate void TMenuDrawItemEvent(object Sender, TCanvas ACanvas, TRect ARect, bool Selected);

	/// <summary>
	/// A four-bit set whose elements come from TEdgeBorder; all four edges together give 15.
	/// </summary>
	[Serializable]
	[Flags]
	[TSetElementType(typeof(TEdgeBorder))]
	public enum TMenuEdges : byte {
		ebLeft = 1,
		ebTop = 2,
		ebRight = 4,
		ebBottom = 8,
	}

	public enum TMenuItemAutoFlag : byte {
		maAutomatic = 0,
		maManual = 1,
		maParent = 2,
	}

	public delegate void TMenuMeasureItemEvent(object Sender, TCanvas ACanvas, ref int Width, ref int Height);

	public delegate void TMenuPopupEvent(object Sender, TCustomActionControl Item);
	/// <summary>
	/// Although declared as uint, the upper bound is int.MaxValue, so every valid value also fits
	/// in a signed int.
	/// </summary>
	[TSubrange]
	[TUInt32Subrange(0, 2147483647, typeof(uint))]
	public enum TMergeRange : uint {
		MinValue = 0,
		MaxValue = 2147483647,
	}

	public delegate void TMessageEvent(ref tagMSG Msg, ref bool Handled);

	public enum TMethodKind : byte {
		mkProcedure = 0,
		mkFunction = 1,
		mkConstructor = 2,
		mkDestructor = 3,
		mkClassProcedure = 4,
		mkClassFunction = 5,
		mkClassConstructor = 6,
		mkOperatorOverload = 7,
		mkSafeProcedure = 8,
		mkSafeFunction = 9,
	}

	public enum TMonitorDefaultTo : byte {
		mdNearest = 0,
		mdNull = 1,
		mdPrimary = 2,
	}

	/// <summary>
	/// The attributes mark hm as a monitor handle and dc as a device-context handle; r is passed by
	/// ref rather than copied.
	/// </summary>
	public delegate bool TMonitorEnumProc([HMONITOR] int hm, [HDC] uint dc, ref TRect r, int l);

	public enum TMouseActivate : byte {
		maDefault = 0,
		maActivate = 1,
		maActivateAndEat = 2,
		maNoActivate = 3,
		maNoActivateAndEat = 4,
	}

	/// <summary>
	/// Besides the button, shift state, coordinates and hit-test code, the handler can replace the
	/// activation choice through the ref MouseActivate.
	/// </summary>
	public delegate void TMouseActivateEvent(object Sender, TMouseButton Button, TShiftState Shift, int X, int Y, int HitTest, ref TMouseActivate MouseActivate);

	public enum TMouseButton : byte {
		mbLeft = 0,
		mbRight = 1,
		mbMiddle = 2,
	}

	public delegate void TMouseEvent(object Sender, TMouseButton Button, TShiftState Shift, int X, int Y);

	public delegate void TMouseMoveEvent(object Sender, TShiftState Shift, int X, int Y);

	/// <summary>
	/// WheelDelta is a signed amount whose sign gives the wheel direction; Handled is ref so the
	/// handler can report that it consumed the event.
	/// </summary>
	public delegate void TMouseWheelEvent(object Sender, TShiftState Shift, int WheelDelta, TPoint MousePos, ref bool Handled);

	public delegate void TMouseWheelUpDownEvent(object Sender, TShiftState Shift, TPoint MousePos, ref bool Handled);


	/// <summary>
	/// Element ordinals 0 through 10 for dialog buttons.
	/// </summary>
	public enum TMsgDlgBtn : byte {
		mbYes = 0,
		mbNo = 1,
		mbOK = 2,
		mbCancel = 3,
		mbAbort = 4,
		mbRetry = 5,
		mbIgnore = 6,
		mbAll = 7,
		mbNoToAll = 8,
		mbYesToAll = 9,
		mbHelp = 10,
	}

}
