/*
 * Horizontal strip of 48-pixel item buttons inside itemPanel, scrolled in 48-pixel steps by the
 * left and right arrow buttons. AddItem appends a button and re-evaluates which arrows are usable.
 * Clicking a button goes through the SelectedButton setter, which unchecks the previous button,
 * checks the new one and raises ChangeSelectedItem. Position is the horizontal scroll offset in
 * pixels, with itemcount × 48 taken as the full content width.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MikuMikuMoving
{
    /// <summary>
    /// アイテム選択用パネル
    /// </summary>
    partial class ItemSelectPanel : UserControl
    {
        /// <summary>
        /// 現在のスクロールバーの位置
        /// </summary>
        int position;

        /// <summary>
        /// アイテムの個数
        /// </summary>
        int itemcount;

        /// <summary>
        /// 選択されているボタン
        /// </summary>
        ItemSelectButton selectedButton;

        /// <summary>
        /// 現在の選択ボタン
        /// </summary>
        public ItemSelectButton SelectedButton
        {
            get
            {
                return selectedButton;
            }
            set
            {
                // The previous button is unchecked first; null clears the selection, and the event
                // is still raised, with a null item.
                if (selectedButton != null)
                    selectedButton.Checked = false;
                selectedButton = value;
                // A CheckBox click has already toggled Checked before Click fires, so setting it
                // true here keeps a re-clicked selected button checked.
                if (selectedButton != null)
                    selectedButton.Checked = true;
                OnChangeSelectedItem();
            }
        }

        /// <summary>
        /// 位置
        /// </summary>
        public int Position
        {
            get { return this.position; }
            set {
                position = value;
                itemPanel.AutoScrollPosition = new Point(position, 0);
                itemPanel.HorizontalScroll.Value = position;
                this.Refresh();
            }
        }

        /// <summary>
        /// 現在の選択アイテム変更イベント
        /// </summary>
        public event ControlEventHandler ChangeSelectedItem;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ItemSelectPanel()
        {
            InitializeComponent();

            position = 0;
            itemcount = 0;

            // With AutoScroll off, the panel moves only through Position, driven by the arrow
            // buttons.
            itemPanel.AutoScroll = false;
        }

        /// <summary>
        /// アイテムを追加する
        /// </summary>
        /// <param name="itemname"></param>
        /// <param name="image"></param>
        public void AddItem(string itemname, Image image)
        {
            var checkBox = new ItemSelectButton();

            checkBox.ItemName = itemname;
            checkBox.Image = image;

            // Fixed width matching the 48-pixel step used in all scroll calculations.
            checkBox.Width = 48;
            checkBox.Text = "";

            checkBox.Dock = DockStyle.Left;
            ToolTip t = new ToolTip
            {
                InitialDelay = 500,
                ReshowDelay = 100,
                AutoPopDelay = 5000,
                ShowAlways = true
            };
            t.SetToolTip(checkBox, itemname);

            checkBox.Click += new EventHandler(btn_Click);

            itemPanel.Controls.Add(checkBox);

            itemcount++;

            // Docked left and brought to the front, so each new button lines up to the right of
            // those added earlier.
            checkBox.BringToFront();
            UpdateButtonEnable();
        }

        void UpdateButtonEnable()
        {
            // Right is usable only while content extends past the visible edge; e.g. 10 items (480
            // px) in a 263 px panel at position 0 gives 480 > 263, so it is enabled.
            rightButton.Enabled = itemcount * 48 > position + itemPanel.Width;
            leftButton.Enabled = position > 0;
        }

        private void btn_Click(object sender, EventArgs e)
        {
            SelectedButton = sender as ItemSelectButton;
        }

        /// <summary>
        /// 現在の選択アイテム変更イベント
        /// </summary>
        protected virtual void OnChangeSelectedItem()
        {
            if (ChangeSelectedItem != null)
                ChangeSelectedItem(SelectedButton, new ControlEventArgs(SelectedButton));
        }

        /// <summary>
        /// 右矢印ボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rightButton_Click(object sender, EventArgs e)
        {
            // itemPanel is disabled while the offset changes and enabled again afterwards.
            itemPanel.Enabled = false;
            // Moves one item right but no further than the last full view; from position 192 with
            // 10 items this is min(240, 480 − 263 = 217) = 217, after which the right arrow
            // disables because 217 + 263 is not greater than 480.
            Position = Math.Min(position + 48, itemcount * 48 - itemPanel.Width);
            UpdateButtonEnable();
            itemPanel.Enabled = true;
        }

        private void leftButton_Click(object sender, EventArgs e)
        {
            itemPanel.Enabled = false;
            // Moves one item left, stopping at 0, where the left arrow becomes disabled.
            Position = Math.Max(position - 48, 0);
            UpdateButtonEnable();
            itemPanel.Enabled = true;
        }
    }
}
