/*
 * Wraps an extended combo box window with per-item images, extended styles and autocomplete on top
 * of TCustomCombo. The constructor builds the object instance that routes window messages to
 * ComboExWndProc, shares FItemsEx with the Items strings object and initialises COM, which Dispose
 * balances with CoUninitialize. CreateWnd builds the native window from CreateParams, redirects
 * the inner windows to this control's handlers, restores items that DestroyWnd saved in
 * FMemStream, and reapplies images, extended styles and autocomplete. Most setters store the value
 * first and touch the window only when a handle exists. Changes that live in the creation
 * parameters go through RecreateWnd, so the DestroyWnd/CreateWnd pair must carry the items across.
 */
namespace Elrevia.Vcl
{
	using System;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using Elrevia.Delphi;
	using Elrevia.Delphi.Collections;
	using Elrevia.Vcl.Units;
	
	public class TCustomComboBoxEx : TCustomCombo
	{
		// Nested Types
		[ComVisible(false), CLSCompliant(false)]
		public class ComboBoxExClassInfo : TCustomCombo.ComboClassInfo
		{
			public static TCustomComboBoxEx.ComboBoxExClassInfo SharedInstance;
			
			public ComboBoxExClassInfo() : base()
			{
				this.FInstanceTypeHandle = typeof(TCustomComboBoxEx).TypeHandle;
				this.FClassParent = TCustomCombo.ComboClassInfo.SharedInstance;
			}
			static ComboBoxExClassInfo()
			{
				// The single shared instance is built here, and then TCustomComboBoxEx's own
				// static constructor is forced to run, which in turn runs the ComCtrls class
				// constructor.
				SharedInstance = new TCustomComboBoxEx.ComboBoxExClassInfo();
				RuntimeHelpers.RunClassConstructor(typeof(TCustomComboBoxEx).TypeHandle);
			}
			
			/// <summary>
			/// Builds a new control owned by AOwner, so the control can be created from this
			/// metadata alone.
			/// </summary>
			public override object CreateInstance(Component AOwner)
			{
				object result = ((object) new TCustomComboBoxEx(AOwner));
				return result;
			}
		}
		
		// Fields
		internal IAutoComplete FAutoCompleteIntf;
		/// <summary>
		/// Flag set. The constructor defaults it to acoAutoAppend, and UpdateAutoComplete maps it
		/// onto the autocomplete object.
		/// </summary>
		internal TAutoCompleteOptions FAutoCompleteOptions;
		/// <summary>
		/// Inner window found in CreateWnd. Its previous procedure value is kept in
		/// FComboBoxExDefProc, so ComboExWndProc can pass messages on.
		/// </summary>
		internal uint FComboBoxExHandle;
		internal IntPtr FComboBoxExDefProc;
		internal TComboExInstance FComboBoxExInstance;
		internal TChangeLink FImageChangeLink;
		internal TCustomImageList FImages;
		/// <summary>
		/// Holds a copy of the items while no window exists. DestroyWnd fills it and CreateWnd
		/// reloads and frees it.
		/// </summary>
		internal TCollection FMemStream;
		/// <summary>
		/// True only while CreateWnd reloads items from FMemStream.
		/// </summary>
		internal Boolean FReading;
		internal TComboBoxExStyle FStyle;
		internal TComboBoxExStyles FStyleEx;
		/// <summary>
		/// The same collection as the FItems of the TComboBoxExStrings held in Items, assigned in
		/// the constructor.
		/// </summary>
		internal TComboExItems FItemsEx;
		internal TNotifyEvent FOnBeginEdit;
		internal TNotifyEvent FOnEndEdit;
		
		// Methods
		internal String GetSelText()
		{
			// Only styles with an ordinal below 2 have a selection to read. Any other style
			// returns an empty string.
			String Result = "";
			if ((uint) this.FStyle < (uint) 2)
			{
				// Copy is 1-based, hence the +1. With Text "abcdef", SelStart 2 and SelLength 3,
				// this is Copy(text, 3, 3), which gives "cde".
				Result = Elrevia.Delphi.Units.System.Copy(this.Text, this.GetSelStart() + 1, this.GetSelLength());
			}
			return Result;
		}
		
		/// <summary>
		/// Called through FImageChangeLink whenever the registered image list changes. It resends
		/// that list's handle to the window, and does nothing before a handle exists.
		/// </summary>
		internal void ImageListChange(Object Sender)
		{
			if (this.HandleAllocated())
			{
				this.Perform((uint) 1026, 0, (Sender as TCustomImageList).Handle);
            }
		}
		
		internal void SetImages([In] TCustomImageList Value)
		{
			// Unregisters from the old list so its changes no longer reach ImageListChange.
			if (this.Images != null)
			{
				this.Images.UnRegisterChanges(this.FImageChangeLink);
			}
			this.FImages = Value;
			if (this.Images != null)
			{
				this.Images.RegisterChanges(this.FImageChangeLink);
				// FreeNotification makes Notification run when the list is destroyed, which clears
				// Images.
				this.Images.FreeNotification(this);
				if (this.HandleAllocated())
				{
					// PostMessage queues the new list handle rather than sending it at once.
					Windows.PostMessage(this.Handle, 1026, 0, this.Images.Handle);
				}
			}
			else
			{
				if (this.HandleAllocated())
				{
					// Clearing the list sends a zero handle, then rebuilds the window.
					this.Perform((uint) 1026, 0, 0);
					this.RecreateWnd();
				}
			}
		}
		
		internal void SetSelText([In] String Value)
		{
			TComboBoxExStyle CurrentStyle = this.FStyle;
			if ((uint) CurrentStyle < (uint) 2)
			{
				// The edit handle only exists once the window does, so a handle is forced before
				// sending. A null Value is sent as an empty string, and styles with an ordinal of
				// 2 or more are ignored.
				this.HandleNeeded();
				if (Value != null)
				{
					Messages.SendTextMessage(this.FEditHandle, 194, 0, Value);
				}
				else
				{
					Messages.SendTextMessage(this.FEditHandle, 194, 0, "");
				}
			}
		}
		
		internal void SetStyle(TComboBoxExStyle Value)
		{
			if (this.FStyle != Value)
			{
				this.FStyle = Value;
				// The simple style is the only one that drops csFixedHeight. Every other style
				// keeps the height fixed.
				if (Value == TComboBoxExStyle.csExSimple)
				{
					this.ControlStyle = this.ControlStyle & ~TControlStyle.csFixedHeight;
				}
				else
				{
					this.ControlStyle = ((TControlStyle) this.ControlStyle | TControlStyle.csFixedHeight);
				}
				if (this.HandleAllocated())
				{
					// The style is baked into CreateParams, so an existing window must be rebuilt
					// for the change to show.
					this.RecreateWnd();
				}
			}
		}
		
		internal void SetItemsEx([In] TComboExItems Value)
		{
			// Assign copies the contents into the existing collection, so FItemsEx stays the
			// object shared with Items.
			this.FItemsEx.Assign(Value);
		}
		
		internal void SetStyleEx([In] TComboBoxExStyles Value)
		{
			// Always records the new set. The window is updated only when a handle exists, and
			// CreateWnd calls this again so a set stored earlier is applied.
			uint LValue = 0;
			this.FStyleEx = Value;
			if (this.HandleAllocated())
			{
				{
					TComboBoxExStyleEx ExC = TComboBoxExStyleEx.csExCaseSensitive;
					// Walks the enum from csExCaseSensitive up to ordinal 4. For each member
					// present in the set (the ordinal is below 8, so it fits the bitmask), it ORs
					// that member's entry from ComboExStyleTable into LValue, and the combined
					// value is sent once.
					do
					{
						if ((((byte) ExC < 8) ? (int) this.FStyleEx & (1 << (byte) ExC) : 0) != 0)
						{
							LValue |= (uint) ComboExStyleTable.ComboExStyles[(byte) ExC];
						}
						ExC = (TComboBoxExStyleEx) (byte) (((byte) ExC) + 1);
					} while ((byte) ExC < 5);
				}
				Elrevia.Vcl.Units.ComCtrls.SendMessage(this.Handle, 1038, 0, (int) LValue);
			}
		}
		
		internal Boolean IsItemsExStored()
		{
			// Items are left unstored when a list action is attached, since the action supplies
			// them.
			Boolean result = this.Action != null && this.Action is TCustomListAction;
			return !result;
		}
		
		internal Int32 GetDropDownCount()
		{
			return base.DropDownCount;
		}
		
		internal void UpdateAutoComplete()
		{
			// Does nothing until CreateWnd has created the window and the autocomplete object.
			if (this.HandleAllocated() && this.FAutoCompleteIntf != null)
			{
				Object SupportedObj;
				// The extended interface, when available, takes a full option bitmask. Otherwise
				// only on/off is possible.
				Boolean Supported = SysUtils.Supports(FAutoCompleteIntf, typeof(IAutoComplete2).TypeHandle, out SupportedObj);
				IAutoComplete2 AutoComplete2 = SupportedObj as IAutoComplete2;
				if (Supported)
				{
					if (this.FAutoCompleteOptions == 0)
					{
						AutoComplete2.SetOptions(0);
					}
					else
					{
						// Each option adds its own bit. For example, {acoAutoSuggest, acoSearch}
						// gives 1 | 4 = 5, and the constructor default {acoAutoAppend} gives 2.
						uint Options = 0;
						if ((this.FAutoCompleteOptions & TAutoCompleteOptions.acoAutoSuggest) != 0)
						{
							Options |= 1;
						}
						if ((this.FAutoCompleteOptions & TAutoCompleteOptions.acoAutoAppend) != 0)
						{
							Options |= 2;
						}
						if ((this.FAutoCompleteOptions & TAutoCompleteOptions.acoSearch) != 0)
						{
							Options |= 4;
						}
						if ((this.FAutoCompleteOptions & TAutoCompleteOptions.acoFilterPrefixes) != 0)
						{
							Options |= 8;
						}
						if ((this.FAutoCompleteOptions & TAutoCompleteOptions.acoUseTab) != 0)
						{
							Options |= 16;
						}
						if ((this.FAutoCompleteOptions & TAutoCompleteOptions.acoUpDownKeyDropsList) != 0)
						{
							Options |= 32;
						}
						if ((this.FAutoCompleteOptions & TAutoCompleteOptions.acoRtlReading) != 0)
						{
							Options |= 64;
						}
						AutoComplete2.SetOptions(Options);
					}
				}
				else
				{
					// Without the extended interface, only acoAutoSuggest counts. The default
					// {acoAutoAppend} therefore disables it, and a set containing acoAutoSuggest
					// passes -1 (true).
					Boolean State = (this.FAutoCompleteOptions & TAutoCompleteOptions.acoAutoSuggest) != 0;
					this.FAutoCompleteIntf.Enable((LongBool) (-(State ? 1 : 0)));
				}
			}
		}
		
		internal void SetAutoCompleteOptions([In] TAutoCompleteOptions Value)
		{
			// Reassigning an equal set does nothing.
			if (this.FAutoCompleteOptions != Value)
			{
				this.FAutoCompleteOptions = Value;
				this.UpdateAutoComplete();
			}
		}
		
		protected internal override void ActionChange(Object Sender, Boolean CheckDefaults)
		{
			base.ActionChange(Sender, CheckDefaults);
			if (Sender is TStaticListAction)
			{
				// When CheckDefaults is false, the action's Images and ItemIndex are copied
				// unconditionally.
				TStaticListAction Action = Sender as TStaticListAction;
				if (!CheckDefaults || this.Images == null)
				{
					this.Images = Action.Images;
				}
				if (!CheckDefaults || this.ItemIndex != -1)
				{
					this.ItemIndex = Action.ItemIndex;
				}
			}
		}
		
		[MessageMethod(45069)]
		public virtual void CMColorChanged(ref TMessage Message)
		{
			// After the base handling, both inner windows are invalidated over the client
			// rectangle without erasing, so they repaint in the new colour.
			base.CMColorChanged(ref Message);
			if (this.HandleAllocated() && Controls.NewStyleControls)
			{
				TRect R = this.ClientRect;
				if (this.FComboBoxExHandle != 0)
				{
					Windows.InvalidateRect(this.FComboBoxExHandle, ref R, false);
				}
				if (this.FEditHandle != 0)
				{
					Windows.InvalidateRect(this.FEditHandle, ref R, false);
				}
			}
		}
		
		[MessageMethod(45065)]
		public virtual void CMParentColorChanged(ref TMessage Message)
		{
			base.CMParentColorChanged(ref Message);
			// Only old-style controls with styles below ordinal 2 are invalidated here.
			if (!Controls.NewStyleControls && (uint) this.Style < (uint) 2)
			{
				this.Invalidate();
			}
		}
		
		[MessageMethod(48206)]
		public virtual void CNNotify(ref TWMNotify Message)
		{
			tagNMHDR NMHdr = Message.NMHdr;
			// Two notification codes raise OnBeginEdit and OnEndEdit when assigned. Every other
			// code goes to DefaultHandler through a boxed copy, which is then written back to
			// Message.
			switch (NMHdr.code)
			{
				case -804:
					if (this.FOnBeginEdit != null)
					{
						this.FOnBeginEdit(this);
					}
					break;
				case -806:
					if (this.FOnEndEdit != null)
					{
						this.FOnEndEdit(this);
					}
					break;
				default:
					{
						Object Msg = Message;
						this.DefaultHandler(ref Msg);
						Message = Msg as TWMNotify;
					}
					break;
			}
		}
		
		protected internal void ComboExWndProc(ref TMessage Message)
		{
			// Reached through the object instance installed on FComboBoxExHandle. It hands the
			// message to the shared combo handler together with that window's saved procedure.
			this.ComboWndProc(ref Message, this.FComboBoxExHandle, this.FComboBoxExDefProc);
		}
		
		protected internal override void CreateParams(ref TCreateParams Params)
		{
			// The common control class is prepared before base.CreateParams and CreateSubClass
			// name the window class.
			Elrevia.Vcl.Units.ComCtrls.InitCommonControl(512);
			base.CreateParams(ref Params);
			this.CreateSubClass(ref Params, "ComboBoxEx32");
			// Fixed style bits are combined with the entry that ComboBoxExStyleTable gives for the
			// current Style's ordinal, so the table must have an entry for every style.
			Params.Style |= (uint) (
				65536 | 
				2097152 | 
				33554432 | 
				4 | 
				64 | 
				ComboBoxExStyleTable.ComboBoxExStyles[(byte) this.Style]);
			Params.ExStyle &= ~(uint) 512;
			Params.WindowClass.style = (uint) ((Params.WindowClass.style | (uint) 8) & ~(
				1 | 
				2));
		}
		
		protected internal override void CreateWnd()
		{
			int n;
			System.Type ComClass;
			{
				base.CreateWnd();
				// The same window serves as both the drop handle and the inner extended window,
				// and its procedure is redirected to FComboBoxExInstance.
				this.FDropHandle = Windows.GetWindow(this.Handle, 5);
				this.FComboBoxExHandle = this.FDropHandle;
				this.FComboBoxExDefProc = (IntPtr) Windows.GetWindowLong(this.FComboBoxExHandle, -4);
				Windows.SetWindowLong(this.FComboBoxExHandle, -4, this.FComboBoxExInstance.get_Handle());
				if ((uint) this.Style < (uint) 2)
				{
					// Only styles with an ordinal below 2 look for a further inner window. In the
					// simple style, that window is first taken as the list and redirected, and the
					// window after it becomes the edit.
					n = (int) Windows.GetWindow(Windows.GetWindow(this.Handle, 5), 5);
					if (n != 0)
					{
						if (this.FStyle == TComboBoxExStyle.csExSimple)
						{
							this.FListHandle = (uint) n;
							this.FDefListProc = (IntPtr) Windows.GetWindowLong(this.FListHandle, -4);
							Windows.SetWindowLong(this.FListHandle, -4, this.FListInstance);
							n = (int) Windows.GetWindow((uint) n, 2);
						}
						this.FEditHandle = (uint) n;
						this.FDefEditProc = (IntPtr) Windows.GetWindowLong(this.FEditHandle, -4);
						Windows.SetWindowLong(this.FEditHandle, -4, this.FEditInstance);
					}
				}
				if (Controls.NewStyleControls && this.FEditHandle != 0)
				{
					Elrevia.Vcl.Units.ComCtrls.SendMessage(this.FEditHandle, 211, 3, 0);
				}
				// Items saved by DestroyWnd are reloaded inside BeginUpdate/EndUpdate with
				// FReading set. The finally block resets both even if Assign fails.
				if (this.FMemStream != null)
				{
					this.ItemsEx.BeginUpdate();
					this.FReading = true;
					try
					{
						this.ItemsEx.Assign(this.FMemStream);
						// Runs once per item and not at all on an empty collection.
						for (int I = 0; I < this.ItemsEx.Count - 1 + 1; I++)
						{
							this.ItemsEx.SetItem(I);
						}
						Object MemStream = this.FMemStream;
						SysUtils.FreeAndNil(ref MemStream);
						this.FMemStream = MemStream as TCollection;
						// Assigning Font to itself reapplies it to the new window.
						this.Font = this.Font;
					}
					finally
					{
						this.ItemsEx.EndUpdate();
						this.FReading = false;
					}
				}
				if (this.Images != null)
				{
					Windows.PostMessage(this.Handle, 1026, 0, this.Images.Handle);
				}
				this.SetStyleEx(this.StyleEx);
				this.FAutoCompleteIntf = null;
				// A COM object is created from a fixed class id and cast to IAutoComplete. It is
				// bound to the edit window and the item list only when the window returns a
				// non-zero edit handle, and only then are the options applied.
				ComClass = System.Type.GetTypeFromCLSID(new Guid("{00BB2763-6A77-11D0-A535-00C04FD7D062}"));
				this.FAutoCompleteIntf = ((IAutoComplete) (Activator.CreateInstance(ComClass)));
				if (this.FAutoCompleteIntf != null)
				{
					int EditWnd = Elrevia.Vcl.Units.ComCtrls.SendMessage(this.Handle, 1031, 0, 0);
					if (EditWnd != 0)
					{
						IEnumString Enum = new ItemsStringEnumerator(this.FItemsEx);
						this.FAutoCompleteIntf.Init((uint) EditWnd, Enum, IntPtr.Zero, IntPtr.Zero);
						this.UpdateAutoComplete();
					}
				}
			}
		}
		
		protected internal override void DestroyWnd()
		{
			// Items are copied out before base.DestroyWnd destroys the window, so RecreateWnd
			// (from SetStyle, SetImages or SetDropDownCount) gets them back in CreateWnd. An
			// already saved copy is not overwritten.
			if (this.ItemsEx.Count > 0 && this.FMemStream == null)
			{
                this.FMemStream = new TCollection(TComboExItem.ItemClassHolder.SharedInstance);
				this.FMemStream.Assign(this.ItemsEx);
			}
			base.DestroyWnd();
		}
		
		protected internal override TControlActionLink.ActionLinkClassRef GetActionLinkClass()
		{
			TControlActionLink.ActionLinkClassRef Result = TComboBoxExActionLink.ActionLinkHolder.SharedInstance;
			return Result;
		}
		
		protected internal override TCustomComboBoxStrings.ItemsClassRef GetItemsClass()
		{
			TCustomComboBoxStrings.ItemsClassRef Result = TComboBoxExStrings.StringsHolder.SharedInstance;
			return Result;
		}
		
		protected internal override Int32 GetItemCount()
		{
			// The count comes from Items, which shares its collection with ItemsEx.
			return this.Items.Count;
		}
		
		protected internal override Int32 GetItemHt()
		{
			// Fixed item height of 16, whatever the font or images.
			int Result = 16;
			return Result;
		}
		
		protected internal override void Notification(Component AComponent, TOperation Operation)
		{
			base.Notification(AComponent, Operation);
			// Clearing through the property runs SetImages, which unregisters the list and
			// rebuilds the window if one exists.
			if (Operation == TOperation.opRemove && Object.Equals(AComponent, this.FImages))
			{
				this.Images = null;
			}
		}
		
		protected internal override void SetDropDownCount([In] Int32 Value)
		{
			base.SetDropDownCount(Value);
			// The window is rebuilt only at run time after loading, and only if it already exists.
			if ((TComponentHelper.get_ComponentState(this) & (TComponentState.csLoading | TComponentState.csDesigning)) == 0)
			{
				if (this.HandleAllocated())
				{
					this.RecreateWnd();
				}
			}
		}
		
		[MessageMethod(513)]
		public virtual void WMLButtonDown(ref TWMMouse Message)
		{
			// In automatic drag mode with the drop-down-list style, a press to the left of the
			// system-metric width at the right edge starts a drag instead of the normal click.
			if (this.DragMode == TDragMode.dmAutomatic && this.Style == TComboBoxExStyle.csExDropDownList && Message.XPos < 
				this.Width - Windows.GetSystemMetrics(21))
			{
				this.SetFocus();
				this.BeginDrag(false, -1);
			}
			else
			{
				base.WMLButtonDown(ref Message);
				// If the click captured the mouse but this control is not the form's active
				// control, capture is released.
				if (this.MouseCapture)
				{
					TCustomForm ParentForm = Forms.GetParentForm(this, true);
					if (ParentForm != null && !Object.Equals(ParentForm.ActiveControl, this))
					{
						this.MouseCapture = false;
					}
				}
			}
		}
		
		protected internal override void WndProc(ref TMessage Message)
		{
			switch (Message.Msg)
			{
				case 48434:
				case 48438:
				case 48439:
				case 48436:
				case 48435:
				case 48437:
				case 48440:
					{
						// These seven messages never reach base.WndProc. Only old-style controls
						// with styles below ordinal 2 answer with the parent's brush handle;
						// otherwise Result stays as it was.
						if (!Controls.NewStyleControls && (uint) this.Style < (uint) 2)
						{
							Message.Result = (int) this.Parent.Brush.Handle;
						}
					}
					break;
				default:
					base.WndProc(ref Message);
					break;
			}
		}
		
		// Constructors
		public TCustomComboBoxEx(Component AOwner) : base(AOwner)
		{
			int Handle;
			{
				// Requires a single-threaded apartment before any COM or window setup.
				SysUtils.CheckThreadingModel(System.Threading.ApartmentState.STA);
				Elrevia.Vcl.Units.ComCtrls.CheckCommonControl(512);
				// Wraps ComboExWndProc in a callable handle that CreateWnd installs on the inner
				// window. Dispose frees it.
				this.FComboBoxExInstance = new TComboExInstance();
				((TComboExInstance) this.FComboBoxExInstance).set_Handle(WinUtils.MakeObjectInstance(new TWndMethod(this.ComboExWndProc)));
				// Items is built before FItemsEx is read from it, so both names refer to one
				// collection.
				this.Items = new TComboBoxExStrings(this);
				((TComboBoxExStrings) this.Items).ComboBox = this;
				this.FItemsEx = ((TComboBoxExStrings) this.Items).FItems;
				// Image list changes are forwarded to ImageListChange once SetImages registers
				// this link.
				this.FImageChangeLink = new TChangeLink();
				((TChangeLink) this.FImageChangeLink).set_OnChange(new TNotifyEvent(this.ImageListChange));
				this.FStyle = TComboBoxExStyle.csExDropDown;
				this.FAutoCompleteOptions = TAutoCompleteOptions.acoAutoAppend;
				// The CoInitializeEx lookup happens once per process, through the shared flag in
				// ComCtrls. Later controls reuse the stored address.
				if (!Elrevia.Vcl.Units.ComCtrls.CoInitExProcLoaded)
				{
					Elrevia.Vcl.Units.ComCtrls.CoInitExProcLoaded = true;
					Handle = Windows.GetModuleHandle("ole32.dll");
					if (Handle != 0)
					{
						Elrevia.Vcl.Units.ComCtrls.CoInitializeExProc = Windows.GetProcAddress(Handle, "CoInitializeEx");
					}
				}
				// CoInitializeEx is used when it was found, and plain CoInitialize otherwise.
				// Either call is balanced by CoUninitialize in Dispose.
				if (Elrevia.Vcl.Units.ComCtrls.CoInitializeExProc != IntPtr.Zero)
				{
					Elrevia.Vcl.Units.ActiveX.CoInitializeEx((IntPtr) 0, 2);
				}
				else
				{
					Elrevia.Vcl.Units.ActiveX.CoInitialize((IntPtr) 0);
				}
			}
		}
		
		// Destructors
		public override void Dispose()
		{
			// Disposed_ makes repeated calls do nothing, so the CoUninitialize below runs once per
			// control.
			if (!this.Disposed_)
			{
				this.Items.Free();
				Object ChangeLink = this.FImageChangeLink;
				SysUtils.FreeAndNil(ref ChangeLink);
				this.FImageChangeLink = ChangeLink as TChangeLink;
				if (this.HandleAllocated())
				{
					((TCustomCombo) this).DestroyWindowHandle();
				}
				Object Instance;
				// The handle is freed and cleared before the instance object itself is released.
				if (this.FComboBoxExInstance != null)
				{
					WinUtils.FreeObjectInstance(this.FComboBoxExInstance.get_Handle());
					this.FComboBoxExInstance.set_Handle(null);
					System.GC.SuppressFinalize(this.FComboBoxExInstance);
					Instance = this.FComboBoxExInstance;
					SysUtils.FreeAndNil(ref Instance);
					this.FComboBoxExInstance = Instance as TComboExInstance;
				}
				Object MemStream = this.FMemStream;
				SysUtils.FreeAndNil(ref MemStream);
				this.FMemStream = MemStream as TCollection;
				this.FAutoCompleteIntf = null;
				Elrevia.Vcl.Units.ActiveX.CoUninitialize();
				base.Dispose();
				this.Disposed_ = true;
			}
		}
		
		// Methods
		public override Boolean Focused()
		{
			uint FocusWnd;
			// True only when focus is on the edit, list or extended inner window, not on the outer
			// handle itself.
			Boolean Result = false;
			if (this.HandleAllocated())
			{
				FocusWnd = Windows.GetFocus();
				Result = FocusWnd == this.FEditHandle || FocusWnd == this.FListHandle || FocusWnd == this.FComboBoxExHandle;
			}
			return Result;
		}
		
		// Properties
		[Browsable(false)]
		public TAutoCompleteOptions AutoCompleteOptions
		{
			get
			{
				return this.FAutoCompleteOptions;
			}
			set
			{
				this.SetAutoCompleteOptions(value);
			}
		}
		
		[Browsable(false)]
		public Int32 DropDownCount
		{
			get
			{
				return this.GetDropDownCount();
			}
			set
			{
				this.SetDropDownCount(value);
			}
		}
		
		[Browsable(false)]
		public TCustomImageList Images
		{
			get
			{
				return this.FImages;
			}
			set
			{
				this.SetImages(value);
			}
		}
		
		public TComboExItems ItemsEx
		{
			get
			{
				return this.FItemsEx;
			}
			set
			{
				this.SetItemsEx(value);
			}
		}
		
		/// <summary>
		/// Reports whether ItemsEx is stored. It is false when a list action supplies the items.
		/// </summary>
		public Boolean stored_ItemsEx()
		{
			return this.IsItemsExStored();
		}
		
		[Browsable(false)]
		public String SelText
		{
			get
			{
				return this.GetSelText();
			}
			set
			{
				this.SetSelText(value);
			}
		}
		
		[Browsable(false)]
		public TComboBoxExStyle Style
		{
			get
			{
				return this.FStyle;
			}
			set
			{
				this.SetStyle(value);
			}
		}
		
		[Browsable(false)]
		public TComboBoxExStyles StyleEx
		{
			get
			{
				return this.FStyleEx;
			}
			set
			{
				this.SetStyleEx(value);
			}
		}

        [Browsable(false)]
        public event TNotifyEvent OnBeginEdit
        {
            // Adding replaces any current handler rather than combining them. Removing clears the
            // handler only when it is the one currently assigned.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.set_OnBeginEdit(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if (this.get_OnBeginEdit() == value)
                {
                    this.set_OnBeginEdit(null);
                }
            }
        }

        [Browsable(false)]
        public event TNotifyEvent OnEndEdit
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.set_OnEndEdit(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if (this.get_OnEndEdit() == value)
                {
                    this.set_OnEndEdit(null);
                }
            }
        }

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_OnBeginEdit()
		{
			return this.FOnBeginEdit;
		}
		
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnBeginEdit(TNotifyEvent Value)
		{
			this.FOnBeginEdit = Value;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_OnEndEdit()
		{
			return this.FOnEndEdit;
		}
		
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnEndEdit(TNotifyEvent Value)
		{
			this.FOnEndEdit = Value;
		}

		static TCustomComboBoxEx()
		{
			// Ensures ComCtrls' class constructor, including its COM lookup state, has run before
			// any instance is built.
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ComCtrls).TypeHandle);
		}
	}
}
