/*
 * Holds one entry of an action-manager tree: its display settings (color, background picture and
 * layout, visibility), the toolbar bound to it, and lazily built child and context-item lists.
 * Items and ContextItems are created on first read, and each new Items list points back at this
 * entry through FParentItem, which SetActionBar climbs to walk up the tree. Setters compare with
 * the current value first and then push changes out: the background setters update child controls'
 * transparency and redraw the bar, and SetVisible notifies the designer. Dispose frees the context
 * items, detaches the bar, frees the picture and then the child subtree.
 */
using System;
using System.ComponentModel;

using Elrevia.Vcl;

using Elrevia.Delphi;
using Elrevia.Delphi.Units;

namespace Elrevia.Vcl
{
    [TUnitName("Elrevia.Vcl.ActnMan")]
    public partial class TActionClient: TCollectionItem
    {
        /// <summary>
        /// Bar bound to this entry; assigned through SetActionBar and cleared by ClearActionBar
        /// without telling the bar.
        /// </summary>
        internal TCustomActionBar FActionBar;
        internal TPicture FBackground;
        internal TBackgroundLayout FBackgroundLayout;
        internal TCustomActionBar FChildActionBar;
        internal TActionClients FContextItems;
        internal string FCaption;
        internal TColor FColor;
        internal bool FSmallIcons;
        internal TActionClients FItems;
        internal bool FVisible;
        internal TChangesAllowedSet FChangesAllowed;
        internal object FTag;
        /// <summary>
        /// Built on first read with the owning collection's manager and the standard item factory;
        /// unlike Items, no parent link is set and the manager's own classes are not used.
        /// </summary>
        internal TActionClients GetContextItems()
        {
            if (FContextItems == null)
                FContextItems = new TActionClients(OwningCollection.ActionManager, 
                    TActionClientItem.ActionClientItemFactory.Instance);
            return FContextItems;
        }
        internal void SetActionBar(TCustomActionBar Value)
        {
            if (!object.Equals(FActionBar, Value))
            {
                // Climbs from this entry's collection through each parent item; if any ancestor
                // already has a bar, the assignment is refused with an exception.
                TActionClientsCollection LCollection = OwningCollection;
                if (LCollection != null)
                    do
                    {
                        if (LCollection.FParentItem != null)
                        {
                            if (LCollection.FParentItem.ActionBar != null)
                                throw new Exception(Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), 
                                    "Elrevia.Vcl.Consts:SAssignSubItemError"));
                            LCollection = LCollection.FParentItem.OwningCollection;
                        }
                        else
                            LCollection = null;
                    } while (LCollection != null);
                // The previous bar is emptied only while it still points at a client.
                if ((FActionBar != null) && (FActionBar.ActionClient != null))
                    FActionBar.Clear();
                // The new bar is told about its client only outside loading; while the manager is
                // loading, only the field is set.
                if ((Value != null) && ((TComponentHelper.get_ComponentState(OwningCollection.ActionManager) & TComponentState.csLoading) == 0)
                    && (!OwningCollection.ActionManager.Loading))
                    Value.ActionClient = this;
                FActionBar = Value;
            }
        }
        /// <summary>
        /// Null frees the child list and clears the field so the next read of Items builds a fresh
        /// one; otherwise the contents are copied into this entry's list rather than the reference
        /// being kept.
        /// </summary>
        internal void SetItems(TActionClients Value)
        {
            if (Value == null)
            {
                // FreeAndNil takes an object reference, so the field goes through a local and is
                // read back afterwards.
                object LItems = FItems;
                Elrevia.Vcl.Units.SysUtils.FreeAndNil(ref LItems);
                FItems = LItems as TActionClients;
            }
            else
                Items.Assign(Value);
        }
        /// <summary>
        /// The picture is copied into Background, which is created on first use if needed.
        /// Controls turn opaque only for layouts from
        /// blSingleTransparent up to, but not including, blSingleTransparentKeepColor.
        /// </summary>
        internal void SetBackground(TPicture Value)
        {
            Background.Assign(Value);
            // Only a non-null picture on an entry that has children and a bar refreshes the bar's
            // controls; Realign then Invalidate lays out and repaints.
            if ((Value != null) && HasItems && (ActionBar != null))
            {
                // Walks the bar's item list, not this entry's Items, and reads each item's Control
                // without a null check.
                for (int LIndex = 0; LIndex < ActionBar.Items.Count; LIndex++)
                    ActionBar.Items[LIndex].Control.Transparent = 
                        ((FBackgroundLayout >= TBackgroundLayout.blSingleTransparent) &
                            (FBackgroundLayout < TBackgroundLayout.blSingleTransparentKeepColor)) ? false : true;
                ActionBar.Realign();
                ActionBar.Invalidate();
            }
        }
        internal void SetBackgroundLayout(TBackgroundLayout Value)
        {
            if (FBackgroundLayout != Value)
            {
                FBackgroundLayout = Value;
                // Transparency is re-derived only when a non-empty picture and children exist; the
                // bar is re-aligned and repainted on any change of layout.
                if (HasBackground() && HasItems)
                    for (int LIndex = 0; LIndex < Items.Count; LIndex++)
                        if (Items[LIndex].Control != null)
                            Items[LIndex].Control.Transparent =
                                ((Value >= TBackgroundLayout.blSingleTransparent) & (Value <
                                    TBackgroundLayout.blSingleTransparentKeepColor)) ? false : true;
                if (ActionBar != null)
                {
                    ActionBar.RequestAlign();
                    ActionBar.Invalidate();
                }
            }
        }
        /// <summary>
        /// Stores the reference as given, without copying or freeing the previous list.
        /// </summary>
        internal void SetContextItems(TActionClients Value)
        {
            FContextItems = Value;
        }
        /// <summary>
        /// Streaming test: the picture is written only if it has a graphic that is not empty, the
        /// same test HasBackground uses.
        /// </summary>
        internal bool IsBackgroundStored()
        {
            return ((FBackground != null) && (FBackground.Graphic != null) && (!FBackground.Graphic.Empty));
        }
        /// <summary>
        /// Written when the list exists and has entries, or any of AutoHotKeys, Customizable,
        /// HideUnused, SmallIcons is false, or CaptionOptions is not coSelective. Example: an empty
        /// list with HideUnused false is still stored.
        /// </summary>
        internal bool AreContextItemsStored()
        {
            return ((FContextItems != null) && ((FContextItems.Count > 0) || (!FContextItems.AutoHotKeys) ||
                (FContextItems.CaptionOptions != TCaptionOptions.coSelective) || (!FContextItems.Customizable) ||
                (!FContextItems.HideUnused) || (!FContextItems.SmallIcons)));
        }
        /// <summary>
        /// Created on first read, so Background is never null; HasBackground tests for a picture
        /// without creating one.
        /// </summary>
        internal TPicture GetBackground()
        {
            if (FBackground == null)
                FBackground = new TPicture();
            return FBackground;
        }
        internal TActionClients GetItems()
        {
            if (FItems == null)
            {
                // With a reachable manager, the list and item classes come from the manager itself
                // instead of the fixed types.
                if ((OwningCollection != null) && (OwningCollection.ActionManager != null))
                {
                    TCustomActionManager LActions = OwningCollection.ActionManager;
                    FItems = LActions.GetActionClientsClass().CreateInstance(OwningCollection.ActionManager,
                        LActions.GetActionClientItemClass()) as TActionClients;
                }
                else
                    FItems = new TActionClients(OwningCollection.ActionManager, TActionClientItem.ActionClientItemFactory.Instance);
                // The back link lets code climbing the tree get from a child collection to this
                // entry.
                FItems.FParentItem = this;
            }
            return FItems;
        }
        /// <summary>
        /// Same rule as AreContextItemsStored, applied to the child list.
        /// </summary>
        internal bool IsItemsStored()
        {
            return ((FItems != null) && ((FItems.Count > 0) || (!FItems.AutoHotKeys) || 
                (FItems.CaptionOptions != TCaptionOptions.coSelective) || (!FItems.Customizable) ||
                (!FItems.HideUnused) || (!FItems.SmallIcons)));
        }
        /// <summary>
        /// Reads the field directly, so checking for children never creates the list.
        /// </summary>
        internal bool GetHasItems()
        {
            return ((FItems != null) && (FItems.Count > 0));
        }
        /// <summary>
        /// Null when the entry belongs to no collection or to one of another type.
        /// </summary>
        internal TActionClientsCollection GetOwningCollection()
        {
            return Collection as TActionClientsCollection;
        }

        /// <summary>
        /// Drops the reference only; the bar itself keeps its ActionClient.
        /// </summary>
        protected internal void ClearActionBar()
        {
            FActionBar = null;
        }
        protected internal virtual void ColorChanged()
        {
        }
        /// <summary>
        /// Depth-first: each child's own subtree is freed before this list, then the field is
        /// cleared so Items rebuilds on next read.
        /// </summary>
        protected internal void FreeChildren()
        {
            if (FItems != null)
            {
                if (FItems.Count > 0)
                    for (int LIndex = 0; LIndex < FItems.Count; LIndex++)
                        if (FItems[LIndex].FItems != null)
                            FItems[LIndex].FreeChildren();
                FItems.Free();
                FItems = null;
            }
        }
        /// <summary>
        /// True if any direct child is used and visible, or, for a child that is not, if one of its
        /// descendants is. Reading Items here creates empty lists on childless entries. Example: a
        /// hidden child whose grandchild is used and visible gives true.
        /// </summary>
        protected internal bool HasVisibleItems()
        {
            bool LResult = false;
            for (int LIndex = 0; LIndex < Items.Count; LIndex++)
                if (!Items[LIndex].Unused() && Items[LIndex].Visible)
                    LResult = true;
                else
                    if (Items[LIndex].HasVisibleItems())
                        LResult = true;
            return LResult;
        }
        /// <summary>
        /// Null, or a client whose Items is this entry's own collection, counts at once; otherwise
        /// the parents of this entry are climbed until one sits in AClient's Items. Example: with A
        /// above B above C, C.IsChildItem(A) reaches B, whose collection is A.Items, and returns
        /// true.
        /// </summary>
        protected internal bool IsChildItem(TActionClient AClient)
        {
            bool LResult = false;
            if ((AClient == null) || ((AClient != null) && object.Equals(AClient.Items, Collection)))
                LResult = true;
            else
            {
                TActionClient LClient = OwningCollection.ParentItem;
                if (LClient != null)
                    do
                    {
                        if (object.Equals(LClient.Collection, AClient.Items))
                        {
                            LResult = true;
                            break;
                        }
                        else
                            LClient = LClient.OwningCollection.ParentItem;
                    } while (LClient != null);
            }
            return LResult;
        }
        protected internal virtual void SetChangesAllowed(TChangesAllowedSet Value)
        {
            if (FChangesAllowed != Value)
                FChangesAllowed = Value;
        }
        /// <summary>
        /// ColorChanged runs only on an actual change; it is empty here and virtual.
        /// </summary>
        protected internal virtual void SetColor(TColor Value)
        {
            if (FColor != Value)
            {
                FColor = Value;
                ColorChanged();
            }
        }
        protected internal virtual void SetVisible(bool Value)         {
            if (FVisible != Value)
            {
                FVisible = Value;
                // Any change of visibility notifies the designer, passing no specific component.
                Elrevia.Vcl.Units.ActnMan.NotifyDesigner(null);
            }
        }

        public TActionClient(TCollection Collection) : base(Collection)
        {
            // Tag starts as a variant holding 0.
            FTag = VariantHelper.op_Implicit((sbyte)0);
            FBackgroundLayout = TBackgroundLayout.blNormal;
            FVisible = true;
            FSmallIcons = true;
            // Same raw number as the DefaultValue given on Color.
            FColor = (TColor)536870912;
            FBackgroundLayout = TBackgroundLayout.blNormal;
            FChangesAllowed = TChangesAllowedSet.caModify | TChangesAllowedSet.caMove | TChangesAllowedSet.caDelete;
        }
        static TActionClient()
        {
            // Makes sure the ActnMan unit's static setup has run before any entry is used.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnMan).TypeHandle);
        }
        public override void Dispose()
        {
            if (!Disposed_)
            {
                object LContextItems = FContextItems;
                Elrevia.Vcl.Units.SysUtils.FreeAndNil(ref LContextItems);
                FContextItems = LContextItems as TActionClients;
                // The bar is told to drop its client only if it is not already being destroyed.
                if ((FActionBar != null) && ((TComponentHelper.get_ComponentState(FActionBar) & TComponentState.csDestroying) == 0))
                    FActionBar.ActionClient = null;
                ClearActionBar();
                if (FBackground != null)
                {
                    object LBackground = FBackground;
                    Elrevia.Vcl.Units.SysUtils.FreeAndNil(ref LBackground);
                    FBackground = LBackground as TPicture;
                }
                // Children go last, after this entry's own resources, and before the base class
                // releases the item.
                FreeChildren();
                base.Dispose();
                // The flag turns repeat calls into no-ops.
                Disposed_ = true;
            }
        }
        public override void Assign(System.MarshalByRefObject Source)
        {
            if (Source is TActionClient)
            {
                // BeginUpdate and EndUpdate bracket the copy so the collection sees one update;
                // finally keeps the pair balanced if a setter throws.
                if (Collection != null)
                    Collection.BeginUpdate();
                try
                {
                    Color = (Source as TActionClient).Color;
                    // Context items, background and children are copied only when the source has
                    // them, so otherwise this entry's own ones are kept. The property setters run,
                    // so their redraw and notification side effects happen too.
                    if ((Source as TActionClient).FContextItems != null)
                        ContextItems.Assign((Source as TActionClient).FContextItems);
                    if ((Source as TActionClient).HasBackground())
                        Background.Assign((Source as TActionClient).Background);
                    BackgroundLayout = (Source as TActionClient).BackgroundLayout;
                    Visible = (Source as TActionClient).Visible;
                    if ((Source as TActionClient).FItems != null)
                        Items.Assign((Source as TActionClient).FItems);
                    // The bar is set last through SetActionBar, after the children are in place,
                    // and can throw if an ancestor already has a bar.
                    ActionBar = (Source as TActionClient).ActionBar;
                }
                finally
                {
                    if (Collection != null)
                        Collection.EndUpdate();
                }
            }
            else
                base.Assign(Source);
        }
        /// <summary>
        /// Unlike reading Background, this never creates the picture.
        /// </summary>
        public bool HasBackground()
        {
            return ((FBackground != null) && (FBackground.Graphic != null) && !(FBackground.Graphic.Empty));
        }
        public virtual void Refresh()
        {
        }
        [Browsable(false)]
        public TCustomActionBar ActionBar { get { return FActionBar; } set { SetActionBar(value); } }
        [Browsable(false)]
        public TCustomActionBar ChildActionBar { get { return FChildActionBar; } set { FChildActionBar = value; } }
        [Browsable(false)]
        public bool HasItems { get { return GetHasItems(); } }
        [Browsable(false)]
        public TActionClientsCollection OwningCollection { get { return GetOwningCollection(); } }
        [Browsable(true), DefaultValue((short)7)] 
        public TChangesAllowedSet ChangesAllowed { get { return FChangesAllowed; } set { SetChangesAllowed(value); } }
        [Browsable(true), DefaultValue(536870912)] 
        public TColor Color { get { return FColor; } set { SetColor(value); } }
        public TActionClients ContextItems { get { return GetContextItems(); } set { SetContextItems(value); } }
        /// <summary>
        /// Each stored_ method answers whether its property should be written when streaming.
        /// </summary>
        public bool stored_ContextItems()
        {
            return AreContextItemsStored();             
        }
        public TPicture Background { get { return GetBackground(); } set { SetBackground(value); } }
        public bool stored_Background()
        {
            return IsBackgroundStored();
        }
        [Browsable(true), DefaultValue((short)0)] 
        public TBackgroundLayout BackgroundLayout { get { return FBackgroundLayout; } set { SetBackgroundLayout(value); } }
        /// <summary>
        /// Reading Items creates the list; HasItems checks for children without that side effect.
        /// </summary>
        public TActionClients Items { get { return GetItems(); } set { SetItems(value); } }
        public bool stored_Items()
        {
            return IsItemsStored();
        }
        [Browsable(true), Variant]
        public object Tag { [return: Variant] get { return FTag; } [param: Variant] set { FTag = value; } }
        [Browsable(true), DefaultValue((short)(-1))] 
        public bool Visible { get { return FVisible; } set { SetVisible(value); } }
    }
}
