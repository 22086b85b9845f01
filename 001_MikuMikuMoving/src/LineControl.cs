using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MikuMikuMoving {
    /// <summary>
    /// シンプルな線コントロール
    /// </summary>
    public class LineControl : UserControl {
        /// <summary>
        /// 線の描画に使用するペン
        /// </summary>
        Pen linePen;

        /// <summary>
        /// デザイナー使用時に提供するコンポーネントのコレクション
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 線の幅
        /// </summary>
        float linewidth = 1.0f;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LineControl() {
            this.InitializeComponent();
            this.linePen = new Pen(this.ForeColor, this.LineWidth);
            // The pen is rebuilt in this handler and in the LineWidth setter.
            this.ForeColorChanged += new EventHandler(this.LineControl_ForeColorChanged);
        }

        /// <summary>
        /// フォアカラー変更時に線のペンを再構築
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void LineControl_ForeColorChanged(object sender, EventArgs e) {
            // The pen is rebuilt with the current LineWidth so that a colour change keeps the
            // thickness.
            this.linePen = new Pen(this.ForeColor, this.LineWidth);
        }

        /// <summary>
        /// 描画処理
        /// </summary>
        /// <param name="e">PaintEventArgs</param>
        protected override void OnPaint(PaintEventArgs e) {

            // UserControlの標準描画メソッド実行
            base.OnPaint(e);

            // 線の位置座標
            float lineposition;

            // 水平方向の線の時
            if (this.Orientation == System.Windows.Forms.Orientation.Horizontal) {
                // コントロール形状から線位置を算出
                lineposition = (this.Height - this.LineWidth) / 2;

                // 線を描画
                e.Graphics.DrawLine(this.linePen, 0, lineposition, this.Width, lineposition);

            // 垂直方向の線の場合
            }else {
                // コントロール形状から線位置を算出
                lineposition = (this.Width - this.LineWidth) / 2;

                // 線を描画
                e.Graphics.DrawLine(this.linePen, lineposition, 0, lineposition, this.Height);
            }
        }

        /// <summary>
        /// 線の向き指定
        /// </summary>
        public System.Windows.Forms.Orientation Orientation { get; set; }

        /// <summary>
        /// 線の幅指定
        /// </summary>
        public float LineWidth {
            // OnPaint uses this value to offset the line from the centre: with a Height of 10 and
            // a width of 2, a horizontal line is drawn at y = 4.
            get {
                return this.linewidth;
            }
            set {
                this.linewidth = value;
                // The pen is rebuilt with the current ForeColor so that a width change keeps the
                // colour.
                this.linePen = new Pen(this.ForeColor, this.LineWidth);
            }
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing) {
            // Components are released only on an explicit Dispose, not from the finalizer.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }
}
