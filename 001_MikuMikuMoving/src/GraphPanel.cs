/*
 * Draws one element's X, Y and Z values over time as red, green and blue lines on a panel. SetData
 * renders the curves into a row of 1024×256 bitmaps, one per 1024 frames, and sizes the panel to
 * the frame count. OnPaint only draws those bitmaps side by side.
 */
namespace MikuMikuMoving
{
    using SlimDX;
    using System.Drawing;
    using System.Windows.Forms;

    class GraphPanel : Panel
    {
        #region プロパティ
        private Image[] Images = null;
        public int GraphWidth { get; protected set; }
        public int GraphHeight { get; protected set; }
        private const int ImageWidth = 1024;
        private const int ImageHeight = 256;
        #endregion

        #region コンストラクタ
        public GraphPanel()
        {
            this.AutoSize = false;
            this.DoubleBuffered = true;
        }
        #endregion

        #region メソッド
        /// <summary>
        /// data is indexed by frame, then by element; index picks the element that is plotted.
        /// Bitmaps from an earlier call are disposed before new ones are made.
        /// </summary>
        public void SetData(Vector3[][] data, int index, int framecount)
        {
            if (Images != null)
            {
                for (int i = 0; i < Images.Length; i++)
                {
                    Images[i].Dispose();
                    Images[i] = null;
                }
                Images = null;
            }
            if (data.Length > 0)
            {
                // The number of bitmaps comes from framecount, while the drawing loops stop at
                // data.Length.
                Images = new Image[framecount / GraphPanel.ImageWidth + 1];
                Vector3 old = data[0][index];

                for (int i = 0; i < Images.Length; i++)
                {
                    Images[i] = new Bitmap(GraphPanel.ImageWidth, GraphPanel.ImageHeight);
                    System.Drawing.Graphics Gp = System.Drawing.Graphics.FromImage(Images[i]);
                    Gp.FillRectangle(System.Drawing.Brushes.White, 0, 0, GraphPanel.ImageWidth, GraphPanel.ImageHeight);
                    Gp.DrawLine(System.Drawing.Pens.Gray, 0, 128, GraphPanel.ImageWidth, 128);

                    int basejj = i * GraphPanel.ImageWidth;
                    for (int ii = 0; ii < GraphPanel.ImageWidth && basejj + ii < data.Length; ii++)
                    {
                        // Values are scaled by 128/500, so ±500 reaches the top or bottom edge
                        // from the centre line at y = 128. Example: X = 250 gives 64 and is drawn
                        // at y = 64.
                        float x = ((float)data[basejj + ii][index].X / 500) * 128;
                        float y = ((float)data[basejj + ii][index].Y / 500) * 128;
                        float z = ((float)data[basejj + ii][index].Z / 500) * 128;
                        // Each segment joins the previous sample to this one. At ii = 0 of a later
                        // bitmap, old still holds the last point of the previous bitmap and the
                        // segment starts at x = -1, so the curve continues across the seam.
                        if (ii + basejj > 0)
                        {
                            Gp.DrawLine(System.Drawing.Pens.Red, ii - 1, 128 - old.X, ii, 128 - x);
                            Gp.DrawLine(System.Drawing.Pens.Green, ii - 1, 128 - old.Y, ii, 128 - y);
                            Gp.DrawLine(System.Drawing.Pens.Blue, ii - 1, 128 - old.Z, ii, 128 - z);
                        }
                        old = new Vector3(x, y, z);

                    }
                }
                // The panel is one pixel wide per frame of data.
                GraphWidth = data.Length;
                GraphHeight = GraphPanel.ImageHeight;
            }
            else
            {
                Images = null;
                GraphWidth = 0;
                GraphHeight = GraphPanel.ImageHeight;
            }
            this.Width = GraphWidth;
            this.Height = GraphHeight;
            this.Refresh();
        }
        #endregion

        #region イベントハンドラ
        protected override void OnPaint(PaintEventArgs e)
        {
            if (Images != null)
            {
                for (int i = 0; i < Images.Length; i++)
                {
                    // Each bitmap is placed at i * 1024, so the bitmaps tile into one continuous
                    // strip.
                    e.Graphics.DrawImage(Images[i], new System.Drawing.Point(i * GraphPanel.ImageWidth, 0));
                }
            }
        }
        #endregion
    }
}
