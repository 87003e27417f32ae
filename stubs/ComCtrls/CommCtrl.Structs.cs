// Stand-in for the missing Win32 common-controls header records (CommCtrl / ActiveX): the
// structures, callback type and stream interface that the first-commit CommCtrl and ComCtrls
// units name in their declarations and message wrappers. Layouts follow commctrl.h.
using System;
using System.Runtime.InteropServices;

namespace Elrevia.Vcl
{
    [StructLayout(LayoutKind.Sequential)]
    public partial struct tagINITCOMMONCONTROLSEX
    {
        public uint dwSize;
        public uint dwICC;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public partial struct tagLVITEM
    {
        public uint mask;
        public int iItem;
        public int iSubItem;
        public uint state;
        public uint stateMask;
        public IntPtr pszText;
        public int cchTextMax;
        public int iImage;
        /// <summary>
        /// lParam is a 32-bit int here, while commctrl.h declares it as LPARAM, which is
        /// pointer-sized, so this layout matches the header only in a 32-bit process.
        /// </summary>
        public int lParam;
        public int iIndent;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public partial struct tagLVCOLUMN
    {
        public uint mask;
        public int fmt;
        public int cx;
        public IntPtr pszText;
        public int cchTextMax;
        public int iSubItem;
        public int iImage;
        public int iOrder;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public partial struct tagLVFINDINFO
    {
        public uint flags;
        public IntPtr psz;
        public int lParam;
        public TPoint pt;
        public uint vkDirection;
    }

    [StructLayout(LayoutKind.Sequential)]
    public partial struct tagLVHITTESTINFO
    {
        public TPoint pt;
        public uint flags;
        public int iItem;
        public int iSubItem;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public partial struct tagTVITEM
    {
        public uint mask;
        public IntPtr hItem;
        public uint state;
        public uint stateMask;
        public IntPtr pszText;
        public int cchTextMax;
        public int iImage;
        public int iSelectedImage;
        public int cChildren;
        public int lParam;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public partial struct tagTVINSERTSTRUCT
    {
        public IntPtr hParent;
        public IntPtr hInsertAfter;
        public tagTVITEM item;
    }

    [StructLayout(LayoutKind.Sequential)]
    public partial struct tagTVHITTESTINFO
    {
        public TPoint pt;
        public uint flags;
        public IntPtr hItem;
    }

    [StructLayout(LayoutKind.Sequential)]
    public partial struct tagTVSORTCB
    {
        public IntPtr hParent;
        public IntPtr lpfnCompare;
        public int lParam;
    }

    [StructLayout(LayoutKind.Sequential)]
    public partial struct tagTCHITTESTINFO
    {
        public TPoint pt;
        public uint flags;
    }

    [StructLayout(LayoutKind.Sequential)]
    public partial struct _IMAGEINFO
    {
        /// <summary>
        /// The bitmap handles are 32-bit uints here, while commctrl.h declares HBITMAP, which is
        /// pointer-sized, so this layout matches only in a 32-bit process.
        /// </summary>
        public uint hbmImage;
        public uint hbmMask;
        public int Unused1;
        public int Unused2;
        public TRect rcImage;
    }

    /// <summary>Compares two list-view items by their lParam values.</summary>
    public delegate int PFNLVCOMPARE(int lParam1, int lParam2, int lParamSort);

    /// <summary>The COM stream interface that the image-list stream functions take.</summary>
    [ComImport, Guid("0000000c-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStream
    {
    }
}
