// Stand-in for the missing VCL.NET ComCtrls tree view (TCustomTreeView, TTreeView, TTreeNodes,
// TTreeNode), handed on to a WinForms TreeView (the control's window): each TTreeNode owns the
// TreeNode that shows it (its Tag leads back), and the top nodes join the TreeView whenever it
// is made. The tree draws its node texts itself (owner-draw text), so each node it paints first
// goes to OnAdvancedCustomDrawItem with its state; a finished label edit goes to OnEdited, which
// may change the new text, before the node takes it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Elrevia.Delphi;
using WinForms = System.Windows.Forms;

namespace Elrevia.Vcl
{
    /// <summary>A node of a tree view.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TTreeNode : MarshalByRefObject
    {
        internal readonly TTreeNodes FOwner;
        internal readonly WinForms.TreeNode FNode;

        public TTreeNode(TTreeNodes AOwner)
        {
            FOwner = AOwner;
            FNode = new WinForms.TreeNode();
            FNode.Tag = this;
        }

        public string Text { get { return FNode.Text; } set { FNode.Text = value ?? ""; } }
        public int ImageIndex { get { return FNode.ImageIndex; } set { FNode.ImageIndex = value; } }
        public int SelectedIndex { get { return FNode.SelectedImageIndex; } set { FNode.SelectedImageIndex = value; } }

        /// <summary>The node's position among its siblings.</summary>
        public int Index { get { return FNode.Parent == null ? FOwner.FRoots.IndexOf(this) : FNode.Index; } }
    }

    /// <summary>The nodes of a tree view.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TTreeNodes : MarshalByRefObject
    {
        internal readonly TCustomTreeView FOwner;
        internal readonly List<TTreeNode> FRoots = new List<TTreeNode>();

        public TTreeNodes(TCustomTreeView AOwner) { FOwner = AOwner; }

        /// <summary>A new node with text S, last among Sibling's siblings (a root when Sibling
        /// is null).</summary>
        public TTreeNode Add(TTreeNode Sibling, string S)
        {
            TTreeNode Node = new TTreeNode(this);
            Node.Text = S;
            if (Sibling != null && Sibling.FNode.Parent != null)
                Sibling.FNode.Parent.Nodes.Add(Node.FNode);
            else
            {
                FRoots.Add(Node);
                if (FOwner.HandleAllocated()) FOwner.TreeViewControl.Nodes.Add(Node.FNode);
            }
            return Node;
        }

        public void Clear()
        {
            FRoots.Clear();
            FOwner.FSelected = null;
            if (FOwner.HandleAllocated()) FOwner.TreeViewControl.Nodes.Clear();
        }
    }

    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TCustomTreeView : TWinControl
    {
        internal readonly TTreeNodes FTreeNodes;
        internal TCustomImageList FImages;
        internal TTreeNode FSelected;
        internal TTVEditedEvent FOnEdited;
        internal TTVAdvancedCustomDrawItemEvent FOnAdvancedCustomDrawItem;

        public TCustomTreeView(Component AOwner) : base(AOwner)
        {
            FTreeNodes = new TTreeNodes(this);
            FColor = TColor.clWindow;
            FParentColor = false;
        }

        protected internal override WinForms.Control CreateWinControl(TCreateParams Params) { return new WinForms.TreeView(); }

        /// <summary>Sets the new TreeView up as the tree view is, with its nodes and selection.</summary>
        protected internal override void CreateWnd()
        {
            base.CreateWnd();
            WinForms.TreeView v = TreeViewControl;
            v.HideSelection = false;
            v.LabelEdit = true;
            v.DrawMode = WinForms.TreeViewDrawMode.OwnerDrawText;
            v.ImageList = FImages == null ? null : FImages.WinImages;
            foreach (TTreeNode Node in FTreeNodes.FRoots) v.Nodes.Add(Node.FNode);
            if (FSelected != null) v.SelectedNode = FSelected.FNode;
            v.DrawNode += DrawNode;
            v.AfterLabelEdit += AfterLabelEdit;
        }

        /// <summary>Takes the nodes and the selection back from the TreeView before it goes.</summary>
        protected internal override void DestroyWnd()
        {
            if (HandleAllocated())
            {
                FSelected = Selected;
                TreeViewControl.DrawNode -= DrawNode;
                TreeViewControl.AfterLabelEdit -= AfterLabelEdit;
                TreeViewControl.Nodes.Clear();
            }
            base.DestroyWnd();
        }

        internal WinForms.TreeView TreeViewControl { get { return (WinForms.TreeView)WinControl; } }

        public TTreeNodes Items { get { return FTreeNodes; } }

        public TTreeNode Selected
        {
            get
            {
                if (!HandleAllocated()) return FSelected;
                WinForms.TreeNode n = TreeViewControl.SelectedNode;
                return n == null ? null : (TTreeNode)n.Tag;
            }
            set
            {
                FSelected = value;
                if (HandleAllocated()) TreeViewControl.SelectedNode = value == null ? null : value.FNode;
            }
        }

        public TCustomImageList Images
        {
            get { return FImages; }
            set
            {
                FImages = value;
                if (HandleAllocated()) TreeViewControl.ImageList = value == null ? null : value.WinImages;
                if (value != null) value.FreeNotification(this);
            }
        }

        protected internal override void Notification(Component AComponent, TOperation Operation)
        {
            base.Notification(AComponent, Operation);
            if (Operation == TOperation.opRemove && AComponent == FImages) Images = null;
        }

        /// <summary>OnEdited sees the new text (the node still has the old one) and may change
        /// it; the node then takes it. A cancelled edit changes nothing.</summary>
        void AfterLabelEdit(object Sender, WinForms.NodeLabelEditEventArgs e)
        {
            if (e.Label == null || e.Node == null) return;
            string S = e.Label;
            if (FOnEdited != null) FOnEdited(this, (TTreeNode)e.Node.Tag, ref S);
            e.CancelEdit = true;
            e.Node.Text = S;
            TreeViewControl.Invalidate();   // a shorter name leaves the old highlight's end behind
        }

        void DrawNode(object Sender, WinForms.DrawTreeNodeEventArgs e)
        {
            bool DefaultDraw = true;
            TTreeNode Node = e.Node == null ? null : e.Node.Tag as TTreeNode;
            if (Node != null)
            {
                TCustomDrawState State = 0;
                if ((e.State & WinForms.TreeNodeStates.Selected) != 0) State |= TCustomDrawState.cdsSelected;
                if ((e.State & WinForms.TreeNodeStates.Focused) != 0) State |= TCustomDrawState.cdsFocused;
                if ((e.State & WinForms.TreeNodeStates.Grayed) != 0) State |= TCustomDrawState.cdsGrayed;
                if ((e.State & WinForms.TreeNodeStates.Checked) != 0) State |= TCustomDrawState.cdsChecked;
                if ((e.State & WinForms.TreeNodeStates.Hot) != 0) State |= TCustomDrawState.cdsHot;
                bool PaintImages = true;
                if (FOnAdvancedCustomDrawItem != null)
                    FOnAdvancedCustomDrawItem(this, Node, State, TCustomDrawStage.cdPrePaint, ref PaintImages, ref DefaultDraw);
            }
            // The default drawing gives a selected node only its text colour: the highlight (a
            // button-face box while the tree has no focus) goes behind it first, as in VCL.
            if (DefaultDraw && (e.State & WinForms.TreeNodeStates.Selected) != 0)
                e.Graphics.FillRectangle(((WinForms.Control)Sender).Focused ? System.Drawing.SystemBrushes.Highlight : System.Drawing.SystemBrushes.Control, e.Bounds);
            e.DrawDefault = DefaultDraw;
        }

        public event TTVEditedEvent OnEdited { add { FOnEdited += value; } remove { FOnEdited -= value; } }
        public TTVEditedEvent get_OnEdited() { return FOnEdited; }
        public void set_OnEdited(TTVEditedEvent Value) { FOnEdited = Value; }

        public event TTVAdvancedCustomDrawItemEvent OnAdvancedCustomDrawItem { add { FOnAdvancedCustomDrawItem += value; } remove { FOnAdvancedCustomDrawItem -= value; } }
        public TTVAdvancedCustomDrawItemEvent get_OnAdvancedCustomDrawItem() { return FOnAdvancedCustomDrawItem; }
        public void set_OnAdvancedCustomDrawItem(TTVAdvancedCustomDrawItemEvent Value) { FOnAdvancedCustomDrawItem = Value; }
    }

    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TTreeView : TCustomTreeView
    {
        public TTreeView(Component AOwner) : base(AOwner) { }
    }

    /// <summary>Walks a tree view's nodes.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TTreeNodesEnumerator { }

    /// <summary>The window procedure of a tree view's label editor.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TTVEditInstance { }
}
