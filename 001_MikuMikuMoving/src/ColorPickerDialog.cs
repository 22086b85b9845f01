/*
 * Draws a colour picker by hand in OnPaint: a hue ring, a rotating triangle for saturation and
 * value, RGBA slider bars and a preview swatch, all kept in step with four spin editors. The state
 * is pickColor plus the marker geometry: position (ring angle in whole degrees), transform (the
 * triangle's rotation about center) and triPos (the marker in screen coordinates). A press picks a
 * region and raises a drag flag, moves with the left button held feed setPosition, and releasing
 * clears every flag. getColor turns the marker into a colour and setColor does the reverse, and
 * both write the spin editors under the fixHue guard so that their change events do not call back
 * into setColor. The hit-test paths for the marker and slider pointers are rebuilt on every paint,
 * so clicks are tested against the last painted layout.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace MikuMikuMoving
{
    /// <summary>
    /// The selection is read and written through the Color property; OK and Cancel only set
    /// DialogResult and close.
    /// </summary>
    class ColorPickerDialog : DevExpress.XtraEditors.XtraForm
    {

        /// <summary>
        /// 変更元の色
        /// </summary>
        private Color pickColor;
        /// <summary>
        /// 外側の円の色
        /// </summary>
        private Color circlePickColor;

        /// <summary>
        /// Centre of the small hue pointer on the ring, recomputed in DrawPanel from position on
        /// every paint.
        /// </summary>
        private PointF circlePos;
        /// <summary>
        /// Marker inside the triangle, kept in screen (rotated) coordinates; getColor undoes
        /// transform before reading it, and a hue change re-rotates it so it keeps its place
        /// relative to the triangle.
        /// </summary>
        private PointF triPos;
        /// <summary>
        /// hueを表す円の半径
        /// </summary>
        private const int dist = 180;

        /// <summary>
        /// 透明を表すテクスチャ
        /// </summary>
        private System.Drawing.TextureBrush transBrush;


        /// <summary>
        /// 色相, 彩度, 明度に関係する円をドラッグしていますか
        /// </summary>
        private bool circleDrug;

        /// <summary>
        /// 三角形内部をドラッグしていますか
        /// </summary>
        private bool triDrug;

        #region 変更しているバーを選択するフラグ
        //どれか選択しているかを表すbool
        private bool rDrug;
        /// <summary>
        /// The bar flags are set either by a press on a pointer path or by a press anywhere in that
        /// bar's rectangle.
        /// </summary>
        private bool gDrug;
        private bool bDrug;
        private bool aDrug;
        //どれか選択しているかを表すbool、  ここまで
        #endregion


        #region 各スライダーの上にマウスが来たら変色させるため使用

        //各なんでポインタオンしているか
        private bool rHover;
        /// <summary>
        /// Hover flags are updated only while no mouse button is pressed, and they only change the
        /// outline pen of the slider pointers.
        /// </summary>
        private bool gHover;
        private bool bHover;
        private bool aHover;

        #endregion
        /// <summary>
        /// 色調を無理やり固定するブール値
        /// </summary>
        private bool fixHue;

        #region  各スライダーのパスたち

        /// <summary>
        /// Hit-test shapes: Tpath is the circle around triPos and the others are the triangular
        /// slider pointers; DrawPanel resets and refills them on every paint.
        /// </summary>
        GraphicsPath Tpath = new GraphicsPath();
        GraphicsPath Rpath = new GraphicsPath();
        GraphicsPath Gpath = new GraphicsPath();
        GraphicsPath Bpath = new GraphicsPath();
        GraphicsPath Apath = new GraphicsPath();

        #endregion

        /// <summary>
        /// Wider outline for a pointer that is hovered or being dragged; Initialize gives it
        /// rounded joins.
        /// </summary>
        private Pen hoverPen = new Pen(Color.Black, 2);
        private Brush rgbBrush = new SolidBrush(Color.White);

        /// <summary>
        /// パスたちの変形を格納するマトリクス
        /// </summary>
        private Matrix transform = new Matrix();

        /// <summary>
        /// 円のパス
        /// </summary>
        private GraphicsPath circlePath;

        /// <summary>
        /// The triangle is kept in its unrotated frame, with the hue vertex pointing right; drawing
        /// and hit tests apply or undo transform instead of moving the path.
        /// </summary>
        private GraphicsPath trianglePath;

        /// <summary>
        /// The ring brush's colours are fixed once in Initialize, while the triangle brush's
        /// surround and centre colours are reset on each paint to the current hue.
        /// </summary>
        private PathGradientBrush cirlceGb;
        private PathGradientBrush triangleGb;

        /// <summary>
        /// 円のポリゴン座標配列
        /// </summary>
        private PointF[] out_point;

        /// <summary>
        /// 円のグラデーション座標配列
        /// </summary>
        private Color[] out_color;

        /// <summary>
        /// Inner ring polygon at in_radius, built at the same angles as out_point; in_color mirrors
        /// out_color.
        /// </summary>
        private PointF[] in_point;
        private Color[] in_color;

        /// <summary>
        /// out_tri is a slightly larger triangle (radius in_radius - 3) drawn only as a grey
        /// outline; in_tri (radius in_radius - 10) is used for filling, hit tests and the colour
        /// maths.
        /// </summary>
        private PointF[] out_tri;
        private PointF[] in_tri;

        /// <summary>
        /// Ring radii in pixels: a point at distance r from center counts as on the ring when
        /// in_radius &lt; r &lt; out_radius, that is 65 &lt; r &lt; 80 as set in Initialize.
        /// </summary>
        private double out_radius;
        private double in_radius;
        private PointF center;

        // R,G,Bスライダーのポインタ位置
        private PointF[] slidePos = new PointF[3];
        /// <summary>
        /// Tip positions of the four slider pointers, recomputed in DrawPanel as 222 + value / 2.
        /// </summary>
        private float rX;
        private float rY;
        private float gX;
        private float gY;
        private float bX;
        private float bY;
        private float aX;
        private float aY;
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.SimpleButton okButton;
        private DevExpress.XtraEditors.SimpleButton cancelButton;
        private DevExpress.XtraEditors.SpinEdit redSpinEditor;
        private DevExpress.XtraEditors.SpinEdit greenSpinEditor;
        private DevExpress.XtraEditors.SpinEdit blueSpinEditor;
        private DevExpress.XtraEditors.SpinEdit alphaSpinEditor;
        private DevExpress.XtraEditors.LabelControl redLabel;
        private DevExpress.XtraEditors.LabelControl greenLabel;
        private DevExpress.XtraEditors.LabelControl blueLabel;
        private DevExpress.XtraEditors.LabelControl alphaLabel;

        /// <summary>
        /// ピックしたポイントの角度
        /// </summary>
        private int position = 1;

        /// <summary>
        /// ダイアログ内にアルファ値を表すスライダネコンを表示するならtrue
        /// </summary>
        public bool DrawAlpha { get; set; }

        public ColorPickerDialog()
        {
            // fixHue is raised while the designer code runs, so the spin editors' change events,
            // which lead to setColor, do nothing before Initialize has built in_tri and the
            // brushes.
            fixHue = true;
            InitializeComponent();
            fixHue = false;
            Initialize();
            transBrush = new System.Drawing.TextureBrush(Properties.Resources.TransparentBack);
            // Assigning Color runs setColor, which places the marker, sets the rotation and fills
            // the spin editors; this needs Initialize to have run first.
            Color = Color.Yellow;
            this.DrawAlpha = true;
        }

        #region 三角形やら色、各点やらの初期化
        /// <summary>
        /// Builds the geometry once around a fixed center (100, 100): a 360-point hue ring made of
        /// an outer and an inner polygon, and the filled and outline triangles.
        /// </summary>
        private void Initialize()
        {
            //パスを定義
            this.circlePath = new GraphicsPath();
            this.trianglePath = new GraphicsPath();

            //とりあえず前の座標
            center = new PointF(100, 100);

            out_radius = 80;
            in_radius = 65;

            //点だけ配列の初期化(pathはディスポーザから取らないから消されない(となると回収されなくなるかも？)
            out_point = new PointF[360];
            out_color = new Color[360];


            in_point = new PointF[360];
            in_color = new Color[360];

            //ポイントと色の配列をセット
            double i = 0;

            hoverPen.LineJoin = LineJoin.Round;
            //360度分外側と内側の配列を初期化
            for (int a = 1; a <= 360; a++)
            {
                // Each step stores the point for the angle i reached on the previous step (0 on
                // the first pass), while the colour for that index is taken from a.
                out_point[a - 1] = new PointF((float)(center.X + Math.Cos(i) * out_radius), (float)(center.Y + Math.Sin(i) * out_radius));
                #region 色の6分割に
                //赤→黄
                if (a < 60)
                {
                    // Six bands of 60 steps each ramp one channel at a time; a * 256 / 60 is
                    // integer division, so a = 30 gives 128 and a = 59 gives 251, never above 255.
                    out_color[a - 1] = Color.FromArgb(255, a * 256 / 60, 0);
                }
                //緑→赤
                else if (a < 120)
                {
                    out_color[a - 1] = Color.FromArgb(255 - (a - 60) * 256 / 60, 255, 0);
                }
                //緑→青
                else if (a < dist)
                {
                    // dist (180) also serves here as the boundary between the third and fourth
                    // bands.
                    out_color[a - 1] = Color.FromArgb(0, 255, (a - 120) * 256 / 60);
                }
                //青→緑
                else if (a < 240)
                {
                    out_color[a - 1] = Color.FromArgb(0, 255 - (a - dist) * 256 / 60, 255);
                }
                //青→赤
                else if (a < 300)
                {
                    out_color[a - 1] = Color.FromArgb((a - 240) * 256 / 60, 0, 255);
                }
                //赤→青
                else if (a < 360)
                {
                    out_color[a - 1] = Color.FromArgb(255, 0, 255 - (a - 300) * 256 / 60);
                }
                #endregion
                i = a * 0.017453292519943295;
            }
            //始点のイレギュラー対応
            out_point[359] = new PointF((float)(center.X + out_radius), center.Y - 1);
            // a = 360 matches no band, so index 359 would keep the default Color; it is set to red
            // to close the ring, and its point was moved one pixel above the start point just
            // before.
            out_color[359] = Color.FromArgb(255, 0, 0);
            // 内側の円作成
            i = 0;
            // The inner ring repeats the outer loop at in_radius.
            for (int a = 1; a <= 360; a++)
            {
                in_point[a - 1] = new PointF((float)(center.X + Math.Cos(i) * in_radius), (float)(center.Y + Math.Sin(i) * in_radius));
                #region 色の6分割に
                //赤→黄
                if (a < 60)
                {
                    in_color[a - 1] = Color.FromArgb(255, a * 256 / 60, 0);
                }
                //緑→赤
                else if (a < 120)
                {
                    in_color[a - 1] = Color.FromArgb(255 - (a - 60) * 256 / 60, 255, 0);
                }
                //緑→青
                else if (a < dist)
                {
                    in_color[a - 1] = Color.FromArgb(0, 255, (a - 120) * 256 / 60);
                }
                //青→緑
                else if (a < 240)
                {
                    in_color[a - 1] = Color.FromArgb(0, 255 - (a - dist) * 256 / 60, 255);
                }
                //青→赤
                else if (a < 300)
                {
                    in_color[a - 1] = Color.FromArgb((a - 240) * 256 / 60, 0, 255);
                }
                //赤→青
                else if (a < 360)
                {
                    in_color[a - 1] = Color.FromArgb(255, 0, 255 - (a - 300) * 256 / 60);
                }
                #endregion
                i = a * 0.017453292519943295;
            }
            //始点のイレギュラー対応
            in_color[359] = Color.FromArgb(255, 0, 0);

            //円を描くパス定義
            circlePath.StartFigure();
            // Both polygons go into one figure; under the path's default alternate fill mode the
            // inner polygon becomes a hole, so FillPath paints only the ring.
            circlePath.AddPolygon(out_point);
            circlePath.AddPolygon(in_point);
            circlePath.CloseFigure();


            //色を載せるブラシ定義
            cirlceGb = new PathGradientBrush(circlePath);
            // Surround colours are matched to the path points in order, and the outer polygon's
            // points come first, so outer point k gets out_color[k].
            cirlceGb.SurroundColors = out_color;



            //三角形の配置
            in_tri = new PointF[3];
            // Vertices at radius in_radius - 10 = 55: vertex 0 at (155, 100) takes the hue, vertex
            // 1 at about (72.5, 147.6) black, and vertex 2 at about (72.5, 52.4) white, matching
            // the surround colours set in DrawPanel.
            in_tri[0] = new PointF(center.X + (float)(in_radius - 10), center.Y);
            in_tri[1] = new PointF(center.X + (float)(Math.Cos(120 * (Math.PI / 180)) * (in_radius - 10)), center.Y + (float)(Math.Sin(120 * (Math.PI / 180)) * (in_radius - 10)));
            in_tri[2] = new PointF(center.X + (float)(Math.Cos(120 * (Math.PI / 180)) * (in_radius - 10)), center.Y - (float)(Math.Sin(120 * (Math.PI / 180)) * (in_radius - 10)));

            //三角形のパス描写
            trianglePath.StartFigure();
            trianglePath.AddPolygon(in_tri);
            trianglePath.CloseFigure();

            out_tri = new PointF[3];
            out_tri[0] = new PointF(center.X + (float)(in_radius - 3), center.Y);
            out_tri[1] = new PointF(center.X + (float)(Math.Cos(120 * (Math.PI / 180)) * (in_radius - 3)), center.Y + (float)(Math.Sin(120 * (Math.PI / 180)) * (in_radius - 3)));
            out_tri[2] = new PointF(center.X + (float)(Math.Cos(120 * (Math.PI / 180)) * (in_radius - 3)), center.Y - (float)(Math.Sin(120 * (Math.PI / 180)) * (in_radius - 3)));
            // The marker starts on the hue vertex.
            triPos = in_tri[0];


            //三角形のブラシ作成
            triangleGb = new PathGradientBrush(this.trianglePath);
        }
        #endregion

        /// <summary>
        /// Raises the drag flag for whatever region the press lands on and applies its effect at
        /// once; later moves go through setPosition.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            //色相円クリックにより各要素を操作
            double r = Math.Sqrt(Math.Pow(e.X - center.X, 2) + Math.Pow(e.Y - center.Y, 2));
            // Angle trace: a press at (172, 100) gives r = 72 and v = acos(1) = 0, and since dy <=
            // 0 it is negated to -0, so position = 360 % 360 = 0; presses below center (larger Y)
            // give 0..180 and presses above give 180..360.
            if (r > in_radius && r < out_radius)
            {
                //座標上のピックされた角度を求める
                double v = Math.Acos((e.X - center.X) / r);
                if (e.Y - center.Y <= 0)
                {
                    v = -v;
                }
                position = ((int)(v / (Math.PI / 180) + 360)) % 360;
                // The marker is taken back to the unrotated frame with the old matrix before
                // transform is replaced, then turned with the new one, so it keeps its place in
                // the triangle and only the hue changes.
                triPos = TransformPointInvert(triPos);
                transform = new Matrix();
                transform.RotateAt((float)(v * 180 / Math.PI), center);
                triPos = TransformPoint(triPos);
                this.Invalidate();
                //ドラッグフラグオン
                circleDrug = true;
            }
            // trianglePath is unrotated, so the press is mapped back through transform before the
            // hit test; the marker then jumps to the pressed point.
            if (trianglePath.IsVisible(TransformPointInvert(e.Location)))
            {
                triPos.X = e.X;
                triPos.Y = e.Y;
                this.Invalidate();
                triDrug = true;
            }

            #region 各スライダー部での処理
            // Tpath is the marker circle from the last paint, so grabbing the marker starts a
            // triangle drag even where the circle pokes outside the triangle.
            if (Tpath.IsVisible(e.Location))
            {
                triDrug = true;
            }
            if (Rpath.IsVisible(e.Location))
            {
                rDrug = true;
            }
            if (Gpath.IsVisible(e.Location))
            {
                gDrug = true;
            }
            if (Bpath.IsVisible(e.Location))
            {
                bDrug = true;
            }
            if (DrawAlpha && Apath.IsVisible(e.Location))
            {
                aDrug = true;
            }

            // These rectangles repeat DrawPanel's layout: 132 × 14 at (220, 70), one every 30
            // pixels downward for R, G, B and A; a press inside one jumps that value to the press
            // position.
            Point p = new Point(220, 70);
            int width = 128;
            int slidH = 10;
            Rectangle sliderRect = new Rectangle(p.X, p.Y, width + 4, slidH + 4);
            if (sliderRect.Contains(e.Location))
            {
                rDrug = true;
                setPosition(e.Location);
                // Refresh repaints at once, which also rebuilds the pointer paths from the new
                // value.
                this.Refresh();
            }
            sliderRect = new Rectangle(p.X, p.Y+30, width + 4, slidH + 4);
            if (sliderRect.Contains(e.Location))
            {
                gDrug = true;
                setPosition(e.Location);
                this.Refresh();
            }
            sliderRect = new Rectangle(p.X, p.Y + 60, width + 4, slidH + 4);
            if (sliderRect.Contains(e.Location))
            {
                bDrug = true;
                setPosition(e.Location);
                this.Refresh();
            }
            sliderRect = new Rectangle(p.X, p.Y + 90, width + 4, slidH + 4);
            if (DrawAlpha && sliderRect.Contains(e.Location))
            {
                aDrug = true;
                setPosition(e.Location);
                this.Refresh();
            }

            #endregion

            // getColor recomputes the colour from the marker only after a click on the ring or
            // the triangle.
            if (circleDrug || triDrug)
                getColor();
        }

        /// <summary>
        /// Clearing every flag makes later left-button moves do nothing in setPosition until a new
        /// press lands on a region.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            circleDrug = false;
            triDrug = false;
            rDrug = false;
            gDrug = false;
            bDrug = false;
            aDrug = false;
        }

        /// <summary>
        /// With the left button held the active drag is applied; otherwise only the hover flags
        /// change. Either way the form is invalidated, so it repaints on every mouse move.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                setPosition(e.Location);
                this.Invalidate();
            }
            else
            {
                if (Rpath.IsVisible(e.Location))
                {
                    rHover = true;
                }
                else
                {
                    rHover = false;
                }
                if (Gpath.IsVisible(e.Location))
                {
                    gHover = true;
                }
                else
                {
                    gHover = false;
                }
                if (Bpath.IsVisible(e.Location))
                {
                    bHover = true;
                }
                else
                {
                    bHover = false;
                }
                if (DrawAlpha && Apath.IsVisible(e.Location))
                {
                    aHover = true;
                }
                else
                {
                    aHover = false;
                }
                this.Invalidate();
            }
        }

        /// <summary>
        /// Applies a drag to the active mode, checked in the order ring, triangle, R, G, B, A;
        /// every branch returns, so at most one runs.
        /// </summary>
        private void setPosition(Point mousePosition)
        {
            PointF p = mousePosition;

            //色相円ドラッグ時
            if (circleDrug)
            {
                //座標上のピックされた角度を求める
                double r, v;
                r = Math.Sqrt(Math.Pow(p.X - center.X, 2) + Math.Pow(p.Y - center.Y, 2));
                // With the pointer exactly on center the acos argument would divide by zero, so
                // the move is ignored. Unlike a press, a drag need not stay on the ring: any
                // direction from center picks the hue.
                if (r == 0)
                    return;
                v = Math.Acos((p.X - center.X) / r);
                if (p.Y - center.Y <= 0)
                {
                    v = -v;
                }
                position = ((int)(v / (Math.PI / 180) + 360)) % 360;
                triPos = TransformPointInvert(triPos);

                //回転行列作成
                transform = new Matrix();
                transform.RotateAt((float)(v * 180 / Math.PI), center);

                triPos = TransformPoint(triPos);
                getColor();
                return;
            }
            //三角形ドラッグ時
            if (triDrug)
            {
                // Keeps the marker inside the triangle: for each edge, the segment center→p is
                // intersected with that edge, and if the crossing lies on both (a and b in 0..1),
                // p is beyond that edge and the marker is pulled back to the crossing.
                double bunbo, dx, dy, a, b;
                PointF[] triPoints = new PointF[3];
                for (int i = 0; i < 3; i++)
                {
                    triPoints[i] = TransformPoint(in_tri[i]);
                }
                triPos.X = p.X;
                triPos.Y = p.Y;
                //中心とpを結ぶ線分が三角形の辺と交わる場合は、その交点に寄せる
                dx = triPoints[1].X - center.X;
                dy = triPoints[1].Y - center.Y;
                // Solves center + a·(p − center) = T1 + b·(T0 − T1) by Cramer's rule, with bunbo
                // as the determinant; parallel lines make bunbo 0, double division then gives
                // infinity or NaN, the range test fails and no snap happens.
                bunbo = (p.X - center.X) * (triPoints[0].Y - triPoints[1].Y) - (p.Y - center.Y) * (triPoints[0].X - triPoints[1].X);
                a = ((triPoints[0].Y - triPoints[1].Y) * dx - (triPoints[0].X - triPoints[1].X) * dy) / bunbo;
                b = ((p.Y - center.Y) * dx - (p.X - center.X) * dy) / bunbo;
                // Example, unrotated: p = (200, 100) against edge 0–1 gives bunbo ≈ −4763, a ≈
                // 0.55 and b = 1, so the marker lands on vertex 0 at (155, 100); edge 0–2 yields
                // the same point.
                if (a >= 0 && a <= 1 && b >= 0 && b <= 1)
                {
                    triPos.X = center.X + (float)a * (p.X - center.X);
                    triPos.Y = center.Y + (float)a * (p.Y - center.Y);
                }
                dx = triPoints[2].X - center.X;
                dy = triPoints[2].Y - center.Y;
                bunbo = (p.X - center.X) * (triPoints[0].Y - triPoints[2].Y) - (p.Y - center.Y) * (triPoints[0].X - triPoints[2].X);
                a = ((triPoints[0].Y - triPoints[2].Y) * dx - (triPoints[0].X - triPoints[2].X) * dy) / bunbo;
                b = ((p.Y - center.Y) * dx - (p.X - center.X) * dy) / bunbo;
                if (a >= 0 && a <= 1 && b >= 0 && b <= 1)
                {
                    triPos.X = center.X + (float)a * (p.X - center.X);
                    triPos.Y = center.Y + (float)a * (p.Y - center.Y);
                }
                dx = triPoints[2].X - center.X;
                dy = triPoints[2].Y - center.Y;
                // Third edge, 1–2, joins the black and white vertices and forms the left side of
                // the unrotated triangle.
                bunbo = (p.X - center.X) * (triPoints[1].Y - triPoints[2].Y) - (p.Y - center.Y) * (triPoints[1].X - triPoints[2].X);
                a = ((triPoints[1].Y - triPoints[2].Y) * dx - (triPoints[1].X - triPoints[2].X) * dy) / bunbo;
                b = ((p.Y - center.Y) * dx - (p.X - center.X) * dy) / bunbo;
                if (a >= 0 && a <= 1 && b >= 0 && b <= 1)
                {
                    triPos.X = center.X + (float)a * (p.X - center.X);
                    triPos.Y = center.Y + (float)a * (p.Y - center.Y);
                }
                getColor();
                return;
            }

            //スライダーをドラッグ

            if (rDrug)
            {
                // The cast applies before the doubling, so p.X = 286 gives 128 and p.X = 350 gives
                // 256, clamped to 255; this inverts DrawPanel's 222 + value / 2.
                int n = (int)(p.X - 222) * 2;
                if (n < 0)
                    n = 0;
                if (n > 255)
                    n = 255;
                // Only red changes; setColor recomputes the hue, marker and rotation from the new
                // RGB and rewrites all four spin editors.
                setColor(Color.FromArgb(pickColor.A, n, pickColor.G, pickColor.B));
                redSpinEditor.Value = n;
                redSpinEditor.Refresh();
                return;
            }
            if (gDrug)
            {
                int n = (int)(p.X - 222) * 2;
                if (n < 0)
                    n = 0;
                if (n > 255)
                    n = 255;
                setColor(Color.FromArgb(pickColor.A, pickColor.R, n, pickColor.B));
                greenSpinEditor.Value = n;
                greenSpinEditor.Refresh();
                return;
            }
            if (bDrug)
            {
                int n = (int)(p.X - 222) * 2;
                if (n < 0)
                    n = 0;
                if (n > 255)
                    n = 255;
                setColor(Color.FromArgb(pickColor.A, pickColor.R, pickColor.G, n));
                blueSpinEditor.Value = n;
                blueSpinEditor.Refresh();
                return;
            }
            // The alpha drag keeps R, G and B and replaces only A.
            if (aDrug)
            {
                int n = (int)(p.X - 222) * 2;
                if (n < 0)
                    n = 0;
                if (n > 255)
                    n = 255;
                setColor(Color.FromArgb(n, pickColor.R, pickColor.G, pickColor.B));
                alphaSpinEditor.Value = n;
                alphaSpinEditor.Refresh();
                return;
            }
        }

        /// <summary>
        /// 形の位置を変換させないで座標を得るメソッド
        /// </summary>
        /// <param name="p">座標</param>
        /// <returns>結果の座標</returns>
        private PointF TransformPointInvert(PointF p)
        {
            // Maps a screen point back into the triangle's unrotated frame; inverting a clone
            // leaves transform itself untouched.
            PointF[] pts = new PointF[1];
            Matrix mInv = transform.Clone();
            mInv.Invert();
            pts[0] = p;
            mInv.TransformPoints(pts);
            return pts[0];
        }
        /// <summary>
        /// 行列を適用した座標を得る
        /// </summary>
        /// <param name="p">座標</param>
        /// <returns>結果の座標</returns>
        private PointF TransformPoint(PointF p)
        {
            // TransformPoints works on arrays, hence the one-element buffer.
            PointF[] pts = new PointF[1];
            pts[0] = p;
            transform.TransformPoints(pts);
            return pts[0];
        }
        /// <summary>
        /// Reads the marker back into a colour in the unrotated frame. tateW is the white weight: 1
        /// at the white vertex, 0 at the black and hue vertices and along the edge between them.
        /// tateY is the hue weight: 1 at the hue vertex, 0 on the left black–white edge. Each
        /// channel is hue·tateY + 255·tateW, capped at 255, and alpha is kept.
        /// </summary>
        private Color getColor()
        {
            PointF p = triPos;
            int R;
            int G;
            int B;
            p = TransformPointInvert(triPos);
            circlePickColor = out_color[position % 360];
            //白@at@黒
            double lengthW = in_tri[1].Y - in_tri[2].Y;
            // Offset from the white vertex measured across the black–hue edge: 0 at white and
            // lengthW (≈ 95.3) at both the black vertex and the hue vertex, where 47.6 + 82.5/√3 ≈
            // 95.3.
            float tateW = p.Y - in_tri[2].Y + (float)(1 / Math.Sqrt(3)) * (p.X - in_tri[2].X);

            //白@at@黒の比率
            tateW = 1 - tateW / (float)lengthW;
            if (tateW < 0) tateW = 0;

            //黒が示す点と中央座標との座標差分
            double lengthX = in_tri[0].X - in_tri[1].X;
            //カーソルの点とlengthX.Xとの座標差分
            float tateY = 1 - (float)((in_tri[0].X - p.X) / (float)lengthX);
            // Example: the marker at the centroid (100, 100) with a red hue gives tateW ≈ 1/3 and
            // tateY = 1 − 55/82.5 ≈ 1/3, so R = 85 + 85 = 170 and G = B = 85, the same as the
            // triangle's painted centre colour.
            R = (int)(circlePickColor.R * tateY + tateW * 255);
            G = (int)(circlePickColor.G * tateY + tateW * 255);
            B = (int)(circlePickColor.B * tateY + tateW * 255);

            if (R > 255) R = 255;
            if (G > 255) G = 255;
            if (B > 255) B = 255;
            pickColor = Color.FromArgb(this.pickColor.A, R, G, B);
            // The editors are written under fixHue, so their change events do not call setColor,
            // which would rebuild the marker from the derived colour.
            this.setNumericControlValue();
            return pickColor;
        }
        /// <summary>
        /// Inverse of getColor: places the marker from the colour's hue, saturation and value,
        /// which the code scales as 0–255 numbers. V moves the point up from the black vertex
        /// toward white, and S then shifts it toward the hue side.
        /// </summary>
        private void setColor(Color c)
        {
            Hsv hsv = Hsv.RGBtoHSV(c);
            pickColor = c;

            double lengthW = in_tri[1].Y - in_tri[2].Y;
            position = hsv.H;

            // Trace with S = V = 255: V = S = lengthW ≈ 95.3 and lengthX ≈ 52.4, so triPos = (72.5
            // + 82.5, 52.4 + 47.6) = (155, 100), the hue vertex; V = 0 gives the black vertex, and
            // S = 0 with V = 255 gives the white vertex.
            double V = (float)(hsv.V / 255.0) * lengthW;
            double S = (float)(hsv.S / 255.0) * V;
            double lengthX = (float)(in_tri[1].Y - V);

            // The rotation is rebuilt directly from the hue, replacing any earlier one; the marker
            // is computed unrotated and then turned with it.
            transform = new Matrix();
            transform.RotateAt((float)position, center);

            //呼んできたときにいつもと向きが違うから正常に動作しない
            triPos.Y = (float)((lengthX + S / 2));
            triPos.X = (float)(in_tri[1].X + S * Math.Sqrt(3) / 2);
            //向き直し
            triPos = TransformPoint(triPos);
            setNumericControlValue();

            this.Invalidate();
        }

        /// <summary>
        /// Copies pickColor into the four spin editors; fixHue stays raised for all four writes, so
        /// no change event can call setColor with a mix of new and old channel values.
        /// </summary>
        private void setNumericControlValue()
        {
            fixHue = true;
            redSpinEditor.Value = pickColor.R;
            greenSpinEditor.Value =pickColor.G;
            blueSpinEditor.Value = pickColor.B;
            alphaSpinEditor.Value = pickColor.A;
            redSpinEditor.Refresh();
            greenSpinEditor.Refresh();
            blueSpinEditor.Refresh();
            alphaSpinEditor.Refresh();

            fixHue = false;
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            this.DrawPanel(e.Graphics);
        }

        /// <summary>
        /// Draws everything from the current state and rebuilds the hit-test paths along the way,
        /// so the pointer shapes used by OnMouseDown and OnMouseMove follow the last paint.
        /// </summary>
        private void DrawPanel(Graphics g)
        {
            alphaLabel.Visible = DrawAlpha;
            alphaSpinEditor.Visible = DrawAlpha;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // circlePickColor is refreshed here as well as in getColor, so the triangle always
            // shows the hue for position.
            circlePickColor = out_color[position % 360];
            //三角形部回転
            g.Transform = transform;
            //三角形部
            Color[] colorAry = new Color[] { circlePickColor, Color.Black, Color.White };
            // The vertex order matches in_tri (hue, black, white); the centre colour is the
            // average of the three, so red gives (170, 85, 85).
            triangleGb.SurroundColors = colorAry;
            triangleGb.CenterColor = Color.FromArgb((circlePickColor.R + 255) / 3, (circlePickColor.G + 255) / 3, (circlePickColor.B + 255) / 3);
            g.FillPath(triangleGb, trianglePath);
            //デフォルトの色相である赤グレイで表示
            g.DrawPath(Pens.Gray, trianglePath);
            g.DrawPolygon(Pens.Gray, out_tri);
            // The transform is reset before the ring is drawn, so only the triangle is rotated.
            g.ResetTransform();

            //色相を表す外側の円
            g.FillPath(cirlceGb, circlePath);
            g.DrawPath(Pens.Black, circlePath);
            g.DrawEllipse(Pens.Gray, center.X - (float)(this.out_radius) - 3, center.Y - (float)(this.out_radius) - 3, (float)(this.out_radius + 3) * 2, (float)(this.out_radius + 3) * 2);
            g.DrawEllipse(Pens.Gray, center.X - (float)(this.in_radius) + 3, center.Y - (float)(this.in_radius) + 3, (float)(this.in_radius - 3) * 2, (float)(this.in_radius - 3) * 2);

            //ポインタ座標
            double lengthE = (position * (Math.PI / 180));

            // The hue pointer sits at in_radius + 8 = 73 pixels from center, inside the ring band,
            // at the angle position.
            circlePos.X = center.X + (float)((this.in_radius + 8) * Math.Cos(lengthE));
            circlePos.Y = center.Y + (float)((this.in_radius + 8) * Math.Sin(lengthE));

            // The pointer's pen takes the ring colour half a turn away: position 0 uses
            // out_color[180].
            g.DrawEllipse(new Pen(this.out_color[(position + dist) % 360], 3), circlePos.X - 5, circlePos.Y - 5, 10, 10);

            //三角形部に置く小さいやつ
            Tpath.Reset();
            Tpath.StartFigure();
            Tpath.AddEllipse(triPos.X - 5, triPos.Y - 5, 10, 10);
            Tpath.CloseFigure();
            g.DrawPath(new Pen(Color.Gray, 3), Tpath);


            Pen linePen = Pens.Gray;
            // The checker texture under the swatch lets the alpha of pickColor show through.
            g.FillRectangle(this.transBrush, 200, 15, 40, 40);
            g.FillRectangle(new SolidBrush(pickColor), 200, 15, 40, 40);
            g.DrawRectangle(linePen, 200, 15, 40, 40);



            #region Slideバーを引く
            LinearGradientBrush lgb;
            Point p = new Point(220, 70);
            int width = 128;
            int slidH = 10;
            linePen = Pens.Gray;
            // Each bar's gradient spans 0 to 255 in its own channel, with the other channels held
            // at the current colour.
            lgb = new LinearGradientBrush(new Point(0, 0), new Point(200, 0), Color.FromArgb(0, pickColor.G, pickColor.B), Color.FromArgb(255, pickColor.G, pickColor.B));
            g.FillRectangle(lgb, p.X + 2, p.Y + 2, width, slidH);
            g.DrawRectangle(linePen, p.X, p.Y, width + 4, slidH + 4);

            // A value of 0 puts the tip at x = 222, the bar's inner left edge, and 255 puts it at
            // 349.5; the tip sits on the bar's bottom edge, with a base 10 pixels wide and 8
            // pixels below.
            rX = 222 + pickColor.R / 2f;
            rY = p.Y + slidH + 4;
            slidePos[0] = new PointF(rX, rY);
            slidePos[1] = new PointF(rX - 5, rY + 8);
            slidePos[2] = new PointF(rX + 5, rY + 8);


            Rpath.Reset();
            Rpath.StartFigure();
            Rpath.AddPolygon(slidePos);
            Rpath.CloseFigure();
            if (rHover||rDrug)
            {
                linePen = hoverPen;
            }
            else
            {
                linePen = Pens.Gray;
            }
            g.FillPath(rgbBrush, Rpath);
            g.DrawPath(linePen, Rpath);
            linePen = Pens.Gray;
            lgb = new LinearGradientBrush(new Point(0, 0), new Point(200, 0), Color.FromArgb(pickColor.R, 0, pickColor.B), Color.FromArgb(pickColor.R, 255, pickColor.B));
            g.FillRectangle(lgb, p.X + 2, p.Y + 32, width, slidH);
            g.DrawRectangle(linePen, p.X, p.Y + 30, width + 4, slidH + 4);//gのバー

            gX = 222 + pickColor.G / 2f;
            gY = p.Y + slidH + 34;
            slidePos[0] = new PointF(gX, gY);
            slidePos[1] = new PointF(gX - 5, gY + 8);
            slidePos[2] = new PointF(gX + 5, gY + 8);
            Gpath.Reset();
            Gpath.StartFigure();
            Gpath.AddPolygon(slidePos);
            Gpath.CloseFigure();
            if (gHover||gDrug)
            {
                linePen = hoverPen;
            }
            else
            {
                linePen = Pens.Gray;
            }
            g.FillPath(rgbBrush, Gpath);
            g.DrawPath(linePen, Gpath);

            linePen = Pens.Gray;
            lgb = new LinearGradientBrush(new Point(0, 0), new Point(200, 0), Color.FromArgb(pickColor.R, pickColor.G, 0), Color.FromArgb(pickColor.R, pickColor.G, 255));
            g.FillRectangle(lgb, p.X + 2, p.Y + 62, width, slidH);
            g.DrawRectangle(linePen, p.X, p.Y + 60, width + 4, slidH + 4);//bのバー


            bX = 222 + pickColor.B / 2f;
            bY = p.Y + slidH + 64;

            slidePos[0] = new PointF(bX, bY);
            slidePos[1] = new PointF(bX - 5, bY + 8);
            slidePos[2] = new PointF(bX + 5, bY + 8);

            Bpath.Reset();
            Bpath.StartFigure();
            Bpath.AddPolygon(slidePos);
            Bpath.CloseFigure();

            if (bHover||bDrug)
            {
                linePen = hoverPen;
            }
            else
            {
                linePen = Pens.Gray;
            }
            g.FillPath(rgbBrush, Bpath);
            g.DrawPath(linePen, Bpath);

            // When DrawAlpha is false the alpha bar and Apath are skipped, which is why the alpha
            // hit tests also check DrawAlpha.
            if (DrawAlpha)
            {
                linePen = Pens.Gray;
                g.FillRectangle(this.transBrush, p.X+2, p.Y + 92, width, slidH);
                lgb = new LinearGradientBrush(new Point(0, 0), new Point(200, 0), Color.FromArgb(0, pickColor.R, pickColor.G, pickColor.B), Color.FromArgb(255, pickColor.R, pickColor.G, pickColor.B));
                g.FillRectangle(lgb, p.X + 2, p.Y + 92, width, slidH);
                g.DrawRectangle(linePen, p.X, p.Y + 90, width + 4, slidH + 4);//aのバー


                aX = 222 + pickColor.A / 2f;
                aY = p.Y + slidH + 94;

                slidePos[0] = new PointF(aX, aY);
                slidePos[1] = new PointF(aX - 5, aY + 8);
                slidePos[2] = new PointF(aX + 5, aY + 8);

                Apath.Reset();
                Apath.StartFigure();
                Apath.AddPolygon(slidePos);
                Apath.CloseFigure();

                if (aHover || aDrug)
                {
                    linePen = hoverPen;
                }
                else
                {
                    linePen = Pens.Gray;
                }
                g.FillPath(rgbBrush, Apath);
                g.DrawPath(linePen, Apath);
            }
            #endregion
            #region hsvの表示

            //色相表示
                Hsv hsv = Hsv.RGBtoHSV(pickColor);
                #endregion
        }

        private void DrawPath(GraphicsPath path, Pen pen)
        {
            Graphics g = this.CreateGraphics();
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.DrawPath(pen, Bpath);
        }

        /// <summary>
        /// All four editors lead to the same method; whichever one changes, the colour is rebuilt
        /// from all four editor values.
        /// </summary>
        private void RnumUpDown_ValueChanged(object sender, EventArgs e)
        {
                RGBupdownChanged();
        }

        private void GnumUpDown_ValueChanged(object sender, EventArgs e)
        {
                RGBupdownChanged();
        }

        private void BnumUpDown_ValueChanged(object sender, EventArgs e)
        {
                RGBupdownChanged();
        }

        private void AnumUpDown_ValueChanged(object sender, EventArgs e)
        {
            RGBupdownChanged();
        }

        /// <summary>
        /// RGBのニューメリックコントローラの値変更時に値を反映する
        /// </summary>
        private void RGBupdownChanged()
        {
            // fixHue is true while code writes the editors, so only edits made in the editors
            // themselves reach setColor.
            if (!fixHue)
                setColor(Color.FromArgb((int)alphaSpinEditor.Value, (int)redSpinEditor.Value, (int)greenSpinEditor.Value, (int)blueSpinEditor.Value));

        }

        /// <summary>
        /// Reading returns pickColor; writing goes through setColor, so the marker, rotation and
        /// editors follow.
        /// </summary>
        public Color Color
        {
            get
            {
                return pickColor;
            }
            set
            {
                this.setColor(value);
            }
        }

        /// <summary>
        /// Closes with OK; the selection is whatever pickColor holds at that moment.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Mirrors OK with DialogResult.Cancel; the designer also puts that result on the button
        /// itself.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        #region dispose
        /// <summary>
        /// Disposes the designer container when managed resources are being released, then the base
        /// form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region 生成されたコード
        /// <summary>
        /// Designer layout: positions and texts come from the form's resources, each spin editor is
        /// an integer field capped at 255 and wired to its change handler, and the form is a fixed,
        /// double-buffered dialog with OK on Enter and Cancel on Esc.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorPickerDialog));
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.redSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.greenSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.blueSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.alphaSpinEditor = new DevExpress.XtraEditors.SpinEdit();
            this.redLabel = new DevExpress.XtraEditors.LabelControl();
            this.greenLabel = new DevExpress.XtraEditors.LabelControl();
            this.blueLabel = new DevExpress.XtraEditors.LabelControl();
            this.alphaLabel = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.redSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.greenSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.blueSpinEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.alphaSpinEditor.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // redSpinEditor
            // 
            resources.ApplyResources(this.redSpinEditor, "redSpinEditor");
            this.redSpinEditor.Name = "redSpinEditor";
            this.redSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.redSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.redSpinEditor.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Bottom;
            this.redSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("redSpinEditor.Properties.Buttons"))))});
            this.redSpinEditor.Properties.IsFloatValue = false;
            this.redSpinEditor.Properties.Mask.EditMask = resources.GetString("redSpinEditor.Properties.Mask.EditMask");
            this.redSpinEditor.Properties.MaxValue = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.redSpinEditor.EditValueChanged += new System.EventHandler(this.RnumUpDown_ValueChanged);
            // 
            // greenSpinEditor
            // 
            resources.ApplyResources(this.greenSpinEditor, "greenSpinEditor");
            this.greenSpinEditor.Name = "greenSpinEditor";
            this.greenSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.greenSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.greenSpinEditor.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Bottom;
            this.greenSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("greenSpinEditor.Properties.Buttons"))))});
            this.greenSpinEditor.Properties.IsFloatValue = false;
            this.greenSpinEditor.Properties.Mask.EditMask = resources.GetString("greenSpinEditor.Properties.Mask.EditMask");
            this.greenSpinEditor.Properties.MaxValue = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.greenSpinEditor.EditValueChanged += new System.EventHandler(this.GnumUpDown_ValueChanged);
            // 
            // blueSpinEditor
            // 
            resources.ApplyResources(this.blueSpinEditor, "blueSpinEditor");
            this.blueSpinEditor.Name = "blueSpinEditor";
            this.blueSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.blueSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.blueSpinEditor.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Bottom;
            this.blueSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("blueSpinEditor.Properties.Buttons"))))});
            this.blueSpinEditor.Properties.IsFloatValue = false;
            this.blueSpinEditor.Properties.Mask.EditMask = resources.GetString("blueSpinEditor.Properties.Mask.EditMask");
            this.blueSpinEditor.Properties.MaxValue = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.blueSpinEditor.EditValueChanged += new System.EventHandler(this.BnumUpDown_ValueChanged);
            // 
            // alphaSpinEditor
            // 
            resources.ApplyResources(this.alphaSpinEditor, "alphaSpinEditor");
            this.alphaSpinEditor.Name = "alphaSpinEditor";
            this.alphaSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
            this.alphaSpinEditor.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.alphaSpinEditor.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Bottom;
            this.alphaSpinEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("alphaSpinEditor.Properties.Buttons"))))});
            this.alphaSpinEditor.Properties.IsFloatValue = false;
            this.alphaSpinEditor.Properties.Mask.EditMask = resources.GetString("alphaSpinEditor.Properties.Mask.EditMask");
            this.alphaSpinEditor.Properties.MaxValue = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.alphaSpinEditor.EditValueChanged += new System.EventHandler(this.AnumUpDown_ValueChanged);
            // 
            // redLabel
            // 
            resources.ApplyResources(this.redLabel, "redLabel");
            this.redLabel.Name = "redLabel";
            // 
            // greenLabel
            // 
            resources.ApplyResources(this.greenLabel, "greenLabel");
            this.greenLabel.Name = "greenLabel";
            // 
            // blueLabel
            // 
            resources.ApplyResources(this.blueLabel, "blueLabel");
            this.blueLabel.Name = "blueLabel";
            // 
            // alphaLabel
            // 
            resources.ApplyResources(this.alphaLabel, "alphaLabel");
            this.alphaLabel.Name = "alphaLabel";
            // 
            // ColorPickerDialog
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.alphaLabel);
            this.Controls.Add(this.blueLabel);
            this.Controls.Add(this.greenLabel);
            this.Controls.Add(this.redLabel);
            this.Controls.Add(this.alphaSpinEditor);
            this.Controls.Add(this.blueSpinEditor);
            this.Controls.Add(this.greenSpinEditor);
            this.Controls.Add(this.redSpinEditor);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ColorPickerDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(this.redSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.greenSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.blueSpinEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.alphaSpinEditor.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
