/*
 * Implements an action bar that can itself be dragged and docked. When a drag starts it creates a
 * tool-dock drag object, which it keeps until docking ends and then frees. While floating it sits
 * in a tool dock form, and it accepts only action controls or speed buttons as dock clients. When
 * it docks somewhere other than a floating form, it resizes itself to fit its visible items. The
 * nested factory holds a singleton that builds instances for a given owner.
 */
using System;
using Elrevia.Delphi;
using Elrevia.Vcl;
using System.ComponentModel;

namespace Elrevia.Vcl
{
  [Elrevia.Delphi.TUnitName("Elrevia.Vcl.ActnCtrls")]
  public class TCustomActionDockBar : TCustomActionBar
  {
    [CLSCompliantAttribute(false), System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class DockBarFactory : TCustomActionBar.ActionBarClass
    {
      public static TCustomActionDockBar.DockBarFactory Instance7;
      public DockBarFactory()
      {
        this.FInstanceTypeHandle = typeof(TCustomActionDockBar).TypeHandle;
        this.FClassParent = Elrevia.Vcl.TCustomActionBar.ActionBarClass.Instance;
      }

      static DockBarFactory()
      {
        Elrevia.Vcl.TCustomActionDockBar.DockBarFactory.Instance7 = new DockBarFactory();
      // Creates the singleton first, then forces the outer class's static constructor to run,
      // which in turn runs the ActnCtrls unit's initialization.
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomActionDockBar).TypeHandle);
      }

      public override object CreateInstance(System.ComponentModel.Component AOwner)
      {
        object result = new TCustomActionDockBar(AOwner);
        return result;
      }
    }

    static TCustomActionDockBar()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnCtrls).TypeHandle);
    }

    #region Fields 
    internal TDragDockObject FDragObject;
    #endregion 
    
    #region Methods 
    protected internal override void DoEndDock(object Target, int X, int Y)
    {
      base.DoEndDock(Target, X, Y);
      // The drag object built in DoStartDock is freed only after the base handling finishes, and
      // it is cleared so the next drag starts from a new one.
      this.FDragObject.Free();
      this.FDragObject = (TDragDockObject)null;
    }
    
    protected internal override void DoStartDock(ref TDragObject DragObject)
    {
      base.DoStartDock(ref DragObject);
      this.FDragObject = new TToolDockObject(this);
      // Passes this bar's own drag object back to the caller, replacing whatever the base call put
      // there.
      DragObject = this.FDragObject;
    }
    
[return: Elrevia.Delphi.TAliasType(typeof(TWinControl.WinControlClass))]
    protected internal override TWinControl.WinControlClass GetFloatingDockSiteClass()
    {
      TWinControl.WinControlClass result = TXToolDockForm.ToolDockFormFactory.Instance;
      return result;
    }
    
    protected internal override void GetSiteInfo(TControl Client, ref TRect InfluenceRect, TPoint MousePos, ref bool CanDock)
    {
      base.GetSiteInfo(Client, ref InfluenceRect, MousePos, ref CanDock);
      // Can only narrow what the base allowed; a false from the base stays false.
      CanDock = CanDock && ((Client is TCustomActionControl || Client is TSpeedButton));
    }
    
    protected internal override void Loaded()
    {
      // Each existing child is re-pointed at this bar as its dock site. With no controls, 0 <= -1
      // fails and the loop is skipped; the post-increment test still processes the last index.
      int i = 0, _end_ = this.ControlCount - 1;
      if (i <= _end_)
        do
        {
          this.get_Controls(i).HostDockSite = this;
        }
        while (i++ != _end_);
      base.Loaded();
    }
    #endregion 

    #region Constructors
    public TCustomActionDockBar(System.ComponentModel.Component AOwner) : base(AOwner)
    {
      this.Align = TAlign.alNone;
      this.DragKind = TDragKind.dkDock;
    }
    #endregion 

    #region Methods 
    public override void Dock(TWinControl NewDockSite, TRect ARect)
    {
      base.Dock(NewDockSite, ARect);
      if (this.Floating)
      {
        if (this.ActionClient != null)
          ((TActionBarItem)this.ActionClient).AutoSize = true;
        this.DragMode = TDragMode.dmManual;
      }
      else
      {
        this.DragMode = TDragMode.dmManual;
        if (this.ActionClient != null)
          ((TActionBarItem)this.ActionClient).AutoSize = false;
        TActionClientItem Item = null;
        // Example: a margin of 2, visible items 20 and 30 wide, and spacing 1 give 4 + 21 + 31 =
        // 56. The height becomes the largest of the current height and each item's height.
        int NewWidth = this.HorzMargin * 2;
        int NewHeight = this.Height;
        for (Item = this.FindFirstVisibleItem(); Item != null; Item = this.FindNextVisibleItem(Item))
        {
          NewWidth += Item.Control.Width;
          NewWidth += this.Spacing;
          NewHeight = Math.Max(NewHeight, Item.Control.Height);
        }
        // With no visible items the width stays at twice the margin, so the current width is kept.
        if (NewWidth != this.HorzMargin * 2)
          this.Width = NewWidth;
        this.Height = NewHeight;
      }
    }
    #endregion 
  }
}
