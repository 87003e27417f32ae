// Stand-in for the set-element enums of the missing framework that the first-commit type files
// (005 Elrevia.Vcl.Types.cs, 004 Vcl.Classes.cs) name only in their TSetElementType attributes.
// Nothing else uses them, so they are empty.
namespace Elrevia.Vcl
{
    /// <summary>Element of TGridDrawState.</summary>
    public enum GridDrawState : byte { }
    /// <summary>Element of TGridScrollDirection.</summary>
    public enum GridScrollDirection : byte { }
    /// <summary>Element of TMaskDirectives.</summary>
    public enum MaskDirective : byte { }
    /// <summary>Element of TMaskedState.</summary>
    public enum MaskedState : byte { }
    /// <summary>Element of TOwnerDrawState.</summary>
    public enum OwnerDrawState : byte { }
    /// <summary>Element of TReplaceFlags.</summary>
    public enum ReplaceFlag : byte { }
    /// <summary>Element of TScalingFlags.</summary>
    public enum ScalingFlag : byte { }
    /// <summary>Element of TShiftState.</summary>
    public enum ShiftState : byte { }
    /// <summary>Element of TTimeBtnState.</summary>
    public enum ToolbarOption : byte { }
}
