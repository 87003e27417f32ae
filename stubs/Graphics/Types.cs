// Stand-in for the missing Types unit of the framework (Elrevia.Vcl.Types): the point, rectangle
// and size records with the record helpers the code calls, and the unit class's rectangle and
// point functions. Written from the code's callers.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Elrevia.Vcl
{
    /// <summary>A Win32 POINT: two 32-bit integers, laid out as the API expects.</summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct TPoint
    {
        public int X;
        public int Y;

        public TPoint(int AX, int AY) { X = AX; Y = AY; }

        public static TPoint Create(int AX, int AY) { return new TPoint(AX, AY); }
    }

    /// <summary>A Win32 RECT: left, top, right and bottom, right and bottom exclusive.</summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct TRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public TRect(int ALeft, int ATop, int ARight, int ABottom)
        {
            Left = ALeft; Top = ATop; Right = ARight; Bottom = ABottom;
        }

        public static TRect Bounds(int ALeft, int ATop, int AWidth, int AHeight)
        {
            return new TRect(ALeft, ATop, ALeft + AWidth, ATop + AHeight);
        }

        public TPoint TopLeft
        {
            get { return new TPoint(Left, Top); }
            set { Left = value.X; Top = value.Y; }
        }

        public TPoint BottomRight
        {
            get { return new TPoint(Right, Bottom); }
            set { Right = value.X; Bottom = value.Y; }
        }
    }

    /// <summary>A Win32 SIZE.</summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct TSize
    {
        public int cx;
        public int cy;
    }

    /// <summary>A point packed into 16-bit halves, as mouse messages carry it.</summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public partial struct TSmallPoint
    {
        public short X;
        public short Y;
    }
}

namespace Elrevia.Vcl.Units
{
    /// <summary>The Types unit: record constructors and rectangle tests.</summary>
    public partial class Types
    {
        public static readonly Elrevia.Vcl.TRect EmptyRect = new Elrevia.Vcl.TRect(0, 0, 0, 0);

        /// <summary>The Win32 Windows unit runs this constructor before its own (see its static
        /// constructor); the native entry points it imports are bound to their managed work here,
        /// so they are ready before the first call.</summary>
        static Types()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.GdiHandles).TypeHandle);
        }

        public static Elrevia.Vcl.TPoint Point(int AX, int AY) { return new Elrevia.Vcl.TPoint(AX, AY); }

        public static Elrevia.Vcl.TRect Rect(int ALeft, int ATop, int ARight, int ABottom)
        {
            return new Elrevia.Vcl.TRect(ALeft, ATop, ARight, ABottom);
        }

        public static bool PtInRect(Elrevia.Vcl.TRect Rect, Elrevia.Vcl.TPoint P)
        {
            return P.X >= Rect.Left && P.X < Rect.Right && P.Y >= Rect.Top && P.Y < Rect.Bottom;
        }

        public static bool PointsEqual(Elrevia.Vcl.TPoint P1, Elrevia.Vcl.TPoint P2)
        {
            return P1.X == P2.X && P1.Y == P2.Y;
        }

        public static bool IsRectEmpty(Elrevia.Vcl.TRect Rect)
        {
            return Rect.Right <= Rect.Left || Rect.Bottom <= Rect.Top;
        }

        public static bool OffsetRect(ref Elrevia.Vcl.TRect Rect, int DX, int DY)
        {
            Rect.Left += DX; Rect.Right += DX;
            Rect.Top += DY; Rect.Bottom += DY;
            return true;
        }

        /// <summary>The overlap of two rectangles; empty (all zero) and false when they do not
        /// overlap.</summary>
        public static bool IntersectRect(out Elrevia.Vcl.TRect Rect, Elrevia.Vcl.TRect R1, Elrevia.Vcl.TRect R2)
        {
            Rect = new Elrevia.Vcl.TRect(System.Math.Max(R1.Left, R2.Left), System.Math.Max(R1.Top, R2.Top),
                System.Math.Min(R1.Right, R2.Right), System.Math.Min(R1.Bottom, R2.Bottom));
            if (IsRectEmpty(Rect))
            {
                Rect = EmptyRect;
                return false;
            }
            return true;
        }
    }
}
