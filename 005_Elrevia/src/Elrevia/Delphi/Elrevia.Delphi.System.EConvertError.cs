/*
 * Defines a conversion exception tagged with a Delphi unit name, plus a nested class-reference
 * type whose shared instance creates that exception through virtual factory methods. Touching
 * either type runs the System unit's class constructor first, because the metaclass's static
 * constructor forces EConvertError's static constructor right after setting Instance.
 */
namespace Elrevia.Delphi
{
    [TUnitName("Elrevia.Delphi.System")]
    public class EConvertError : global::System.Exception {
        static EConvertError() {
            // Runs the Elrevia.Delphi.Units.System class constructor before this type is first
            // used, so that unit is initialized before any EConvertError exists.
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Delphi.Units.System).TypeHandle);
        }
        public EConvertError() {
        }
        public EConvertError(string message) : base(message) {
        }
        public EConvertError(string message, global::System.Exception innerException) : base(message, innerException) {
        }
        [global::System.CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public class MetaEConvertError : ClassReference {
            /// <summary>
            /// Assigned by the static constructor below, so it is non-null once MetaEConvertError
            /// is initialized, unless other code reassigns it.
            /// </summary>
            public static EConvertError.MetaEConvertError Instance;
            public MetaEConvertError() {
                // Stores EConvertError's runtime type handle in the field inherited from
                // ClassReference.
                FInstanceTypeHandle = typeof(EConvertError).TypeHandle;
            }
            static MetaEConvertError() {
                // The shared instance is created before EConvertError's class constructor is
                // forced to run.
                Instance = new EConvertError.MetaEConvertError();
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(EConvertError).TypeHandle);
            }
            /// <summary>
            /// Each CreateInstance overload mirrors one EConvertError constructor and returns the
            /// new exception typed as object.
            /// </summary>
            public virtual object CreateInstance() {
                object instance = new EConvertError();
                return instance;
            }
            public virtual object CreateInstance(string message) {
                object instance = new EConvertError(message);
                return instance;
            }
            public virtual object CreateInstance(string message, global::System.Exception innerException) {
                object instance = new EConvertError(message, innerException);
                return instance;
            }
        }
    }
}
