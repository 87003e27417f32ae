// Stand-in for the enumerations of the missing VCL.NET ActnMan and ActnMenus units that the
// first-commit action bar files use: bar orientation and edges, caption options, background
// layouts, menu animation styles, utility button arrow types, and the element type of
// TChangesAllowedSet.
namespace Elrevia.Vcl
{
    public enum TBarOrientation : byte { boLeftToRight, boRightToLeft, boTopToBottom, boBottomToTop }
    public enum TBarEdge : byte { beLeft, beRight, beEither }
    public enum TCaptionOptions : byte { coNone, coSelective, coAll }
    public enum TBackgroundLayout : byte { blNormal, blStretch, blTile, blLeftBanner, blRightBanner, blClient, blAligned, blSingleTransparent, blSingleTransparentKeepColor }
    public enum TAnimationStyle : byte { asDefault, asUnFold, asSlide, asFade }
    public enum TArrowType : byte { atSolid, atArrows }

    /// <summary>Element type of TChangesAllowedSet (named by its attribute only).</summary>
    public enum TChangesAllowed : byte { }
}
