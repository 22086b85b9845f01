/*
 * Wraps one GDI+ GraphicsPath and forwards nearly every call to it. Every constructor creates that
 * path, and the GraphicsPath property exposes it. On top of the wrapper it adds super-ellipse and
 * superformula outlines. AddSuperEllipse and AddSuperFormula sample points along a swept angle and
 * append them as one cardinal curve. They use the static getSuperEllipsePoint and
 * getSuperFormulaPoint to map each angle to a pixel inside the given rectangle. All drawing state
 * lives in the wrapped path, so Dispose, Clone and the property setter decide which path later
 * calls act on.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace MikuMikuMoving
{
    /// <summary>
    /// GraphicsPathの便利なラッパー
    /// </summary>
    public class CaptionGraphicsPath
    {
        /// <summary>
        /// ラップするGraphicsPath
        /// </summary>
        private GraphicsPath path;

        #region コンストラクタ
        private void Initialize()
        {
        }

        /// <summary>
        /// 角を丸くした四角を作るメソッド
        /// 角丸・円弧・扇
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="startAngle"></param>
        /// <param name="sweepAngle"></param>
        /// <param name="curvature"></param>
        public void AddRoundBox(Rectangle rect,float startAngle,float sweepAngle,int curvature)
        {
            //-360°～360°に収める
            startAngle %= 360f;
            
        }

        /// <summary>
        /// 超楕円やスーパーエリプスやスーパー長方形を描く関数
        /// スーパーエリプス
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="startAngle"></param>
        /// <param name="sweepAngle"></param>
        /// <param name="em">指数の値。値が大きくなるほど角ばった曲線になる</param>
        public void AddSuperEllipse(Rectangle rect, float startAngle, float sweepAngle,float em)
        {
            int width = 90;

            int length;

            //1ラジアンあたり90ピクセルが隣りあうようになるように(ラジアン)
            double I = 2.0 * Math.PI / Math.Min(Math.Max(rect.Width, rect.Height)/2, width);

            //描く点の数を得る
            length = Math.Max(1, (int)Math.Abs(Math.PI * (sweepAngle / 180.0) / I));

            //始点
            double begina = Math.PI * (startAngle / 180.0);

            //終点
            double enda = begina + Math.PI * (sweepAngle / 180.0);

            // One extra slot holds the exact end angle, which the fixed-size steps generally miss.
            // Because length is at least 1, the array always has at least two points for AddCurve.
            Point[] points = new Point[length+1];

            for (int i = 0; i < length; i++)
            {
                // Math.Sign(sweepAngle) makes the steps run backwards for a negative sweep. The
                // angle passed on is in radians, unlike the degrees the caller supplies.
                points[i] = getSuperEllipsePoint(rect, begina + Math.Sign(sweepAngle) * I * i, em);
            }

            //一応終点に注意
            points[length] = getSuperEllipsePoint(rect, enda,em);

            // The samples become one cardinal spline in the wrapped path, so the outline is
            // smoothed between samples instead of being joined by straight lines.
            path.AddCurve(points);
        }

        /// <summary>
        /// スーパーエリプス上の点を探すのに使える関数
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="angle">角度(ラジアン)</param>
        /// <param name="em"></param>
        /// <returns></returns>
        public static Point getSuperEllipsePoint(Rectangle rect, double angle,double em)
        {
            int x, y;

            //値の取得に必要

            double cosangle = Math.Cos(angle);

            // Rescales the direction by the rect's aspect ratio. On a 200x100 rect, 45° becomes
            // atan(2) ≈ 63.4° before the curve is evaluated. Atan only returns values between -90°
            // and 90°, so this step alone loses the left half.
            angle = Math.Atan(rect.Width * Math.Tan(angle) / rect.Height);

            //-180度～180度に変更
            if (cosangle < 0)
            { 
                // A negative original cosine means the input pointed left, and adding π restores
                // that half. The resulting angle lies between -90° and 270°.
                angle += Math.PI;
            }

            // cosangle and sinangle now hold a direction vector stretched by the rect's width and
            // height. Only their signs and their ratio are used below.
            cosangle = Math.Cos(angle) * rect.Width;
            double sinangle = Math.Sin(angle) * rect.Height;

            // a and b are the half-width and half-height, the semi-axes in |x/a|^em + |y/b|^em =
            // 1.
            double a = rect.Width / 2.0;
            double b = rect.Height / 2.0;

            //キッチリ求める
            double cx = Math.Sign(cosangle) * Math.Pow(1.0/(1.0 / Math.Pow(a, em) + Math.Pow(Math.Abs(sinangle / cosangle), em) / Math.Pow(b, em)), 1.0/em);

            // cx is where the ray y = x·(sinangle/cosangle) meets the curve. Substituting gives
            // |x|^em·(1/a^em + |t|^em/b^em) = 1, which is solved for x and then rounded up to a
            // whole pixel. Example: a 100x100 rect, angle 0 and em 2 give a = b = 50 and cx = 50.
            x = (int)Math.Ceiling(cx);

            // y is taken from the curve equation using cx rather than from the ratio, and carries
            // the sign of sinangle. Abs keeps the base of the root non-negative. In the 100x100
            // example, sinangle is 0, so y = 0.
            y = Math.Sign(sinangle) * (int)Math.Ceiling(Math.Pow(Math.Abs(1-Math.Pow(Math.Abs(cx/a),em)),1.0/em) * b);

            // Offsets from the rect's center, found with integer division. The 100x100 example at
            // the origin therefore returns (100, 50).
            return new Point(rect.X + rect.Width/2 + x, rect.Y + rect.Height/2 + y);

        }

        /// <summary>
        /// スーパーフォーミュラなどを描くメソッド
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="startAngle"></param>
        /// <param name="sweepAngle"></param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="m"></param>
        /// <param name="n1"></param>
        /// <param name="n2"></param>
        /// <param name="n3"></param>
        public void AddSuperFormula(Rectangle rect, float startAngle, float sweepAngle, double a,double b,double m,double n1,double n2,double n3)
        {
            // Samples the sweep exactly as AddSuperEllipse does, with the same step I, point count
            // and exact end point. The only difference is that each angle is mapped through
            // getSuperFormulaPoint with the six shape parameters.
            int width = 90;

            int length;

            //1ラジアンあたり90ピクセルが隣りあうようになるように(ラジアン)
            double I = 2.0 * Math.PI / Math.Min(Math.Max(rect.Width, rect.Height) / 2, width);

            //描く点の数を得る
            length = Math.Max(1, (int)Math.Abs(Math.PI * (sweepAngle / 180.0) / I));

            //始点
            double begina = Math.PI * (startAngle / 180.0);

            //終点
            double enda = begina + Math.PI * (sweepAngle / 180.0);

            Point[] points = new Point[length+1];

            for (int i = 0; i < length; i++)
            {
                // As in AddSuperEllipse, the sign of sweepAngle sets the stepping direction, and
                // angles are in radians.
                points[i] = getSuperFormulaPoint(rect, begina + Math.Sign(sweepAngle) * I * i, a,b,m,n1,n2,n3);
            }

            // The final point uses the exact end angle, so the curve ends where the sweep says.
            points[length] = getSuperFormulaPoint(rect, enda, a, b, m, n1, n2, n3);

            path.AddCurve(points);

        }

        /// <summary>
        /// スーパーフォーミュラ上の点を探すメソッド
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="angle">角度</param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="m"></param>
        /// <param name="n1"></param>
        /// <param name="n2"></param>
        /// <param name="n3"></param>
        public static Point getSuperFormulaPoint(Rectangle rect,double angle,double a,double b,double m,double n1,double n2,double n3)
        {
            //値の取得に必要

            double cosangle = Math.Cos(angle);

            // Uses the same aspect-ratio rescaling and left-half correction as
            // getSuperEllipsePoint, so angle ends between -90° and 270°.
            angle = Math.Atan(rect.Width * Math.Tan(angle) / rect.Height);

            //-180度～180度に変更
            if (cosangle < 0)
            {
                angle += Math.PI;
            }

            //スーパーフォーミュラ
            double cm = Math.Cos((angle) * m / 4.0);
            double sm = Math.Sin((angle) * m / 4.0);
            // r is the superformula radius (|cos(mθ/4)/a|^n2 + |sin(mθ/4)/b|^n3)^(-1/n1). Example:
            // a = b = 1, m = 0 and a positive n3 give cm = 1, sm = 0 and r = 1 for any n1. The
            // result is then the ellipse inscribed in rect.
            double r = Math.Pow(Math.Pow(Math.Abs(cm / a), n2) + Math.Pow(Math.Abs(sm / b), n3), -1.0 / n1);

            int x, y;

            // r scales the unit direction by the half-width and half-height. So r = 1 reaches the
            // rect's edge along the axes, and r > 1 goes past it. Both coordinates are rounded up.
            x = (int)Math.Ceiling(r * Math.Cos(angle) * rect.Width / 2.0);
            y = (int)Math.Ceiling(r * Math.Sin(angle) * rect.Height / 2.0);

            // The point is placed relative to the rect's center, computed with integer division of
            // width and height.
            return new Point(rect.X+rect.Width/2 + x, rect.Y+rect.Height / 2 + y);

        }

        /// <summary>
        /// Each constructor builds a new wrapped GraphicsPath from its arguments and then runs
        /// Initialize.
        /// </summary>
        public CaptionGraphicsPath() 
		{ 
			path = new GraphicsPath();
            Initialize();
		}

		public CaptionGraphicsPath(FillMode fillMode) 
		{ 
			path = new GraphicsPath(fillMode);
            Initialize();
        }
        
        /// <summary>
        /// Each point is paired with the GDI+ path-type byte at the same index of types.
        /// </summary>
        public CaptionGraphicsPath(Point[] pts, byte[] types) 
		{
			path = new GraphicsPath(pts, types);
            Initialize();
        }
        
        public CaptionGraphicsPath(PointF[] pts, byte[] types) 
		{ 
			path = new GraphicsPath(pts, types);
            Initialize();
        }

        public CaptionGraphicsPath(Point[] pts, byte[] types, FillMode fillMode) 
		{ 
			path = new GraphicsPath(pts, types, fillMode);
            Initialize();
        }

        public CaptionGraphicsPath(PointF[] pts, byte[] types, FillMode fillMode) 
		{ 
			path = new GraphicsPath(pts, types, fillMode);
            Initialize();
        }
        #endregion

        #region メソッド

        #region Arc
        /// <summary>
        /// The Arc overloads append an arc of the ellipse bounded by the rectangle. Angles are in
        /// degrees, measured clockwise from the x-axis, unlike the radians used by the point
        /// helpers above.
        /// </summary>
        public void AddArc(Rectangle rect, float startAngle, float sweepAngle) 
        {
            path.AddArc(rect, startAngle, sweepAngle);
            
        }
        
        public void AddArc(RectangleF rect, float startAngle, float sweepAngle) 
        {
            path.AddArc(rect, startAngle, sweepAngle);
        }

        /// <summary>
        /// 円弧
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="startAngle"></param>
        /// <param name="sweepAngle"></param>
        public void AddArc(float x, float y, float width, float height, float startAngle, float sweepAngle) { 
            path.AddArc(x, y, width, height, startAngle, sweepAngle);

		}

        /// <summary>
        /// 円弧
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="startAngle"></param>
        /// <param name="sweepAngle"></param>
        public void AddArc(int x, int y, int width, int height, float startAngle, float sweepAngle) { 
            path.AddArc(x, y, width, height, startAngle, sweepAngle);

        }
        #endregion

        #region Bezier
        /// <summary>
        /// The Bezier overloads append one cubic segment from pt1 to pt4, with pt2 and pt3 as
        /// control points.
        /// </summary>
        public void AddBezier(Point pt1,Point pt2,Point pt3,Point pt4) 
        { 
            path.AddBezier(pt1,pt2,pt3,pt4);
        }

		public void AddBezier(PointF pt1, PointF pt2, PointF pt3, PointF pt4) 
		{ 
			path.AddBezier(pt1, pt2, pt3, pt4);
        }

        public void AddBezier(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4) 
		{ 
			path.AddBezier(x1, y1, x2, y2, x3, y3, x4, y4);
        }

		public void AddBezier(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4) 
		{ 
			path.AddBezier(x1, y1, x2, y2, x3, y3, x4, y4);
        }

		/// <summary>
		/// AddBeziers expects a start point followed by three points for each segment, so 4, 7, 10
		/// … points. params lets callers list them inline.
		/// </summary>
		public void AddBeziers(params Point[] points) 
		{ 
			path.AddBeziers(points);
        }

		public void AddBeziers(PointF[] points) 
		{ 
			path.AddBeziers(points);
		}
        #endregion

        #region Curves
        /// <summary>
        /// Closed curves join the last point back to the first. The AddClosedCure overloads also
        /// pass a tension, where 0 gives straight segments.
        /// </summary>
        public void AddClosedCurve(Point[] points) 
        {
			path.AddClosedCurve(points);
        }

		public void AddClosedCurve(PointF[] points) 
		{ 
			path.AddClosedCurve(points);
        }

		public void AddClosedCure(Point[] points, float tension) 
		{ 
			path.AddClosedCurve(points, tension);
        }

		public void AddClosedCure(PointF[] points, float tension) 
		{ 
			path.AddClosedCurve(points, tension);
        }

		public void AddCurve(Point[] points) 
		{ 
			path.AddCurve(points);
        }

		public void AddCurve(PointF[] points) 
		{ 
			path.AddCurve(points);
		}

		public void AddCurve(Point[] points, float tension) 
		{ 
			path.AddCurve(points, tension);
        }

		public void AddCurve(PointF[] points, float tension) 
		{ 
			path.AddCurve(points, tension);
        }

		/// <summary>
		/// Draws only numberOfSegments segments, starting at points[offset].
		/// </summary>
		public void AddCurve(Point[] points, int offset, int numberOfSegments, float tension) 
		{ 
			path.AddCurve(points, offset, numberOfSegments, tension);
        }

		public void AddCurve(PointF[] points, int offset, int numberOfSegments, float tension) 
		{ 
			path.AddCurve(points, offset, numberOfSegments, tension);
        }
        #endregion

        #region Ellipse
        public void AddEllipse(Rectangle rect) 
		{
			path.AddEllipse(rect);
        }

		public void AddEllipse(RectangleF rect) 
		{ 
			path.AddEllipse(rect);
        }

		public void AddEllipse(float x, float y, float width, float height) 
		{ 
			path.AddEllipse(x, y, width, height);
        }
        
        public void AddEllipse(int x, int y, int width, int height) 
		{ 
			path.AddEllipse(x, y, width, height);
		}
        #endregion

        #region Line
        public void AddLine(Point pt1, Point pt2) 
		{ 
			path.AddLine(pt1, pt2);
        }

		public void AddLine(PointF pt1, PointF pt2) 
		{
			path.AddLine(pt1, pt2);
        }

		public void AddLine(float x1, float y1, float x2, float y2) 
		{ 
			path.AddLine(x1, y1, x2, y2);
        }

		public void AddLine(int x1, int y1, int x2, int y2) 
		{ 
			path.AddLine(x1, y1, x2, y2);
		}
        #endregion
                
        #region Lines
        public void AddLines(Point[] points) 
		{ 
			path.AddLines(points);
        }

		public void AddLines(PointF[] points) 
		{
			path.AddLines(points);
		}
        #endregion

		/// <summary>
		/// When connect is true, the first figure of addingPath is joined to the last figure of
		/// this path.
		/// </summary>
		public void AddPath(GraphicsPath addingPath, bool connect) 
		{
			path.AddPath(addingPath, connect);
        }

        #region Pie
        public void AddPie(Rectangle rect, float startAngle, float sweepAngle) 
		{
			path.AddPie(rect, startAngle, sweepAngle);
        }

		public void AddPie(float x, float y, float width, float height, float startAngle, float sweepAngle) 
		{ 
			path.AddPie(x, y, width, height, startAngle, sweepAngle);
        }

		public void AddPie(int x, int y, int width, int height, float startAngle, float sweepAngle) 
		{ 
			path.AddPie(x, y, width, height, startAngle, sweepAngle);
		}
        #endregion
        
        #region Polygon
        public void AddPolygon(Point[] points) 
		{ 
			path.AddPolygon(points);
        }

		public void AddPolygon(PointF[] points) 
		{
			path.AddPolygon(points);
		}
        #endregion
        
        #region Rectangle
        public void AddRectangle(Rectangle rect) 
		{ 
			path.AddRectangle(rect);
        }

		public void AddRectangle(RectangleF rect) 
		{
			path.AddRectangle(rect);
        }
        #endregion

        #region Rectangles
        public void AddRectangles(Rectangle[] rects) 
		{ 
			path.AddRectangles(rects);
        }

		public void AddRectangles(RectangleF[] rects) 
		{
			path.AddRectangles(rects);
		}
        #endregion

        #region AddString
        /// <summary>
        /// style is an int, so callers pass a FontStyle value cast to int. emSize is the em height
        /// in world units.
        /// </summary>
        public void AddString(string s, FontFamily family, int style, float emSize, Point origin, StringFormat format) 
		{ 
			path.AddString(s, family, style, emSize, origin, format);
        }

		public void AddString(string s, FontFamily family, int style, float emSize, PointF origin, StringFormat format) 
		{ 
			path.AddString(s, family, style, emSize, origin, format);
        }

		public void AddString(string s, FontFamily family, int style, float emSize, Rectangle layoutRect, StringFormat format) 
		{ 
			path.AddString(s, family, style, emSize, layoutRect, format);
        }

		public void AddString(string s, FontFamily family, int style, float emSize, RectangleF layoutRect, StringFormat format) 
		{ 
			path.AddString(s, family, style, emSize, layoutRect, format);
		}
        #endregion

        public void ClearMarkers() 
		{ 
			path.ClearMarkers();
        }

		/// <summary>
		/// Builds a wrapper through the parameterless constructor, then replaces its path with a
		/// clone of this one. The two wrappers can then be changed and disposed separately.
		/// </summary>
		public object Clone() 
		{ 
			return new CaptionGraphicsPath(){ GraphicsPath = (GraphicsPath)path.Clone() };
        }

		public void CloseAllFigures() 
		{ 
			path.CloseAllFigures();
        }

		public void CloseFigure() 
		{ 
			path.CloseFigure();
        }

		/// <summary>
		/// The remoting and lifetime members forward to the wrapped path, so they describe that
		/// GraphicsPath and not this wrapper.
		/// </summary>
		public System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType) 
		{ 
			return path.CreateObjRef(requestedType); 
        }
        
        /// <summary>
        /// Disposes the wrapped path. Any reference taken from the GraphicsPath property is
        /// disposed along with it.
        /// </summary>
        public void Dispose() 
		{ 
			path.Dispose();
        }
        
        /// <summary>
        /// Flatten replaces the curves in the wrapped path with line segments. It optionally
        /// transforms the path by matrix first, and flatness is the allowed error.
        /// </summary>
        public void Flatten() 
		{ 
			path.Flatten();
        }

		public void Flatten(Matrix matrix) 
		{ 
			path.Flatten(matrix);
        }

		public void Flatten(Matrix matrix, float flatness) 
		{ 
			path.Flatten(matrix, flatness);
        }
        
        /// <summary>
        /// Returns the bounds of the wrapped path. With a matrix they are the bounds of the
        /// transformed path, and a pen widens them to cover the stroke.
        /// </summary>
        public RectangleF GetBounds() 
		{ 
			return path.GetBounds();
        }

		public RectangleF GetBounds(Matrix matrix) 
		{ 
			return path.GetBounds(matrix);
        }

		public RectangleF GetBounds(Matrix matrix, Pen pen) 
		{ 
			return path.GetBounds(matrix, pen);
		}
        
        /// <summary>
        /// Returns the wrapped path's hash code, so two wrappers around the same GraphicsPath give
        /// the same value. This member hides object.GetHashCode instead of overriding it.
        /// </summary>
        public int GetHashCode() 
		{ 
			return path.GetHashCode();
        }

		public PointF GetLastPoint() 
		{ 
			return path.GetLastPoint();
        }

		public object GetLifetimeService() 
		{ 
			return path.GetLifetimeService();
        }
        
        /// <summary>
        /// Returns GraphicsPath's type. Because this member hides object.GetType, only calls made
        /// through a CaptionGraphicsPath-typed reference reach it.
        /// </summary>
        public Type GetType() 
		{ 
			return path.GetType();
        }
        
        public object InitializeLifetimeService() 
		{ 
			return path.InitializeLifetimeService();
        }

		/// <summary>
		/// The IsOutlineVisible overloads test whether the point lies on the stroke the pen would
		/// draw along the path.
		/// </summary>
		public bool IsOutlineVisible(Point point, Pen pen) 
		{ 
			return path.IsOutlineVisible(point, pen);
        }

		public bool IsOutlineVisible(PointF point, Pen pen) 
		{ 
			return path.IsOutlineVisible(point, pen);
        }

		public bool IsOutlineVisible(float x, float y, Pen pen) 
		{ 
			return path.IsOutlineVisible(x, y, pen);
        }

		public bool IsOutlineVisible(int x, int y, Pen pen) 
		{ 
			return path.IsOutlineVisible(x, y, pen);
        }

		public bool IsOutlineVisible(Point point, Pen pen, Graphics graphics) 
		{
			return path.IsOutlineVisible(point, pen, graphics);
        }

		public bool IsOutlineVisible(PointF point, Pen pen, Graphics graphics) 
		{
			return path.IsOutlineVisible(point, pen, graphics);
        }

		public bool IsOutlineVisible(float x, float y, Pen pen, Graphics graphics) 
		{ 
			return path.IsOutlineVisible(x, y, pen, graphics);
        }
        
        public bool IsOutlineVisible(int x, int y, Pen pen, Graphics graphics) 
		{ 
			return path.IsOutlineVisible(x, y, pen, graphics);
        }

		/// <summary>
		/// The IsVisible overloads test whether the point falls inside the filled interior, which
		/// depends on FillMode.
		/// </summary>
		public bool IsVisible(Point point) 
		{ 
			return path.IsVisible(point);
        }

		public bool IsVisible(PointF point) 
		{ 
			return path.IsVisible(point);
        }

		public bool IsVisible(float x, float y) 
		{
			return path.IsVisible(x, y);
        }

		public bool IsVisible(int x, int y) 
		{ 
			return path.IsVisible(x, y);
        }

		public bool IsVisible(Point point, Graphics graphics) 
		{ 
			return path.IsVisible(point, graphics);
        }

		public bool IsVisible(PointF point, Graphics graphics) 
		{ 
			return path.IsVisible(point, graphics);
        }

		public bool IsVisible(float x, float y, Graphics graphics) 
		{ 
			return path.IsVisible(x, y, graphics);
        }
        
        public bool IsVisible(int x, int y, Graphics graphics) 
		{ 
			return path.IsVisible(x, y, graphics);
        }
        
        /// <summary>
        /// Removes all points and types from the wrapped path and sets FillMode back to Alternate.
        /// </summary>
        public void Reset() 
		{ 
			path.Reset();
        }

		public void Reverse() 
		{ 
			path.Reverse();
        }

		public void SetMarkers() 
		{ 
			path.SetMarkers();
        }

		/// <summary>
		/// Begins a new figure without closing the current one, so the next Add call does not
		/// connect to the previous point.
		/// </summary>
		public void StartFigure() 
		{ 
			path.StartFigure();
        }
        
        public override string ToString() 
		{ 
			return path.ToString();
        }

		public void Transform(Matrix matrix) 
		{ 
			path.Transform(matrix);
        }

		/// <summary>
		/// Maps srcRect onto the shape given by destPoints: a parallelogram for three points, a
		/// quadrilateral for four.
		/// </summary>
		public void Warp(PointF[] destPoints, RectangleF srcRect) 
		{ 
			path.Warp(destPoints, srcRect);
        }

		public void Warp(PointF[] destPoints, RectangleF srcRect, Matrix matrix) 
		{ 
			path.Warp(destPoints, srcRect, matrix);
        }

		public void Warp(PointF[] destPoints, RectangleF srcRect, Matrix matrix, WarpMode warpMode) 
		{ 
			path.Warp(destPoints, srcRect, matrix, warpMode);
        }

		public void Warp(PointF[] destPoints, RectangleF srcRect, Matrix matrix, WarpMode warpMode, float flatness) 
		{ 
			path.Warp(destPoints, srcRect, matrix, warpMode, flatness);
        }
        
        /// <summary>
        /// Replaces the path with the outline the pen would stroke, so filling it afterwards paints
        /// the stroke area.
        /// </summary>
        public void Widen(Pen pen) 
		{ 
			path.Widen(pen);
        }

		public void Widen(Pen pen, Matrix matrix) 
		{ 
			path.Widen(pen, matrix);
        }

		public void Widen(Pen pen, Matrix matrix, float flatness) 
		{ 
			path.Widen(pen, matrix, flatness);
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Decides which regions count as inside for fills and for IsVisible: Alternate or Winding.
        /// </summary>
        public FillMode FillMode
        {
            get { return path.FillMode; }
            set { path.FillMode = value; }
        }

        public PathData PathData
        {
            get { return path.PathData; }
        }

        public PointF[] PathPoints
        {
            get { return path.PathPoints; }
        }

        public byte[] PathTypes
        {
            get { return path.PathTypes; }
        }

        public int PointCount
        {
            get { return path.PointCount; }
        }

        /// <summary>
        /// The setter swaps the wrapped path, and every later call, including Dispose, acts on the
        /// new one.
        /// </summary>
        public GraphicsPath GraphicsPath
        {
            get { return path; }
            set { path = value; }
        }
        #endregion
    }
}
