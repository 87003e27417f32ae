/*
 * Exposes the Windows common-controls library to managed code. It has P/Invoke declarations for
 * the comctl32 image-list functions, plus static helpers that turn list-view, tree-view and
 * tab-control operations into SendMessage calls. Each helper builds its message number from a
 * fixed base plus an offset: 4096 for the ListView_ helpers, 4352 for TreeView_ and 4864 for
 * TabCtrl_. Where text is involved, a helper picks one of two offsets by
 * Marshal.SystemDefaultCharSize. Structures pass through Messages.SendStructMessage, or through
 * SendGetStructMessage when results must be copied back, and arrays pass through native buffers
 * that SendArrayMessage and SendGetArrayMessage allocate and free.
 */
using System;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Delphi.Units;

namespace Elrevia.Vcl.Units
{
	/// <summary>
	/// Every member is static. The static constructor runs before the first static member is used,
	/// so EnsureCommCtrlInitialized has been called by then.
	/// </summary>
	sealed internal class CommCtrl
	{
		/// <summary>
		/// Takes no arguments and returns nothing, so a failure shows up only as a thrown interop
		/// exception, such as a missing DLL or entry point.
		/// </summary>
		[DllImport("comctl32.dll", EntryPoint="InitCommonControls"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static void InitCommonControls();
		/// <summary>
		/// Raw import that callers reach through InitCommonControlsEx. The structure is passed by
		/// ref, so the marshaler hands the native function its address rather than a copy.
		/// </summary>
		[DllImport("comctl32.dll", EntryPoint="InitCommonControlsEx"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static LongBool _InitCommonControlsEx(
      ref
      tagINITCOMMONCONTROLSEX ICC);
		/// <summary>
		/// The returned image-list handle is held as an int, and every other ImageList_ import here
		/// takes that same int to name the list.
		/// </summary>
		[DllImport("comctl32.dll", EntryPoint="ImageList_Create"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static int ImageList_Create(int CX, int CY, uint Flags, int Initial, int Grow);
		[DllImport("comctl32.dll", EntryPoint="ImageList_Destroy"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static LongBool ImageList_Destroy(int ImageList);
		[DllImport("comctl32.dll", EntryPoint="ImageList_GetImageCount"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static int ImageList_GetImageCount(int ImageList);
		/// <summary>
		/// Adds an image with its mask bitmap. The returned int is the index given to the new
		/// image, which later calls such as ImageList_Draw or ImageList_Remove take as their Index.
		/// </summary>
		[DllImport("comctl32.dll", EntryPoint="ImageList_Add"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static int ImageList_Add(int ImageList
			, [HBITMAP] uint Image, [HBITMAP] uint Mask);
		/// <summary>
		/// ImageList_AddIcon reaches this import with Index -1, which makes the library append the
		/// icon instead of replacing an existing one.
		/// </summary>
		[DllImport("comctl32.dll", EntryPoint="ImageList_ReplaceIcon"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static int ImageList_ReplaceIcon(int ImageList, int Index, [HICON] uint Icon);
		[DllImport("comctl32.dll", EntryPoint="ImageList_SetBkColor"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static uint ImageList_SetBkColor(int ImageList, uint ClrBk);
		[DllImport("comctl32.dll", EntryPoint="ImageList_GetBkColor"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static uint ImageList_GetBkColor(int ImageList);
		/// <summary>
		/// The Overlay number set here is later turned into draw-style bits by IndexToOverlayMask.
		/// </summary>
		[DllImport("comctl32.dll", EntryPoint="ImageList_SetOverlayImage"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static LongBool ImageList_SetOverlayImage(int ImageList, int Image, int Overlay);
		[DllImport("comctl32.dll", EntryPoint="ImageList_Draw"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static LongBool ImageList_Draw(int ImageList, int Index, [HDC] uint Dest, int X, int Y, uint Style);
		[DllImport("comctl32.dll", EntryPoint="ImageList_Replace"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static LongBool ImageList_Replace(int ImageList, int Index
			, [HBITMAP] uint Image, [HBITMAP] uint Mask);
		/// <summary>
		/// Unlike ImageList_Draw, this takes an explicit size (DX, DY) and background and
		/// foreground colours alongside the style flags.
		/// </summary>
		[DllImport("comctl32.dll", EntryPoint="ImageList_DrawEx"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static LongBool ImageList_DrawEx(int ImageList, int Index, [HDC] uint Dest, int X, int Y
			, int DX, int DY, uint Bk, uint Fg, uint Style);
		[DllImport("comctl32.dll", EntryPoint="ImageList_Remove"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static LongBool ImageList_Remove(int ImageList, int Index);
		[DllImport("comctl32.dll", EntryPoint="ImageList_GetIcon"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		[return: HICON]
		extern internal static uint ImageList_GetIcon(int ImageList, int Index, uint Flags);
		/// <summary>
		/// This overload sends the bitmap as a named resource string. CharSet.Auto lets the
		/// marshaler pick the narrow or wide form of the string to match the platform.
		/// </summary>
		[DllImport("comctl32.dll", EntryPoint="ImageList_LoadImage"
			, CharSet=CharSet.Auto, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static int ImageList_LoadImage(int Instance, string Bmp, int CX, int Grow
			, uint Mask, uint pType, uint Flags);
		/// <summary>
		/// This is the same native entry point, but the bitmap is given as a numeric resource ID
		/// instead of a string.
		/// </summary>
		[DllImport("comctl32.dll", EntryPoint="ImageList_LoadImage"
			, CharSet=CharSet.Auto, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static int ImageList_LoadImage(int Instance, uint BmpID, int CX, int Grow
			, uint Mask, uint pType, uint Flags);
		/// <summary>
		/// These imports make up one drag sequence. BeginDrag starts it from an entry of an image
		/// list; DragEnter, DragMove and DragLeave show, move and hide the image over a window;
		/// EndDrag finishes it.
		/// </summary>
		[DllImport("comctl32.dll", EntryPoint="ImageList_BeginDrag"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static LongBool ImageList_BeginDrag(int ImageList, int Track, int XHotSpot, int YHotSpot);
		[DllImport("comctl32.dll", EntryPoint="ImageList_EndDrag"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static LongBool ImageList_EndDrag();
		[DllImport("comctl32.dll", EntryPoint="ImageList_DragEnter"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static LongBool ImageList_DragEnter([HWND] uint LockWnd, int X, int Y);
		[DllImport("comctl32.dll", EntryPoint="ImageList_DragLeave"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static LongBool ImageList_DragLeave([HWND] uint LockWnd);
		[DllImport("comctl32.dll", EntryPoint="ImageList_DragMove"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static LongBool ImageList_DragMove(int X, int Y);
		[DllImport("comctl32.dll", EntryPoint="ImageList_DragShowNolock"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static LongBool ImageList_DragShowNolock(LongBool Show);
		/// <summary>
		/// Both points are out parameters, so callers need not initialize them before the call.
		/// </summary>
		[DllImport("comctl32.dll", EntryPoint="ImageList_GetDragImage"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static int ImageList_GetDragImage(out TPoint Point, out TPoint HotSpot);
		/// <summary>
		/// The HRESULT from the native call comes back as a plain int, so callers must test its
		/// sign themselves.
		/// </summary>
		[DllImport("comctl32.dll", EntryPoint="ImageList_WriteEx"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		[return: HRESULT]
		extern internal static int ImageList_WriteEx(int ImageList, uint Flags, IStream Stream);
		/// <summary>
		/// Builds a new image list from the stream and returns its handle, which the caller then
		/// owns and must pass to ImageList_Destroy.
		/// </summary>
		[DllImport("comctl32.dll", EntryPoint="ImageList_Read"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static int ImageList_Read(IStream Stream);
		[DllImport("comctl32.dll", EntryPoint="ImageList_Write"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static LongBool ImageList_Write(int ImageList, IStream Stream);
		[DllImport("comctl32.dll", EntryPoint="ImageList_GetIconSize"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static LongBool ImageList_GetIconSize(int ImageList, out int CX, out int CY);
		[DllImport("comctl32.dll", EntryPoint="ImageList_SetIconSize"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static LongBool ImageList_SetIconSize(int ImageList, int CX, int CY);
		[DllImport("comctl32.dll", EntryPoint="ImageList_GetImageInfo"
			, CharSet=CharSet.Ansi, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static LongBool ImageList_GetImageInfo(int ImageList, int Index, out _IMAGEINFO ImageInfo);
		/// <summary>
		/// A second declaration of user32 SendMessage whose lParam is a delegate, so the marshaler
		/// passes a native function pointer to the control. In this class only ListView_SortItems
		/// uses it.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="SendMessage"
			, CharSet=CharSet.Auto, SetLastError=true)]
		[System.Security.SuppressUnmanagedCodeSecurity]
		extern internal static int SendLVSortMessage([HWND] uint hWnd, uint Msg, int wParam, PFNLVCOMPARE lParam);
		/// <summary>
		/// Runs once, before the first use of any static member of CommCtrl.
		/// </summary>
		static CommCtrl()
		{
			EnsureCommCtrlInitialized();
		}


		/// <summary>
		/// Wraps the raw import so that a call which throws comes back as a false LongBool instead
		/// of propagating the exception.
		/// </summary>
		public static LongBool InitCommonControlsEx(ref tagINITCOMMONCONTROLSEX ICC)
		{
			LongBool Result;
			try
			{
				// Interop failures, such as a missing library or entry point, arrive as exceptions
				// and are handled by the catch below.
				Result = _InitCommonControlsEx(ref ICC);
			}
			catch(Exception exc)
			{
				object obj= exc;
				// A non-CLS exception arrives wrapped, so the inner object is unwrapped before it
				// is stored in CurrentException.
				if (exc is System.Runtime.CompilerServices.RuntimeWrappedException)
					obj = ((System.Runtime.CompilerServices.RuntimeWrappedException)exc).WrappedException;
				// CurrentException holds the caught object only while the handler runs and is cleared before
				// returning, so nothing after this point sees it.
				Elrevia.Delphi.Units.System.CurrentException = obj;
				// Zero is the false value of LongBool, matching what a failed native call returns.
				Result = (LongBool)0;
				Elrevia.Delphi.Units.System.CurrentException = null;
			}
			return Result;
		}

		/// <summary>
		/// Copies LParam into a freshly allocated native buffer, sends the buffer's address as
		/// lParam, and returns the message result unchanged.
		/// </summary>
		internal static int SendArrayMessage(uint Handle, uint Msg, int WParam, Array LParam)
		{
			int Result;
			// The buffer is allocated before the try block, so if ArrayToNativeBuf throws there is
			// nothing to free.
			IntPtr buf = WinUtils.ArrayToNativeBuf(LParam, IntPtr.Zero);
			try
			{
				Result = Windows.SendMessage(Handle, Msg, WParam, (int)buf);
			}
			finally
			{
				// The buffer is released whether or not SendMessage throws, so this method is the
				// sole owner of the native memory.
				Marshal.FreeHGlobal(buf);
			}
			return Result;
		}

		/// <summary>
		/// Sends a native buffer to the control and rebuilds an array from it afterwards. The
		/// message result goes into MsgResult, while the return value carries the array built from
		/// the buffer.
		/// </summary>
		internal static Array SendGetArrayMessage(uint Handle, uint Msg, int WParam, 
			Array LParam, ref int MsgResult , [DefaultParameterValue(false)] bool InitFromLParam)
		{
			Array Result;
			// buf starts as IntPtr.Zero so the finally block can always call FreeHGlobal, which
			// does nothing for a zero pointer, even when allocation itself throws.
			IntPtr buf = IntPtr.Zero;
			try
			{
				if (InitFromLParam)
					buf = WinUtils.ArrayToNativeBuf(LParam, IntPtr.Zero);
				else 
					buf = Marshal.AllocHGlobal(LParam.Length * Marshal.SizeOf(LParam.GetType().GetElementType()));
				MsgResult = Windows.SendMessage(Handle, Msg, WParam, (int)buf);
				// The contents are read back before the finally block frees the buffer. Reversing
				// these two steps would read released memory.
				Result = WinUtils.NativeBufToArray(buf, LParam);
			}
			finally
			{
				Marshal.FreeHGlobal(buf);
			}
			return Result;
		}

		/// <summary>
		/// Appends through ImageList_ReplaceIcon with index -1. The result is the index the icon
		/// received, or -1 if the call failed.
		/// </summary>
		public static int ImageList_AddIcon(int ImageList, uint Icon)
		{
			int Result = ImageList_ReplaceIcon(ImageList, -1, Icon);
			return Result;
		}
  
		/// <summary>
		/// Shifts the overlay number into bits 8 and up. For example, Index 2 gives 2 &lt;&lt; 8 =
		/// 512.
		/// </summary>
		public static int IndexToOverlayMask(int Index)
		{
			int Result = ((Index)<<(8));
			return Result;
		}
  
		/// <summary>
		/// The colour travels in lParam. Any nonzero reply is normalized to LongBool -1 (true) and
		/// zero to 0, as in the other LongBool helpers below.
		/// </summary>
		public static LongBool ListView_SetBkColor(uint hWnd, uint clrBk)
		{
			LongBool Result = (((Windows.SendMessage(hWnd, (4096) + 1, 0, (int)clrBk)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		/// <summary>
		/// iImageList travels in wParam and the image-list handle in lParam. The raw reply is
		/// returned unchanged.
		/// </summary>
		public static int ListView_SetImageList(uint hWnd, int himl, int iImageList)
		{
			int Result = Windows.SendMessage(hWnd, (4096) + 3, iImageList, (int)himl);
			return Result;
		}
  
		public static int ListView_GetItemCount(uint hWnd)
		{
			int Result = Windows.SendMessage(hWnd, 4096 + 4, 0, 0);
			return Result;
		}
  
		/// <summary>
		/// Shifts the state-image number into bits 12 and up. For example, I = 1 gives 4096 and I =
		/// 2 gives 8192; ListView_GetCheckState and ListView_SetCheckState use the same bit range.
		/// </summary>
		public static int IndexToStateImageMask( int I)
		{
			int Result = ((I)<<(12));
			return Result;
		}
  
		/// <summary>
		/// pItem is both input and output. The control reads the fields set by the caller and fills
		/// in the requested ones, which are then copied back into the ref argument.
		/// </summary>
		public static LongBool ListView_GetItem(uint hWnd, ref tagLVITEM pItem) 
		{
			LongBool Result;
			// The struct is boxed so SendGetStructMessage can replace it through its ref object
			// parameter; a struct can't be updated through object without boxing.
			object item = pItem;
			// A character size of 1 means the platform uses narrow strings, so the lower message
			// offset is used; otherwise the wide-string offset is used. Each text-bearing helper
			// below has the same paired choice.
			if (Marshal.SystemDefaultCharSize == 1)
				Result = (((Messages.SendGetStructMessage(
          hWnd, 4096 + 5, 0, ref item, true
					) != 0)) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			else
				Result = (((Messages.SendGetStructMessage(
          hWnd, (4096) + 75, 0, ref item, true
					) != 0)) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			// Unboxes the updated copy back into the caller's variable. Without this step the
			// caller would keep the struct it passed in.
			pItem = (tagLVITEM)item;
			return Result;
		}
  
		/// <summary>
		/// The item is passed in only, so nothing the control writes into it reaches the caller.
		/// </summary>
		public static LongBool ListView_SetItem(uint hWnd, [In] tagLVITEM pItem) 
		{
			LongBool Result;
			if (Marshal.SystemDefaultCharSize == 1)
				Result = (((Messages.SendStructMessage(hWnd, (4096) + 6, 0, pItem)
					) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			else
				Result = (((Messages.SendStructMessage(hWnd, (4096) + 76, 0, pItem)
					) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		/// <summary>
		/// Returns the raw message result rather than a LongBool. This is the index the control
		/// gave the new item, or -1 on failure.
		/// </summary>
		public static int ListView_InsertItem(uint hWnd, [In] tagLVITEM pItem) 
		{
			int Result;
			if (Marshal.SystemDefaultCharSize == 1)
				Result = Messages.SendStructMessage(hWnd, (4096) + 7, 0, pItem);
			else
				Result = Messages.SendStructMessage(hWnd, (4096) + 77, 0, pItem);
			return Result;
		}
  
		public static LongBool ListView_DeleteItem(uint hWnd, int i) 
		{
			LongBool Result = (((Windows.SendMessage(hWnd, (4096) + 8, i, 0)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		public static LongBool ListView_DeleteAllItems(uint hWnd)
		{
			LongBool Result = (((Windows.SendMessage(hWnd, (4096) + 9, 0, 0)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		/// <summary>
		/// Only the low 16 bits of Flags are kept, and the high word is zero. For example, Flags
		/// 0x10002 is sent as 2.
		/// </summary>
		public static int ListView_GetNextItem(uint hWnd, int iStart, uint Flags)
		{	
			ushort HiWord = 0;
			ushort LoWord = (ushort)Flags;
			int lParam = (int)LoWord | (int)HiWord << 16;
			int Result = Windows.SendMessage(hWnd, 4096 + 12, iStart, lParam);
			return Result;
		}

		public static int ListView_FindItem(uint hWnd, int iStart, [In] tagLVFINDINFO plvfi) 
		{
			int Result;
			if (Marshal.SystemDefaultCharSize == 1)
				Result = Messages.SendStructMessage(hWnd, (4096) + 13, iStart, plvfi);
			else
				Result = Messages.SendStructMessage(hWnd, 4096 + 83, iStart, plvfi);
			return Result;
		}
  
		/// <summary>
		/// The rectangle doubles as input: its Left field carries Code on the way in. Whatever the
		/// control writes there is copied back into prc.
		/// </summary>
		public static LongBool ListView_GetItemRect(uint hWnd, int i, ref TRect prc
			, int Code) 
		{
			// Code must be stored before the struct is boxed, because the boxed copy is what gets
			// sent.
			prc.Left = Code;
			object rect = prc;
			LongBool Result = (((Messages.SendGetStructMessage(hWnd, 4096 + 14, i, ref rect, true)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			prc = (TRect)rect;
			return Result;
		}
  
		/// <summary>
		/// Passes false as the last argument, whereas ListView_GetItemRect, whose struct carries an
		/// input value, passes true.
		/// </summary>
		public static LongBool ListView_GetItemPosition(uint hwndLV, int i, ref TPoint ppt) 
		{
			object point = ppt;
			LongBool Result= (((Messages.SendGetStructMessage( hwndLV, 4096 + 16, i
				, ref point, false)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			ppt = (TPoint)point;
			return Result;
		}
  
		/// <summary>
		/// Sends the string as text and returns the control's reply, the pixel width, unchanged.
		/// The narrow or wide message is chosen as in ListView_GetItem.
		/// </summary>
		public static int ListView_GetStringWidth(uint hwndLV, string psz)
		{
			int Result;
			if (Marshal.SystemDefaultCharSize == 1)
				Result = Messages.SendTextMessage(hwndLV, 4096 + 17, 0, psz);
			else
				Result = Messages.SendTextMessage(hwndLV, 4096 + 87, 0, psz);
			return Result;
		}
  
		/// <summary>
		/// Returns the raw reply, which is the index of the item that was hit. The filled-in
		/// hit-test structure is copied back into pinfo.
		/// </summary>
		public static int ListView_HitTest(uint hwndLV, ref tagLVHITTESTINFO pinfo) 
		{
			object info = pinfo;
			int Result = Messages.SendGetStructMessage(hwndLV, (4096) + 18, 0, ref info, true);
			pinfo = (tagLVHITTESTINFO)info;
			return Result;
		}

		/// <summary>
		/// fPartialOK is packed into the low word of lParam. A true LongBool (-1) becomes 0xFFFF =
		/// 65535 and false becomes 0; either way, zero versus nonzero is what distinguishes the
		/// two.
		/// </summary>
		public static LongBool ListView_EnsureVisible(uint hwndLV, int i, LongBool fPartialOK)
		{
			ushort HiWord = 0;
			ushort LoWord = (ushort)(int)fPartialOK;
			int lParam = (int)LoWord | (int)HiWord << 16;
			LongBool Result = (((Windows.SendMessage(hwndLV, (4096) + 19, i, lParam)
				!= 0) != false) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		/// <summary>
		/// The horizontal amount goes in wParam and the vertical amount in lParam, both as signed
		/// ints.
		/// </summary>
		public static LongBool ListView_Scroll(uint hwndLV, int DX, int DY)
		{
			LongBool Result = (((Windows.SendMessage(hwndLV, (4096) + 20, DX, DY)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		/// <summary>
		/// The first index travels in wParam and the last in lParam.
		/// </summary>
		public static LongBool ListView_RedrawItems(uint hwndLV, int iFirst, int iLast) 
		{
			LongBool Result = (((Windows.SendMessage(hwndLV, (4096) + 21, iFirst, iLast)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		public static LongBool ListView_Arrange(uint hwndLV, uint Code)
		{
			LongBool Result = (((Windows.SendMessage(hwndLV, (4096) + 22, (int)Code, 0)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		/// <summary>
		/// Returns the reply as a uint handle, matching the way window handles are typed throughout
		/// this class.
		/// </summary>
		public static uint ListView_EditLabel(uint hwndLV, int i) 
		{
			uint Result;
			if (Marshal.SystemDefaultCharSize == 1)
				Result = (uint)Windows.SendMessage(hwndLV, (4096) + 23, i, 0);
			else
				Result = (uint)Windows.SendMessage(hwndLV, (4096) + 118, i, 0);
			return Result;
		}
  
		public static uint ListView_GetEditControl(uint hwndLV) 
		{
			uint Result = (uint)Windows.SendMessage(hwndLV, 4096 + 24, 0, 0);
			return Result;
		}
  
		/// <summary>
		/// The column index travels in wParam and the column structure in lParam; nothing is copied
		/// back.
		/// </summary>
		public static LongBool ListView_SetColumn(uint hwnd, int iCol, [In] tagLVCOLUMN pcol) 
		{
			LongBool Result;
			if (Marshal.SystemDefaultCharSize == 1)
				Result = (((Messages.SendStructMessage(hwnd, (4096) + 26, iCol, pcol)
					) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			else
				Result = (((Messages.SendStructMessage(hwnd, (4096) + 96, iCol, pcol)
					) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		/// <summary>
		/// Returns the raw reply, which is the index of the new column or -1 on failure, instead of
		/// a LongBool.
		/// </summary>
		public static int ListView_InsertColumn(uint hwnd, int iCol, [In] tagLVCOLUMN pcol) 
		{
			int Result;
			if (Marshal.SystemDefaultCharSize == 1)
				Result = Messages.SendStructMessage(hwnd, 4096 + 27, iCol, pcol);
			else
				Result = Messages.SendStructMessage(hwnd, 4096 + 97, iCol, pcol);
			return Result;
		}
  
		public static LongBool ListView_DeleteColumn(uint hwnd, int iCol) 
		{
			LongBool Result = (((Windows.SendMessage(hwnd, (4096) + 28, iCol, 0)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		public static int ListView_GetColumnWidth(uint hwnd, int iCol) 
		{
			int Result = Windows.SendMessage(hwnd, 4096 + 29, iCol, 0);
			return Result;
		}
  
		/// <summary>
		/// Only the low 16 bits of cx reach the control. For example, 70000 is sent as 70000 −
		/// 65536 = 4464.
		/// </summary>
		public static LongBool ListView_SetColumnWidth(uint hwnd, int iCol, int cx) 
		{
			ushort HiWord = 0;
			ushort LoWord = (ushort)cx;
			int lParam = (int)LoWord | (int)HiWord << 16;
			LongBool Result = (((Windows.SendMessage(hwnd, 4096 + 30, iCol, lParam)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		/// <summary>
		/// Returns the raw reply as an image-list handle. The upper-left point written by the
		/// control is copied back into lpptUpLeft.
		/// </summary>
		public static int ListView_CreateDragImage(uint hwnd, int i, ref TPoint lpptUpLeft) 
		{
			int retVal, Result;
			object point = lpptUpLeft;

			retVal = Messages.SendGetStructMessage( hwnd, 4096 + 33, i, ref point, false);
			lpptUpLeft = (TPoint)point;
			Result = retVal;
			return Result;
		}
  
		/// <summary>
		/// Returns the rectangle the control writes, copied back into prc, with the reply
		/// normalized to LongBool.
		/// </summary>
		public static LongBool ListView_GetViewRect(uint hwnd, ref TRect prc) 
		{
			object rect = prc;
			LongBool Result = (((Messages.SendGetStructMessage(hwnd, 4096 + 34, 0, ref rect, false)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			prc = (TRect)rect;
			return Result;
		}
  
		public static LongBool ListView_SetTextColor(uint hwnd, uint clrText) 
		{
			LongBool Result = (((Windows.SendMessage(hwnd, (4096) + 36, 0, (int)clrText)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		public static LongBool ListView_SetTextBkColor(uint hwnd, uint clrTextBk) 
		{
			LongBool Result = (((Windows.SendMessage(hwnd, (4096) + 38, 0, (int)clrTextBk)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		public static int ListView_GetTopIndex(uint hwndLV) 
		{
			int Result = Windows.SendMessage(hwndLV, (4096) + 39, 0, 0);
			return Result;
		}
  
		public static int ListView_GetCountPerPage(uint hwndLV) 
		{
			int Result = Windows.SendMessage(hwndLV, (4096) + 40, 0, 0);
			return Result;
		}
  
		/// <summary>
		/// Copies the origin point written by the control back into ppt, and normalizes the reply
		/// to LongBool.
		/// </summary>
		public static LongBool ListView_GetOrigin(uint hwndLV, ref TPoint ppt)
		{
			object point = ppt;
			LongBool Result = (((Messages.SendGetStructMessage(hwndLV, 4096 + 41, 0, ref point
				, false)
			) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			ppt = (TPoint)point;
			return Result;
		}
  
		public static LongBool ListView_Update(uint hwndLV, int i) 
		{
			LongBool Result = (((Windows.SendMessage(hwndLV, (4096) + 42, i, 0)
				!= 0) != false) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		/// <summary>
		/// Builds a fresh item with only stateMask and state set. The item index travels in wParam,
		/// so the struct needs no index of its own.
		/// </summary>
		public static LongBool ListView_SetItemState(uint hwndLV, int i, uint data, uint mask)
		{
			LongBool Result;
			tagLVITEM lvi = new tagLVITEM();
			lvi.stateMask = mask; 
			lvi.state = data; 
			Result = ( (Messages.SendStructMessage(hwndLV, 4096 + 43, i, lvi)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0));
			return Result;
		}
  
		public static int ListView_GetItemState(uint hwndLV, int i, int mask) 
		{
			int Result = Windows.SendMessage(hwndLV, (4096) + 44, i, mask);
			return Result;
		}
  
		/// <summary>
		/// Masks bits 12–15 (61440 = 0xF000), shifts them down and subtracts 1. For example, a
		/// state of 0x2000 gives 2 − 1 = 1, 0x1000 gives 0, and a state of 0 wraps to 4294967295
		/// because the arithmetic is unsigned.
		/// </summary>
		public static uint ListView_GetCheckState(uint hwndLV, int i) 
		{
			uint Result = (uint)(((uint)(Windows.SendMessage(hwndLV, 4096 + 44, i
				, 61440)) >> 12) - 1);
			return Result;
		}
  
		/// <summary>
		/// Writes only bits 12–15 of the item state, using the same message as
		/// ListView_SetItemState.
		/// </summary>
		public static void ListView_SetCheckState(uint hwndLV, int i, bool Checked) 
		{
			bool saveShortCircuit = true;
			tagLVITEM lvi = new tagLVITEM();
			lvi.stateMask = 61440; 
			// Addition binds tighter than the shift, so the value is (bit + 1) << 12. Checked
			// gives 2 << 12 = 8192 and unchecked gives 1 << 12 = 4096, which
			// ListView_GetCheckState reads back as 1 and 0.
			lvi.state = (uint)(Checked && saveShortCircuit ? 1 : 0) + 1 << 12; 
			Messages.SendStructMessage(hwndLV, 4096 + 43, i, lvi);
		}
  
		/// <summary>
		/// The text pointer is stored in the item as given, so the caller owns that memory and must
		/// keep it valid until the call returns. The item index travels in wParam.
		/// </summary>
		public static LongBool _ListView_SetItemText(uint hwndLV, int i, int iSubItem, IntPtr pszText) 
		{
			LongBool Result;
			tagLVITEM lvi = new tagLVITEM();
			lvi.iSubItem = iSubItem; 
			lvi.pszText = pszText; 
			if (Marshal.SystemDefaultCharSize == 1)
				Result = (((Messages.SendStructMessage(hwndLV, 4096 + 46, i, lvi)
					) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			else
				Result = (((Messages.SendStructMessage(hwndLV, (4096) + 116, i, lvi)
					) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		/// <summary>
		/// Delegates unchanged to _ListView_SetItemText.
		/// </summary>
		public static LongBool ListView_SetItemText(uint hwndLV, int i, 
			int iSubItem, IntPtr pszText)
		{
			LongBool Result = _ListView_SetItemText(hwndLV, i, iSubItem, pszText );
			return Result;
		}
  
		/// <summary>
		/// Uses the same message as ListView_SetItemCountEx but always sends 0 as lParam.
		/// </summary>
		public static void ListView_SetItemCount(uint hwndLV, int cItems)
		{
			Windows.SendMessage(hwndLV, (4096) + 47, cItems, 0);
		}
  
		public static void ListView_SetItemCountEx(uint hwndLV, int cItems
			, uint dwFlags)
		{
			Windows.SendMessage(hwndLV, (4096) + 47, cItems, (int)dwFlags);
		}
  
		/// <summary>
		/// The comparer goes through SendLVSortMessage as a function pointer, and lPrm travels in
		/// wParam. The delegate is only referenced for the duration of this call.
		/// </summary>
		public static LongBool ListView_SortItems(uint hwndLV, PFNLVCOMPARE pfnCompare
			, int lPrm)
		{
			LongBool Result = (((CommCtrl.SendLVSortMessage(hwndLV, 4096 + 48, lPrm
				, pfnCompare)) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		/// <summary>
		/// Both fields are assigned before the point is sent, which satisfies C# definite
		/// assignment without calling new.
		/// </summary>
		public static void ListView_SetItemPosition32(uint hwndLV, int i, int x, int y) 
		{
			TPoint ptNewPos;
			ptNewPos.X = x; 
			ptNewPos.Y = y; 
			Messages.SendStructMessage(hwndLV, 4096 + 49, i, ptNewPos);
		}
  
		public static uint ListView_GetSelectedCount(uint hwndLV) 
		{
			uint Result = (uint)Windows.SendMessage(hwndLV, (4096) + 50, 0, 0);
			return Result;
		}
  
		/// <summary>
		/// Both branches pass the same 1024 to SendGetTextMessage along with the ref string. The
		/// result is normalized to LongBool.
		/// </summary>
		public static LongBool ListView_GetISearchString(uint hwndLV, 
			ref string lpsz)
		{
			LongBool Result;
			if (Marshal.SystemDefaultCharSize == 1)
				Result = (((Messages.SendGetTextMessage(
          hwndLV, 4096 + 52, 0, ref lpsz, 1024
					, false)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			else
				Result = (((Messages.SendGetTextMessage(
          hwndLV, 4096 + 117, 0, ref lpsz, 1024
					, false)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		public static LongBool ListView_SetExtendedListViewStyle(uint hwndLV, uint dw)
		{
			LongBool Result = (((Windows.SendMessage(
        hwndLV, 4096 + 54, 0, (int)dw
				)
			) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		/// <summary>
		/// iCount goes in wParam exactly as given and is not checked against pi.Length, while
		/// SendArrayMessage copies the whole array into the buffer.
		/// </summary>
		public static LongBool ListView_SetColumnOrderArray(uint hwndLV, int iCount, int[] pi)
		{
			LongBool Result = ((SendArrayMessage(
        hwndLV, 4096 + 58, iCount, pi)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0));
			return Result;
		}
  
		/// <summary>
		/// The buffer starts uninitialized and is sized from the array currently in pi. The control
		/// fills it and the rebuilt array replaces pi.
		/// </summary>
		public static LongBool ListView_GetColumnOrderArray(uint hwndLV, 
			int iCount, ref int[] pi)
		{
			LongBool Result;
			int MsgResult = 0;

			// If the rebuilt array is not an int[], the as cast leaves pi null.
			pi = SendGetArrayMessage(hwndLV, 4096 + 59, iCount, pi, ref MsgResult, false) as int[];
			// Success is judged from the message result in MsgResult, not from the array that came
			// back.
			Result = ( (MsgResult)
				!= 0) ? ((LongBool)(- 1)) : ((LongBool)(0));
			return Result;
		}
  
		/// <summary>
		/// The params form lets callers list rectangles inline. With none, an empty array is
		/// converted and sent.
		/// </summary>
		public static LongBool ListView_SetWorkAreas(uint hwndLV, int nWorkAreas
			, params TRect[] prc)
		{
			LongBool Result = ( (SendArrayMessage(
        hwndLV, 4096 + 65, nWorkAreas, prc)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0));
			return Result;
		}
  
		/// <summary>
		/// The new time travels in lParam with wParam 0. The reply is returned as a uint.
		/// </summary>
		public static uint ListView_SetHoverTime(uint hwndLV, uint dwHoverTimeMs) 
		{
			uint Result = (uint)Windows.SendMessage(hwndLV, 4096 + 71, 0
				, (int)dwHoverTimeMs);
			return Result;
		}
  
		public static int ListView_GetHoverTime(uint hwndLV) 
		{
			int Result = Windows.SendMessage(hwndLV, 4096 + 72, 0, 0);
			return Result;
		}
  
		/// <summary>
		/// The handle of the new tree item comes back as an int reply and is widened to IntPtr.
		/// </summary>
		public static IntPtr TreeView_InsertItem(uint hwnd, [In] tagTVINSERTSTRUCT lpis) 
		{
			IntPtr Result;
			if (Marshal.SystemDefaultCharSize == 1)
				Result = (IntPtr)Messages.SendStructMessage(hwnd, 4352 + 0, 0, lpis);
			else
				Result = (IntPtr)Messages.SendStructMessage(hwnd, 4352 + 50, 0, lpis);
			return Result;
		}
  
		/// <summary>
		/// The item handle is narrowed to int so it fits the lParam of Windows.SendMessage.
		/// </summary>
		public static LongBool TreeView_DeleteItem(uint hwnd, IntPtr hitem) 
		{
			LongBool Result = (((Windows.SendMessage(
        hwnd, 4352 + 1, 0, (int)hitem
			    )
			  ) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		/// <summary>
		/// Sends the same message as TreeView_DeleteItem, but passes a fixed value in place of an
		/// item handle.
		/// </summary>
		public static LongBool TreeView_DeleteAllItems(uint hwnd) 
		{
			LongBool Result = (((Windows.SendMessage(hwnd, 4352 + 1, 0, unchecked((int)(
        (4294901760u))))
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		/// <summary>
		/// The expand code travels in wParam and the item handle in lParam.
		/// </summary>
		public static LongBool TreeView_Expand(uint hwnd, IntPtr hitem, int code) 
		{
			LongBool Result = (((Windows.SendMessage(
        hwnd, 4352 + 2, code, (int)hitem
				)
			) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		/// <summary>
		/// Follows the same pattern as ListView_GetItemRect, except that Left carries the item
		/// handle and the LongBool code travels in wParam.
		/// </summary>
		public static LongBool TreeView_GetItemRect(uint hwnd, IntPtr hitem
			, ref TRect prc, LongBool code) 
		{
			// The handle must be stored before boxing, because the boxed copy is what gets sent.
			prc.Left = (int)hitem;
			object rect = prc;
			LongBool Result = (((Messages.SendGetStructMessage(hwnd, 4352 + 4, (int)code,
        ref rect, true)
			) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			prc = (TRect)rect;
			return Result;
		}
  
		public static uint TreeView_GetCount(uint hwnd) 
		{
			uint Result = (uint)Windows.SendMessage(hwnd, 4352 + 5, 0, 0);
			return Result;
		}
  
		public static uint TreeView_GetIndent(uint hwnd) 
		{
			uint Result = (uint)Windows.SendMessage(hwnd, 4352 + 6, 0, 0);
			return Result;
		}
  
		public static LongBool TreeView_SetIndent(uint hwnd, int indent) 
		{
			LongBool Result = (((Windows.SendMessage(hwnd, 4352 + 7, indent
				, 0)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		public static int TreeView_SetImageList(uint hwnd, int himl, int iImage) 
		{
			int Result = Windows.SendMessage(hwnd, 4352 + 9, iImage, (int)himl);
			return Result;
		}
  
		/// <summary>
		/// The code travels in wParam and the starting item in lParam. The wrappers that follow
		/// differ only in the code they pass.
		/// </summary>
		public static IntPtr TreeView_GetNextItem(uint hwnd, IntPtr hitem, int code) 
		{
			IntPtr Result = (IntPtr)Windows.SendMessage(hwnd, 4352 + 10, code, (int)hitem
				);
			return Result;
		}
  
		/// <summary>
		/// Passes code 4 with the given item as the starting point.
		/// </summary>
		public static IntPtr TreeView_GetChild(uint hwnd, IntPtr hitem) 
		{
			IntPtr Result = TreeView_GetNextItem(hwnd, hitem, 4
				);
			return Result;
		}
  
		public static IntPtr TreeView_GetNextSibling(uint hwnd, IntPtr hitem) 
		{
			IntPtr Result = TreeView_GetNextItem(hwnd, hitem, 1
				);
			return Result;
		}
  
		public static IntPtr TreeView_GetPrevSibling(uint hwnd, IntPtr hitem) 
		{
			IntPtr Result = TreeView_GetNextItem(hwnd, hitem, 2
				);
			return Result;
		}
  
		public static IntPtr TreeView_GetParent(uint hwnd, IntPtr hitem) 
		{
			IntPtr Result = TreeView_GetNextItem(hwnd, hitem, 3
				);
			return Result;
		}
  
		/// <summary>
		/// Passes IntPtr.Zero because this query has no starting item, as do TreeView_GetSelection,
		/// TreeView_GetDropHilite and TreeView_GetRoot.
		/// </summary>
		public static IntPtr TreeView_GetFirstVisible(uint hwnd) 
		{
			IntPtr Result = TreeView_GetNextItem(hwnd, IntPtr.Zero
				, 5);
			return Result;
		}
  
		public static IntPtr TreeView_GetNextVisible(uint hwnd, IntPtr hitem) 
		{
			IntPtr Result = TreeView_GetNextItem(hwnd, hitem, 6
				);
			return Result;
		}
  
		public static IntPtr TreeView_GetPrevVisible(uint hwnd, IntPtr hitem) 
		{
			IntPtr Result = TreeView_GetNextItem(hwnd, hitem, 7
				);
			return Result;
		}
  
		public static IntPtr TreeView_GetSelection(uint hwnd) 
		{
			IntPtr Result = TreeView_GetNextItem(hwnd, IntPtr.Zero, 9
				);
			return Result;
		}
  
		public static IntPtr TreeView_GetDropHilite(uint hwnd) 
		{
			IntPtr Result = TreeView_GetNextItem(hwnd, IntPtr.Zero, 8
				);
			return Result;
		}
  
		public static IntPtr TreeView_GetRoot(uint hwnd) 
		{
			IntPtr Result = TreeView_GetNextItem(hwnd, IntPtr.Zero, 0
				);
			return Result;
		}
  
		/// <summary>
		/// Shares its wParam/lParam layout with TreeView_GetNextItem, but uses the message after
		/// it. The three wrappers below fix the code.
		/// </summary>
		public static IntPtr TreeView_Select(uint hwnd, IntPtr hitem, int code) 
		{
			IntPtr Result = (IntPtr)Windows.SendMessage(hwnd, 4352 + 11, code, (int)hitem
				);
			return Result;
		}
  
		public static IntPtr TreeView_SelectItem(uint hwnd, IntPtr hitem) 
		{
			IntPtr Result = TreeView_Select(hwnd, hitem, 9
				);
			return Result;
		}
  
		public static IntPtr TreeView_SelectDropTarget(uint hwnd, IntPtr hitem) 
		{
			IntPtr Result = TreeView_Select(hwnd, hitem, 8
				);
			return Result;
		}
  
		public static IntPtr TreeView_SelectSetFirstVisible(uint hwnd, IntPtr hitem) 
		{
			IntPtr Result = TreeView_Select(hwnd, hitem, 5
				);
			return Result;
		}
  
		/// <summary>
		/// Boxes, sends and copies back exactly as ListView_GetItem does, with the narrow or wide
		/// message chosen by character size.
		/// </summary>
		public static LongBool TreeView_GetItem(uint hwnd, ref tagTVITEM pitem) 
		{
			LongBool Result;
			object item = pitem;
			if (Marshal.SystemDefaultCharSize == 1)
				Result = (((Messages.SendGetStructMessage(
          hwnd, 4352 + 12, 0, ref item, true
				  )
			      ) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			else
				Result = (((Messages.SendGetStructMessage(
          hwnd, 4352 + 62, 0, ref item, true
				  )
			      ) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			pitem = (tagTVITEM)item;
			return Result;
		}
  
		/// <summary>
		/// The item is passed in only and nothing is copied back; the reply is normalized to
		/// LongBool.
		/// </summary>
		public static LongBool TreeView_SetItem(uint hwnd, [In] tagTVITEM pitem) 
		{
			LongBool Result;
			if (Marshal.SystemDefaultCharSize == 1)
				Result = (((Messages.SendStructMessage(hwnd, 4352 + 13, 0, pitem)
					) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			else
				Result = (((Messages.SendStructMessage(hwnd, 4352 + 63, 0, pitem)
					) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		/// <summary>
		/// The item handle travels in lParam, with wParam 0, and the reply is returned as a uint
		/// handle.
		/// </summary>
		public static uint TreeView_EditLabel(uint hwnd, IntPtr hitem)
		{
			uint Result;
			if (Marshal.SystemDefaultCharSize == 1)
				Result = (uint)Windows.SendMessage(hwnd, 4352 + 14, 0, (int)hitem);
			else
				Result = (uint)Windows.SendMessage(hwnd, 4352 + 65, 0, (int)hitem);
			return Result;
		}
  
		public static uint TreeView_GetEditControl(uint hwnd) 
		{
			uint Result = (uint)Windows.SendMessage(hwnd, 4352 + 15, 0, 0);
			return Result;
		}
  
		/// <summary>
		/// The reply is the hit item's handle, widened to IntPtr. The filled-in structure is copied
		/// back into lpht.
		/// </summary>
		public static IntPtr TreeView_HitTest(uint hwnd, ref tagTVHITTESTINFO lpht) 
		{
			object info = lpht;
			IntPtr Result = (IntPtr)Messages.SendGetStructMessage(
				hwnd, 4352 + 17, 0, ref info, true);
			lpht = (tagTVHITTESTINFO)info;
			return Result;
		}
  
		/// <summary>
		/// Returns the raw reply as an image-list handle, with the item handle sent in lParam.
		/// </summary>
		public static int TreeView_CreateDragImage(uint hwnd, IntPtr hitem)
		{
			int Result = Windows.SendMessage(hwnd, 4352 + 18, 0, (int)hitem
				);
			return Result;
		}
  
		public static LongBool TreeView_EnsureVisible(uint hwnd, IntPtr hitem)
		{
			LongBool Result = (((Windows.SendMessage(hwnd, 4352 + 20, 0, (int)hitem
				)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		/// <summary>
		/// recurse travels in wParam and the sort structure in lParam.
		/// </summary>
		public static LongBool TreeView_SortChildrenCB(uint hwnd, [In] tagTVSORTCB psort
			, int recurse)
		{
			LongBool Result = (((Messages.SendStructMessage(hwnd, 4352 + 21, recurse
				, psort)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		/// <summary>
		/// A true LongBool is sent as -1 in wParam and false as 0.
		/// </summary>
		public static LongBool TreeView_EndEditLabelNow(uint hwnd, LongBool fCancel) 
		{
			LongBool Result = (((Windows.SendMessage(hwnd, 4352 + 22, (int)fCancel
				, 0)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			return Result;
		}
  
		/// <summary>
		/// Returns the reply reinterpreted as a uint colour value. TreeView_SetTextColor does the
		/// same with its own message.
		/// </summary>
		public static uint TreeView_SetBkColor(uint hwnd, uint clr) 
		{
			uint Result = (uint)Windows.SendMessage(hwnd, 4352 + 29, 0, (int)clr
				);
			return Result;
		}
  
		public static uint TreeView_SetTextColor(uint hwnd, uint clr) 
		{
			uint Result = (uint)Windows.SendMessage(hwnd, 4352 + 30, 0, (int)clr
				);
			return Result;
		}
  
		/// <summary>
		/// Only the returned tab index reaches the caller, because pinfo is passed in only.
		/// </summary>
		public static int TabCtrl_HitTest(uint hwndTC, [In] tagTCHITTESTINFO pinfo)
		{
			int Result = Messages.SendStructMessage(hwndTC, (4864) + 13, 0, pinfo
				);
			return Result;
		}
  
		public static int TabCtrl_GetRowCount(uint hwnd) 
		{
			int Result = Windows.SendMessage(hwnd, (4864) + 44, 0, 0);
			return Result;
		}
  
		/// <summary>
		/// Nothing is preset in the rectangle before sending, yet it passes true, unlike the
		/// list-view and tree-view rectangle helpers above.
		/// </summary>
		public static LongBool TabCtrl_GetItemRect(uint hwnd, int i, ref TRect prc) 
		{
			object rect = prc;
			LongBool Result = (((Messages.SendGetStructMessage(hwnd, (4864) + 10, i
				, ref rect, true)
				) != 0) ? ((LongBool)(- 1)) : ((LongBool)(0)));
			prc = (TRect)rect;
			return Result;
		}
		/// <summary>
		/// Its body is empty, so calling it has no effect beyond causing the class's static
		/// constructor to have run.
		/// </summary>
		internal static void EnsureCommCtrlInitialized() {}
	}
}
