// Stand-in for the missing VCL.NET TControlActionLink (Controls unit): the link between a control
// and its action. The control mirrors the action's caption, enabled state, hint, visibility,
// and click handler for as long as it still shows the action's value.
using System.Runtime.InteropServices;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    [TUnitName("Elrevia.Vcl.Controls")]
    public partial class TControlActionLink : TActionLink
    {
        /// <summary>
        /// The client is cast to TControl when assigned, and the nested class reference, chained to
        /// the base link's class reference, builds these links for a client through CreateInstance.
        /// </summary>
        protected internal TControl FClient;

        public TControlActionLink(object AClient) : base(AClient) { }

        protected internal override void AssignClient(object AClient) { FClient = (TControl)AClient; }

        TCustomAction CustomAction { get { return (TCustomAction)FAction; } }

        protected internal override bool IsCaptionLinked() { return base.IsCaptionLinked() && FClient.Caption == CustomAction.Caption; }
        protected internal override bool IsEnabledLinked() { return base.IsEnabledLinked() && FClient.Enabled == CustomAction.Enabled; }
        protected internal override bool IsHintLinked() { return base.IsHintLinked() && FClient.Hint == CustomAction.Hint; }
        protected internal override bool IsVisibleLinked() { return base.IsVisibleLinked() && FClient.Visible == CustomAction.Visible; }
        protected internal override bool IsOnExecuteLinked()
        {
            return base.IsOnExecuteLinked() && Equals(FClient.get_OnClick(), FAction.get_OnExecute());
        }

        protected internal override void SetCaption(string Value) { if (IsCaptionLinked()) FClient.Caption = Value; }
        protected internal override void SetEnabled(bool Value) { if (IsEnabledLinked()) FClient.Enabled = Value; }
        protected internal override void SetHint(string Value) { if (IsHintLinked()) FClient.Hint = Value; }
        protected internal override void SetVisible(bool Value) { if (IsVisibleLinked()) FClient.Visible = Value; }
        protected internal override void SetOnExecute(TNotifyEvent Value) { if (IsOnExecuteLinked()) FClient.set_OnClick(Value); }

        /// <summary>Metaclass of the control action links (TControl.GetActionLinkClass).</summary>
        [ComVisible(false), System.CLSCompliant(false)]
        public class ActionLinkClassRef : TActionLink.ActionLinkClass
        {
            public static ActionLinkClassRef Instance = new ActionLinkClassRef();
            public ActionLinkClassRef()
            {
                FInstanceTypeHandle = typeof(TControlActionLink).TypeHandle;
                FClassParent = TActionLink.ActionLinkClass.Instance;
            }
            public override object CreateInstance(object AClient) { return new TControlActionLink(AClient); }
        }
    }
}
