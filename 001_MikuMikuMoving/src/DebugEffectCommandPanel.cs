/*
 * Paints a white, double-buffered list of effect command names under a title, highlights the
 * current command in gold, and grows its own Height to fit every row. SetCommands stores the list,
 * title and index. Assigning the index triggers a repaint. During that repaint OnPaint computes
 * YPosition, the scroll offset that brings the highlighted row into the parent's view.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace MikuMikuMoving
{
    /// <summary>
    /// エフェクトデバッグ画面の関数描画パネル
    /// </summary>
    class DebugEffectCommandPanel : Panel
    {
        /// <summary>
        /// 開いているコマンドリスト
        /// </summary>
        public List<MMECommand> commands;
        /// <summary>
        /// 現在のコマンドインデックス
        /// </summary>
        private int CommandIndex
        {
            get { return _commandIndex; }
            set { 
                _commandIndex = value;
                // Repaints immediately, so the highlight and YPosition follow every index change.
                this.Refresh();
                }
        }
        private int _commandIndex;

        /// <summary>
        /// コマンド一覧の下の方にマウス選択してるコマンドを持ってくるためのスクロールホイールの何行目参照
        /// </summary>
        public int YPosition { get; private set; }

        /// <summary>
        /// コマンド一覧上部に表示するタイトルのテキスト
        /// </summary>
        private string Title;

        /// <summary>
        /// 現在のフォントによる、1行の高さ
        /// </summary>
        private int rheight = 16;

        public DebugEffectCommandPanel()
            : base()
        {
            this.BackColor = Color.White;
            this.DoubleBuffered = true;

            this.YPosition = 0;
        }

        /// <summary>
        /// コマンドパネルにコマンドを設定
        /// </summary>
        public void SetCommands(string title, List<MMECommand> Commands,int commandindex)
        {
            // The commands and title are stored before the index, because setting the index
            // repaints at once with whatever list is stored.
            this.commands = Commands;
            this.Title = title;
            //現在のコマンド参照位置を保存
            this.CommandIndex = commandindex;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (commands != null)
            {
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                int j = 0;

                //Titleを上に表示
                e.Graphics.DrawString(Title, this.Font, Brushes.Black, 2, j);
                j += rheight;

                for (int i = 0; i < commands.Count; i++)
                {
                    //カーソルの座標を合わせる
                    if (_commandIndex == i )
                    {
                        e.Graphics.FillRectangle(Brushes.Gold, 0, j, this.Width, rheight);
                        // This is the bottom edge of the highlighted row. Example: rows are 16 px
                        // and the title takes the first row, so index 3 spans 64 to 80 and
                        // YPosition becomes 80.
                        YPosition = j + rheight;

                    }

                    //カーソルの位置に関係なく描画
                    e.Graphics.DrawString(commands[i].Name, this.Font, Brushes.Black, rheight, j);

                    j += rheight;

                }

                // The panel becomes exactly as tall as the title plus all rows.
                Height = j;
                // Subtracting the parent's height gives the scroll needed to show that bottom
                // edge, for example 80 - 50 = 30 with a 50 px parent. A parent must exist whenever
                // commands is set.
                YPosition -= this.Parent.Height;

                //負の値はスクロールには不適切なのでゼロに
                if (YPosition < 0) YPosition = 0;

            }
        }

    }
}
