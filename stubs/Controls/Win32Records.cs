// Stand-in for the missing Win32 records (Windows unit) that the message records carry: the
// notification header of WM_NOTIFY and the owner-draw records of WM_DRAWITEM / WM_MEASUREITEM.
using System.Runtime.InteropServices;

namespace Elrevia.Vcl
{
    [StructLayout(LayoutKind.Sequential)]
    public partial struct tagNMHDR
    {
        public uint hwndFrom;
        public uint idFrom;
        public int code;
    }

    [StructLayout(LayoutKind.Sequential)]
    public partial struct tagDRAWITEMSTRUCT
    {
        public uint CtlType;
        public uint CtlID;
        public uint itemID;
        public uint itemAction;
        public uint itemState;
        public uint hwndItem;
        public uint hDC;
        public TRect rcItem;
        public uint itemData;
    }

    [StructLayout(LayoutKind.Sequential)]
    public partial struct tagMEASUREITEMSTRUCT
    {
        public uint CtlType;
        public uint CtlID;
        public uint itemID;
        public uint itemWidth;
        public uint itemHeight;
        public uint itemData;
    }
}
