/*
 * Defines an action-client link that keeps its attached control enabled whatever enabled value it
 * is given, plus a nested class-reference object that records the link's type and parent class and
 * builds new links from a client. Static constructors make the ActnMenus unit and the link class
 * initialise first.
 */
using System;

// Type 'Elrevia.Vcl.TCustomizeActionLink'

namespace Elrevia.Vcl
{
   [global::Elrevia.Delphi.TUnitName("Elrevia.Vcl.ActnMenus")]
   public class TCustomizeActionLink : TActionClientLink
   {
      protected internal override void SetEnabled(bool Value)
      {
        // Value is ignored: when a control is attached it is set enabled, and with no control the
        // call does nothing.
        if (this.FClient.Control != (null))
        {
          this.FClient.Control.Enabled = true;
        }
      }

      #region "TCustomizeActionLink.xi"
      [global::System.Runtime.InteropServices.ComVisible(false)]
      [global::System.CLSCompliant(false)]
      public class xi : global::Elrevia.Vcl.TActionClientLink.wm
      {
        public xi()
        {
          FInstanceTypeHandle = typeof(global::Elrevia.Vcl.TCustomizeActionLink).TypeHandle;
          FClassParent = global::Elrevia.Vcl.TActionClientLink.wm.bmn;
        }
        public static TCustomizeActionLink.xi bnj;
        public override object CreateInstance(object AClient)
        {
          global::Elrevia.Vcl.TCustomizeActionLink Result = default(global::Elrevia.Vcl.TCustomizeActionLink);
          // Builds the link around the given client, which the base constructor receives.
          Result = new global::Elrevia.Vcl.TCustomizeActionLink(AClient);
          return Result;

        }
        static xi()
        {
          // Creates the shared instance, then runs the link class's static constructor so its unit
          // setup also happens.
          bnj = new TCustomizeActionLink.xi();
          global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Elrevia.Vcl.TCustomizeActionLink).TypeHandle);
        }
      }
      #endregion

      static TCustomizeActionLink()
      {
        // Ensures the ActnMenus unit's static setup has run before the link is used.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnMenus).TypeHandle);
      }
      
      public TCustomizeActionLink(object AClient) : base(AClient)
      {
      }
   }
}
