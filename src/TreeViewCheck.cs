/*
 * Keeps tree view check boxes consistent: a user check or uncheck is re-evaluated up through each
 * ancestor and pushed down to every descendant.
 */
using System;
using System.Windows.Forms;

namespace iConfig
{
    public static class TreeViewCheck
    {
        #region 带级联属性的事件(CheckBox控件)

        /// <summary>
        /// 带级联属性的事件
        /// </summary>
        public static void CheckControl(TreeViewEventArgs e)
        {
            // Checked values set from code raise the event with Action Unknown, so the changes
            // made below do not re-enter this logic.
            if (e.Action != TreeViewAction.Unknown)//TreeViewAction.Unknown此参数表明在通过鼠标或键盘方式来修改Node的Checked属性值
            {
                if (e.Node != null && !Convert.IsDBNull(e.Node))
                {
                    CheckParentNode(e.Node);
                    if (e.Node.Nodes.Count > 0)
                    {
                        CheckAllChildNodes(e.Node, e.Node.Checked);
                    }
                }
            }
        }
        /// <summary>
        /// 选中所有子节点
        /// </summary>
        /// <param name="pn"></param>
        /// <param name="IsChecked"></param>
        public static void CheckAllChildNodes(TreeNode pn, Boolean IsChecked)
        {
            // Depth-first, so every descendant, not only direct children, takes the given state.
            foreach (TreeNode chilNode in pn.Nodes)
            {
                chilNode.Checked = IsChecked;
                if (chilNode.Nodes.Count > 0)
                {
                    CheckAllChildNodes(chilNode, IsChecked);
                }
            }
        }
        /// <summary>
        /// 修改父节点的属性
        /// </summary>
        public static void CheckParentNode(TreeNode curNode)
        {
            // A parent is checked if any child, curNode included, is checked, and unchecked if
            // none are; this repeats up to the root, e.g. unchecking the only checked child
            // unchecks the parent, and the grandparent is then tested against its own children.
            bool anyChecked = false;
            if (curNode.Parent != null)
            {
                foreach (TreeNode siblingNode in curNode.Parent.Nodes)
                {
                    if (siblingNode.Checked)
                    {
                        anyChecked = true;
                        break;
                    }
                }
                if (anyChecked)
                {
                    curNode.Parent.Checked = true;
                    CheckParentNode(curNode.Parent);
                }
                else
                {
                    curNode.Parent.Checked = false;
                    CheckParentNode(curNode.Parent);
                }
            }
        }

        #endregion
    }
}
