/*
 * Declares TGradientRotation and TGradientShift, signed-byte enums whose attributes bound them to
 * -100..100, and TPatternBuilder, a callback that takes a colour array and a target bitmap.
 */
using System;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Delphi.Units;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;

namespace CAD
{
    [TSubrange]
    [TInt32Subrange(-100, 100, typeof(SByte))]
    [TUnitName("CAD")]
    public enum TGradientRotation : SByte /*TInt32Subrange, TSubrange*/
    {
        /// <summary>
        /// Only the two bounds are named members; any value between them is also a valid value of
        /// the enum.
        /// </summary>
        MinValue = -100,
        MaxValue = 100,
    }
    [TInt32Subrange(-100, 100, typeof(SByte))]
    [TUnitName("CAD")]
    [TSubrange]
    public enum TGradientShift : SByte /*TInt32Subrange, TSubrange*/
    {
        MinValue = -100,
        MaxValue = 100,
    }
    [TUnitName("CAD")]
    public delegate void TPatternBuilder(Elrevia.Vcl.tagRGBTRIPLE[] Colors, Elrevia.Vcl.TBitmap Pattern);
}
