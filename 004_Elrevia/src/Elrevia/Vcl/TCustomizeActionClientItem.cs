/*
 * Defines an action client item that links to its action through TCustomizeActionLink instead of
 * the standard link. ScrollBtnClick builds its temporary popup client from this item type, and the
 * nested factory creates these items for a collection.
 */
namespace Elrevia.Vcl
{
  using Elrevia.Delphi;
  using Elrevia.Delphi.System;
  using System;
  using System.Runtime.InteropServices;
  
  [TUnitName("Elrevia.Vcl.ActnMenus")]
  public class TCustomizeActionClientItem : TActionClientItem
  {
    
    public TCustomizeActionClientItem(TCollection Collection) : base(Collection)
    {
    }
    
    static TCustomizeActionClientItem()
    {
      // Runs the ActnMenus unit's static initialization first.
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnMenus).TypeHandle);
    }
    
    [return: TAliasType(typeof(TActionClientLink.ActionClientLinkFactory))]
    protected internal override TActionClientLink.ActionClientLinkFactory GetActionLinkClass()
    {
      TActionClientLink.ActionClientLinkFactory Result = default(TActionClientLink.ActionClientLinkFactory);
      
      
      // Every item of this class gets its action link from the customize link factory.
      Result = TCustomizeActionLink.CustomizeLinkFactory.Instance18;
      return Result;
    }
    
    [CLSCompliant(false), ComVisible(false)]
    public class CustomizeClientItemFactory : TActionClientItem.ActionClientItemFactory
    {
      
      public static TCustomizeActionClientItem.CustomizeClientItemFactory Instance17;
      
      public CustomizeClientItemFactory()
      {
        FInstanceTypeHandle = typeof(TCustomizeActionClientItem).TypeHandle;
        // The base item factory serves as the parent class.
        FClassParent = TActionClientItem.ActionClientItemFactory.Instance;
      }
      
      static CustomizeClientItemFactory()
      {
        // Fills the shared instance before running the item class's static constructor.
        TCustomizeActionClientItem.CustomizeClientItemFactory.Instance17 = new TCustomizeActionClientItem.CustomizeClientItemFactory();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomizeActionClientItem).TypeHandle);
      }
      
      public override Object CreateItem(TCollection Collection)
      {
        Object Result = null;
        
        Result = new TCustomizeActionClientItem(Collection);
        return Result;
      }
    }
  }
}
