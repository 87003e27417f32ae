/*
 * Declares an empty sealed class named StdActns in the units namespace.
 */
namespace Elrevia.Vcl.Units
{
    public sealed class StdActns
    {
    }
}
