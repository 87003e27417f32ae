// Stand-in for the missing Delphi-for-.NET runtime and VCL assemblies: the namespaces that the
// first-commit files name in `using` lines but whose framework part is missing. Each holds one
// empty placeholder type so that the namespace exists; nothing else lives here.
//
// Elrevia.Delphi.System is a namespace (as the 22 `using Elrevia.Delphi.System;` lines need).
// Inside `namespace Elrevia.Delphi` (and namespaces below it) a plain `System.X` therefore binds
// to it: write `global::System.X` there, or put the `using System...;` lines at file level.
//
// Elrevia.Vcl.Classes and Elrevia.Vcl.Forms are deliberately NOT declared: inside namespace
// Elrevia.Vcl they would hide the unit classes Elrevia.Vcl.Units.Classes / .Forms that ~40 call
// sites reach as `Classes.X` / `Forms.X`. The three `using` lines naming them are to be removed.
namespace Elrevia.Delphi.System { internal static class NamespacePlaceholder { } }
namespace Elrevia.Delphi.Classes { internal static class NamespacePlaceholder { } }
namespace Elrevia.Delphi.Consts { internal static class NamespacePlaceholder { } }
namespace Elrevia.Delphi.Collections { internal static class NamespacePlaceholder { } }
namespace Elrevia.Delphi.Runtime { internal static class NamespacePlaceholder { } }
namespace Elrevia.Delphi.Legacy { internal static class NamespacePlaceholder { } }
namespace Elrevia.Delphi.Design { internal static class NamespacePlaceholder { } }
namespace Elrevia.Vcl.Designtime { internal static class NamespacePlaceholder { } }
namespace Elrevia.Vcl.Design.DesignIntf { internal static class NamespacePlaceholder { } }
namespace Elrevia.Vcl.Design.ActnEditors { internal static class NamespacePlaceholder { } }
