// Stand-in for the set-element enums of the missing framework that the first-commit type files
// (005 Elrevia.Vcl.Types.cs, 004 Vcl.Classes.cs) name only in their TSetElementType attributes;
// the 005 file spells them by their compiled names. Nothing else uses them, so they are empty.
namespace Elrevia.Vcl
{
    /// <summary>Element of TGridDrawState.</summary>
    public enum aes : byte { }
    /// <summary>Element of TGridScrollDirection.</summary>
    public enum aer : byte { }
    /// <summary>Element of TMaskDirectives.</summary>
    public enum aeq : byte { }
    /// <summary>Element of TMaskedState.</summary>
    public enum aep : byte { }
    /// <summary>Element of TOwnerDrawState.</summary>
    public enum aea : byte { }
    /// <summary>Element of TReplaceFlags.</summary>
    public enum aej : byte { }
    /// <summary>Element of TScalingFlags.</summary>
    public enum adu : byte { }
    /// <summary>Element of TShiftState.</summary>
    public enum aeb : byte { }
    /// <summary>Element of TTimeBtnState.</summary>
    public enum ToolbarOption : byte { }
}
