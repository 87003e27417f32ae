// Stand-in for the missing VCL.NET Themes unit as TBitBtn and the action controls use it. The
// stand-in has no visual-styles engine: ThemesEnabled is false, so the callers take their classic
// drawing path; the themed drawing calls, which the callers make only while themes are enabled,
// say so if reached.
using System;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    public enum TThemedButton : byte { tbPushButtonNormal, tbPushButtonHot, tbPushButtonPressed, tbPushButtonDisabled, tbPushButtonDefaulted }

    /// <summary>A themed element: which button look.</summary>
    public partial struct TThemedElementDetails
    {
        public TThemedButton Button;
    }

    [TUnitName("Elrevia.Vcl.Themes")]
    public partial class TThemeServices
    {
        public bool ThemesEnabled { get { return false; } }

        public TThemedElementDetails GetElementDetails(TThemedButton Detail)
        {
            TThemedElementDetails Result;
            Result.Button = Detail;
            return Result;
        }

        static Exception NoThemes() { return new InvalidOperationException("No visual-styles engine: ThemesEnabled is false"); }

        public void DrawElement(uint DC, TThemedElementDetails Details, TRect R) { throw NoThemes(); }
        public TRect ContentRect(uint DC, TThemedElementDetails Details, TRect BoundingRect) { throw NoThemes(); }
        public void DrawParentBackground(uint Window, uint Target, TThemedElementDetails Details, bool OnlyIfTransparent) { throw NoThemes(); }
        public void DrawParentBackground(uint Window, uint Target, IntPtr Details, bool OnlyIfTransparent, TRect Bounds) { throw NoThemes(); }
    }
}

namespace Elrevia.Vcl.Units
{
    public sealed partial class Themes
    {
        static readonly TThemeServices Services = new TThemeServices();
        public static TThemeServices ThemeServices() { return Services; }
    }
}
