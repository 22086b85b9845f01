/*
 * A Windows Forms colour picker that draws a hue ring, a triangle inside it that rotates to face
 * the chosen hue, and three RGB slider bars with numeric boxes. A mouse press sets one of several
 * drag flags, and mouse moves go through setPosition. getColor then turns the hue angle and the
 * marker position in the triangle into pickColor. Going the other way, setColor turns an RGB
 * colour into a hue angle, a rotation matrix and a marker position, and both the Color property
 * and the numeric boxes use it. The hit-test paths for the marker and the slider thumbs are
 * rebuilt on every paint, so clicks are tested against the last drawn layout.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    public class oggColorDialog : System.Windows.Forms.Form
    {
        //パラメータ---------------------
        public System.Drawing.Color pickColor;
        /// <summary>
        /// Hue picked from the ring at the current position, before the triangle mixes in black and
        /// white; getColor and DrawPanel both refresh it from out_color.
        /// </summary>
        private Color circlePickColor = new Color();//色環の色
        private PointF circlePos = new PointF();//円環上の位置
        /// <summary>
        /// Kept in screen coordinates, already rotated by transform; getColor and setPosition undo
        /// the rotation with TransformPointInvert before comparing it with the unrotated in_tri.
        /// </summary>
        private PointF triPos = new PointF();//三角形上の位置
        /// <summary>
        /// Offset into out_color for the ring marker's outline, so the marker is drawn in the hue
        /// half the table away and stays visible against the ring.
        /// </summary>
        private const int dist = 180;//色の間隔
        /// <summary>
        /// Hue angle in whole degrees, 0 to 359 when set from the mouse; it indexes out_color and
        /// is also the rotation angle of transform. setColor takes it from the Hsv value.
        /// </summary>
        private int position = 1;
        /// <summary>
        /// The five drag flags are set in OnMouseDown and all cleared in OnMouseUp; setPosition
        /// acts on the first one that is set, in the order ring, triangle, R, G, B.
        /// </summary>
        private bool circleDrug;//円環内でドラッグしているかどうか
        private bool triDrug;//三角形内でドラッグしているかどうか
        private bool rDrug;
        private bool gDrug;
        private bool bDrug;
        private bool rHover;
        private bool gHover;
        private bool bHover;
        /// <summary>
        /// True only while setNumericControlValue writes the three boxes; RGBupdownChanged skips
        /// setColor during that time, so the write does not re-enter setColor.
        /// </summary>
        private bool fixHue;//色相工程中？
        //描画用変数--------------------
        private GraphicsPath circlePath = null;//円環(回転用・最終的な色を三角形上で指定するため，三角形上であるかどうかを判定するため)
        private GraphicsPath trianglePath = null;//三角形(色を決めるため)
        /// <summary>
        /// Tpath, Rpath, Gpath and Bpath are reset and refilled in every DrawPanel call with the
        /// marker circle and the slider thumbs as drawn, in unrotated screen coordinates.
        /// </summary>
        private GraphicsPath Tpath = new GraphicsPath();//クリック判定用
        private GraphicsPath Rpath = new GraphicsPath();
        private GraphicsPath Gpath = new GraphicsPath();
        private GraphicsPath Bpath = new GraphicsPath();
        private PathGradientBrush cirlceGb = null;
        private PathGradientBrush triangleGb = null;
        private Pen hoverPen = new Pen(Color.Black, 2);
        private Brush rgbBrush = new SolidBrush(Color.White);
        /// <summary>
        /// Rotation about center by position degrees. It is replaced with a new matrix whenever the
        /// hue changes. The triangle is drawn through it, so the hue corner points at the chosen
        /// hue.
        /// </summary>
        private Matrix transform = new Matrix();
        private PointF[] out_point;//色環外周座標
        private Color[] out_color;//色環外周色
        private PointF[] in_point;//色環内円座標
        private Color[] in_color;//色環内円色
        private PointF[] out_tri;//カバー用の三角形の座標
        private PointF[] in_tri;//描画用の座標
        private double out_radius;//色環半径
        private double in_radius;
        private PointF center;//色環と三角形の中心
        private PointF[] slidePos = new PointF[3];//スライド三角形の座標
        private float rX, rY, gX, gY, bX, bY;
        //コントロール
        private System.Windows.Forms.NumericUpDown bNumUpDown;
        private System.Windows.Forms.NumericUpDown gNumUpDown;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.NumericUpDown RnumericUpDown;
        

        //メソッド------------------------
        //初期化 代入
        public oggColorDialog()
        {
            // InitializeComponent runs first because setColor, reached through the Color setter
            // below, writes the numeric boxes it creates; Initialize runs before that because
            // setColor reads in_tri and center.
            InitializeComponent();
            Initialize();
            //色の初期化
            this.Color = Color.Yellow;
            
        }

        /// <summary>
        /// Builds the fixed geometry: 360 ring points at each of two radii around (100, 100), a
        /// six-segment hue table, and the selection triangle inscribed at radius 55. Nothing here
        /// depends on the current colour.
        /// </summary>
        private void Initialize()
        {
            this.circlePath = new GraphicsPath();
            this.trianglePath = new GraphicsPath();
            center = new PointF(100, 100);
            out_radius = 80;
            in_radius = 65;

            out_point = new PointF[360];
            out_color = new Color[360];
            in_point = new PointF[360];
            in_color = new Color[360];//色環内円色

            double rad = 0;//ラジアン
            hoverPen.LineJoin = LineJoin.Round;
            // rad is advanced at the end of each pass, so out_point[k] sits at k degrees and
            // out_color[k] comes from i = k + 1. Each 60-step span ramps one channel; for example
            // i = 30 gives (255, 30*256/60 = 128, 0), an orange at 29 degrees.
            for (int i = 1; i <= 360; i++)
            {
                out_point[i - 1] = new PointF((float)(center.X + Math.Cos(rad) * out_radius), (float)(center.Y + Math.Sin(rad) * out_radius));
                if (i < 60)
                {
                    out_color[i - 1] = Color.FromArgb(255, (i * 256) / 60, 0);
                }
                else if (i < 120)
                {
                    out_color[i - 1] = Color.FromArgb((255 - (i - 60) * 256 / 60), 255, 0);
                }
                else if (i < 180)
                {
                    out_color[i - 1] = Color.FromArgb(0, 255, (i - 120) * 256 / 60);
                }
                else if (i < 240)
                {
                    out_color[i - 1] = Color.FromArgb(0, (255 - (i - 180) * 256 / 60), 255);
                }
                else if (i < 300)
                {
                    out_color[i - 1] = Color.FromArgb(((i - 240) * 256 / 60), 0, 255);
                }
                else if (i < 360)
                {
                    out_color[i - 1] = Color.FromArgb(255, 0, (255 - (i - 300) * 256 / 60));
                }
                rad = i * (Math.PI / 180);
            }

            out_point[359] = new PointF((float)(center.X + out_radius), (float)center.Y - 1);//始まりと終わりの座標の間の隙間をなくす
            // No branch above covers i = 360, so index 359 would otherwise keep the default Color;
            // red matches index 0 and closes the sweep.
            out_color[359] = Color.FromArgb(255, 0, 0);//始まりと終わりの座標の間の隙間をなくす

            rad = 0;//ラジアン

            for (int i = 1; i <= 360; i++)
            {
                in_point[i - 1] = new PointF((float)(center.X + Math.Cos(rad) * in_radius), (float)(center.Y + Math.Sin(rad) * in_radius));
                if (i < 60)
                {
                    in_color[i - 1] = Color.FromArgb(255, (i * 256) / 60, 0);
                }
                else if (i < 120)
                {
                    in_color[i - 1] = Color.FromArgb((255 - (i - 60) * 256 / 60), 255, 0);
                }
                else if (i < 180)
                {
                    in_color[i - 1] = Color.FromArgb(0, 255, (i - 120) * 256 / 60);
                }
                else if (i < 240)
                {
                    in_color[i - 1] = Color.FromArgb(0, (255 - (i - 180) * 256 / 60), 255);
                }
                else if (i < 300)
                {
                    in_color[i - 1] = Color.FromArgb(((i - 240) * 256 / 60), 0, 255);
                }
                else if (i < 360)
                {
                    in_color[i - 1] = Color.FromArgb(255, 0, (255 - (i - 300) * 256 / 60));
                }
                rad = i * (Math.PI / 180);//ラジアン
            }
            in_color[359] = Color.FromArgb(255, 0, 0);
            circlePath.StartFigure();//内と外を同時に登録して輪を作る
            circlePath.AddPolygon(out_point);
            circlePath.AddPolygon(in_point);
            circlePath.CloseFigure();
            // The brush's surround colours are the 360 hue entries, in the same order as
            // out_point, which gives the hue sweep around the ring.
            cirlceGb = new PathGradientBrush(circlePath);
            cirlceGb.SurroundColors = out_color;
            //色選択三角形
            in_tri = new PointF[3];
            // The vertices lie at radius in_radius - 10 = 55: in_tri[0] at 0 degrees (155, 100),
            // in_tri[1] at 120 degrees below-left (about 72.5, 147.6) and in_tri[2] at -120
            // degrees above-left (about 72.5, 52.4). DrawPanel colours them hue, black and white
            // in that order, and the weights in getColor and setColor depend on this layout.
            in_tri[0] = new PointF((float)center.X + (float)(in_radius - 10), (float)center.Y);
            in_tri[1] = new PointF((float)center.X + (float)(Math.Cos(2 * Math.PI / 3) * (in_radius - 10)), (float)center.Y + (float)(Math.Sin(2 * Math.PI / 3) * (in_radius - 10)));
            in_tri[2] = new PointF((float)center.X + (float)(Math.Cos(2 * Math.PI / 3) * (in_radius - 10)), (float)center.Y - (float)(Math.Sin(2 * Math.PI / 3) * (in_radius - 10)));
            trianglePath.StartFigure();
            trianglePath.AddPolygon(in_tri);
            trianglePath.CloseFigure();

            // The same triangle at radius 62, drawn only as an outline around the coloured one.
            out_tri = new PointF[3];
            out_tri[0] = new PointF((float)(center.X + (float)(in_radius - 3)), (float)center.Y);
            out_tri[1] = new PointF((float)center.X + (float)(Math.Cos(2 * Math.PI / 3) * (in_radius - 3)), (float)center.Y + (float)(Math.Sin(2 * Math.PI / 3) * (in_radius - 3)));
            out_tri[2] = new PointF((float)center.X + (float)(Math.Cos(2 * Math.PI / 3) * (in_radius - 3)), (float)center.Y - (float)(Math.Sin(2 * Math.PI / 3) * (in_radius - 3)));

            // The marker starts on the hue corner; transform is still the identity here, so this
            // point is already in screen coordinates.
            triPos = in_tri[0];

            triangleGb = new PathGradientBrush(trianglePath);
        }

        //クリック処理
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);
            //クリックしたのが円環上か
            double distance = 0;
            distance = Math.Sqrt(Math.Pow(e.X - center.X, 2) + Math.Pow(e.Y - center.Y, 2));

            // A press strictly between the two radii, 65 and 80 pixels from center, starts a ring
            // drag and turns the triangle at once.
            if (distance > in_radius && distance < out_radius)
            {
                // Acos gives 0 to pi, and the sign is flipped for points at or above center, so
                // the angle runs in the same direction as the ring points with y pointing down.
                // Example: a press straight above center gives acos(0) = 90 degrees, negated to
                // -90, and (-90 + 360) % 360 = 270.
                double rad = Math.Acos((e.X - center.X) / distance);
                if ((e.Y - center.Y) <= 0)
                {
                    rad = -rad;
                }
                position = (int)(rad / (Math.PI / 180) + 360) % 360;
                transform = new Matrix();
                transform.RotateAt((float)(rad * 180 / Math.PI), center);
                this.Invalidate();
                circleDrug = true;
                //ドラック開始
            }

            // trianglePath is stored unrotated, so the press is turned back by the current
            // rotation before the hit test, while triPos keeps the raw screen point.
            if (trianglePath.IsVisible(this.TransformPointInvert(e.Location)))
            {
                triPos.X = e.X;
                triPos.Y = e.Y;
                this.Invalidate();
                triDrug = true;
                //ドラック開始
            }

            // Tpath is the marker circle from the last paint; it can reach slightly past the
            // triangle edge, and a press on it still starts a triangle drag.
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

            // Runs after every press, whichever part was hit, recomputing pickColor from position
            // and triPos.
            getColor();//色の取得
        }

        //マウスボタンを離した時
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);
            circleDrug = false;
            triDrug = false;
            rDrug = false;
            gDrug = false;
            bDrug = false;
        }

        //マウス移動時
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            // While the left button is down, the drag flags decide what moves, and setPosition
            // reads the cursor itself instead of e. With no button down, only the thumbs' hover
            // flags change, and DrawPanel uses them to pick hoverPen.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                setPosition();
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
                this.Invalidate();
            }
        }

        /// <summary>
        /// 円環状と掴んだ三角形上の位置を決定する
        /// </summary>
        private void setPosition()
        {
            // The cursor is read fresh and mapped to client coordinates, the same space that
            // center and the hit-test paths use.
            PointF p = (PointF)this.PointToClient(Cursor.Position);

            if (circleDrug)
            {
                double rad = 0;
                double distance = 0;
                distance = Math.Sqrt(Math.Pow(p.X - center.X, 2) + Math.Pow(p.Y - center.Y, 2));
                // A cursor exactly on center has no direction, so the move is ignored rather than
                // dividing by zero.
                if (distance == 0)
                {
                    return;
                }
                rad = Math.Acos((p.X - center.X) / distance);
                if ((p.Y - center.Y) <= 0)
                {
                    rad = -rad;
                }
                position = (int)(rad / (Math.PI / 180) + 360) % 360;
                // The marker is turned back with the old matrix and forward with the new one. This
                // keeps its place relative to the triangle while the triangle rotates to the new
                // hue.
                triPos = TransformPointInvert(triPos);
                //変形行列作成
                transform = new Matrix();
                transform.RotateAt((float)(rad * 180 / Math.PI), center);

                triPos = TransformPoint(triPos);//positionを修正

                getColor();
            }
            else if (triDrug)
            {
                // mtri is the triangle as drawn. For each edge A-B the code solves center + s*(p -
                // center) = B + t*(A - B). If the crossing lies on the edge (t in 0..1) and
                // between center and the cursor (s in 0..1), the cursor is beyond that edge, and
                // the marker is pulled back to the crossing; otherwise it follows the cursor.
                PointF[] mtri = new PointF[3];
                for (int i = 0; i < 3; i++)
                {
                    mtri[i] = TransformPoint(in_tri[i]);
                }
                triPos.X = p.X;
                triPos.Y = p.Y;
                double dx = mtri[1].X - center.X;
                double dy = mtri[1].Y - center.Y;
                // If the cursor direction is parallel to the edge, d is 0 and s and t become
                // infinite or NaN in double arithmetic; every comparison below then fails and that
                // edge is skipped.
                double d = (p.X - center.X) * (mtri[0].Y - mtri[1].Y) - (p.Y - center.Y) * (mtri[0].X - mtri[1].X);
                double s = ((mtri[0].Y - mtri[1].Y) * dx - (mtri[0].X - mtri[1].X) * dy) / d;
                double t = ((p.Y - center.Y) * dx - (p.X - center.X) * dy) / d;
                if (s >= 0 && s <= 1 && t >= 0 && t <= 1)
                {
                    triPos.X = center.X + (float)s * (p.X - center.X);
                    triPos.Y = center.Y + (float)s * (p.Y - center.Y);
                }
                dx = mtri[2].X - center.X;
                dy = mtri[2].Y - center.Y;
                d = (p.X - center.X) * (mtri[0].Y - mtri[2].Y) - (p.Y - center.Y) * (mtri[0].X - mtri[2].X);
                s = ((mtri[0].Y - mtri[2].Y) * dx - (mtri[0].X - mtri[2].X) * dy) / d;
                t = ((p.Y - center.Y) * dx - (p.X - center.X) * dy) / d;
                if (s >= 0 && s <= 1 && t >= 0 && t <= 1)
                {
                    triPos.X = center.X + (float)s * (p.X - center.X);
                    triPos.Y = center.Y + (float)s * (p.Y - center.Y);
                }
                dx = mtri[2].X - center.X;
                dy = mtri[2].Y - center.Y;
                d = (p.X - center.X) * (mtri[1].Y - mtri[2].Y) - (p.Y - center.Y) * (mtri[1].X - mtri[2].X);
                s = ((mtri[1].Y - mtri[2].Y) * dx - (mtri[1].X - mtri[2].X) * dy) / d;
                t = ((p.Y - center.Y) * dx - (p.X - center.X) * dy) / d;
                if (s >= 0 && s <= 1 && t >= 0 && t <= 1)
                {
                    triPos.X = center.X + (float)s * (p.X - center.X);
                    triPos.Y = center.Y + (float)s * (p.Y - center.Y);
                }
                getColor();
            }
            else if (rDrug)
            {
                // Inverse of the thumb placement in DrawPanel (x = 222 + value / 2): a cursor at x
                // = 286 gives (286 - 222) * 2 = 128. The result is clamped to 0..255 before it
                // becomes a channel.
                int r = ((int)(p.X - 222)) * 2;
                if (r < 0)
                {
                    r = 0;
                }
                else if (r > 255)
                {
                    r = 255;
                }
                // The other two channels come from pickColor, so only red changes; setColor
                // repositions the ring and marker to match.
                setColor(Color.FromArgb(r, pickColor.G, pickColor.B));
                RnumericUpDown.Value = r;
                RnumericUpDown.Refresh();
            }
            else if (gDrug)
            {
                int g = ((int)(p.X - 222)) * 2;
                if (g < 0)
                {
                    g = 0;
                }
                else if (g > 255)
                {
                    g = 255;
                }
                setColor(Color.FromArgb(pickColor.R, g, pickColor.B));
                gNumUpDown.Value = g;
                gNumUpDown.Refresh();
            }
            else if (bDrug)
            {
                int b = ((int)(p.X - 222)) * 2;
                if (b < 0)
                {
                    b = 0;
                }
                else if (b > 255)
                {
                    b = 255;
                }
                setColor(Color.FromArgb(pickColor.R, pickColor.G, b));
                bNumUpDown.Value = b;
                bNumUpDown.Refresh();
            }
        }

        /// <summary>
        /// 変形行列が適用されたポイントの元の場所を返す
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        private PointF TransformPointInvert(PointF p)
        {
            PointF[] pa = new PointF[1] { new PointF() };
            Matrix m = new Matrix();

            // Works on a clone, so inverting leaves transform itself unchanged for drawing and
            // later mapping.
            m = transform.Clone();
            m.Invert();

            pa[0] = p;
            m.TransformPoints(pa);
            return pa[0];
        }

        /// <summary>
        /// 座標を回転行列を用いて変形する
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        private PointF TransformPoint(PointF p)
        {
            PointF[] pa = new PointF[1] { new PointF() };

            // TransformPoints works on arrays, so the single point goes through a one-element
            // array and is read back.
            pa[0] = p;
            transform.TransformPoints(pa);
            return pa[0];
        }

        /// <summary>
        /// 色決めて 三角形，数値入力コントロール更新
        /// </summary>
        /// <returns></returns>
        private Color getColor()
        {
            int r, g, b;
            circlePickColor = out_color[position % 360];
            PointF p = triPos;

            // The weights are computed in the unrotated triangle, where in_tri[1] (black) and
            // in_tri[2] (white) share an x, and in_tri[0] (hue) lies to the right.
            p = TransformPointInvert(triPos);

            // w is the side length, about 95.3. The sum is constant along lines parallel to the
            // black-hue side, so d1 is the white weight: 1 at the white corner and 0 along that
            // side. Example: at in_tri[0], 47.6 + 82.5 / sqrt(3) = 95.3, so d1 = 1 - 1 = 0.
            double w = in_tri[1].Y - in_tri[2].Y;
            float d1 = (p.Y - in_tri[2].Y) + (float)((1 / Math.Sqrt(3)) * (p.X - in_tri[2].X));
            
            d1 = 1 - (d1 / (float)w);//３頂点から，任意点までの距離

            if (d1 < 0)//上の頂点y
            {
                d1 = 0;
            }

            // d2 is the hue weight: 1 at in_tri[0] and 0 on the black-white side, with w = 155 -
            // 72.5 = 82.5.
            w = (in_tri[0].X - in_tri[1].X);
            float d2 = 1 - (in_tri[0].X - p.X) / (float)w;

            // Each channel is hue * d2 plus white * d1. The black corner gives 0, the white corner
            // 255 and the hue corner the ring colour; the midpoint of the white-hue side on red
            // gives (255, 127, 127). Sums above 255 are capped below.
            r = (int)((circlePickColor.R * d2) + (d1 * 255));
            g = (int)((circlePickColor.G * d2) + (d1 * 255));
            b = (int)((circlePickColor.B * d2) + (d1 * 255));

            if (r > 255) { r = 255; }
            if (g > 255) { g = 255; }
            if (b > 255) { b = 255; }

            pickColor = Color.FromArgb(r, g, b);

            // Goes through the fixHue guard, so updating the boxes does not call back into
            // setColor.
            setNumericControlValue();

            return pickColor;
        }

        /// <summary>
        /// Inverse of getColor: places the ring angle and the marker for an RGB colour, and keeps c
        /// exactly as pickColor rather than recomputing it from the marker.
        /// </summary>
        private void setColor(Color c)
        {
            Hsv myHsv = Hsv.RGBtoHSV(c);


            pickColor = c;

            double BCdistance = (in_tri[1].Y - in_tri[2].Y);
            // The code uses H as the degree angle for position and the rotation, and V and S on a
            // 0 to 255 scale.
            position = myHsv.H;
            //まずは情報を得る
            double h1 = (float)(myHsv.V / 255.0) * BCdistance;//点Aからのh1
            double h2 = (float)(myHsv.S / 255.0) * h1;//h1からのh2
            double BCY = (float)(in_tri[1].Y - h1);


            //変形行列作成
            transform = new Matrix();
            // The matrix is replaced before triPos is mapped, so the marker is rotated by the new
            // hue.
            transform.RotateAt((float)position, center);

            triPos.Y = (float)(BCY + (h2 / 2.0));
            triPos.X = (float)(in_tri[1].X + h2 * Math.Sqrt(3) / 2);

            triPos = TransformPoint(triPos);//positionを修正

            setNumericControlValue();

            this.Invalidate();
        }

        private void setNumericControlValue()
        {
            // The channels of pickColor are already 0 to 255, which fits the boxes' Maximum of
            // 255.
            fixHue = true;
            this.RnumericUpDown.Value = pickColor.R;
            this.gNumUpDown.Value = pickColor.G;
            this.bNumUpDown.Value = pickColor.B;
            this.RnumericUpDown.Refresh();
            this.gNumUpDown.Refresh();
            this.bNumUpDown.Refresh();
            fixHue = false;
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawPanel(e.Graphics);
        }

        private void DrawPanel(Graphics g)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // getColor reads circlePickColor, which is assigned here and in getColor from position. The % 360
            // folds a position of 360 back into the table.
            circlePickColor = out_color[position % 360];

            // The triangle and its outlines are drawn through the hue rotation; the transform is
            // reset before the ring, which is never rotated.
            g.Transform = transform;

            //三角形描画
            Color[] surroundColors = { circlePickColor, Color.Black, Color.White };
            ColorBlend clrBlend = new ColorBlend();
            triangleGb.SurroundColors = surroundColors;
            triangleGb.CenterColor = Color.FromArgb((circlePickColor.R + 255) / 3, (circlePickColor.G + 255) / 3, (circlePickColor.B + 255) / 3);
            g.FillPath(triangleGb, trianglePath);
            g.DrawPath(Pens.Gray, trianglePath);
            g.DrawPolygon(Pens.Gray, out_tri);//コントローラ
            g.ResetTransform();
            //色環描画
            g.FillPath(cirlceGb, circlePath);
            g.DrawPath(Pens.Black, circlePath);
            //colorRing描画
            g.DrawEllipse(Pens.Gray, center.X - (float)out_radius - 3, center.Y - (float)out_radius - 3, (float)(out_radius + 3) * 2, (float)(out_radius + 3) * 2);
            g.DrawEllipse(Pens.Gray, center.X - (float)in_radius + 3, center.Y - (float)in_radius + 3, (float)(in_radius - 3) * 2, (float)(in_radius - 3) * 2);
            //マウスポインタ描画
            double r = position * (Math.PI / 180);
            Pen marker;
            circlePos.X = center.X + (float)((in_radius + 8) * Math.Cos(r));
            circlePos.Y = center.Y + (float)((in_radius + 8) * Math.Sin(r));
            marker = new Pen(out_color[(position + dist) % 360], 3);
            g.DrawEllipse(marker, circlePos.X - 5, circlePos.Y - 5, 10, 10);
            //三角形マーカ描画
            Tpath.Reset();//クリック判定用のパスを描く
            Tpath.StartFigure();
            Tpath.AddEllipse(triPos.X - 5, triPos.Y - 5, 10, 10);
            Tpath.CloseFigure();
            g.DrawPath(new Pen(Color.Gray, 3), Tpath);
            Pen borderPen;

            // Swatch of the current pickColor, 50 pixels square at (200, 20).
            g.FillRectangle(new SolidBrush(pickColor), 200, 20, 50, 50);

            borderPen = Pens.Gray;
            g.DrawRectangle(borderPen, 200, 20, 50, 50);

            Point p = new Point(220, 80);
            int wd = 128;
            int ht = 10;

            borderPen = Pens.Gray;
            LinearGradientBrush lgb;
            //R
            lgb = new LinearGradientBrush(new Point(0, 0), new Point(200, 0), Color.FromArgb(0, pickColor.G, pickColor.B), Color.FromArgb(255, pickColor.G, pickColor.B));
            g.FillRectangle(lgb, p.X + 2, p.Y + 2, wd, ht);
            g.DrawRectangle(borderPen, p.X, p.Y, wd + 4, ht + 4);

            // The thumb's x is 222 + value / 2, so 0..255 maps to 222..349.5, and setPosition
            // inverts this while dragging. The thumb is a small triangle with its tip at (rX, rY),
            // just under the bar, pointing up.
            rX = (222) + ((float)pickColor.R / 2);
            rY = (p.Y) + ht + 4;

            this.slidePos[0] = new PointF(rX, rY);
            this.slidePos[1] = new PointF(rX - 5, rY + 8);
            this.slidePos[2] = new PointF(rX + 5, rY + 8);
            this.Rpath.Reset();
            this.Rpath.StartFigure();
            this.Rpath.AddPolygon(this.slidePos);
            this.Rpath.CloseFigure();

            // The outline switches to hoverPen while the pointer is over the thumb or the thumb is
            // being dragged.
            if (this.rHover || this.rDrug)
            {
                borderPen = this.hoverPen;
            }
            else
            {
                borderPen = Pens.Gray;
            }

            g.FillPath(this.rgbBrush, this.Rpath);
            g.DrawPath(borderPen, this.Rpath);


            //G
            borderPen = Pens.Gray;
            lgb = new LinearGradientBrush(new Point(0, 0), new Point(200, 0), Color.FromArgb(pickColor.R, 0, pickColor.B), Color.FromArgb(pickColor.R, 255, pickColor.B));
            g.FillRectangle(lgb, p.X + 2, p.Y + ht + 22, wd, ht);
            g.DrawRectangle(borderPen, p.X, p.Y + ht + 20, wd + 4, ht + 4);

            gX = (222) + ((float)pickColor.G / 2);
            gY = (p.Y) + ht + 34;

            this.slidePos[0] = new PointF(gX, gY);
            this.slidePos[1] = new PointF(gX - 5, gY + 8);
            this.slidePos[2] = new PointF(gX + 5, gY + 8);
            this.Gpath.Reset();
            this.Gpath.StartFigure();
            this.Gpath.AddPolygon(this.slidePos);
            this.Gpath.CloseFigure();

            if (this.gHover || this.gDrug)
            {
                borderPen = this.hoverPen;
            }
            else
            {
                borderPen = Pens.Gray;
            }


            g.FillPath(this.rgbBrush, this.Gpath);
            g.DrawPath(borderPen, this.Gpath);

            //B
            borderPen = Pens.Gray;
            lgb = new LinearGradientBrush(new Point(0, 0), new Point(200, 0), Color.FromArgb(pickColor.R, pickColor.G, 0), Color.FromArgb(pickColor.R, pickColor.G, 255));
            g.FillRectangle(lgb, p.X + 2, p.Y + ht + 42, wd, ht);
            g.DrawRectangle(borderPen, p.X, p.Y + ht + 40, wd + 4, ht + 4);

            bX = (222) + ((float)pickColor.B / 2);
            bY = (p.Y) + ht + 64;

            this.slidePos[0] = new PointF(bX, bY);
            this.slidePos[1] = new PointF(bX - 5, bY + 8);
            this.slidePos[2] = new PointF(bX + 5, bY + 8);
            this.Bpath.Reset();
            this.Bpath.StartFigure();
            this.Bpath.AddPolygon(this.slidePos);
            this.Bpath.CloseFigure();

            if (this.bHover || this.bDrug)
            {
                borderPen = this.hoverPen;
            }
            else
            {
                borderPen = Pens.Gray;
            }


            g.FillPath(this.rgbBrush, this.Bpath);
            g.DrawPath(borderPen, this.Bpath);

            Hsv h = Hsv.RGBtoHSV(pickColor);
        }

        private void DrawPath(System.Drawing.Drawing2D.GraphicsPath path, System.Drawing.Pen pen)
        {
            Graphics g = this.CreateGraphics();
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.DrawPath(pen, path);
        }
        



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

        /// <summary>
        /// All three boxes share this path. A user edit rebuilds the colour from the three current
        /// values, while writes made by setNumericControlValue are skipped because fixHue is set.
        /// </summary>
        private void RGBupdownChanged()
        {
            if (!fixHue)
            {
                setColor(Color.FromArgb((int)RnumericUpDown.Value, (int)gNumUpDown.Value, (int)bNumUpDown.Value));
            }
        }

        /// <summary>
        /// Setting the colour positions the ring, triangle and marker through setColor; reading it
        /// returns pickColor.
        /// </summary>
        public Color Color
        {
            get
            {
                return pickColor;
            }
            set
            {
                setColor(value);
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // With the result set to OK before closing, a caller of ShowDialog can tell acceptance
            // apart and then read Color.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        
        /// <summary>
        /// 使ってたリソースの解放
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// コンポーネント
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(oggColorDialog));
            this.bNumUpDown = new System.Windows.Forms.NumericUpDown();
            this.gNumUpDown = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.RnumericUpDown = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.bNumUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gNumUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RnumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // bNumUpDown
            // 
            resources.ApplyResources(this.bNumUpDown, "bNumUpDown");
            this.bNumUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.bNumUpDown.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.bNumUpDown.Name = "bNumUpDown";
            this.bNumUpDown.ValueChanged += new System.EventHandler(this.BnumUpDown_ValueChanged);
            // 
            // gNumUpDown
            // 
            resources.ApplyResources(this.gNumUpDown, "gNumUpDown");
            this.gNumUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.gNumUpDown.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.gNumUpDown.Name = "gNumUpDown";
            this.gNumUpDown.ValueChanged += new System.EventHandler(this.GnumUpDown_ValueChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // RnumericUpDown
            // 
            resources.ApplyResources(this.RnumericUpDown, "RnumericUpDown");
            this.RnumericUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.RnumericUpDown.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.RnumericUpDown.Name = "RnumericUpDown";
            this.RnumericUpDown.ValueChanged += new System.EventHandler(this.RnumUpDown_ValueChanged);
            // 
            // oggColorDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.RnumericUpDown);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.bNumUpDown);
            this.Controls.Add(this.gNumUpDown);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.DoubleBuffered = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "oggColorDialog";
            this.ShowIcon = false;
            ((System.ComponentModel.ISupportInitialize)(this.bNumUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gNumUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RnumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }//クラス終了
}
