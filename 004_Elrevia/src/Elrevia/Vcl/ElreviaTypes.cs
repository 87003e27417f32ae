/*
 * Declares the value types and callback signatures of the Vcl namespace. Plain enums hold
 * ordinals, and flag enums hold a set of those ordinals as bits. Subrange enums mark integer
 * bounds through their MinValue and MaxValue members, and delegates give event and native callback
 * signatures. Each flag enum names its element enum through TSetElementType. Where that element
 * enum is shown, the bit for a member is 1 shifted left by that member's ordinal, so moving
 * between the two forms is a shift and a test. Delegates with ref parameters let a handler write a
 * value back to the caller.
 */
namespace Elrevia.Vcl {
    /// <summary>
    /// Each member is one bit, so a value such as caModify | caDelete = 5 carries modify and delete
    /// but not move, and 0 is the empty set.
    /// </summary>
    [System.Serializable]
    [Elrevia.Delphi.TSetElementType(typeof(TChangesAllowed))]
    [System.FlagsAttribute]
    public enum TChangesAllowedSet : byte
    {
        caModify = 1,
        caMove = 2,
        caDelete = 4
    }
    /// <summary>
    /// Three states instead of a bool, so a test against cbChecked alone treats cbGrayed (2) the
    /// same as cbUnchecked.
    /// </summary>
    public enum TCheckBoxState : byte
    {
        cbUnchecked = 0,
        cbChecked = 1,
        cbGrayed = 2
    }
    /// <summary>
    /// Ordinals 0 to 3 in a byte; these are the values a TCloseEvent handler may assign through its
    /// ref Action parameter.
    /// </summary>
    public enum TCloseAction : byte
    {
        caNone = 0,
        caHide = 1,
        caFree = 2,
        caMinimize = 3
    }
    /// <summary>
    /// Returns nothing; because Action is passed by ref, whatever the handler assigns is visible to
    /// the caller after the call, and an untouched value stays as the caller set it.
    /// </summary>
    public delegate void TCloseEvent(object Sender, ref TCloseAction Action);
    /// <summary>
    /// The handler reports its answer only by writing CanClose, which is passed by ref; if it
    /// writes nothing, the caller keeps its own value.
    /// </summary>
    public delegate void TCloseQueryEvent(object Sender, ref bool CanClose);
    /// <summary>
    /// Separate ordinals for extracting and deleting, so a handler switching on this enum can tell
    /// the two apart.
    /// </summary>
    public enum TCollectionNotification : byte
    {
        cnAdded = 0,
        cnExtracting = 1,
        cnDeleting = 2
    }
    /// <summary>
    /// This is the bit set, and the element type attribute names TColorBoxStyles, which holds the
    /// ordinals. The bit for each member is 1 shifted left by its ordinal there: cbPrettyNames has
    /// ordinal 6, giving 64. All eight bits of the byte are in use (cbCustomColors = 128), so a
    /// ninth style would not fit without widening the underlying type.
    /// </summary>
    [System.Serializable]
    [System.FlagsAttribute]
    [Elrevia.Delphi.TSetElementType(typeof(TColorBoxStyles))]
    public enum TColorBoxStyle : byte
    {
        cbStandardColors = 1,
        cbExtendedColors = 2,
        cbSystemColors = 4,
        cbIncludeNone = 8,
        cbIncludeDefault = 16,
        cbCustomColor = 32,
        cbPrettyNames = 64,
        cbCustomColors = 128
    }
    /// <summary>
    /// Ordinals 0 to 7 acting as the element type of TColorBoxStyle. Each ordinal must stay in step
    /// with the bit of the same-named member there, because the pair is linked only by value
    /// (ordinal n goes with bit 1 &lt;&lt; n).
    /// </summary>
    public enum TColorBoxStyles : byte
    {
        cbStandardColors = 0,
        cbExtendedColors = 1,
        cbSystemColors = 2,
        cbIncludeNone = 3,
        cbIncludeDefault = 4,
        cbCustomColor = 5,
        cbPrettyNames = 6,
        cbCustomColors = 7
    }
    /// <summary>
    /// Ordinals 0 to 4 acting as the element type of TColorDialogOptions.
    /// </summary>
    public enum TColorDialogOption : byte
    {
        cdFullOpen = 0,
        cdPreventFullOpen = 1,
        cdShowHelp = 2,
        cdSolidColor = 3,
        cdAnyColor = 4
    }
    /// <summary>
    /// Bit n belongs to ordinal n of TColorDialogOption: cdShowHelp, ordinal 2, is bit 4, and
    /// cdFullOpen | cdSolidColor = 1 | 8 = 9.
    /// </summary>
    [System.Serializable]
    [Elrevia.Delphi.TSetElementType(typeof(TColorDialogOption))]
    [System.FlagsAttribute]
    public enum TColorDialogOptions : byte
    {
        cdFullOpen = 1,
        cdPreventFullOpen = 2,
        cdShowHelp = 4,
        cdSolidColor = 8,
        cdAnyColor = 16
    }
    /// <summary>
    /// Takes the bar and its color map and returns nothing, so any result has to be a change made
    /// to the objects passed in.
    /// </summary>
    public delegate void TColorMapUpdateProc(TCustomActionBar ActionBar, TCustomActionBarColorMap Colors);
    /// <summary>
    /// A single choice among three ordinals, not a flag set; its csEx names do not overlap with
    /// TComboBoxExStyleEx.
    /// </summary>
    public enum TComboBoxExStyle : byte
    {
        csExDropDown = 0,
        csExSimple = 1,
        csExDropDownList = 2
    }
    /// <summary>
    /// Ordinals 0 to 4 acting as the element type of the TComboBoxExStyles bit set.
    /// </summary>
    public enum TComboBoxExStyleEx : byte
    {
        csExCaseSensitive = 0,
        csExNoEditImage = 1,
        csExNoEditImageIndent = 2,
        csExNoSizeLimit = 3,
        csExPathWordBreak = 4
    }
    /// <summary>
    /// Bit n belongs to ordinal n of TComboBoxExStyleEx; for example, csExNoSizeLimit, ordinal 3,
    /// is bit 8.
    /// </summary>
    [System.Serializable]
    [System.FlagsAttribute]
    [Elrevia.Delphi.TSetElementType(typeof(TComboBoxExStyleEx))]
    public enum TComboBoxExStyles : byte
    {
        csExCaseSensitive = 1,
        csExNoEditImage = 2,
        csExNoEditImageIndent = 4,
        csExNoSizeLimit = 8,
        csExPathWordBreak = 16
    }
    /// <summary>
    /// A single choice rather than a set; the two owner-draw variants sit at ordinals 3 and 4.
    /// </summary>
    public enum TComboBoxStyle : byte
    {
        csDropDown = 0,
        csSimple = 1,
        csDropDownList = 2,
        csOwnerDrawFixed = 3,
        csOwnerDrawVariable = 4
    }
    /// <summary>
    /// Returns only a bool, so the callback answers a yes or no question about the two strings and
    /// gives no ordering.
    /// </summary>
    public delegate bool TCompareTextProc(string AText, string AOther);
    /// <summary>
    /// The underlying type is ushort because csNotificationSent = 2048 does not fit in a byte.
    /// Twelve flags use bits 1 through 2048, leaving 4096 through 32768 unused.
    /// </summary>
    [System.Serializable]
    [System.FlagsAttribute]
    [Elrevia.Delphi.TSetElementType(typeof(ComponentState))]
    public enum TComponentState : ushort
    {
        csLoading = 1,
        csReading = 2,
        csWriting = 4,
        csDestroying = 8,
        csDesigning = 16,
        csAncestor = 32,
        csUpdating = 64,
        csFixups = 128,
        csFreeNotification = 256,
        csInline = 512,
        csDesignInstance = 1024,
        csNotificationSent = 2048
    }
    /// <summary>
    /// Four flags in the low nibble of a byte; ComponentStyle is named as the element type.
    /// </summary>
    [System.Serializable]
    [Elrevia.Delphi.TSetElementType(typeof(ComponentStyle))]
    [System.FlagsAttribute]
    public enum TComponentStyle : byte
    {
        csInheritable = 1,
        csCheckPropAvail = 2,
        csSubComponent = 4,
        csTransient = 8
    }
    /// <summary>
    /// Ordinals 0 to 7 acting as the element type of TConsistentAttributes.
    /// </summary>
    public enum TConsistentAttribute : byte
    {
        caBold = 0,
        caColor = 1,
        caFace = 2,
        caItalic = 3,
        caSize = 4,
        caStrikeOut = 5,
        caUnderline = 6,
        caProtected = 7
    }
    /// <summary>
    /// All eight bits of the byte are taken (caProtected = 128), so the set is full. For example,
    /// caBold | caItalic | caUnderline = 1 | 8 | 64 = 73.
    /// </summary>
    [System.Serializable]
    [Elrevia.Delphi.TSetElementType(typeof(TConsistentAttribute))]
    [System.FlagsAttribute]
    public enum TConsistentAttributes : byte
    {
        caBold = 1,
        caColor = 2,
        caFace = 4,
        caItalic = 8,
        caSize = 16,
        caStrikeOut = 32,
        caUnderline = 64,
        caProtected = 128
    }
    /// <summary>
    /// All four bounds are passed by ref, so a handler can change any of them and the caller sees
    /// the new values after the call.
    /// </summary>
    public delegate void TConstrainedResizeEvent(object Sender, ref int MinWidth, ref int MinHeight, ref int MaxWidth, ref int MaxHeight);
    /// <summary>
    /// A subrange whose MinValue and MaxValue members repeat the attribute's bounds, 0 to
    /// 2147483647. The top bound equals int.MaxValue, so a value in range also fits a signed 32-bit
    /// int even though the underlying type is uint.
    /// </summary>
    [Elrevia.Delphi.TSubrange]
    [Elrevia.Delphi.TUInt32Subrange(0, 2147483647, typeof(uint))]
    public enum TConstraintSize : uint
    {
        MinValue = 0,
        MaxValue = 2147483647
    }
    /// <summary>
    /// Handled is passed by ref, so the handler's assignment is visible to the caller after the
    /// call.
    /// </summary>
    public delegate void TContextPopupEvent(object Sender, TPoint MousePos, ref bool Handled);
    /// <summary>
    /// Control is passed by ref, so a handler may replace the control object the caller goes on to
    /// use.
    /// </summary>
    public delegate void TControlCreatedEvent(object Sender, ref TCustomActionControl Control);
    /// <summary>
    /// Only two sides, right and bottom, as ordinals 0 and 1.
    /// </summary>
    public enum TControlSide : byte
    {
        csRight = 0,
        csBottom = 1
    }
    /// <summary>
    /// Uses ushort because its eleven flags reach csDocking = 1024, past the byte range.
    /// ControlState is named as the element type.
    /// </summary>
    [System.Serializable]
    [System.FlagsAttribute]
    [Elrevia.Delphi.TSetElementType(typeof(ControlState))]
    public enum TControlState : ushort
    {
        csLButtonDown = 1,
        csClicked = 2,
        csPalette = 4,
        csReadingState = 8,
        csAlignmentNeeded = 16,
        csFocusing = 32,
        csCreating = 64,
        csPaintCopy = 128,
        csCustomPaint = 256,
        csDestroyingHandle = 512,
        csDocking = 1024
    }
    /// <summary>
    /// Uses uint because csParentBackground = 262144 = 1 &lt;&lt; 18 is past the ushort limit of
    /// 65535. Nineteen flags fill bits 0 through 18, and ControlStyle2 is named as the element
    /// type.
    /// </summary>
    [System.Serializable]
    [Elrevia.Delphi.TSetElementType(typeof(ControlStyle2))]
    [System.FlagsAttribute]
    public enum TControlStyle : uint
    {
        csAcceptsControls = 1,
        csCaptureMouse = 2,
        csDesignInteractive = 4,
        csClickEvents = 8,
        csFramed = 16,
        csSetCaption = 32,
        csOpaque = 64,
        csDoubleClicks = 128,
        csFixedWidth = 256,
        csFixedHeight = 512,
        csNoDesignVisible = 1024,
        csReplicatable = 2048,
        csNoStdEvents = 4096,
        csDisplayDragImage = 8192,
        csReflector = 16384,
        csActionClient = 32768,
        csMenuEvents = 65536,
        csNeedsBorderPaint = 131072,
        csParentBackground = 262144
    }
    /// <summary>
    /// ComponentClass comes in as a class reference, and Component is passed by ref, so the handler
    /// can supply or swap the instance the caller goes on with.
    /// </summary>
    public delegate void TCreateComponentEvent(TReader Reader, [Elrevia.Delphi.TAliasType(typeof(Elrevia.Delphi.ClassReference))] Elrevia.Delphi.ClassReference ComponentClass, ref System.ComponentModel.Component Component);
    public delegate void TCustomDrawPanelEvent(TCustomStatusBar StatusBar, TStatusPanel Panel, TRect Rect);
    /// <summary>
    /// Four ordinals that distinguish before and after for both painting and erasing.
    /// </summary>
    public enum TCustomDrawStage : byte
    {
        cdPrePaint = 0,
        cdPostPaint = 1,
        cdPreErase = 2,
        cdPostErase = 3
    }
    /// <summary>
    /// Uses ushort because cdsIndeterminate = 256 is the ninth bit and does not fit in a byte.
    /// </summary>
    [System.Serializable]
    [Elrevia.Delphi.TSetElementType(typeof(CustomDrawState))]
    [System.FlagsAttribute]
    public enum TCustomDrawState : ushort
    {
        cdsSelected = 1,
        cdsGrayed = 2,
        cdsDisabled = 4,
        cdsChecked = 8,
        cdsFocused = 16,
        cdsDefault = 32,
        cdsHot = 64,
        cdsMarked = 128,
        cdsIndeterminate = 256
    }
    /// <summary>
    /// Ordinals for the whole control, an item or a subitem.
    /// </summary>
    public enum TCustomDrawTarget : byte
    {
        dtControl = 0,
        dtItem = 1,
        dtSubItem = 2
    }
    /// <summary>
    /// A single choice among four ordinals.
    /// </summary>
    public enum TDefaultMonitor : byte
    {
        dmDesktop = 0,
        dmPrimary = 1,
        dmMainForm = 2,
        dmActiveForm = 3
    }
    /// <summary>
    /// A single choice among four ordinals.
    /// </summary>
    public enum TDisplayCode : byte
    {
        drBounds = 0,
        drIcon = 1,
        drLabel = 2,
        drSelectBounds = 3
    }
    /// <summary>
    /// Source is typed as TDragDockObject, which TDragDropEvent leaves as a plain object.
    /// </summary>
    public delegate void TDockDropEvent(object Sender, TDragDockObject Source, int X, int Y);
    /// <summary>
    /// doNoOrient is ordinal 0, so a zero-initialised field of this type reads as no orientation.
    /// </summary>
    public enum TDockOrientation : byte
    {
        doNoOrient = 0,
        doHorizontal = 1,
        doVertical = 2
    }
    /// <summary>
    /// Accept is passed by ref; TDragState tells the handler whether the drag is entering, moving
    /// or leaving.
    /// </summary>
    public delegate void TDockOverEvent(object Sender, TDragDockObject Source, int X, int Y, TDragState State, ref bool Accept);
    public delegate void TDragDropEvent(object Sender, object Source, int X, int Y);
    /// <summary>
    /// Two ordinals that separate a plain drag from a dock.
    /// </summary>
    public enum TDragKind : byte
    {
        dkDrag = 0,
        dkDock = 1
    }
    /// <summary>
    /// Ordinals 0 to 5 for drag messages.
    /// </summary>
    public enum TDragMessage : byte
    {
        dmDragEnter = 0,
        dmDragLeave = 1,
        dmDragMove = 2,
        dmDragDrop = 3,
        dmDragCancel = 4,
        dmFindTarget = 5
    }
    /// <summary>
    /// dmManual is ordinal 0, so a zero-initialised field of this type is manual.
    /// </summary>
    public enum TDragMode : byte
    {
        dmManual = 0,
        dmAutomatic = 1
    }
    /// <summary>
    /// Internal, so it can be used only inside this assembly; the public drag types above carry no
    /// dopNone equivalent.
    /// </summary>
    internal enum DragDockOperation : byte
    {
        dopNone = 0,
        dopDrag = 1,
        dopDock = 2
    }
    /// <summary>
    /// Same shape as TDockOverEvent, except that Source is a plain object.
    /// </summary>
    public delegate void TDragOverEvent(object Sender, object Source, int X, int Y, TDragState State, ref bool Accept);
    /// <summary>
    /// Ordinals 0 to 2, the states passed to TDragOverEvent and TDockOverEvent.
    /// </summary>
    public enum TDragState : byte
    {
        dsDragEnter = 0,
        dsDragLeave = 1,
        dsDragMove = 2
    }
    /// <summary>
    /// Index and Rect are passed by value, so the handler cannot hand back a changed rectangle.
    /// </summary>
    public delegate void TDrawItemEvent(TWinControl Control, int Index, TRect Rect, TOwnerDrawState State);
    public delegate void TDrawPanelEvent(TStatusBar StatusBar, TStatusPanel Panel, TRect Rect);
    public delegate void TDrawTabEvent(TCustomTabControl Control, int TabIndex, TRect Rect, bool Active);
    /// <summary>
    /// Ordinals 0 to 3 for drawing styles.
    /// </summary>
    public enum TDrawingStyle : byte
    {
        dsFocus = 0,
        dsSelected = 1,
        dsNormal = 2,
        dsTransparent = 3
    }
    /// <summary>
    /// Three ordinals for how duplicates are treated; dupIgnore is 0, so a zero-initialised field
    /// of this type holds dupIgnore.
    /// </summary>
    public enum TDuplicates : byte
    {
        dupIgnore = 0,
        dupAccept = 1,
        dupError = 2
    }
    /// <summary>
    /// Ordinals 0 to 3 acting as the element type of TEdgeBorders and of TMenuEdges.
    /// </summary>
    public enum TEdgeBorder : byte
    {
        ebLeft = 0,
        ebTop = 1,
        ebRight = 2,
        ebBottom = 3
    }
    /// <summary>
    /// Bit n belongs to ordinal n of TEdgeBorder, so ebLeft | ebBottom = 1 | 8 = 9, and all four
    /// edges make 15.
    /// </summary>
    [System.Serializable]
    [System.FlagsAttribute]
    [Elrevia.Delphi.TSetElementType(typeof(TEdgeBorder))]
    public enum TEdgeBorders : byte
    {
        ebLeft = 1,
        ebTop = 2,
        ebRight = 4,
        ebBottom = 8
    }
    /// <summary>
    /// Internal, and its values skip 2, 6, 9 and 10. Do not iterate 0 to n or use these values as
    /// array indices; compare against the named members.
    /// </summary>
    internal enum EdgeCombination : byte
    {
        ecOuterRaised = 0,
        ecInnerRaised = 1,
        ecOuterLowered = 3,
        ecBothRaised = 4,
        ecInnerLowered = 5,
        ecInnerRaisedOuterLowered = 7,
        ecInnerLoweredOuterRaised = 8,
        ecBothLowered = 11
    }
    /// <summary>
    /// esNone is 0, so a zero-initialised field of this type has no edge style.
    /// </summary>
    public enum TEdgeStyle : byte
    {
        esNone = 0,
        esRaised = 1,
        esLowered = 2
    }
    /// <summary>
    /// Three ordinals for character case; ecNormal is 0.
    /// </summary>
    public enum TEditCharCase : byte
    {
        ecNormal = 0,
        ecUpperCase = 1,
        ecLowerCase = 2
    }
    /// <summary>
    /// Buffer is an IntPtr with a length cb, and pcb is passed by ref so the callee can write a
    /// count back; the result is an int.
    /// </summary>
    public delegate int TEditStreamCallBack(int dwCookie, System.IntPtr pbBuff, int cb, ref int pcb);
    /// <summary>
    /// Ordinals 0 to 3 for ellipsis positions; epNone is 0.
    /// </summary>
    public enum TEllipsisPosition : byte
    {
        epNone = 0,
        epPathEllipsis = 1,
        epEndEllipsis = 2,
        epWordEllipsis = 3
    }
    /// <summary>
    /// Target is a plain object, so handlers have to test its type themselves.
    /// </summary>
    public delegate void TEndDragEvent(object Sender, object Target, int X, int Y);
    /// <summary>
    /// Carries the exception object itself rather than a message string.
    /// </summary>
    public delegate void TExceptionEvent(object Sender, System.Exception E);
    /// <summary>
    /// Cancelled is a plain bool, so the handler only reads it.
    /// </summary>
    public delegate void TExitMenuEvent(TCustomActionMenuBar Sender, bool Cancelled);
    /// <summary>
    /// Handles are carried as uint tagged with HDC, and the result is a LongBool, a 32-bit boolean,
    /// rather than bool.
    /// </summary>
    public delegate Elrevia.Delphi.LongBool TFNAbortProc([HDC] uint DC, int p2);
    /// <summary>
    /// The window handle is a uint tagged with HWND, and wParam and lParam are 32-bit ints.
    /// </summary>
    public delegate uint TFNCommDlgHook([HWND] uint Wnd, uint Message, int wParam, int lParam);
    /// <summary>
    /// Returns a LongBool; the device context is a uint tagged with HDC.
    /// </summary>
    public delegate Elrevia.Delphi.LongBool TFNDrawStateProc([HDC] uint hdc, int lData, int wData, int cx, int cy);
    /// <summary>
    /// All three arguments are 32-bit ints; compare TFNMsgHookProc, which takes its last argument
    /// as an IntPtr.
    /// </summary>
    public delegate int TFNHookProc(int code, int wparam, int lparam);
    public delegate int TFNMsgHookProc(int code, int wparam, System.IntPtr lparam);
    /// <summary>
    /// Both structures are passed by ref, so the callback receives them by reference rather than as
    /// copies.
    /// </summary>
    public delegate int TFNOldFontEnumProc(ref tagLOGFONT logfont, ref tagTEXTMETRIC textmetric, uint dword, int lparam);
    /// <summary>
    /// Takes a single IntPtr parameter and returns a uint.
    /// </summary>
    public delegate uint TFNThreadStartRoutine(System.IntPtr lpThreadParameter);
    /// <summary>
    /// Returns nothing; the first of its four uint parameters is tagged HWND.
    /// </summary>
    public delegate void TFNTimerProc([HWND] uint p1, uint p2, uint p3, uint p4);
    /// <summary>
    /// Returns a LongBool; the uint parameter is tagged as a window handle.
    /// </summary>
    public delegate Elrevia.Delphi.LongBool TFNWndEnumProc([HWND] uint p1, int p2);
    /// <summary>
    /// The window handle is a uint tagged with HWND, and the other three arguments are ints.
    /// </summary>
    public delegate int TFNWndProc([HWND] uint p1, uint p2, int p3, int p4);
    /// <summary>
    /// Two ordinals for the edit style.
    /// </summary>
    public enum TFileEditStyle : byte
    {
        fsEdit = 0,
        fsComboBox = 1
    }
    /// <summary>
    /// Ordinals 0 to 2 acting as the element type of TFilerFlags.
    /// </summary>
    public enum TFilerFlag : byte
    {
        ffInherited = 0,
        ffChildPos = 1,
        ffInline = 2
    }
    /// <summary>
    /// Bit n belongs to ordinal n of TFilerFlag, so ffInherited | ffInline = 5.
    /// </summary>
    [System.Serializable]
    [Elrevia.Delphi.TSetElementType(typeof(TFilerFlag))]
    [System.FlagsAttribute]
    public enum TFilerFlags : byte
    {
        ffInherited = 1,
        ffChildPos = 2,
        ffInline = 4
    }
    /// <summary>
    /// Two ordinals, surface and border.
    /// </summary>
    public enum TFillStyle : byte
    {
        fsSurface = 0,
        fsBorder = 1
    }
    /// <summary>
    /// Takes only the handle and returns nothing.
    /// </summary>
    public delegate void TFinalizeHWNDNotify([HWND] uint Handle);
    /// <summary>
    /// Ancestor and RootAncestor are both passed by ref, so a handler can set either or both for
    /// the writer.
    /// </summary>
    public delegate void TFindAncestorEvent(TWriter Writer, System.ComponentModel.Component Component, string Name, ref System.ComponentModel.Component Ancestor, ref System.ComponentModel.Component RootAncestor);
    /// <summary>
    /// ComponentClass is passed by ref, so the handler supplies the class found for ClassName by
    /// writing it back.
    /// </summary>
    public delegate void TFindComponentClassEvent(TReader Reader, string ClassName, [Elrevia.Delphi.TAliasType(typeof(Elrevia.Delphi.ClassReference))] ref Elrevia.Delphi.ClassReference ComponentClass);
    /// <summary>
    /// Instance is passed by ref, so the handler writes the found object back.
    /// </summary>
    public delegate void TFindComponentInstanceEvent(TReader Reader, string Name, ref object Instance);
    /// <summary>
    /// Returns the component for Name directly instead of through a ref parameter.
    /// </summary>
    public delegate System.ComponentModel.Component TFindGlobalComponent(string Name);
    /// <summary>
    /// Three ordinals for the kind of item searched for.
    /// </summary>
    public enum TFindItemKind : byte
    {
        fkCommand = 0,
        fkHandle = 1,
        fkShortCut = 2
    }
    /// <summary>
    /// Address and Error are both passed by ref, so a handler can supply the member and clear or
    /// set the error in one call.
    /// </summary>
    public delegate void TFindMethodEvent(TReader Reader, string MethodName, ref System.Reflection.MemberInfo Address, ref bool Error);
    /// <summary>
    /// Method and Error are passed by ref, so a handler can supply the method and set or clear the
    /// error in one call.
    /// </summary>
    public delegate void TFindMethodInstanceEvent(TReader Reader, string MethodName, ref Elrevia.Delphi.TMethod Method, ref bool Error);
    /// <summary>
    /// MethodName is passed by ref, so the handler can rename what the writer emits.
    /// </summary>
    public delegate void TFindMethodNameEvent(TWriter Writer, Elrevia.Delphi.TMethod Method, ref string MethodName);
    /// <summary>
    /// Ordinals 0 to 4 for number formats.
    /// </summary>
    public enum TFloatFormat : byte
    {
        ffGeneral = 0,
        ffExponent = 1,
        ffFixed = 2,
        ffNumber = 3,
        ffCurrency = 4
    }
    /// <summary>
    /// Ordinals 0 to 4 for float types.
    /// </summary>
    public enum TFloatType : byte
    {
        ftSingle = 0,
        ftDouble = 1,
        ftExtended = 2,
        ftComp = 3,
        ftCurr = 4
    }
    /// <summary>
    /// fpDefault is 0, so a zero-initialised field of this type has the default pitch.
    /// </summary>
    public enum TFontPitch : byte
    {
        fpDefault = 0,
        fpVariable = 1,
        fpFixed = 2
    }
    /// <summary>
    /// Ordinals 0 to 3 acting as the element type of TFontStyles.
    /// </summary>
    public enum TFontStyle : byte
    {
        fsBold = 0,
        fsItalic = 1,
        fsUnderline = 2,
        fsStrikeOut = 3
    }
    /// <summary>
    /// Bit n belongs to ordinal n of TFontStyle: fsUnderline, ordinal 2, is bit 4, and bold plus
    /// strike-out is 1 | 8 = 9.
    /// </summary>
    [System.Serializable]
    [System.FlagsAttribute]
    [Elrevia.Delphi.TSetElementType(typeof(TFontStyle))]
    public enum TFontStyles : byte
    {
        fsBold = 1,
        fsItalic = 2,
        fsUnderline = 4,
        fsStrikeOut = 8
    }
    /// <summary>
    /// Called once for each zone passed to it; it returns nothing.
    /// </summary>
    public delegate void TForEachZoneProc(TDockZone Zone);
    /// <summary>
    /// bsNone is 0, so a zero-initialised field of this type has no border.
    /// </summary>
    public enum TFormBorderStyle : byte
    {
        bsNone = 0,
        bsSingle = 1,
        bsSizeable = 2,
        bsDialog = 3,
        bsToolWindow = 4,
        bsSizeToolWin = 5
    }
    /// <summary>
    /// Six flags in a byte, 1 through 32, leaving bits 64 and 128 free. FormState is named as the
    /// element type.
    /// </summary>
    [System.Serializable]
    [Elrevia.Delphi.TSetElementType(typeof(FormState))]
    [System.FlagsAttribute]
    public enum TFormState : byte
    {
        fsCreating = 1,
        fsVisible = 2,
        fsShowing = 4,
        fsModal = 8,
        fsCreatedMDIChild = 16,
        fsActivated = 32
    }
    /// <summary>
    /// A single choice, not a set: a form style holds exactly one of these four values.
    /// </summary>
    public enum TFormStyle : byte
    {
        fsNormal = 0,
        fsMDIChild = 1,
        fsMDIForm = 2,
        fsStayOnTop = 3
    }
    /// <summary>
    /// Each of these factory events passes its class or factory by ref, and TAliasType records the
    /// aliased type, so the handler replaces what the manager will go on to construct.
    /// </summary>
    public delegate void TGetBarItemClassEvent(TCustomActionManager Sender, [Elrevia.Delphi.TAliasType(typeof(TActionBarItem.ActionBarItemFactory))] ref TActionBarItem.ActionBarItemFactory BarItemClass);
    public delegate void TGetBarsClassEvent(TCustomActionManager Sender, [Elrevia.Delphi.TAliasType(typeof(TActionBars.ActionBarsFactory))] ref TActionBars.ActionBarsFactory BarsClass);
    public delegate void TGetChildProc(System.ComponentModel.Component Child);
    public delegate void TGetClass([Elrevia.Delphi.TAliasType(typeof(Elrevia.Delphi.ClassReference))] Elrevia.Delphi.ClassReference AClass);
    public delegate void TGetClientItemClassEvent(TCustomActionManager Sender, [Elrevia.Delphi.TAliasType(typeof(TActionClientItem.ActionClientItemFactory))] ref TActionClientItem.ActionClientItemFactory ClientItemClass);
    public delegate void TGetClientsClassEvent(TCustomActionManager Sender, [Elrevia.Delphi.TAliasType(typeof(TActionClients.ActionClientsClassRef))] ref TActionClients.ActionClientsClassRef ClientsClass);
    public delegate void TGetColorsEvent(TCustomColorBox Sender, TStrings Items);
    public delegate void TGetControlClassEvent(TCustomActionBar Sender, TActionClient AnItem, [Elrevia.Delphi.TAliasType(typeof(TCustomActionControl.ActionControlFactory))] ref TCustomActionControl.ActionControlFactory ControlClass);
    /// <summary>
    /// Handle is passed by ref, so the handler supplies the handle by writing it back.
    /// </summary>
    public delegate void TGetHandleEvent([HWND] ref uint Handle);
    /// <summary>
    /// Count is passed by ref, so the handler reports the item count by writing it back.
    /// </summary>
    public delegate void TGetItemCountEvent(TCustomListAction Sender, ref int Count);
    /// <summary>
    /// Item is passed by ref, so the handler can supply or replace the item at Index.
    /// </summary>
    public delegate void TGetItemEvent(TCustomListAction Sender, int Index, ref TListControlItem Item);
    /// <summary>
    /// All four parameters are passed by ref, so a single call can fill in every lookup value.
    /// </summary>
    public delegate void TGetLookupInfoEvent(ref System.MarshalByRefObject Ancestor, ref System.ComponentModel.Component Root, ref System.ComponentModel.Component LookupRoot, ref System.ComponentModel.Component RootAncestor);
    public delegate void TGetPopupClassEvent(object Sender, [Elrevia.Delphi.TAliasType(typeof(TCustomActionPopupMenu.PopupMenuFactory))] ref TCustomActionPopupMenu.PopupMenuFactory PopupClass);
    /// <summary>
    /// InfluenceRect and CanDock are passed by ref, while MousePos is a value that the handler only
    /// reads.
    /// </summary>
    public delegate void TGetSiteInfoEvent(object Sender, TControl DockClient, ref TRect InfluenceRect, TPoint MousePos, ref bool CanDock);
    public delegate void TGetStrProc(string S);
    /// <summary>
    /// Value, ImageIndex and Data are all passed by ref, so the handler can fill in every part of
    /// the item at Index in one call.
    /// </summary>
    public delegate void TGetVirtualItemEvent(TCustomListAction Sender, int Index, ref string Value, ref int ImageIndex, ref object Data);
    /// <summary>
    /// A subrange from -2147483647 to 2147483647, one above int.MinValue at the bottom and
    /// int.MaxValue at the top.
    /// </summary>
    [Elrevia.Delphi.TSubrange]
    [Elrevia.Delphi.TInt32Subrange(-2147483647, 2147483647, typeof(int))]
    public enum THelpContext : int
    {
        MinValue = -2147483647,
        MaxValue = 2147483647
    }
    /// <summary>
    /// The result is a bool, and CallHelp is also passed by ref, so the handler hands back two
    /// separate answers.
    /// </summary>
    public delegate bool THelpEvent(ushort Command, object Data, ref bool CallHelp);
    public enum THelpType : byte
    {
        htKeyword = 0,
        htContext = 1
    }
    /// <summary>
    /// Both parameters are passed by ref, so the handler can both edit the hint text and veto
    /// showing it.
    /// </summary>
    public delegate void THintEvent(ref string HintStr, ref bool CanShow);
    /// <summary>
    /// Ordinals 0 to 11 acting as the element type of THitTests.
    /// </summary>
    public enum THitTest : byte
    {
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
        htToRight = 11
    }
    /// <summary>
    /// Uses ushort because htToRight = 2048, the twelfth bit, does not fit in a byte.
    /// </summary>
    [System.Serializable]
    [Elrevia.Delphi.TSetElementType(typeof(THitTest))]
    [System.FlagsAttribute]
    public enum THitTests : ushort
    {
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
        htToRight = 2048
    }
    public enum TIconArrangement : byte
    {
        iaTop = 0,
        iaLeft = 1
    }
    /// <summary>
    /// The result says whether Ident was recognised; the integer itself comes back through the ref
    /// Int.
    /// </summary>
    public delegate bool TIdentToInt(string Ident, ref int Int);
    /// <summary>
    /// Done is passed by ref, so the handler's assignment is visible to the caller after the call.
    /// </summary>
    public delegate void TIdleEvent(object Sender, ref bool Done);
    public enum TImageType : byte
    {
        itImage = 0,
        itMask = 1
    }
    /// <summary>
    /// Twelve ordinals, 0 to 11, for IME modes.
    /// </summary>
    public enum TImeMode : byte
    {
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
        imHanguel = 11
    }
    /// <summary>
    /// Include is passed by ref, so the handler can keep or drop each item offered to it.
    /// </summary>
    public delegate void TIncludeItemEvent([TOFNotifyEx] _OFNOTIFYEX OFN, ref bool Include);
    /// <summary>
    /// The result says whether a name was found; the name itself comes back through the ref Ident.
    /// </summary>
    public delegate bool TIntToIdent(int Int, ref string Ident);
    public delegate bool TIsUniqueGlobalComponentName(string Name);
    public enum TItemChange : byte
    {
        ctText = 0,
        ctImage = 1,
        ctState = 2
    }
    public enum TItemFind : byte
    {
        ifData = 0,
        ifPartialString = 1,
        ifExactString = 2,
        ifNearest = 3
    }
    /// <summary>
    /// Here the set is the singular name and the ordinals are the plural TItemRequests; bit n
    /// belongs to ordinal n, so irText | irState = 1 | 8 = 9.
    /// </summary>
    [System.Serializable]
    [Elrevia.Delphi.TSetElementType(typeof(TItemRequests))]
    [System.FlagsAttribute]
    public enum TItemRequest : byte
    {
        irText = 1,
        irImage = 2,
        irParam = 4,
        irState = 8,
        irIndent = 16
    }
    /// <summary>
    /// Ordinals 0 to 4; each must stay in step with the same-named bit of TItemRequest, because the
    /// pair is linked only by value.
    /// </summary>
    public enum TItemRequests : byte
    {
        irText = 0,
        irImage = 1,
        irParam = 2,
        irState = 3,
        irIndent = 4
    }
    public delegate void TItemSelectedEvent(TCustomListAction Sender, TControl Control);
    public enum TItemState : byte
    {
        isNone = 0,
        isCut = 1,
        isDropHilited = 2,
        isFocused = 3,
        isSelected = 4,
        isActivating = 5
    }
    /// <summary>
    /// isNone is a real bit (1) and not zero, so the empty set 0 and the set holding isNone are
    /// different values.
    /// </summary>
    [System.Serializable]
    [System.FlagsAttribute]
    [Elrevia.Delphi.TSetElementType(typeof(TItemState))]
    public enum TItemStates : byte
    {
        isNone = 1,
        isCut = 2,
        isDropHilited = 4,
        isFocused = 8,
        isSelected = 16,
        isActivating = 32
    }
    /// <summary>
    /// Internal, and it returns a bool for each menu item it is given.
    /// </summary>
    internal delegate bool TIterator(TMenuItem MenuItem);
    /// <summary>
    /// Key is passed by ref, so the handler can change or clear the key code the caller goes on
    /// with.
    /// </summary>
    public delegate void TKeyEvent(object Sender, ref ushort Key, TShiftState Shift);
    /// <summary>
    /// Key is passed by ref, so the handler can replace or suppress the character.
    /// </summary>
    public delegate void TKeyPressEvent(object Sender, ref char Key);
    /// <summary>
    /// DefaultDraw is passed by ref in every custom draw event here, so the handler can turn off
    /// the default drawing for that stage.
    /// </summary>
    public delegate void TLVAdvancedCustomDrawEvent(TCustomListView Sender, TRect ARect, TCustomDrawStage Stage, ref bool DefaultDraw);
    public delegate void TLVAdvancedCustomDrawItemEvent(TCustomListView Sender, TListItem Item, TCustomDrawState State, TCustomDrawStage Stage, ref bool DefaultDraw);
    public delegate void TLVAdvancedCustomDrawSubItemEvent(TCustomListView Sender, TListItem Item, int SubItem, TCustomDrawState State, TCustomDrawStage Stage, ref bool DefaultDraw);
    public delegate void TLVChangeEvent(object Sender, TListItem Item, TItemChange Change);
    public delegate void TLVChangingEvent(object Sender, TListItem Item, TItemChange Change, ref bool AllowChange);
    public delegate void TLVColumnClickEvent(object Sender, TListColumn Column);
    public delegate void TLVColumnRClickEvent(object Sender, TListColumn Column, TPoint Point);
    /// <summary>
    /// Data is marked Variant but typed as object, and the ordering comes back through the ref
    /// Compare.
    /// </summary>
    public delegate void TLVCompareEvent(object Sender, TListItem Item1, TListItem Item2, [Variant] object Data, ref int Compare);
    /// <summary>
    /// Returns its comparison as an int; the third argument is a Variant typed as object.
    /// </summary>
    public delegate int TLVCompareProc(TListItem lParam1, TListItem lParam2, [Variant] object lParamSort);
    /// <summary>
    /// ItemClass is passed by ref, so the handler chooses the class used for new list items.
    /// </summary>
    public delegate void TLVCreateItemClassEvent(TCustomListView Sender, [Elrevia.Delphi.TAliasType(typeof(TListItem.ItemClassRef))] ref TListItem.ItemClassRef ItemClass);
    public delegate void TLVCustomDrawEvent(TCustomListView Sender, TRect ARect, ref bool DefaultDraw);
    public delegate void TLVCustomDrawItemEvent(TCustomListView Sender, TListItem Item, TCustomDrawState State, ref bool DefaultDraw);
    public delegate void TLVCustomDrawSubItemEvent(TCustomListView Sender, TListItem Item, int SubItem, TCustomDrawState State, ref bool DefaultDraw);
    public delegate void TLVDeletedEvent(object Sender, TListItem Item);
    public delegate void TLVDrawItemEvent(TCustomListView Sender, TListItem Item, TRect Rect, TOwnerDrawState State);
    /// <summary>
    /// S is passed by ref, so the handler can rewrite the edited text.
    /// </summary>
    public delegate void TLVEditedEvent(object Sender, TListItem Item, ref string S);
    /// <summary>
    /// AllowEdit is passed by ref, so the handler can block the edit.
    /// </summary>
    public delegate void TLVEditingEvent(object Sender, TListItem Item, ref bool AllowEdit);
    public delegate void TLVInfoTipEvent(object Sender, TListItem Item, ref string InfoTip);
    public delegate void TLVNotifyEvent(object Sender, TListItem Item);
    public delegate void TLVOwnerDataEvent(object Sender, TListItem Item);
    /// <summary>
    /// The match comes back through the ref Index, and StartIndex, Direction and Wrap describe the
    /// search for the handler.
    /// </summary>
    public delegate void TLVOwnerDataFindEvent(object Sender, TItemFind Find, string FindString, TPoint FindPosition, object FindData, int StartIndex, TSearchDirection Direction, bool Wrap, ref int Index);
    public delegate void TLVOwnerDataHintEvent(object Sender, int StartIndex, int EndIndex);
    /// <summary>
    /// The old and new states are TItemStates bit sets, so several state flags can change in one
    /// call.
    /// </summary>
    public delegate void TLVOwnerDataStateChangeEvent(object Sender, int StartIndex, int EndIndex, TItemStates OldState, TItemStates NewState);
    public delegate void TLVSelectItemEvent(object Sender, TListItem Item, bool Selected);
    /// <summary>
    /// ImageIndex is passed by ref, so the handler supplies the image for that subitem.
    /// </summary>
    public delegate void TLVSubItemImageEvent(object Sender, TListItem Item, int SubItem, ref int ImageIndex);
    /// <summary>
    /// A subrange of TAlignment ordinals 0 and 1, keeping only its left and right members.
    /// </summary>
    [Elrevia.Delphi.TUInt32Subrange(0u, 1u, typeof(TAlignment))]
    [Elrevia.Delphi.TSubrange]
    public enum TLeftRight : byte
    {
        taLeftJustify = 0,
        taRightJustify = 1
    }
    /// <summary>
    /// Ordinals 0 to 5 for arrangements.
    /// </summary>
    public enum TListArrangement : byte
    {
        arAlignBottom = 0,
        arAlignLeft = 1,
        arAlignRight = 2,
        arAlignTop = 3,
        arDefault = 4,
        arSnapToGrid = 5
    }
    /// <summary>
    /// Six ordinals for combining lists, from a plain copy to XOR and the one-sided unique forms.
    /// </summary>
    public enum TListAssignOp : byte
    {
        laCopy = 0,
        laAnd = 1,
        laOr = 2,
        laXor = 3,
        laSrcUnique = 4,
        laDestUnique = 5
    }
    public delegate int TListCompareEvent(TListControlItems List, TListControlItem Item1, TListControlItem Item2);
    public enum TListHotTrackStyle : byte
    {
        htHandPoint = 0,
        htUnderlineCold = 1,
        htUnderlineHot = 2
    }
    /// <summary>
    /// Bit n belongs to ordinal n of TListHotTrackStyle, so both underline styles together are 2 |
    /// 4 = 6.
    /// </summary>
    [System.Serializable]
    [System.FlagsAttribute]
    [Elrevia.Delphi.TSetElementType(typeof(TListHotTrackStyle))]
    public enum TListHotTrackStyles : byte
    {
        htHandPoint = 1,
        htUnderlineCold = 2,
        htUnderlineHot = 4
    }
    /// <summary>
    /// Compares by position; TListCompareEvent above compares the items themselves.
    /// </summary>
    public delegate int TListItemsCompare(TListControlItems List, int Index1, int Index2);
    public enum TListItemsSortType : byte
    {
        stNone = 0,
        stData = 1,
        stText = 2,
        stBoth = 3
    }
    public enum TListNotification : byte
    {
        lnAdded = 0,
        lnExtracted = 1,
        lnDeleted = 2
    }
    /// <summary>
    /// Returns an int for two untyped items.
    /// </summary>
    public delegate int TListSortCompare(object Item1, object Item2);
    public enum TLoadResource : byte
    {
        lrDefaultColor = 0,
        lrDefaultSize = 1,
        lrFromFile = 2,
        lrMap3DColors = 3,
        lrTransparent = 4,
        lrMonoChrome = 5
    }
    /// <summary>
    /// Bit n belongs to ordinal n of TLoadResource, so lrFromFile | lrTransparent = 4 | 16 = 20.
    /// </summary>
    [System.Serializable]
    [System.FlagsAttribute]
    [Elrevia.Delphi.TSetElementType(typeof(TLoadResource))]
    public enum TLoadResources : byte
    {
        lrDefaultColor = 1,
        lrDefaultSize = 2,
        lrFromFile = 4,
        lrMap3DColors = 8,
        lrTransparent = 16,
        lrMonoChrome = 32
    }
    public enum TLocaleOptions : byte
    {
        loInvariantLocale = 0,
        loUserLocale = 1
    }
    /// <summary>
    /// Internal. maActivate is 0 here but 1 in TMouseActivate, so values must not be cast between
    /// the two enums.
    /// </summary>
    internal enum WindowAction : byte
    {
        maActivate = 0,
        maClose = 1,
        maRestore = 2,
        maMinimize = 3
    }
    public enum TMDIButtonStyle : byte
    {
        mbMinimize = 0,
        mbRestore = 1,
        mbClose = 2
    }
    public delegate void TMeasureItemEvent(TWinControl Control, int Index, ref int Height);
    /// <summary>
    /// Here the set is the singular name and the ordinals are the plural TMenuAnimations. maNone is
    /// a bit (16), not zero, so it can be combined with direction bits.
    /// </summary>
    [System.Serializable]
    [System.FlagsAttribute]
    [Elrevia.Delphi.TSetElementType(typeof(TMenuAnimations))]
    public enum TMenuAnimation : byte
    {
        maLeftToRight = 1,
        maRightToLeft = 2,
        maTopToBottom = 4,
        maBottomToTop = 8,
        maNone = 16
    }
    /// <summary>
    /// Ordinals 0 to 4; each must match the bit position of the same-named member of
    /// TMenuAnimation.
    /// </summary>
    public enum TMenuAnimations : byte
    {
        maLeftToRight = 0,
        maRightToLeft = 1,
        maTopToBottom = 2,
        maBottomToTop = 3,
        maNone = 4
    }
    /// <summary>
    /// A subrange of TMenuItemAutoFlag ordinals 0 and 1 that leaves out maParent (2). A C# cast
    /// does not enforce MaxValue, so casting maParent here gives an out-of-range value without any
    /// error.
    /// </summary>
    [Elrevia.Delphi.TSubrange]
    [Elrevia.Delphi.TUInt32Subrange(0u, 1u, typeof(TMenuItemAutoFlag))]
    public enum TMenuAutoFlag : byte
    {
        maAutomatic = 0,
        maManual = 1
    }
    public enum TMenuBreak : byte
    {
        mbNone = 0,
        mbBreak = 1,
        mbBarBreak = 2
    }
    public delegate void TMenuChangeEvent(object Sender, TMenuItem Source, bool Rebuild);
    public delegate void TMenuDrawItemEvent(object Sender, TCanvas ACanvas, TRect ARect, bool Selected);
    /// <summary>
    /// Has the same bits and element type as TEdgeBorders, so a cast between the two keeps each
    /// edge.
    /// </summary>
    [System.Serializable]
    [Elrevia.Delphi.TSetElementType(typeof(TEdgeBorder))]
    [System.FlagsAttribute]
    public enum TMenuEdges : byte
    {
        ebLeft = 1,
        ebTop = 2,
        ebRight = 4,
        ebBottom = 8
    }
    public enum TMenuItemAutoFlag : byte
    {
        maAutomatic = 0,
        maManual = 1,
        maParent = 2
    }
    /// <summary>
    /// Width and Height are passed by ref, so the handler reports the measured size by writing them
    /// back.
    /// </summary>
    public delegate void TMenuMeasureItemEvent(object Sender, TCanvas ACanvas, ref int Width, ref int Height);
    public delegate void TMenuPopupEvent(object Sender, TCustomActionControl Item);
    /// <summary>
    /// A subrange from 0 to 2147483647, which fits a signed int even though the underlying type is
    /// uint.
    /// </summary>
    [Elrevia.Delphi.TUInt32Subrange(0u, 2147483647u, typeof(uint))]
    [Elrevia.Delphi.TSubrange]
    public enum TMergeRange : uint
    {
        MinValue = 0,
        MaxValue = 2147483647
    }
    /// <summary>
    /// Msg and Handled are both passed by ref, so the handler can alter the message and mark it
    /// handled.
    /// </summary>
    public delegate void TMessageEvent(ref tagMSG Msg, ref bool Handled);
    /// <summary>
    /// Ten ordinals, 0 to 9, for kinds of method.
    /// </summary>
    public enum TMethodKind : byte
    {
        mkProcedure = 0,
        mkFunction = 1,
        mkConstructor = 2,
        mkDestructor = 3,
        mkClassProcedure = 4,
        mkClassFunction = 5,
        mkClassConstructor = 6,
        mkOperatorOverload = 7,
        mkSafeProcedure = 8,
        mkSafeFunction = 9
    }
    /// <summary>
    /// Three ordinals for the monitor fallback.
    /// </summary>
    public enum TMonitorDefaultTo : byte
    {
        mdNearest = 0,
        mdNull = 1,
        mdPrimary = 2
    }
    /// <summary>
    /// Returns a bool; r is passed by ref, so the callback receives the rectangle by reference
    /// rather than as a copy.
    /// </summary>
    public delegate bool TMonitorEnumProc([HMONITOR] int hm, [HDC] uint dc, ref TRect r, int l);
    /// <summary>
    /// maDefault is 0, so a zero-initialised value of this type asks for the default behaviour.
    /// </summary>
    public enum TMouseActivate : byte
    {
        maDefault = 0,
        maActivate = 1,
        maActivateAndEat = 2,
        maNoActivate = 3,
        maNoActivateAndEat = 4
    }
    /// <summary>
    /// MouseActivate is passed by ref, so the handler picks the activation outcome by writing it
    /// back.
    /// </summary>
    public delegate void TMouseActivateEvent(object Sender, TMouseButton Button, TShiftState Shift, int X, int Y, int HitTest, ref TMouseActivate MouseActivate);
    public enum TMouseButton : byte
    {
        mbLeft = 0,
        mbRight = 1,
        mbMiddle = 2
    }
    public delegate void TMouseEvent(object Sender, TMouseButton Button, TShiftState Shift, int X, int Y);
    public delegate void TMouseMoveEvent(object Sender, TShiftState Shift, int X, int Y);
    public delegate void TMouseWheelEvent(object Sender, TShiftState Shift, int WheelDelta, TPoint MousePos, ref bool Handled);
    public delegate void TMouseWheelUpDownEvent(object Sender, TShiftState Shift, TPoint MousePos, ref bool Handled);
    /// <summary>
    /// Ordinals 0 to 10 for message dialog buttons; no flag set over them is declared here.
    /// </summary>
    public enum TMsgDlgBtn : byte
    {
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
        mbHelp = 10
    }
}
