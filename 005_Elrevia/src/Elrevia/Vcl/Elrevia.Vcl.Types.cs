/*
 * Declares the value types shared by the Vcl layer. Plain enums number their members as ordinals
 * from zero, and [Flags] set enums give each member a single bit. Subrange enums only name the
 * bounds of an integer range, and delegate types describe event-handler signatures. Each set enum
 * is tagged with TSetElementType to pair it with an element type, and wherever that element enum
 * is shown here, every bit equals 1 shifted left by the element's ordinal. Delegates with ref
 * parameters let a handler pass a changed value or a decision back to the code that invoked it.
 */
using System;
using System.ComponentModel;
using Elrevia.Delphi;

namespace Elrevia.Vcl {
	/// <summary>
	/// Value is passed by reference, so whatever a handler assigns to it is what the caller reads
	/// back after the call; ACol and ARow identify the cell it concerns.
	/// </summary>
	public delegate void TGetEditEvent(object Sender, int ACol, int ARow, ref string Value);

	public delegate int TGetExtentsFunc(int Index);
	public delegate void TGetPickListEvent(object Sender, string KeyName, TStrings Values);
	[Serializable]
	[Flags]
	[TSetElementType(typeof(GridDrawState))]
	public enum TGridDrawState : byte {
		gdSelected = 1,
		gdFocused = 2,
		gdFixed = 4,
	}

	/// <summary>
	/// Ordinal element of the TGridOptions set; each member's value is the bit position of the flag
	/// with the same name, so goEditing = 10 matches TGridOptions.goEditing = 1 &lt;&lt; 10 = 1024.
	/// </summary>
	public enum TGridOption : byte {
		goFixedVertLine = 0,
		goFixedHorzLine = 1,
		goVertLine = 2,
		goHorzLine = 3,
		goRangeSelect = 4,
		goDrawFocusSelected = 5,
		goRowSizing = 6,
		goColSizing = 7,
		goRowMoving = 8,
		goColMoving = 9,
		goEditing = 10,
		goTabs = 11,
		goRowSelect = 12,
		goAlwaysShowEditor = 13,
		goThumbTracking = 14,
	}
	[Serializable]
	[Flags]
	[TSetElementType(typeof(TGridOption))]
	public enum TGridOptions : ushort {
		goFixedVertLine = 1,
		goFixedHorzLine = 2,
		goVertLine = 4,
		goHorzLine = 8,
		goRangeSelect = 16,
		goDrawFocusSelected = 32,
		goRowSizing = 64,
		goColSizing = 128,
		goRowMoving = 256,
		goColMoving = 512,
		goEditing = 1024,
		goTabs = 2048,
		goRowSelect = 4096,
		goAlwaysShowEditor = 8192,
		goThumbTracking = 16384,
	}

	[Serializable]
	[Flags]
	[TSetElementType(typeof(GridScrollDirection))]
	public enum TGridScrollDirection : byte {
		sdLeft = 1,
		sdRight = 2,
		sdUp = 4,
		sdDown = 8,
	}

	public enum TGridState : byte {
		gsNormal = 0,
		gsSelecting = 1,
		gsRowSizing = 2,
		gsColSizing = 3,
		gsRowMoving = 4,
		gsColMoving = 5,
	}
	public enum TKeyOption : byte {
		keyEdit = 0,
		keyAdd = 1,
		keyDelete = 2,
		keyUnique = 3,
	}

	[Serializable]
	[Flags]
	[TSetElementType(typeof(TKeyOption))]
	public enum TKeyOptions : byte {
		keyEdit = 1,
		keyAdd = 2,
		keyDelete = 4,
		keyUnique = 8,
	}
	public delegate int TLBFindDataEvent(TWinControl Control, string FindString);

	/// <summary>
	/// Data is a ref parameter, so the handler supplies the item for Index by assigning to it;
	/// TLBGetDataObjectEvent does the same with DataObject.
	/// </summary>
	public delegate void TLBGetDataEvent(TWinControl Control, int Index, ref string Data);

	public delegate void TLBGetDataObjectEvent(TWinControl Control, int Index, ref object DataObject);
	public enum TListBoxStyle : byte {
		lbStandard = 0,
		lbOwnerDrawFixed = 1,
		lbOwnerDrawVariable = 2,
		lbVirtual = 3,
		lbVirtualOwnerDraw = 4,
	}
	public enum TMaskCharType : byte {
		mcNone = 0,
		mcLiteral = 1,
		mcIntlLiteral = 2,
		mcDirective = 3,
		mcMask = 4,
		mcMaskOpt = 5,
		mcFieldSeparator = 6,
		mcField = 7,
	}

	[Serializable]
	[Flags]
	[TSetElementType(typeof(MaskDirective))]
	public enum TMaskDirectives : byte {
		mdReverseDir = 1,
		mdUpperCase = 2,
		mdLowerCase = 4,
		mdLiteralChar = 8,
	}

	[Serializable]
	[TSetElementType(typeof(MaskedState))]
	[Flags]
	public enum TMaskedState : byte {
		msMasked = 1,
		msReEnter = 2,
		msDBSetText = 4,
	}
	public delegate void TMovedEvent(object Sender, int FromIndex, int ToIndex);
	[Serializable]
	[TSetElementType(typeof(TMsgDlgBtn))]
	[Flags]
	public enum TMsgDlgButtons : ushort {
		mbYes = 1,
		mbNo = 2,
		mbOK = 4,
		mbCancel = 8,
		mbAbort = 16,
		mbRetry = 32,
		mbIgnore = 64,
		mbAll = 128,
		mbNoToAll = 256,
		mbYesToAll = 512,
		mbHelp = 1024,
	}

	public enum TMsgDlgType : byte {
		mtWarning = 0,
		mtError = 1,
		mtInformation = 2,
		mtConfirmation = 3,
		mtCustom = 4,
	}

	public delegate void TNotifyEvent(object Sender);

	public enum TNullCompareRule : byte {
		ncrError = 0,
		ncrStrict = 1,
		ncrLoose = 2,
	}
	[TSubrange]
	[TUInt32Subrange(1, 4, typeof(byte))]
	public enum TNumGlyphs : byte {
		MinValue = 1,
		TwoGlyphs = 2,
		MaxValue = 4,
	}

	public enum TNumberingStyle : byte {
		nsNone = 0,
		nsBullet = 1,
	}

	public delegate void TOnGetPickListItems(int ACol, int ARow, TStrings Items);

	public delegate void TOnValidateEvent(object Sender, int ACol, int ARow, string KeyName, string KeyValue);

	public enum TOpenOption : byte {
		ofReadOnly = 0,
		ofOverwritePrompt = 1,
		ofHideReadOnly = 2,
		ofNoChangeDir = 3,
		ofShowHelp = 4,
		ofNoValidate = 5,
		ofAllowMultiSelect = 6,
		ofExtensionDifferent = 7,
		ofPathMustExist = 8,
		ofFileMustExist = 9,
		ofCreatePrompt = 10,
		ofShareAware = 11,
		ofNoReadOnlyReturn = 12,
		ofNoTestFileCreate = 13,
		ofNoNetworkButton = 14,
		ofNoLongNames = 15,
		ofOldStyleDialog = 16,
		ofNoDereferenceLinks = 17,
		ofEnableIncludeNotify = 18,
		ofEnableSizing = 19,
		ofDontAddToRecent = 20,
		ofForceShowHidden = 21,
	}

	public enum TOpenOptionEx : byte {
		ofExNoPlacesBar = 0,
	}

	[Serializable]
	[Flags]
	[TSetElementType(typeof(TOpenOption))]
	public enum TOpenOptions : uint {
		ofReadOnly = 1,
		ofOverwritePrompt = 2,
		ofHideReadOnly = 4,
		ofNoChangeDir = 8,
		ofShowHelp = 16,
		ofNoValidate = 32,
		ofAllowMultiSelect = 64,
		ofExtensionDifferent = 128,
		ofPathMustExist = 256,
		ofFileMustExist = 512,
		ofCreatePrompt = 1024,
		ofShareAware = 2048,
		ofNoReadOnlyReturn = 4096,
		ofNoTestFileCreate = 8192,
		ofNoNetworkButton = 16384,
		ofNoLongNames = 32768,
		ofOldStyleDialog = 65536,
		ofNoDereferenceLinks = 131072,
		ofEnableIncludeNotify = 262144,
		ofEnableSizing = 524288,
		ofDontAddToRecent = 1048576,
		ofForceShowHidden = 2097152,
	}

	[Serializable]
	[Flags]
	[TSetElementType(typeof(TOpenOptionEx))]
	public enum TOpenOptionsEx : byte {
		ofExNoPlacesBar = 1,
	}

	public enum TOperation : byte {
		opInsert = 0,
		opRemove = 1,
	}

	public enum TOrdType : byte {
		otSByte = 0,
		otUByte = 1,
		otSWord = 2,
		otUWord = 3,
		otSLong = 4,
		otULong = 5,
	}
	[TSubrange]
	[TUInt32Subrange(0, 3, typeof(byte))]
	public enum TOverlay : byte {
		MinValue = 0,
		MaxValue = 3,
	}

	[Serializable]
	[TSetElementType(typeof(OwnerDrawState))]
	[Flags]
	public enum TOwnerDrawState : ushort {
		odSelected = 1,
		odGrayed = 2,
		odDisabled = 4,
		odChecked = 8,
		odFocused = 16,
		odDefault = 32,
		odHotLight = 64,
		odInactive = 128,
		odNoAccel = 256,
		odNoFocusRect = 512,
		odReserved1 = 1024,
		odReserved2 = 2048,
		odComboBoxEdit = 4096,
	}

	public enum TParamFlag : byte {
		pfVar = 0,
		pfConst = 1,
		pfArray = 2,
		pfAddress = 3,
		pfReference = 4,
		pfOut = 5,
	}

	[Serializable]
	[Flags]
	[TSetElementType(typeof(TParamFlag))]
	public enum TParamFlags : byte {
		pfVar = 1,
		pfConst = 2,
		pfArray = 4,
		pfAddress = 8,
		pfReference = 16,
		pfOut = 32,
	}

	public enum TPenMode : byte {
		pmBlack = 0,
		pmWhite = 1,
		pmNop = 2,
		pmNot = 3,
		pmCopy = 4,
		pmNotCopy = 5,
		pmMergePenNot = 6,
		pmMaskPenNot = 7,
		pmMergeNotPen = 8,
		pmMaskNotPen = 9,
		pmMerge = 10,
		pmNotMerge = 11,
		pmMask = 12,
		pmNotMask = 13,
		pmXor = 14,
		pmNotXor = 15,
	}

	public enum TPenStyle : byte {
		psSolid = 0,
		psDash = 1,
		psDot = 2,
		psDashDot = 3,
		psDashDotDot = 4,
		psClear = 5,
		psInsideFrame = 6,
	}

	public enum TPixelFormat : byte {
		pfDevice = 0,
		pf1bit = 1,
		pf4bit = 2,
		pf8bit = 3,
		pf15bit = 4,
		pf16bit = 5,
		pf24bit = 6,
		pf32bit = 7,
		pfCustom = 8,
	}

	public enum TPopupAlignment : byte {
		paLeft = 0,
		paRight = 1,
		paCenter = 2,
	}

	public enum TPopupMode : byte {
		pmNone = 0,
		pmAuto = 1,
		pmExplicit = 2,
	}

	public enum TPosition : byte {
		poDesigned = 0,
		poDefault = 1,
		poDefaultPosOnly = 2,
		poDefaultSizeOnly = 3,
		poScreenCenter = 4,
		poDesktopCenter = 5,
		poMainFormCenter = 6,
		poOwnerFormCenter = 7,
	}

	public enum TPrintScale : byte {
		poNone = 0,
		poProportional = 1,
		poPrintToFit = 2,
	}

	[Serializable]
	[TSetElementType(typeof(TPrinterCapability))]
	[Flags]
	public enum TPrinterCapabilities : byte {
		pcCopies = 1,
		pcOrientation = 2,
		pcCollation = 4,
	}

	public enum TPrinterCapability : byte {
		pcCopies = 0,
		pcOrientation = 1,
		pcCollation = 2,
	}

	public enum TPrinterOrientation : byte {
		poPortrait = 0,
		poLandscape = 1,
	}

	public enum TPrinterState : byte {
		psNoHandle = 0,
		psHandleIC = 1,
		psHandleDC = 2,
	}

	/// <summary>
	/// Every parameter is passed by value, so a handler cannot report anything back to the caller
	/// through them.
	/// </summary>
	public delegate void TProgressEvent(object Sender, TProgressStage Stage, byte PercentDone, bool RedrawNow, TRect R, string Msg);

	public enum TProgressStage : byte {
		psStarting = 0,
		psRunning = 1,
		psEnding = 2,
	}

	public delegate void TReadComponentsProc(Component Component);

	/// <summary>
	/// Handled is by reference, so the value the handler leaves in it is what the caller sees after
	/// the call returns.
	/// </summary>
	public delegate void TReaderError(TReader Reader, string Message, ref bool Handled);

	public delegate void TReaderProc(TReader Reader);

	public delegate void TReferenceNameEvent(TReader Reader, ref string Name);

	public enum TRegDataType : byte {
		rdUnknown = 0,
		rdString = 1,
		rdExpandString = 2,
		rdInteger = 3,
		rdBinary = 4,
	}

	[Serializable]
	[Flags]
	[TSetElementType(typeof(ReplaceFlag))]
	public enum TReplaceFlags : byte {
		rfReplaceAll = 1,
		rfIgnoreCase = 2,
	}

	public enum TResType : byte {
		rtBitmap = 0,
		rtCursor = 1,
		rtIcon = 2,
	}

	public enum TResizeStyle : byte {
		rsNone = 0,
		rsLine = 1,
		rsUpdate = 2,
		rsPattern = 3,
	}

	public delegate void TRichEditProtectChange(object Sender, int StartPos, int EndPos, ref bool AllowChange);

	public delegate void TRichEditResizeEvent(object Sender, TRect Rect);

	public delegate void TRichEditSaveClipboard(object Sender, int NumObjects, int NumChars, ref bool SaveClipboard);

	/// <summary>
	/// PanelClass is a ref parameter, so the handler may replace the class the caller ends up with;
	/// TAliasType tags the parameter with its alias type.
	/// </summary>
	public delegate void TSBCreatePanelClassEvent(TCustomStatusBar Sender, [TAliasType(typeof(TStatusPanel.StatusPanelClass))] ref TStatusPanel.StatusPanelClass PanelClass);

	[Serializable]
	[TSetElementType(typeof(ScalingFlag))]
	[Flags]
	public enum TScalingFlags : byte {
		sfLeft = 1,
		sfTop = 2,
		sfWidth = 4,
		sfHeight = 8,
		sfFont = 16,
		sfDesignSize = 32,
	}
	[TSubrange]
	[TUInt32Subrange(1, 32767, typeof(ushort))]
	public enum TScrollBarInc : ushort {
		MinValue = 1,
		MaxValue = 32767,
	}

	public enum TScrollBarKind : byte {
		sbHorizontal = 0,
		sbVertical = 1,
	}

	public enum TScrollBarStyle : byte {
		ssRegular = 0,
		ssFlat = 1,
		ssHotTrack = 2,
	}

	public enum TScrollDirection : byte {
		sdLeft = 0,
		sdRight = 1,
		sdUp = 2,
		sdDown = 3,
	}

	public enum TScrollStyle : byte {
		ssNone = 0,
		ssHorizontal = 1,
		ssVertical = 2,
		ssBoth = 3,
	}

	/// <summary>
	/// sdLeft and sdRight also appear in TScrollDirection and TGridScrollDirection with other
	/// values, so code must qualify them with the type name.
	/// </summary>
	public enum TSearchDirection : byte {
		sdLeft = 0,
		sdRight = 1,
		sdAbove = 2,
		sdBelow = 3,
		sdAll = 4,
	}

	public enum TSearchType : byte {
		stWholeWord = 0,
		stMatchCase = 1,
	}

	[Serializable]
	[Flags]
	[TSetElementType(typeof(TSearchType))]
	public enum TSearchTypes : byte {
		stWholeWord = 1,
		stMatchCase = 2,
	}

	public enum TSeekOrigin : byte {
		soBeginning = 0,
		soCurrent = 1,
		soEnd = 2,
	}

	/// <summary>
	/// CanSelect is by reference, so the handler's answer for cell (ACol, ARow) reaches the caller
	/// through it.
	/// </summary>
	public delegate void TSelectCellEvent(object Sender, int ACol, int ARow, ref bool CanSelect);

	public delegate void TSetEditEvent(object Sender, int ACol, int ARow, string Value);

	public delegate void TSetNameEvent(TReader Reader, Component Component, ref string Name);

	public delegate void TSettingChangeEvent(object Sender, int Flag, string Section, ref int Result);

	[Serializable]
	[TSetElementType(typeof(ShiftState))]
	[Flags]
	public enum TShiftState : byte {
		ssShift = 1,
		ssAlt = 2,
		ssCtrl = 4,
		ssLeft = 8,
		ssRight = 16,
		ssMiddle = 32,
		ssDouble = 64,
	}

	public delegate void TShortCutEvent(ref TWMKey Msg, ref bool Handled);

	public enum TShowAction : byte {
		saIgnore = 0,
		saRestore = 1,
		saMinimize = 2,
		saMaximize = 3,
	}

	public delegate void TShowHintEvent(ref string HintStr, ref bool CanShow, ref THintInfo HintInfo);

	public enum TSimpleType : byte {
		stErr = 0,
		stEmp = 1,
		stNul = 2,
		stBoo = 3,
		stI32 = 4,
		stU32 = 5,
		stI64 = 6,
		stU64 = 7,
		stDec = 8,
		stDtm = 9,
		stDbl = 10,
		stStr = 11,
		stObj = 12,
	}

	public enum TSizingOrientation : byte {
		soNone = 0,
		soHorizontal = 1,
		soVertical = 2,
	}

	public enum TSortType : byte {
		stNone = 0,
		stData = 1,
		stText = 2,
		stBoth = 3,
	}
	[TSubrange]
	[TUInt32Subrange(1, 2147483647, typeof(uint))]
	public enum TSoundexLength : uint {
		MinValue = 1,
		slShort = 4,
		MaxValue = 2147483647,
	}

	/// <summary>
	/// NewSize and Accept are both by reference, so a handler can change the proposed size as well
	/// as the decision the caller reads back.
	/// </summary>
	public delegate void TSplitterCanResizeEvent(object Sender, ref int NewSize, ref bool Accept);

	public delegate void TStartDockEvent(object Sender, ref TDragDockObject DragObject);

	public delegate void TStartDragEvent(object Sender, ref TDragObject DragObject);

	public enum TStatusPanelBevel : byte {
		pbNone = 0,
		pbLowered = 1,
		pbRaised = 2,
	}

	public enum TStatusPanelStyle : byte {
		psText = 0,
		psOwnerDraw = 1,
	}

	public enum TStreamOwnership : byte {
		soReference = 0,
		soOwned = 1,
	}
}
