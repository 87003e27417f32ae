// Stand-in for the missing Delphi-for-.NET metaclass root as the 005 framework files spell it.
// `TClass` is Delphi's "class of TObject": a value that holds a metaclass and converts to and from
// the root Elrevia.Delphi.ClassReference, so that ClassType()/ClassParent() results and
// InheritsFrom arguments typed TClass pass straight through.
namespace Elrevia.Delphi
{
    public partial struct TClass
    {
        public ClassReference Reference;
        public TClass(ClassReference Reference) { this.Reference = Reference; }
        public static implicit operator ClassReference(TClass c) { return c.Reference; }
        public static implicit operator TClass(ClassReference c) { return new TClass(c); }
    }
}
