using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BralaRa.NetControls.Contols
{
    /// <summary>
    /// A scrolling vertical list of ListViewItemEx rows in the order they were added. Rows are
    /// found by their FileName (the key given to AddItem is not needed for that).
    /// </summary>
    public class ListViewEx : UserControl
    {
        private readonly List<ListViewItemEx> itemList = new List<ListViewItemEx>();

        public ListViewEx()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            AutoScroll = true;
        }

        #region 属性
        /// <summary>
        /// Height of the scrolled content: all rows together.
        /// </summary>
        public int PanelHeight
        {
            get { return AutoScrollMinSize.Height; }
            set { AutoScrollMinSize = new Size(0, value); }
        }

        /// <summary>
        /// How far the content is scrolled down, in pixels.
        /// </summary>
        public int VScrollValue
        {
            get { return -AutoScrollPosition.Y; }
            set { AutoScrollPosition = new Point(0, value); }
        }
        #endregion

        #region 方法
        public void AddItem(int key, ListViewItemEx item)
        {
            itemList.Add(item);
            Controls.Add(item);
            LayoutItems();
        }

        public void RemoveItem(ListViewItemEx item)
        {
            itemList.Remove(item);
            Controls.Remove(item);
            item.Dispose();
            LayoutItems();
        }

        public void RemoveItemAtName(string fileName)
        {
            ListViewItemEx item = FindItem(fileName);
            if (item != null)
            {
                RemoveItem(item);
            }
        }

        public void ClearItem()
        {
            foreach (ListViewItemEx item in itemList)
            {
                Controls.Remove(item);
                item.Dispose();
            }
            itemList.Clear();
            LayoutItems();
        }

        public int GetItemCount()
        {
            return itemList.Count;
        }

        /// <summary>
        /// Moves the row of fileName to value percent. Its text shows speed and remaining time,
        /// or restTime alone when there is no speed (e.g. a failure text); both null keep it.
        /// </summary>
        public void UpdataItem(string fileName, int value, string restTime, string speed)
        {
            ListViewItemEx item = FindItem(fileName);
            if (item == null)
            {
                return;
            }
            item.ProgressValue = value;
            if (restTime != null || speed != null)
            {
                item.Speed = string.IsNullOrEmpty(speed) ? restTime : speed + "  " + restTime;
            }
        }

        private ListViewItemEx FindItem(string fileName)
        {
            return itemList.Find(i => i.FileName == fileName);
        }

        private void LayoutItems()
        {
            PanelHeight = itemList.Count * ListViewItemEx.ItemHeight;
            // Rows leave room for the vertical scroll bar once they no longer fit.
            int width = Width - (PanelHeight > Height ? SystemInformation.VerticalScrollBarWidth : 0);
            int top = AutoScrollPosition.Y;
            foreach (ListViewItemEx item in itemList)
            {
                item.SetBounds(0, top, width, ListViewItemEx.ItemHeight);
                top += ListViewItemEx.ItemHeight;
            }
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            LayoutItems();
        }
        #endregion
    }
}
