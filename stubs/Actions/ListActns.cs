// Stand-in for the missing VCL.NET ListActns unit: list actions (an action that offers a list of
// items with images and a selected index, as TCustomComboBoxEx reads them), the list item types
// its event types name, and the combo-box-ex action link.
using System.ComponentModel;
using System.Runtime.InteropServices;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    [TUnitName("Elrevia.Vcl.ListActns")]
    public partial class TCustomListAction : TCustomAction
    {
        internal TCustomImageList FImages;
        internal int FItemIndex = -1;

        public TCustomListAction(Component AOwner) : base(AOwner) { }

        public TCustomImageList Images { get { return FImages; } set { FImages = value; Change(); } }
        public int ItemIndex { get { return FItemIndex; } set { FItemIndex = value; Change(); } }
    }

    [TUnitName("Elrevia.Vcl.ListActns")]
    public partial class TStaticListAction : TCustomListAction
    {
        public TStaticListAction(Component AOwner) : base(AOwner) { }
    }

    /// <summary>An item of a list action (named by the list event types).</summary>
    [TUnitName("Elrevia.Vcl.ListActns")]
    public partial class TListControlItem { }

    /// <summary>The items of a list action (named by the list event types).</summary>
    [TUnitName("Elrevia.Vcl.ListActns")]
    public partial class TListControlItems { }

    /// <summary>The link between a combo box ex and its action.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TComboBoxExActionLink : TControlActionLink
    {
        public TComboBoxExActionLink(object AClient) : base(AClient) { }

        [ComVisible(false), System.CLSCompliant(false)]
        public class ActionLinkHolder : TControlActionLink.ActionLinkClassRef
        {
            public static ActionLinkHolder SharedInstance = new ActionLinkHolder();
            public ActionLinkHolder()
            {
                FInstanceTypeHandle = typeof(TComboBoxExActionLink).TypeHandle;
                FClassParent = TControlActionLink.ActionLinkClassRef.Instance;
            }
            public override object CreateInstance(object AClient) { return new TComboBoxExActionLink(AClient); }
        }
    }
}

namespace Elrevia.Vcl.Units
{
    /// <summary>The ListActns unit (its static setup is run by ComCtrls).</summary>
    public sealed partial class ListActns { }
}
