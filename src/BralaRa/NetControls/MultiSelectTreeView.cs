using System.Collections;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A tree view where Ctrl+click adds or removes a node and Shift+click selects the run of
/// sibling nodes from the last clicked one. SelectedNodes holds the TreeNodes, in selection
/// order, and is up to date when AfterSelect is raised.
/// </summary>
public class MultiSelectTreeView : TreeView
{
    private ArrayList _SelectedNodes = new ArrayList();
    private TreeNode lastNode;

    public ArrayList SelectedNodes
    {
        get { return _SelectedNodes; }
        set
        {
            PaintNodes(_SelectedNodes, false);
            _SelectedNodes = value ?? new ArrayList();
            PaintNodes(_SelectedNodes, true);
        }
    }

    protected override void OnAfterSelect(TreeViewEventArgs e)
    {
        bool ctrl = (ModifierKeys & Keys.Control) == Keys.Control;
        bool shift = (ModifierKeys & Keys.Shift) == Keys.Shift;
        ArrayList nodes = new ArrayList();
        if (ctrl)
        {
            nodes.AddRange(_SelectedNodes);
            if (nodes.Contains(e.Node))
            {
                nodes.Remove(e.Node);
            }
            else
            {
                nodes.Add(e.Node);
            }
        }
        else if (shift && lastNode != null && lastNode.Parent == e.Node.Parent && lastNode.TreeView == this)
        {
            int from = System.Math.Min(lastNode.Index, e.Node.Index);
            int to = System.Math.Max(lastNode.Index, e.Node.Index);
            TreeNodeCollection siblings = e.Node.Parent != null ? e.Node.Parent.Nodes : Nodes;
            for (int i = from; i <= to; i++)
            {
                nodes.Add(siblings[i]);
            }
        }
        else
        {
            nodes.Add(e.Node);
        }
        if (!shift)
        {
            lastNode = e.Node;
        }
        SelectedNodes = nodes;
        base.OnAfterSelect(e);
    }

    private void PaintNodes(ArrayList nodes, bool selected)
    {
        foreach (TreeNode node in nodes)
        {
            node.BackColor = selected ? Color.FromArgb(205, 232, 247) : Color.Empty;
        }
    }
}
