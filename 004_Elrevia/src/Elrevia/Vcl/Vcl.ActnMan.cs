/*
 * Binds a contained action to an item in an action-client collection and to the control that shows
 * the item on an action bar. It also forwards later action changes to that item only while the
 * item still matches the action. Assigning Action goes through SetAction, which creates a
 * TActionClientLink through the factory from GetActionLinkClass. SetAction then points the link's
 * OnChange at DoActionChange, copies the action's properties with ActionChange, and asks the
 * parent's bar to build a control. Usage tracking flows from ResetUsageData, which bumps counts up
 * the parent chain, to Unused, which caches its answer in FUnused until FCheckUnused marks it
 * stale. Singleton factories create items and links, and the two alias classes report those
 * factory types.
 */
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using System.ComponentModel;
using System;
using Elrevia.Delphi;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Elrevia.Vcl
{
  //---------------------------------------------------------

  [TUnitName("Elrevia.Vcl.ActnMan")]
  public class TActionClientItem : TActionClient
  {
    /// <summary>
    /// The link to the action; the item owns it and frees it in Dispose and when Action is set to
    /// null.
    /// </summary>
    internal TActionClientLink FActionLink;
    /// <summary>
    /// Stale flag for Unused: while true, the next call recomputes FUnused instead of returning the
    /// cached value.
    /// </summary>
    internal bool FCheckUnused;
    /// <summary>
    /// The control that shows this item; the item frees it when it is replaced, when the action
    /// changes, when the item changes collection and on Dispose.
    /// </summary>
    internal TCustomActionControl FControl;
    /// <summary>
    /// A value of -1 keeps ResetUsageData from incrementing this count.
    /// </summary>
    internal int FUsageCount;
    internal TShortCut FShortCut;
    internal TMergeRange FMergeIndex;
    internal bool FSeparator;
    internal bool FShowCaption;
    internal bool FShowShortCut;
    /// <summary>
    /// Cached text of FShortCut, rebuilt only in SetShortCut.
    /// </summary>
    internal string FShortCutText;
    internal int FImageIndex;
    internal int FLastSession;
    /// <summary>
    /// Result of the last full Unused evaluation.
    /// </summary>
    internal bool FUnused;
    internal bool FShowGlyph;
    internal THelpContext FHelpContext;
    //-----------------------------------------------------

    internal void DoActionChange(object Sender) // refactored
    {
      // Only changes from the current action are applied, and with CheckDefaults on, so values set
      // on the item by hand survive.
      if (MarshalByRefObject.Equals(Sender, Action))
      {
        ActionChange(Sender, true);
      }
    }
    // ---

    internal void SetAction([In] TContainedAction Value) // refactored
    {
      // A null action drops and frees the link, which leaves Action reading null.
      if (Value == null)
      {
        ActionLink.Free();
        ActionLink = null;
      }
      else
      {
        // Reassigning the same action does nothing, so the existing control is not rebuilt.
        if (!MarshalByRefObject.Equals(Value, Action))
        {
          // The old control was built for the previous action; the parent bar creates a new one
          // further down.
          if (Control != null)
          {
            // FreeAndNil takes an object reference, so the field goes through a temporary, and the
            // null result is copied back.
            Object tempVar = FControl;
            SysUtils.FreeAndNil(ref tempVar);
            FControl = tempVar as TCustomActionControl;
          }
          // An existing link is reused; otherwise the factory from GetActionLinkClass builds it,
          // which lets a subclass supply another link type.
          if (ActionLink == null)
          {
            ActionLink = GetActionLinkClass().CreateInstance(this) as TActionClientLink;
          }
          ActionLink.Action = Value;
          ActionLink.set_OnChange(DoActionChange);
          // While the action or the manager is loading, only properties still at their defaults
          // are copied, so streamed item values are kept; otherwise every property is taken from
          // the action.
          ActionChange(Value, (TComponentHelper.get_ComponentState(Value) & TComponentState.csLoading) != 0 || ActionClients.ActionManager.Loading);
          // Registers the manager for the action's free notification so it learns when the action
          // is destroyed.
          Value.FreeNotification((Collection as TActionClients).ActionManager);
          // The control is created on the parent item's bar, or on its child bar when it has no
          // bar; a top-level item gets none here.
          if (ActionClients.ParentItem != null)
          {
            if (ActionClients.ParentItem.ActionBar != null)
            {
              ActionClients.ParentItem.ActionBar.CreateControl(this);
            }
            else
            {
              if (ActionClients.ParentItem.ChildActionBar != null)
              {
                ActionClients.ParentItem.ChildActionBar.CreateControl(this);
              }
            }
          }
        }
      }
    }
    // ---

    internal void SetUsageCount([In] int Value) // refactored
    {
      // The maximum int is stored as 0, so assigning int.MaxValue reads back 0.
      if (Value == int.MaxValue)
      {
        FUsageCount = 0;
      }
      else
      {
        FUsageCount = Value;
      }
      // Usage changed, so the next Unused call must recompute.
      FCheckUnused = true;
      if (FControl != null)
      {
        FControl.Invalidate();
      }
    }
    // ---    

    internal TActionClients GetActionClients() // refactored
    {
      TActionClients Result = Collection as TActionClients;
      return Result;
    }
    // ---    

    internal void SetShortCut([In] TShortCut Value) // refactored
    {
      if (FShortCut != Value)
      {
        FShortCut = Value;
        // The text is cached here so ShortCutText does not reformat on each read.
        FShortCutText = Menus.ShortCutToText(Value);
        Refresh();
      }
    }
    // ---

    internal void SetControl([In] TCustomActionControl Value) // refactored
    {
      // Only a different control is accepted; the old one is freed before the new one is stored.
      if (MarshalByRefObject.Equals(FControl, Value) == false)
      {
        Object tempVar = FControl;
        SysUtils.FreeAndNil(ref tempVar);
        FControl = tempVar as TCustomActionControl;
        FControl = Value;
        if (FControl != null)
        {
          // With a null or non-TCustomAction action, ActionChange copies nothing; CheckDefaults
          // keeps values already set on the new control.
          ActionChange(Action, true);
          // Back-reference so the control knows which item it shows.
          FControl.ActionClient = this;
        }
      }
    }
    // ---

    internal void SetMergeIndex([In] TMergeRange Value) // refactored
    {
      // Raising the index is always accepted, but lowering it only when this is the first item or
      // the item before holds TMergeRange.MinValue; otherwise the call is ignored.
      if (Value > FMergeIndex || Index == 0 || ActionClients[Index - 1].FMergeIndex == TMergeRange.MinValue)
      {
        TActionClientItem MyItem;
        int index = Index + 1,
                                                 iCount = ActionClients.Count;
        for (int i = index; i < iCount; i++)
        {
          MyItem = ActionClients[i];
          // Followers that shared this item's old index move with it exactly; the others keep
          // their distance from it. Example: indices 0,0,2 and setting the first to 5 gives
          // 5,5,5+|0-2| = 7.
          if (FMergeIndex == MyItem.FMergeIndex)
          {
            MyItem.FMergeIndex = Value;
          }
          else
          {
            MyItem.FMergeIndex = (TMergeRange)((int)Value + System.Math.Abs((int)FMergeIndex - (int)MyItem.FMergeIndex));
          }
        }
        // Written last because the loop compares against the old value.
        FMergeIndex = Value;
      }
    }
    // ---

    internal void SetShowShortCut([In] bool Value) // refactored
    {
      if (FShowShortCut != Value)
      {
        FShowShortCut = Value;
        if (FControl != null)
        {
          // Showing or hiding the shortcut changes the control's size, so its bounds are
          // recomputed and the parent realigned.
          FControl.CalcBounds();
          FControl.Parent.Realign();
        }
      }
    }
    // ---

    internal void SetImageIndex([In] [TImageIndex] int Value) // refactored
    {
      if (FImageIndex != Value)
      {
        FImageIndex = Value;
        if (Control != null)
        {
          Control.CalcBounds();
          Control.Invalidate();
        }
      }
    }
    // ---

    private static bool IsImageIndexValid([In] TActionClientItem Self, TCustomActionList ActionList) // refactored
    {
      // The index must fall in 0 to Count-1 of a non-null image list; for example, with 3 images,
      // index 3 is invalid.
      bool Result = ActionList != null && ActionList.Images != null && ((Self.ImageIndex > -1) && (Self.ImageIndex < ActionList.Images.Count));
      return Result;
    }
    // ---

    internal void SetCaption([In] string Value) // refactored
    {
      // The comparison is ordinal, so a change of letter case counts as a change.
      if (String.CompareOrdinal(FCaption, Value) != 0)
      {
        FCaption = Value;
        // A caption of "-" or "|" on an item without an action turns it into a separator.
        FSeparator = Action == null && (String.CompareOrdinal(Value, "-") == 0 || String.CompareOrdinal(Value, "|") == 0);
        // A separator carries no action or shortcut.
        if (Separator)
        {
          Action = null;
          ShortCut = TShortCut.scNone;
        }
        if (FControl != null)
        {
          Control.Caption = Value;
        }
      }
    }
    // ---

    internal void SetShowCaption([In] bool Value) // refactored
    {
      if (FShowCaption != Value)
      {
        // Outside loading, an item without a glyph keeps its caption shown when its control owns
        // no components, because the caption is then all it displays; while loading, the value is
        // taken as given.
        if ((TComponentHelper.get_ComponentState(ActionClients.ActionManager) & TComponentState.csLoading) == 0 && HasGlyph() == false)
          FShowCaption = Value || (FControl != null && TComponentHelper.get_ComponentCount(FControl) == 0);
        else
          FShowCaption = Value;
        Refresh();
      }
    }
    // ---

    internal string GetCaption() // refactored
    {
      string Result;
      // With a designer present, an item lacking both caption and action gets a placeholder such
      // as "ActionClientItem3" for index 3; FCaption itself stays empty.
      if (ActnMan.ActionBarDesigner != null && String.IsNullOrEmpty(FCaption) && Action == null)
      {
        return string.Format("ActionClientItem{0}", Index);
      }
      else
      {
        Result = FCaption;
       }
      return Result;
    }
    // ---

    internal TContainedAction GetAction() // refactored
    {
      // Null when no link exists.
      TContainedAction Result = null;
      if (ActionLink != null)
      {
        Result = ActionLink.Action as TContainedAction;
      }
      return Result;
    }
    // ---

    internal void SetShowGlyph([In] bool Value) // refactored
    {
      if (FShowGlyph != Value)
      {
        FShowGlyph = Value;
        if (Control != null)
        {
          Control.CalcBounds();
        }
      }
    }
    // ---

    internal bool IsCaptionStored() // refactored
    {
      bool Result;
      // The caption needs storing only when it differs from the action's caption, compared
      // ignoring case; without a TCustomAction it is always stored.
      if (Action != null && Action is TCustomAction)
      {
        Result = String.Compare(Caption, (Action as TCustomAction).Caption, true) != 0;
      }
      else
      {
        Result = true;
      }
      return Result;
    }
    // ---

    internal TActionClient GetParentItem() // refactored
    {
      TActionClient Result;
      if (ActionClients != null)
      {
        Result = ActionClients.ParentItem;
      }
      else
      {
        Result = null;
      }
      return Result;
    }
    // ---

    internal void SetLastSession([In] int Value) // refactored
    {
      if (FLastSession != Value)
      {
        FLastSession = Value;
        FCheckUnused = true;
      }
    }
    // ---

    internal bool IsHelpContextStored() // refactored
    {
      // Stored unless a link exists and reports the help context as still following the action.
      bool Result = !(ActionLink != null && FActionLink.IsHelpContextLinked());
      return Result;
    }
    // ---

    protected internal virtual void ActionChange(object Sender, bool CheckDefaults) // refactored
    {
      // With CheckDefaults set, each property is taken from the action only while it still holds
      // its default: enabled, empty hint, no click handler, empty caption, image -1, no shortcut,
      // visible, help context 0. Values set explicitly are kept.
      const bool nDefValue = true;
      // Any other sender, including null, leaves the item unchanged.
      if (Sender is TCustomAction)
      {
        TCustomAction SenderB = Sender as TCustomAction;
        // Enabled, Hint and the click handler live on the control, so they are copied only when a
        // control exists.
        if (FControl != null)
        {
          if (!CheckDefaults || FControl.Enabled == nDefValue)
            FControl.Enabled = SenderB.Enabled;
          if (!CheckDefaults || String.CompareOrdinal(FControl.Hint, "") == 0)
            FControl.Hint = SenderB.Hint;
          // The control's click handler becomes the action's OnExecute.
          if (!CheckDefaults || FControl.get_OnClick() == null)
            FControl.set_OnClick(SenderB.get_OnExecute());
        }
        if (!CheckDefaults || String.IsNullOrEmpty(Caption))
          Caption = SenderB.Caption;
        if (!CheckDefaults || ImageIndex == -1)
          ImageIndex = SenderB.ImageIndex;
        if (!CheckDefaults || ShortCut == TShortCut.scNone)
          ShortCut = SenderB.ShortCut;
        if (!CheckDefaults || Visible == nDefValue)
          Visible = SenderB.Visible;

        if (!CheckDefaults || get_HelpContext() == 0)
          set_HelpContext(SenderB.HelpContext);
      }
    }
    // ---    

    protected internal override void ColorChanged() // refactored
    {
      if (FControl != null)
      {
        
        // clNone makes the control transparent and clDefault makes it take its parent's colour;
        // any other colour is applied through Color.
        switch (FColor)
        {
          case TColor.clNone:

            FControl.Transparent = true;
            break;
          case TColor.clDefault:
            FControl.ParentColor = true;
            break;
          default:
            FControl.Color = Color;
            break;
        }
      }
    }
    // ---
    
    [return: TAliasType(typeof(TActionClientLink.ActionClientLinkFactory))]
    protected internal virtual TActionClientLink.ActionClientLinkFactory GetActionLinkClass() // refactored
    {
      // Returns the shared singleton; SetAction uses it to build the link.
      TActionClientLink.ActionClientLinkFactory Result = TActionClientLink.ActionClientLinkFactory.Instance;
      return Result;
    }
    // ---

    protected internal override string GetDisplayName() // refactored
    {
      // Preference order: the item's caption, then the action's caption, then the base name. At
      // design time Caption may already be the placeholder from GetCaption.
      TCustomAction A;
      string Result = base.GetDisplayName();
      if (!String.IsNullOrEmpty(Caption))
      {
        Result = Caption;
      }
      else
      {
        if (Action is TCustomAction)
        {
          A = (TCustomAction)Action;
          if (!String.IsNullOrEmpty(A.Caption))
          {
            Result = A.Caption;
          }
        }
      }
      return Result;
    }
    // ---

    protected internal override void SetChangesAllowed([In] TChangesAllowedSet Value) // refactored
    {
      base.SetChangesAllowed(Value);
      // When the parent is an item and this item's new set compares less than the parent's, the
      // parent's field is set to the same set directly, without its setter.
      if ((ParentItem is TActionClientItem) && ChangesAllowed < ActionClients.ParentItem.ChangesAllowed)
      {
        ParentItem.FChangesAllowed = ChangesAllowed;
      }
    }
    // ---

    protected internal override void SetCollection(TCollection Value) // refactored
    {
      // The control belongs to the old bar, so it is freed before the move and that bar resized to
      // close the gap.
      if (FControl != null)
      {
        Object tempVar = FControl;
        SysUtils.FreeAndNil(ref tempVar);
        FControl = tempVar as TCustomActionControl;
        if (ActionBar != null)
        {
          ActionBar.Resize();
        }
      }
      base.SetCollection(Value);
    }
    // ---

    protected internal override void SetIndex(int Value) // refactored
    {
      // After the index moves, the control repositions itself and the designer is told about the
      // bar.
      base.SetIndex(Value);
      if (FControl != null)
      {
        FControl.PositionChanged();
      }
      ActnMan.NotifyDesigner(ActionBar);
    }
    // ---
    
    protected internal override void SetVisible([In] bool Value) // refactored
    {
      // Also runs when the flag already matches but the control's visibility has drifted from it.
      if (FVisible != Value || Control != null && Control.Visible != Value)
      {
        FVisible = Value;
        if (FControl != null && FControl.Visible != Value)
        {
          FControl.Visible = FVisible;
        }
        if (FActionBar != null)
        {
          // A bar whose parent is a TXToolDockForm is shown or hidden through that form.
          if (FActionBar.Visible != Value)
          {
            // A bar docked in a floating tool form is shown or hidden with the form.
            if (FActionBar.Parent is TXToolDockForm)
            {
              FActionBar.Parent.Visible = FVisible;
            }
            else
            {
              FActionBar.Visible = FVisible;
            }
          }
          // Outside design mode, Refresh recomputes the control's bounds.
          if ((TComponentHelper.get_ComponentState(FActionBar) & TComponentState.csDesigning) == 0)
          {
            Refresh();
          }
        }
      }
    }
    // ---

    public void ResetUsageData() // refactored
    {
      TActionClient Parent;
      if (FUsageCount != -1)
      {
        // A count of -1 is left alone; any other count grows by one.
        FUsageCount++;
        FCheckUnused = true;
      }
      // For a top-level item, the session comes from the manager's action bars.
      FLastSession = ActionClients.ActionManager.ActionBars.SessionCount;
      if (ActionClients.ParentItem != null)
      {
        // For a nested item, the walk climbs owning collections until it reaches the TActionBars,
        // whose SessionCount replaces the one set above.
        TActionClientsCollection acc = ActionClients.ParentItem.OwningCollection;
        while ((acc != null) && !(acc is TActionBars))
          acc = acc.FParentItem.OwningCollection;
        if (acc != null)
          FLastSession = (acc as TActionBars).SessionCount;
        Parent = ActionClients.ParentItem;
        if (Parent != null)
        {
          // Every ancestor that is an item is marked stale, gets its count incremented unless it
          // is -1, and takes the same session. Example: counts 4, 2 and 7 on an item, its parent
          // and grandparent become 5, 3 and 8.
          do
          {
            if (Parent is TActionClientItem)
            {
              (Parent as TActionClientItem).FCheckUnused = true;
              if ((Parent as TActionClientItem).FUsageCount != -1)
              {
                (Parent as TActionClientItem).FUsageCount++;
              }
              (Parent as TActionClientItem).LastSession = FLastSession;
            }
            // Moves up through the owning collection's parent item; the loop ends when that is
            // null.
            Parent = Parent.OwningCollection.FParentItem;
          } while (Parent != null);
        }
      }
    }

    /// <summary>
    /// FCheckUnused starts true, so the first Unused call computes the answer.
    /// </summary>
    public TActionClientItem(TCollection Collection)
      : base(Collection)
    {
      FImageIndex = -1;
      FMergeIndex = TMergeRange.MinValue;
      FShowCaption = true;
      FShowGlyph = true;
      FShowShortCut = true;
      FCheckUnused = true;
      FUsageCount = 0;
      FLastSession = 0;
    }
    // ---
    
    public override void Dispose()
    {
      // Guarded by Disposed_, so a second call does nothing; the link and control are freed before
      // the base class runs.
      if (Disposed_ == false)
      {
        Object ctHelp = this.FActionLink;
        SysUtils.FreeAndNil(ref ctHelp);
        this.FActionLink = ctHelp as TActionClientLink;

        Object tempVar = FControl;
        SysUtils.FreeAndNil(ref tempVar);
        FControl = tempVar as TCustomActionControl;
        base.Dispose();
        Disposed_ = true;
      }
    }
    // ---
    
    public override void Assign(MarshalByRefObject Source) // refactored
    {
      // The base class copies its own fields first.
      base.Assign(Source);
      if ((Source is TActionClientItem) && Collection != null)
        Collection.BeginUpdate();
      try
      {
        // Action is set first because SetAction copies properties from the action; the explicit
        // values assigned after it then override those copies.
        Action = (Source as TActionClientItem).Action;
        Caption = (Source as TActionClientItem).Caption;
        set_HelpContext((Source as TActionClientItem).get_HelpContext());
        ImageIndex = (Source as TActionClientItem).ImageIndex;
        MergeIndex = (Source as TActionClientItem).MergeIndex;
        LastSession = (Source as TActionClientItem).LastSession;
        ShowCaption = (Source as TActionClientItem).ShowCaption;
        ShowGlyph = (Source as TActionClientItem).ShowGlyph;
        ShowShortCut = (Source as TActionClientItem).ShowShortCut;
        ShortCut = (Source as TActionClientItem).ShortCut;
        UsageCount = (Source as TActionClientItem).UsageCount;
        // Child items are copied only when the source has created its item collection.
        if ((Source as TActionClientItem).FItems != null)
        {
          Items.Assign((Source as TActionClientItem).Items);
        }
      }
      finally
      {
        if (Collection != null)
        {
          Collection.EndUpdate();
        }
      }
    }
    // ---

    public bool HasGlyph() // refactored
    {
      // Because && binds tighter than ||, ShowGlyph only gates the manager branch; an item whose
      // action list has an image at ImageIndex reports a glyph regardless.
      bool Result = ShowGlyph && OwningCollection != null && IsImageIndexValid(this, OwningCollection.ActionManager) || Action != null && IsImageIndexValid(this, Action.ActionList);
      return Result;
    }
    // ---
    
    public virtual void InitiateAction() // refactored
    {
      // Lets the link update so the action can refresh its state.
      if (ActionLink != null)
      {
        ActionLink.Update();
      }
    }
    // ---
    
    public override void Refresh() // refactored
    {
      if (FControl != null)
      {
        FControl.CalcBounds();
      }
    }
    // ---
    
    public bool Unused() // refactored
    {
      // While FCheckUnused is false, the cached answer is returned unchanged.
      bool Result = FUnused;
      if (FCheckUnused)
      {
        // When the collection does not hide unused items, the answer is false, and neither the
        // cache nor the stale flag is touched.
        if (ActionClients.HideUnused == false)
        {
          Result = false;
        }
        else
        {
          uint vas;
          TCustomActionManager Manager = ActionClients.ActionManager;
          // A separator's answer comes from the manager's GetUsage for its neighbours. The item
          // just before is checked first, and the item just after only when the one before counts
          // as unused, so both must be unused. An adjacent separator or the start of the list ends
          // a check and leaves the current result.
          if (Separator)
          {
            for (var i = Index - 1; i != -1; i--) {
              if (Index > 0) {
                  if (ActionClients[Index - 1].Separator == true)
                    break;

                  Result = !Manager.GetUsage(ActionClients[Index - 1]);
                  if (Result == true)
                    break;
                }
            }
            if (Result)
            {
              for (vas = (uint)0; vas < Collection.Count; vas++)
              {
                if (Index < Collection.Count - 1)
                {
                  if (ActionClients[Index + 1].Separator == true)
                  {
                    break;
                  }
                  Result = !Manager.GetUsage(ActionClients[Index + 1]);
                  if (Result)
                  {
                    break;
                  }
                }
              }
            }
          }
          else
          {
            // An ordinary item is unused when the manager reports no usage, unless it has children
            // and any of them is visible.
            Result = !Manager.GetUsage(this);
            if (Result && Items.Count > 0)
            {
              Result = !HasVisibleItems();
            }
            // Only ordinary items clear the stale flag, so separators are re-evaluated on every
            // call.
            FCheckUnused = false;
          }
          FUnused = Result;
        }
      }
      return Result;
    }
    // ---

    // ************************** Section: Public Properties ************************** //
    
    [Browsable(false)]
    public TActionClients ActionClients
    {
      // Null when the owning collection is not a TActionClients.
      get // refactored
      {
        TActionClients Result = GetActionClients();
        return Result;
      }
    }
    
    [Browsable(false)]
    public TActionClientLink ActionLink // refactored
    {
      // The setter stores the reference as is, without freeing the previous link.
      get { TActionClientLink Result = FActionLink; return Result; }
      set { FActionLink = value; }
    }
    
    [Browsable(false)]
    public bool CheckUnused // refactored
    {
      get { bool Result = FCheckUnused; return Result; }
      set { FCheckUnused = value; }
    }
    
    [Browsable(false)]
    public TCustomActionControl Control
    {
      get // refactored
      {
        TCustomActionControl Result = FControl;
        return Result;
      }
      // Goes through SetControl, which frees the previous control.
      set // refactored
      {
        SetControl(value);
      }
    }
    
    [Browsable(false)]
    public TActionClient ParentItem
    {
      get // refactored
      {
        TActionClient Result = GetParentItem();
        return Result;
      }
    }
    
    [Browsable(false)]
    public bool Separator // refactored
    {
      // Derived from the caption in SetCaption; there is no setter.
      get { bool Result = FSeparator; return Result; }
    }
    
    [Browsable(false)]
    public string ShortCutText // refactored
    {
      get { String Result = FShortCutText; return Result; }
    }
    
    [Browsable(true)]
    public TContainedAction Action
    {
      get // refactored
      {
        TContainedAction Result = GetAction();
        return Result;
      }
      set // refactored
      {
        SetAction(value);
      }
    }
    
    public string Caption // refactored
    {
      get
      {
        string Result = GetCaption();
        return Result;
      }
      set
      {
        SetCaption(value);
      }
    }
    // ---
    
    public bool stored_Caption() // refactored
    {
      // Tells streaming whether the caption must be written; see IsCaptionStored.
      bool Result = IsCaptionStored();
      return Result;
    }
    // ---

    public THelpContext get_HelpContext() // refactored
    {
      THelpContext Result = FHelpContext;
      return Result;
    }
    // ---
    
    public void set_HelpContext(THelpContext Value) // refactored
    {
      // Stores the value only; the control is neither refreshed nor recalculated.
      FHelpContext = Value;
    }
    // ---
    
    public bool stored_HelpContext() // refactored
    {
      // Tells streaming whether the help context must be written.
      bool Result = IsHelpContextStored();
      return Result;
    }
    // ---
    
    [Browsable(true)]
    [TImageIndex]
    [DefaultValue(-1)]
    public int ImageIndex
    {
      [return: TImageIndex]
      get // refactored
      {
        int Result = FImageIndex;
        return Result;
      }
      set // refactored
      {
        SetImageIndex(value);
      }
    }
    
    [Browsable(true)]
    [DefaultValue(0)]
    public TMergeRange MergeIndex
    {
      get // refactored
      {
        TMergeRange Result = FMergeIndex;
        return Result;
      }
      set // refactored
      {
        SetMergeIndex(value);
      }
    }
    
    [Browsable(true)]
    [DefaultValue(0)]
    public int LastSession
    {
      get // refactored
      {
        int Result = FLastSession;
        return Result;
      }
      set // refactored
      {
        SetLastSession(value);
      }
    }
    
    [Browsable(true)]
    [DefaultValue((short)(-1))]
    public bool ShowCaption
    {
      get // refactored
      {
        bool Result = FShowCaption;
        return Result;
      }
      set // refactored
      {
        SetShowCaption(value);
      }
    }
    
    [Browsable(true)]
    [DefaultValue((short)(-1))]
    public bool ShowGlyph // refactored
    {
      get { bool Result = FShowGlyph; return Result; }
      set { SetShowGlyph(value); }
    }
    
    [Browsable(true)]
    [DefaultValue((short)(-1))]
    public bool ShowShortCut
    {
      get // refactored
      {
        bool Result = FShowShortCut;
        return Result;
      }
      set // refactored
      {
        SetShowShortCut(value);
      }
    }
    
    [Browsable(true)]
    [DefaultValue((short)0)]
    public TShortCut ShortCut // refactored
    {
      get { TShortCut Result = FShortCut; return Result; }
      set { SetShortCut(value); }
    }

    [Browsable(true)]
    [DefaultValue(0)]
    public int UsageCount // refactored
    {
      get { int Result = FUsageCount; return Result; }
      set { SetUsageCount(value); }
    }
    
    /// <summary>
    /// Runs the ActnMan class constructor before this type is used.
    /// </summary>
    static TActionClientItem()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ActnMan).TypeHandle);
    }
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [CLSCompliant(false)]
    public class ActionClientItemFactory : TActionClient.ActionClientFactory
    {
      /// <summary>
      /// Singleton created by the static constructor; FClassParent chains it to the base client
      /// factory.
      /// </summary>
      public static ActionClientItemFactory Instance;
      public ActionClientItemFactory() :
        base()
      {
        FInstanceTypeHandle = typeof(TActionClientItem).TypeHandle;
        FClassParent = TActionClient.ActionClientFactory.Instance;
      }
      static ActionClientItemFactory()
      {
        Instance = new ActionClientItemFactory();
        // Also runs the item type's static initialisation.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TActionClientItem).TypeHandle);
      }
      public override System.Object CreateItem(TCollection Collection)   // refactored
      {
        // Each call builds a new item inside the given collection.
        System.Object Result = new TActionClientItem(Collection);
        return Result;
      }
    }
  }
  // ---------------------------------------------------------

  [TUnitName("Elrevia.Vcl.ActnMan")]
  public class TActionClientLink : TActionLink
  {
    /// <summary>
    /// The item this link serves, set through AssignClient.
    /// </summary>
    protected internal TActionClientItem FClient;
    //---

    protected internal override void AssignClient(object AClient)  // refactored
    {
      FClient = (TActionClientItem)AClient;
    }
    //---

    protected internal override bool IsCaptionLinked() // refactored
    {
      bool Result;
      // Linked while the item's caption still equals the action's, compared ordinally; with
      // AutoHotKeys on, a match after stripping the hotkey from the item's caption also counts.
      Result = base.IsCaptionLinked() && String.CompareOrdinal(FClient.Caption, ((TCustomAction)Action).Caption) == 0;
      if (!Result && (FClient.Collection as TActionClients).AutoHotKeys) {
        Result = String.CompareOrdinal(Menus.StripHotkey(FClient.Caption), ((TCustomAction)Action).Caption) == 0;
      }
      return Result;
    }
    //---

    protected internal override bool IsEnabledLinked() // refactored
    {
      // Enabled lives on the control, so without a control the property never counts as linked and
      // changes are not forwarded.
      bool Result = base.IsEnabledLinked() && FClient.FControl != null && FClient.FControl.Enabled == ((TCustomAction)Action).Enabled;
      return Result;
    }
    //---

    protected internal override bool IsHelpContextLinked() // refactored
    {
      bool Result = base.IsHelpContextLinked() && FClient.get_HelpContext() == ((TCustomAction)Action).HelpContext;
      return Result;
    }
    //---

    protected internal override bool IsHintLinked() // refactored
    {
      bool Result = base.IsHintLinked() && FClient.FControl != null && String.CompareOrdinal(FClient.FControl.Hint, ((TCustomAction)Action).Hint) == 0;
      return Result;
    }
    //---

    protected internal override bool IsImageIndexLinked() // refactored
    {
      bool Result = base.IsImageIndexLinked() && FClient.ImageIndex == ((TCustomAction)Action).ImageIndex;
      return Result;
    }
    //---

    protected internal override bool IsOnExecuteLinked() // refactored
    {
      // The handler counts as linked when both sides are null, or when the control's OnClick
      // equals the action's OnExecute according to DelegatesEqual.
      bool Result = base.IsOnExecuteLinked() && FClient.FControl != null && (FClient.FControl.get_OnClick() == null && Action.get_OnExecute() == null || (FClient.FControl.get_OnClick() != null && Classes.DelegatesEqual(FClient.FControl.get_OnClick(), Action.get_OnExecute())));
      return Result;
    }
    //---

    protected internal override bool IsShortCutLinked() // refactored
    {
      bool Result = base.IsShortCutLinked() && FClient.ShortCut == ((TCustomAction)Action).ShortCut;
      return Result;
    }
    //---

    protected internal override bool IsVisibleLinked() // refactored
    {
      bool Result = base.IsVisibleLinked() && FClient.Visible == ((TCustomAction)Action).Visible;
      return Result;
    }
    //---

    protected internal virtual bool DoShowHint(ref string HintStr) // refactored
    {
      // Always returns true, so the hint is always shown, with or without the shortcut suffix.
      const bool Result = true;
      // The shortcut is appended only when the action's DoHint returns true, the application
      // enables hint shortcuts, a shortcut is set and the hint is not empty; "Save" becomes "Save
      // (" plus the shortcut text and ")".
      if (Action is TCustomAction && ((Action as TCustomAction).DoHint(ref HintStr)) && Forms.Application.HintShortCuts && ((Action as TCustomAction).ShortCut != TShortCut.scNone) && String.CompareOrdinal(HintStr, "") != 0)
      {
        HintStr = SysUtils.Format("%s (%s)", new object[] { HintStr, Menus.ShortCutToText((Action as TCustomAction).ShortCut) });
      }
      return Result;
    }
    //---

    protected internal override void SetCaption([In] string Value) // refactored
    {
      // Each setter in this class writes to the item only while the matching Is...Linked check
      // holds, so a value changed on the item by hand stops following the action.
      if (IsCaptionLinked())
      {
        FClient.Caption = Value;
      }
    }
    //---

    protected internal override void SetChecked(bool Value) // refactored
    {
      // The base class records the checked state; invalidating the control repaints the check
      // mark.
      base.SetChecked(Value);
      if (IsCheckedLinked() && FClient.Control != null)
      {
        FClient.Control.Invalidate();
      }
    }
    //---

    protected internal override void SetEnabled(bool Value) // refactored
    {
      if (IsEnabledLinked())
      {
        FClient.FControl.Enabled = Value;
      }
    }
    //---

    protected internal override void SetHelpContext(THelpContext Value) // refactored
    {
      if (IsHelpContextLinked())
      {
        FClient.set_HelpContext(Value);
      }
    }
    //---

    protected internal override void SetHint([In] string Value) // refactored
    {
      if (IsHintLinked())
      {
        FClient.FControl.Hint = Value;
      }
    }
    //---

    protected internal override void SetImageIndex(int Value) // refactored
    {
      if (IsImageIndexLinked())
      {
        FClient.ImageIndex = Value;
      }
    }
    //---

    protected internal override void SetOnExecute(TNotifyEvent Value) // refactored
    {
      if (IsOnExecuteLinked())
      {
        FClient.FControl.set_OnClick(Value);
      }
    }
    //---

    protected internal override void SetShortCut(TShortCut Value) // refactored
    {
      if (IsShortCutLinked())
      {
        FClient.ShortCut = Value;
      }
    }
    //---

    protected internal override void SetVisible(bool Value) // refactored
    {
      if (IsVisibleLinked())
      {
        FClient.Visible = Value;
      }
    }
    //---
    
    public TActionClientLink(object AClient)  : base(AClient) {  }
    //---

    static TActionClientLink()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ActnMan).TypeHandle);
    }
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [CLSCompliant(false)]
    public class ActionClientLinkFactory : TActionLink.ActionLinkClass
    {
      /// <summary>
      /// Singleton built in the static constructor; the chain goes to the base action-link factory.
      /// </summary>
      public static ActionClientLinkFactory Instance;
      public ActionClientLinkFactory() :
        base()
      {
        FInstanceTypeHandle = typeof(TActionClientLink).TypeHandle;
        FClassParent = TActionLink.ActionLinkClass.Instance;
      }
      static ActionClientLinkFactory()
      {
        Instance = new ActionClientLinkFactory();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TActionClientLink).TypeHandle);
      }
      public override System.Object CreateInstance(
        System.Object AClient)   // refactored
      {
        // Each call wraps the given client in a new link.
        System.Object Result = new TActionClientLink(AClient);
        return Result;
      }
    }

  }
  // ---------------------------------------------------------

  [TAlias(typeof(TContainedAction.ContainedActionAliasType))]
  [TClassRef(typeof(TContainedAction))]
  public class TContainedActionClass : TAliasTypeBase
  {
    //---

    public Type GetOriginalType() // refactored
    {
      // Reports the contained-action alias type that this class reference stands for.
      Type Result = typeof(TContainedAction.ContainedActionAliasType);
      return Result;
    }
    //---

    public TContainedActionClass() // refactored
    {
    }
  }
  // ---------------------------------------------------------

  [TAlias(typeof(TActionClientLink.ActionClientLinkFactory))]
  [TClassRef(typeof(TActionClientLink))]
  public class TActionClientLinkClass : TAliasTypeBase
  {
    //---

    public Type GetOriginalType() // refactored
    {
      // Reports the link factory type that this class reference stands for.
      Type Result = typeof(TActionClientLink.ActionClientLinkFactory);
      return Result;
    }
    //---

    public TActionClientLinkClass() // refactored
    {
    }
  }
  // ---------------------------------------------------------

}
