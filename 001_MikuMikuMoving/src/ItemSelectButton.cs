/*
 * A CheckBox drawn as a flat, borderless, margin-free button that turns light blue while checked
 * and carries the ItemName of the entry it stands for.
 */
using System.Windows.Forms;
using System.Drawing;

namespace MikuMikuMoving
{
    /// <summary>
    /// アイテム選択用ボタン
    /// </summary>
    class ItemSelectButton : CheckBox
    {
        /// <summary>
        /// アイテム名
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ItemSelectButton()
        {
            this.Appearance = Appearance.Button;
            this.FlatStyle = FlatStyle.Flat;
            this.FlatAppearance.BorderSize = 0;
            this.FlatAppearance.CheckedBackColor = Color.LightBlue;
            this.Margin = new Padding(0);
        }
    }
}
