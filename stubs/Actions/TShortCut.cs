// Stand-in for the missing Delphi TShortCut (Classes unit): a key with its shift state packed in
// a word, as actions, action clients and menu items carry it. scNone is "no shortcut".
namespace Elrevia.Vcl
{
    public enum TShortCut : ushort { scNone = 0 }
}
