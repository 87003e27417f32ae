/*
 * Provides the action link that customize items use. Whatever enabled state the action reports,
 * the item's control, when it exists, is set to enabled, so entries in a customize popup stay
 * clickable.
 */
namespace Elrevia.Vcl
{
  using Elrevia.Delphi;
  using Elrevia.Delphi.System;
  using System;
  using System.Runtime.InteropServices;
  
  [TUnitName("Elrevia.Vcl.ActnMenus")]
  public class TCustomizeActionLink : TActionClientLink
  {
    
    public TCustomizeActionLink(Object AClient) : base(AClient)
    {
    }
    
    static TCustomizeActionLink()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnMenus).TypeHandle);
    }
    
    protected internal override void SetEnabled(bool Value)
    {
      
      // Value is ignored; an item without a control is skipped.
      if ((Object) (this.FClient.Control) != null)
      {
        this.FClient.Control.Enabled = true;
      }
    }
    
    [CLSCompliant(false), ComVisible(false)]
    public class CustomizeLinkFactory : TActionClientLink.ActionClientLinkFactory
    {
      
      public static TCustomizeActionLink.CustomizeLinkFactory Instance18;
      
      public CustomizeLinkFactory()
      {
        FInstanceTypeHandle = typeof(TCustomizeActionLink).TypeHandle;
        // The base link factory serves as the parent class.
        FClassParent = TActionClientLink.ActionClientLinkFactory.Instance;
      }
      
      static CustomizeLinkFactory()
      {
        // Fills the shared instance before running the link class's static constructor.
        TCustomizeActionLink.CustomizeLinkFactory.Instance18 = new TCustomizeActionLink.CustomizeLinkFactory();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomizeActionLink).TypeHandle);
      }
      
      public override Object CreateInstance(Object AClient)
      {
        Object Result = null;
        
        Result = new TCustomizeActionLink(AClient);
        return Result;
      }
    }
  }
}
