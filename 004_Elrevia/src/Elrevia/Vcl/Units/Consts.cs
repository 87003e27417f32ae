/*
 * Defines string constants that name user-facing texts for tab controls, graphics and images,
 * windows and forms, menus, printers, dialog buttons, key names, docking, list items, action bars
 * and text encodings, each tagged with the TResourceKeyString attribute. The class has no instance
 * state and holds no text. Its only runtime work is the static constructor, which first forces the
 * Elrevia.Delphi.Units.System type to initialize and then calls the empty EnsureInitialized.
 * Reading a const never runs that constructor, so it runs only when outside code touches a static
 * method, such as EnsureInitialized.
 */
using System.Runtime.CompilerServices;
using Elrevia.Delphi.Units;

namespace Elrevia.Vcl.Units
{
	/// <summary>
	/// Holds only the lookup keys for user-facing text, never the text itself. Each key is the
	/// prefix "Elrevia.Vcl.Consts:" followed by the member's own name, and every entry here follows
	/// that pattern. Keep it when adding an entry so the key text and the member name cannot drift
	/// apart. Because these are C# const fields, their values are copied into every caller at build
	/// time. Changing a key string therefore has no effect on already-built callers until they are
	/// rebuilt.
	/// </summary>
	public sealed class Consts
	{
		/// <summary>
		/// The attribute is attached to the field below it, not to the inlined value, so reflection
		/// on this type can still find it even though callers hold only a copy of the string. The
		/// key is the 19-character prefix "Elrevia.Vcl.Consts:" plus the member name; for
		/// SInvalidTabPosition, also 19 characters, the key is 38 characters long.
		/// </summary>
		[Elrevia.Delphi.TResourceKeyString]
		public const string SInvalidTabPosition = "Elrevia.Vcl.Consts:SInvalidTabPosition";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SInvalidTabStyle = "Elrevia.Vcl.Consts:SInvalidTabStyle";
		/// <summary>
		/// Graphics and image keys start here and run through SWindowDCError. Similar names still
		/// give separate strings: SInvalidImage and SInvalidImageSize differ after the shared stem,
		/// so each can carry its own text.
		/// </summary>
		[Elrevia.Delphi.TResourceKeyString]
		public const string SInvalidBitmap = "Elrevia.Vcl.Consts:SInvalidBitmap";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SInvalidIcon = "Elrevia.Vcl.Consts:SInvalidIcon";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SInvalidMetafile = "Elrevia.Vcl.Consts:SInvalidMetafile";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SInvalidPixelFormat = "Elrevia.Vcl.Consts:SInvalidPixelFormat";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SInvalidImage = "Elrevia.Vcl.Consts:SInvalidImage";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SScanLine = "Elrevia.Vcl.Consts:SScanLine";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SChangeIconSize = "Elrevia.Vcl.Consts:SChangeIconSize";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SUnknownExtension = "Elrevia.Vcl.Consts:SUnknownExtension";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SUnknownClipboardFormat = "Elrevia.Vcl.Consts:SUnknownClipboardFormat";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SOutOfResources = "Elrevia.Vcl.Consts:SOutOfResources";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SNoCanvasHandle = "Elrevia.Vcl.Consts:SNoCanvasHandle";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SInvalidImageSize = "Elrevia.Vcl.Consts:SInvalidImageSize";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SInvalidImageList = "Elrevia.Vcl.Consts:SInvalidImageList";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SReplaceImage = "Elrevia.Vcl.Consts:SReplaceImage";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SImageIndexError = "Elrevia.Vcl.Consts:SImageIndexError";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SImageReadFail = "Elrevia.Vcl.Consts:SImageReadFail";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SImageWriteFail = "Elrevia.Vcl.Consts:SImageWriteFail";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SWindowDCError = "Elrevia.Vcl.Consts:SWindowDCError";
		/// <summary>
		/// From here the entries are not strictly grouped by area: menu, timer, printer and MDI
		/// keys sit among the window and form keys. Search by name, not by position, when checking
		/// whether a key already exists, because two fields with one name would not compile but two
		/// names meant for one text would.
		/// </summary>
		[Elrevia.Delphi.TResourceKeyString]
		public const string SWindowClass = "Elrevia.Vcl.Consts:SWindowClass";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SCannotFocus = "Elrevia.Vcl.Consts:SCannotFocus";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SParentRequired = "Elrevia.Vcl.Consts:SParentRequired";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SParentGivenNotAParent = "Elrevia.Vcl.Consts:SParentGivenNotAParent";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMDIChildNotVisible = "Elrevia.Vcl.Consts:SMDIChildNotVisible";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SVisibleChanged = "Elrevia.Vcl.Consts:SVisibleChanged";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SCannotShowModal = "Elrevia.Vcl.Consts:SCannotShowModal";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SPropertyOutOfRange = "Elrevia.Vcl.Consts:SPropertyOutOfRange";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMenuIndexError = "Elrevia.Vcl.Consts:SMenuIndexError";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMenuReinserted = "Elrevia.Vcl.Consts:SMenuReinserted";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMenuNotFound = "Elrevia.Vcl.Consts:SMenuNotFound";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SNoTimers = "Elrevia.Vcl.Consts:SNoTimers";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SNotPrinting = "Elrevia.Vcl.Consts:SNotPrinting";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SPrinting = "Elrevia.Vcl.Consts:SPrinting";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SPrinterIndexError = "Elrevia.Vcl.Consts:SPrinterIndexError";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SInvalidPrinter = "Elrevia.Vcl.Consts:SInvalidPrinter";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SDeviceOnPort = "Elrevia.Vcl.Consts:SDeviceOnPort";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SGroupIndexTooLow = "Elrevia.Vcl.Consts:SGroupIndexTooLow";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SNoMDIForm = "Elrevia.Vcl.Consts:SNoMDIForm";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SImageCanvasNeedsBitmap = "Elrevia.Vcl.Consts:SImageCanvasNeedsBitmap";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SControlParentSetToSelf = "Elrevia.Vcl.Consts:SControlParentSetToSelf";
		/// <summary>
		/// Both this button set and the SMsgDlg set below cover OK, Cancel, Yes, No, Help, Ignore,
		/// Retry, Abort and All, but as distinct keys, for example "Elrevia.Vcl.Consts:SOKButton"
		/// and "Elrevia.Vcl.Consts:SMsgDlgOK". Changing the text behind one does not change the
		/// other. SCloseButton has no SMsgDlg partner, and SMsgDlgNoToAll and SMsgDlgYesToAll have
		/// no partner here.
		/// </summary>
		[Elrevia.Delphi.TResourceKeyString]
		public const string SOKButton = "Elrevia.Vcl.Consts:SOKButton";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SCancelButton = "Elrevia.Vcl.Consts:SCancelButton";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SYesButton = "Elrevia.Vcl.Consts:SYesButton";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SNoButton = "Elrevia.Vcl.Consts:SNoButton";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SHelpButton = "Elrevia.Vcl.Consts:SHelpButton";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SCloseButton = "Elrevia.Vcl.Consts:SCloseButton";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SIgnoreButton = "Elrevia.Vcl.Consts:SIgnoreButton";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SRetryButton = "Elrevia.Vcl.Consts:SRetryButton";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SAbortButton = "Elrevia.Vcl.Consts:SAbortButton";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SAllButton = "Elrevia.Vcl.Consts:SAllButton";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SCannotDragForm = "Elrevia.Vcl.Consts:SCannotDragForm";
		/// <summary>
		/// Eight keys follow, from SVMetafiles to SVTIFFImages. The key keeps the member's capitals
		/// exactly as written, so SVJPGImages becomes "Elrevia.Vcl.Consts:SVJPGImages", and
		/// renaming the member to other casing means editing the key string too.
		/// </summary>
		[Elrevia.Delphi.TResourceKeyString]
		public const string SVMetafiles = "Elrevia.Vcl.Consts:SVMetafiles";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SVEnhMetafiles = "Elrevia.Vcl.Consts:SVEnhMetafiles";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SVIcons = "Elrevia.Vcl.Consts:SVIcons";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SVBitmaps = "Elrevia.Vcl.Consts:SVBitmaps";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SVJPGImages = "Elrevia.Vcl.Consts:SVJPGImages";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SVPNGImages = "Elrevia.Vcl.Consts:SVPNGImages";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SVGIFImages = "Elrevia.Vcl.Consts:SVGIFImages";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SVTIFFImages = "Elrevia.Vcl.Consts:SVTIFFImages";
		/// <summary>
		/// The first four SMsgDlg keys (Warning, Error, Information, Confirm) name dialog captions.
		/// The eleven after them name dialog buttons and follow the same prefix-plus-name rule.
		/// </summary>
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMsgDlgWarning = "Elrevia.Vcl.Consts:SMsgDlgWarning";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMsgDlgError = "Elrevia.Vcl.Consts:SMsgDlgError";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMsgDlgInformation = "Elrevia.Vcl.Consts:SMsgDlgInformation";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMsgDlgConfirm = "Elrevia.Vcl.Consts:SMsgDlgConfirm";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMsgDlgYes = "Elrevia.Vcl.Consts:SMsgDlgYes";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMsgDlgNo = "Elrevia.Vcl.Consts:SMsgDlgNo";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMsgDlgOK = "Elrevia.Vcl.Consts:SMsgDlgOK";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMsgDlgCancel = "Elrevia.Vcl.Consts:SMsgDlgCancel";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMsgDlgHelp = "Elrevia.Vcl.Consts:SMsgDlgHelp";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMsgDlgAbort = "Elrevia.Vcl.Consts:SMsgDlgAbort";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMsgDlgRetry = "Elrevia.Vcl.Consts:SMsgDlgRetry";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMsgDlgIgnore = "Elrevia.Vcl.Consts:SMsgDlgIgnore";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMsgDlgAll = "Elrevia.Vcl.Consts:SMsgDlgAll";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMsgDlgNoToAll = "Elrevia.Vcl.Consts:SMsgDlgNoToAll";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMsgDlgYesToAll = "Elrevia.Vcl.Consts:SMsgDlgYesToAll";
		/// <summary>
		/// Eighteen Smkc keys run from SmkcBkSp to SmkcAlt. Lengths follow directly from the rule:
		/// SmkcUp is 6 characters, so its key is 25, and SmkcBkSp is 8, giving 27.
		/// </summary>
		[Elrevia.Delphi.TResourceKeyString]
		public const string SmkcBkSp = "Elrevia.Vcl.Consts:SmkcBkSp";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SmkcTab = "Elrevia.Vcl.Consts:SmkcTab";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SmkcEsc = "Elrevia.Vcl.Consts:SmkcEsc";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SmkcEnter = "Elrevia.Vcl.Consts:SmkcEnter";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SmkcSpace = "Elrevia.Vcl.Consts:SmkcSpace";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SmkcPgUp = "Elrevia.Vcl.Consts:SmkcPgUp";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SmkcPgDn = "Elrevia.Vcl.Consts:SmkcPgDn";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SmkcEnd = "Elrevia.Vcl.Consts:SmkcEnd";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SmkcHome = "Elrevia.Vcl.Consts:SmkcHome";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SmkcLeft = "Elrevia.Vcl.Consts:SmkcLeft";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SmkcUp = "Elrevia.Vcl.Consts:SmkcUp";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SmkcRight = "Elrevia.Vcl.Consts:SmkcRight";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SmkcDown = "Elrevia.Vcl.Consts:SmkcDown";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SmkcIns = "Elrevia.Vcl.Consts:SmkcIns";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SmkcDel = "Elrevia.Vcl.Consts:SmkcDel";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SmkcShift = "Elrevia.Vcl.Consts:SmkcShift";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SmkcCtrl = "Elrevia.Vcl.Consts:SmkcCtrl";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SmkcAlt = "Elrevia.Vcl.Consts:SmkcAlt";
		/// <summary>
		/// srNone and sAllFilter begin with a lowercase letter, and their keys repeat that casing
		/// exactly, as "Elrevia.Vcl.Consts:srNone". Giving either a capital letter keeps the
		/// pattern only if the key string is edited in the same step.
		/// </summary>
		[Elrevia.Delphi.TResourceKeyString]
		public const string srNone = "Elrevia.Vcl.Consts:srNone";
		[Elrevia.Delphi.TResourceKeyString]
		public const string sAllFilter = "Elrevia.Vcl.Consts:sAllFilter";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SInsertLineError = "Elrevia.Vcl.Consts:SInsertLineError";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SIconToClipboard = "Elrevia.Vcl.Consts:SIconToClipboard";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SCannotOpenClipboard = "Elrevia.Vcl.Consts:SCannotOpenClipboard";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SInvalidMemoSize = "Elrevia.Vcl.Consts:SInvalidMemoSize";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SInvalidPrinterOp = "Elrevia.Vcl.Consts:SInvalidPrinterOp";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SNoDefaultPrinter = "Elrevia.Vcl.Consts:SNoDefaultPrinter";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SDuplicateMenus = "Elrevia.Vcl.Consts:SDuplicateMenus";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SPictureLabel = "Elrevia.Vcl.Consts:SPictureLabel";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SPictureDesc = "Elrevia.Vcl.Consts:SPictureDesc";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SPreviewLabel = "Elrevia.Vcl.Consts:SPreviewLabel";
		/// <summary>
		/// The five docking keys, SDockedCtlNeedsName through SDockZoneVersionConflict, sit
		/// together. A new docking key placed beside them must still carry the attribute and a
		/// matching key string, because position in the class has no effect on either.
		/// </summary>
		[Elrevia.Delphi.TResourceKeyString]
		public const string SDockedCtlNeedsName = "Elrevia.Vcl.Consts:SDockedCtlNeedsName";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SDockTreeRemoveError = "Elrevia.Vcl.Consts:SDockTreeRemoveError";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SDockZoneNotFound = "Elrevia.Vcl.Consts:SDockZoneNotFound";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SDockZoneHasNoCtl = "Elrevia.Vcl.Consts:SDockZoneHasNoCtl";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SDockZoneVersionConflict = "Elrevia.Vcl.Consts:SDockZoneVersionConflict";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SColorBoxCustomCaption = "Elrevia.Vcl.Consts:SColorBoxCustomCaption";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMultiSelectRequired = "Elrevia.Vcl.Consts:SMultiSelectRequired";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SAssignSubItemError = "Elrevia.Vcl.Consts:SAssignSubItemError";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SDeleteItemWithSubItems = "Elrevia.Vcl.Consts:SDeleteItemWithSubItems";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SDeleteNotAllowed = "Elrevia.Vcl.Consts:SDeleteNotAllowed";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMoveNotAllowed = "Elrevia.Vcl.Consts:SMoveNotAllowed";
		/// <summary>
		/// Action bar and toolbar keys run from SMoreButtons to SActionBarStyleMissing. Like every
		/// other entry they are plain literals, so a typo in the part after the colon would not be
		/// caught by the compiler; only comparing it with the member name shows it.
		/// </summary>
		[Elrevia.Delphi.TResourceKeyString]
		public const string SMoreButtons = "Elrevia.Vcl.Consts:SMoreButtons";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SExpand = "Elrevia.Vcl.Consts:SExpand";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SErrorLoadingFile = "Elrevia.Vcl.Consts:SErrorLoadingFile";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SNoName = "Elrevia.Vcl.Consts:SNoName";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SAddRemoveButtons = "Elrevia.Vcl.Consts:SAddRemoveButtons";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SResetActionToolBar = "Elrevia.Vcl.Consts:SResetActionToolBar";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SSeparator = "Elrevia.Vcl.Consts:SSeparator";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SCannotHideActionBand = "Elrevia.Vcl.Consts:SCannotHideActionBand";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SUnableToSaveSettings = "Elrevia.Vcl.Consts:SUnableToSaveSettings";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SRestoreDefaultSchedule = "Elrevia.Vcl.Consts:SRestoreDefaultSchedule";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SNoGetItemEventHandler = "Elrevia.Vcl.Consts:SNoGetItemEventHandler";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SActionBarStyleMissing = "Elrevia.Vcl.Consts:SActionBarStyleMissing";
		/// <summary>
		/// Six encoding-name keys follow. SUnicodeEncoding and SBigEndianEncoding are separate
		/// entries, so each name can be given its own text.
		/// </summary>
		[Elrevia.Delphi.TResourceKeyString]
		public const string SANSIEncoding = "Elrevia.Vcl.Consts:SANSIEncoding";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SASCIIEncoding = "Elrevia.Vcl.Consts:SASCIIEncoding";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SUnicodeEncoding = "Elrevia.Vcl.Consts:SUnicodeEncoding";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SBigEndianEncoding = "Elrevia.Vcl.Consts:SBigEndianEncoding";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SUTF8Encoding = "Elrevia.Vcl.Consts:SUTF8Encoding";
		[Elrevia.Delphi.TResourceKeyString]
		public const string SUTF7Encoding = "Elrevia.Vcl.Consts:SUTF7Encoding";
		/// <summary>
		/// New keys are added after this one and before the static constructor. Because const
		/// values are compiled into callers, a new key exists for a caller only once that caller is
		/// built against this class. A key string edited here keeps the old value in any caller not
		/// rebuilt.
		/// </summary>
		[Elrevia.Delphi.TResourceKeyString]
		public const string SCircularReferencesNotAllowed = "Elrevia.Vcl.Consts:SCircularReferencesNotAllowed";
		/// <summary>
		/// The runtime runs this once, before the first access to a static method of the class;
		/// const reads do not count as such access. If anything in it throws, the type is left
		/// unusable and later static calls fail with TypeInitializationException.
		/// </summary>
		static Consts()
		{
			// RunClassConstructor makes sure the System type's initializer has completed before
			// the next line runs. If it has already run, this returns at once. If it throws, the
			// exception comes out wrapped in TypeInitializationException and stops this
			// constructor. The name is spelled out in full so that System is not read as the
			// global System namespace.
			RuntimeHelpers.RunClassConstructor(typeof (Elrevia.Delphi.Units.System).TypeHandle);
			// This call happens inside the type's own initializer, so it does not start
			// initialization again. It only enters the empty method and returns.
			EnsureInitialized();
		}
		/// <summary>
		/// The body is empty on purpose. Its effect comes from the call itself, which makes the
		/// runtime run the static constructor first, and with it the System type's initializer.
		/// Calling it more than once costs only an empty method call, because the constructor does
		/// not run again.
		/// </summary>
		public static void EnsureInitialized()
		{
		}
	}
}
