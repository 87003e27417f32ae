// Stand-in for the missing VCL.NET ComCtrls unit's type declarations: the enumerations, event
// types and small records of the tab, tree, list, tool-bar and status-bar controls that the
// first-commit ComCtrls unit names (its type table) and that no first-commit file declares.
using System;
using System.Runtime.InteropServices;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    /// <summary>The element type of the TCustomDrawState set.</summary>
    public enum CustomDrawState : byte { cdsSelected, cdsGrayed, cdsDisabled, cdsChecked, cdsFocused, cdsDefault, cdsHot, cdsMarked, cdsIndeterminate }

    public enum TTabPosition : byte { tpTop, tpBottom, tpLeft, tpRight }
    public enum TTabStyle : byte { tsTabs, tsButtons, tsFlatButtons }
    public delegate void TTabChangingEvent(object Sender, ref bool AllowChange);
    public delegate void TTabGetImageEvent(object Sender, int TabIndex, ref int ImageIndex);

    public enum TNodeState : byte { nsCut, nsDropHilited, nsFocused, nsSelected, nsExpanded }
    public enum TNodeAttachMode : byte { naAdd, naAddFirst, naAddChild, naAddChildFirst, naInsert }
    public enum TAddMode : byte { taAddFirst, taAdd, taInsert }
    public enum TMultiSelectStyle : byte { msControlSelect, msShiftSelect, msVisibleOnly, msSiblingOnly }
    [Flags, TSetElementType(typeof(TMultiSelectStyle))]
    public enum TMultiSelectStyles : byte { msControlSelect = 1, msShiftSelect = 2, msVisibleOnly = 4, msSiblingOnly = 8 }

    /// <summary>A tree node's stored state, as a tree writes it to a stream.</summary>
    public partial struct TNodeInfo { }

    /// <summary>The last node looked up by position in a tree's node list.</summary>
    public partial struct TNodeCache { }

    public delegate int TTVCompareProc(TTreeNode lParam1, TTreeNode lParam2, int lParamSort);
    public delegate void TTVChangingEvent(object Sender, TTreeNode Node, ref bool AllowChange);
    public delegate void TTVChangedEvent(object Sender, TTreeNode Node);
    public delegate void TTVEditingEvent(object Sender, TTreeNode Node, ref bool AllowEdit);
    public delegate void TTVEditedEvent(object Sender, TTreeNode Node, ref string S);
    public delegate void TTVExpandingEvent(object Sender, TTreeNode Node, ref bool AllowExpansion);
    public delegate void TTVCollapsingEvent(object Sender, TTreeNode Node, ref bool AllowCollapse);
    public delegate void TTVExpandedEvent(object Sender, TTreeNode Node);
    public delegate void TTVCompareEvent(object Sender, TTreeNode Node1, TTreeNode Node2, int Data, ref int Compare);
    public delegate void TTVCustomDrawEvent(TCustomTreeView Sender, TRect ARect, ref bool DefaultDraw);
    public delegate void TTVCustomDrawItemEvent(TCustomTreeView Sender, TTreeNode Node, TCustomDrawState State, ref bool DefaultDraw);
    public delegate void TTVAdvancedCustomDrawEvent(TCustomTreeView Sender, TRect ARect, TCustomDrawStage Stage, ref bool DefaultDraw);
    public delegate void TTVAdvancedCustomDrawItemEvent(TCustomTreeView Sender, TTreeNode Node, TCustomDrawState State, TCustomDrawStage Stage, ref bool PaintImages, ref bool DefaultDraw);
    public delegate void TTVCreateNodeClassEvent(TCustomTreeView Sender, ref ClassReference NodeClass);

    [Flags]
    public enum TTBCustomDrawFlags : byte { tbNoEdges = 1, tbHiliteHotTrack = 2, tbNoOffset = 4, tbNoMark = 8, tbNoEtchedEffect = 16 }
    public delegate void TTBCustomDrawEvent(TToolBar Sender, TRect ARect, ref bool DefaultDraw);
    public delegate void TTBCustomDrawBtnEvent(TToolBar Sender, TToolButton Button, TCustomDrawState State, ref bool DefaultDraw);
    public delegate void TTBAdvancedCustomDrawEvent(TToolBar Sender, TRect ARect, TCustomDrawStage Stage, ref bool DefaultDraw);
    public delegate void TTBAdvancedCustomDrawBtnEvent(TToolBar Sender, TToolButton Button, TCustomDrawState State, TCustomDrawStage Stage, ref TTBCustomDrawFlags Flags, ref bool DefaultDraw);
    public delegate void TTBCustomizeQueryEvent(TToolBar Sender, int Index, ref bool Allow);
    public delegate void TTBNewButtonEvent(TToolBar Sender, int Index, ref TToolButton Button);
    public delegate void TTBButtonEvent(TToolBar Sender, TToolButton Button);

    /// <summary>Raised when a tree view's nodes are misused.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class ETreeViewError : Exception
    {
        public ETreeViewError(string Msg) : base(Msg) { }

        /// <summary>An error of the metaclass's class, its message formatted from Msg and Args.</summary>
        public static ETreeViewError CreateFmt(TreeViewErrorClass Meta, string Msg, object[] Args)
        {
            return (ETreeViewError)Meta.CreateInstance(Elrevia.Vcl.Units.SysUtils.Format(Msg, Args));
        }

        /// <summary>Metaclass of the tree view errors.</summary>
        [ComVisible(false), CLSCompliant(false)]
        public class TreeViewErrorClass : ClassReference
        {
            public static TreeViewErrorClass Instance = new TreeViewErrorClass();
            public TreeViewErrorClass() { FInstanceTypeHandle = typeof(ETreeViewError).TypeHandle; }
            public virtual object CreateInstance(string Msg) { return new ETreeViewError(Msg); }
        }
    }
}
