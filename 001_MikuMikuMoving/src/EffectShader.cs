/*
 * Builds the items of a shader tree and caches compiled effects on disk. An effect item measures
 * its title and one checkbox row per texture parameter when it is built, draws them at its
 * Position, and passes mouse input down to those rows. Clicking a row raises TextureSelected, and
 * clicking the icon of an offscreen effect raises OffscreenSelected. The "Render Models" item
 * raises Selected when its icon is clicked. Hit tests use the bounds that the last DrawBody or
 * Draw recorded, so an item must be drawn before mouse tests can match. The cache keys each
 * compiled effect by an MD5 hash of its Shift_JIS source: it reads the file at once, and writes it
 * on a new thread that first trims the folder to Limit megabytes.
 */
using SlimDX.Direct3D9;
using Font = System.Drawing.Font;
using MikuMikuMoving.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// エフェクトの管理クラス
    /// </summary>
    internal class EffectShaderItem : ShaderTreeItem
    {
        /// <summary>
        /// 親のコントロール
        /// </summary>
        public Control ParentControl;

        /// <summary>
        /// マウスオーバーしているか
        /// </summary>
        public bool Overed { get; protected set; }
        /// <summary>
        /// エフェクト名
        /// </summary>
        protected string Name;

        /// <summary>
        /// エフェクトのクラス
        /// </summary>
        public MikuMikuEffect Effect;
        /// <summary>
        /// オフスクリーンのクラス
        /// </summary>
        public OffscreenRenderTarget Offscreen;
        /// <summary>
        /// テクスチャの管理リスト
        /// </summary>
        public List<TextureShaderItem> TextureList;

        /// <summary>
        /// 画像の表示域
        /// </summary>
        public RectangleF ImageBounds { get; protected set; }
        /// <summary>
        /// 画像のマウスオーバー時の表示
        /// </summary>
        public bool ImageOvered { get; protected set; }

        /// <summary>
        /// タイトルの高さ
        /// </summary>
        public float TitleHeight;

        /// <summary>
        /// タイトルのフォント
        /// </summary>
        protected static Font TitleFont;
        /// <summary>
        /// 余白
        /// </summary>
        protected static int Margin;
        /// <summary>
        /// 行間の余白
        /// </summary>
        protected static int LineMargin;
        /// <summary>
        /// 横方向の余白
        /// </summary>
        protected static int WidthMargin;
        /// <summary>
        /// 画像の余白
        /// </summary>
        protected static int ImageMargin;
        /// <summary>
        /// 背景のブラシ
        /// </summary>
        private static Brush BackBrush;

        /// <summary>
        /// TextureSelected gets the target parameter of the clicked row, or null for the result
        /// row. OffscreenSelected gets Offscreen.
        /// </summary>
        public event TextureParameterHandler TextureSelected;
        public event OffscreenParameterHandler OffscreenSelected;

        /// <summary>
        /// 静的コンストラクタ
        /// </summary>
        static EffectShaderItem()
        {
            // These pixel sizes are shared by every instance. Initialize and DrawBody both use
            // them, so the measured Size matches the drawn layout only while the two agree.
            Margin = 8;
            LineMargin = 2;
            WidthMargin = 4;
            ImageMargin = 20;

            BackBrush = new SolidBrush(Color.LightBlue);

            TitleFont = new Font(Resources.FontFamilyName, 10.0f);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="_effect"></param>
        /// <param name="_offscreen"></param>
        /// <param name="_name"></param>
        public EffectShaderItem(Control parent, MikuMikuEffect _effect, OffscreenRenderTarget _offscreen, string _name)
        {
            ParentControl = parent;
            Effect = _effect;
            Offscreen = _offscreen;
            Name = _name;
            TextureList = new List<TextureShaderItem>();
            // Initialize adds rows to TextureList rather than replacing it, so each further call
            // adds another set of rows and grows Size.
            Initialize();
        }

        /// <summary>
        /// 表示サイズの取得
        /// </summary>
        public void Initialize()
        {
            // Example: a 60x17 title becomes 80x19 after the line gap and the 20-pixel icon space,
            // so TitleHeight is 19. The margins then make it 88x27.
            SizeF sf = Graphics.FromHwnd(IntPtr.Zero).MeasureString(DisplayName, TitleFont);
            sf.Height += LineMargin;
            sf.Width += ImageMargin;
            TitleHeight = sf.Height;
            sf.Width += Margin;
            sf.Height += Margin;

            // A null Effect marks the result node. It gets one row with a null parameter, which is
            // shown as the result label.
            if (Effect == null)
            {
                TextureShaderItem tex = new TextureShaderItem(null);
                TextureList.Add(tex);
                sf = new SizeF(Math.Max(sf.Width, tex.Size.Width), sf.Height + tex.Size.Height + LineMargin);
            }
            else
            {
                // Only TextureParameter values get rows, in the order the dictionary gives them.
                // Each row adds its height plus LineMargin and widens the item to the widest row,
                // e.g. a 70x15 row turns 88x27 into 88x44.
                foreach (MMEParameter param in Effect.ParameterDic.Values)
                {
                    if (param is TextureParameter)
                    {
                        TextureShaderItem tex = new TextureShaderItem(param as TextureParameter);
                        TextureList.Add(tex);
                        sf = new SizeF(Math.Max(sf.Width, tex.Size.Width), sf.Height + tex.Size.Height + LineMargin);
                    }
                }
            }
            // This adds 4*3+8 = 20 to the width, so 88x44 becomes 108 wide and then 52 high
            // because a row exists. With no rows the height gains only Margin/2, which is 4 in
            // integer division.
            sf.Width += WidthMargin * 3 + Margin;
            if (TextureList.Count > 0)
                sf.Height += Margin;
            else
                sf.Height += Margin / 2;
            Size = sf;
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="g"></param>
        public override void DrawBody(Graphics g)
        {
            // ResetTransform followed by a translate to Position puts the item's own origin at its
            // top-left. The offsets read back later are then absolute coordinates in this
            // Graphics.
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.ResetTransform();
            g.TranslateTransform(Position.X, Position.Y);
            g.FillPath(BackBrush, outlinePath);
            g.DrawPath(OutlinePen, outlinePath);
            if (TextureList.Count > 0)
                g.DrawLine(Pens.DimGray, 2, TitleHeight + Margin, Size.Width - 4, TitleHeight + Margin);
            g.TranslateTransform(Margin, Margin);

            if (Effect == null)
            {
                g.DrawImage(Resources.ResultRendering_s, new Point(0, 0));
                // For an item without an offscreen target the icon hit area is set from Position,
                // not from the drawn icon. MouseMove can still mark it hovered, but a click raises
                // no event because OnOffscreenSelected needs Offscreen.
                ImageBounds = new RectangleF(Position.X + WidthMargin, Position.Y, 16, 16);
            }
            else if (Offscreen != null)
            {
                if (ImageOvered)
                    g.FillRectangle(Brushes.DimGray, -2, -2, 18, 18);
                g.DrawImage(Resources.Offscreen_s, new Point(0, 0));
                // The transform offset here is Position plus Margin, so the hit area covers the
                // drawn 16x16 icon.
                ImageBounds = new RectangleF(g.Transform.OffsetX, g.Transform.OffsetY, 16, 16);
            }
            else
            {
                g.DrawImage(Resources.Effect_s, new Point(0, 0));
                ImageBounds = new RectangleF(Position.X + WidthMargin, Position.Y, 16, 16);
            }
            // The title text starts ImageMargin (20) to the right, clear of the 16-pixel icon, and
            // its y is TitleHeight-16.
            g.DrawString(DisplayName, TitleFont, Brushes.Black, ImageMargin, TitleHeight - 16);

            // Rows start WidthMargin in and two LineMargins below the title. Each row advances by
            // its height plus LineMargin, the same step Initialize used, and each row records its
            // own position from this transform when drawn.
            g.TranslateTransform(WidthMargin, TitleHeight + LineMargin * 2);
            for (int i = 0; i < TextureList.Count; i++)
            {
                TextureList[i].Draw(g);
                g.TranslateTransform(0, TextureList[i].Size.Height + LineMargin);
            }
            // The reset keeps the item's translations from carrying over to whatever the caller
            // draws next.
            g.ResetTransform();
        }

        /// <summary>
        /// テクスチャ選択
        /// </summary>
        /// <param name="param"></param>
        protected void OnTextureSelected(TextureParameter param)
        {
            if (TextureSelected != null)
                TextureSelected(param);
        }

        /// <summary>
        /// オフスクリーン選択
        /// </summary>
        protected void OnOffscreenSelected()
        {
            // No event is raised for items without an offscreen target, even when the icon was
            // hovered.
            if (OffscreenSelected != null && Offscreen != null)
                OffscreenSelected(Offscreen);
        }

        /// <summary>
        /// マウスダウン
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool MouseDown(MouseEventArgs e)
        {
            bool result = false;
            // An icon hover takes priority: the rows are not tested in that case.
            if (ImageOvered)
            {
                OnOffscreenSelected();
                result = true;
            }
            else
            {
                bool b;
                // Every row is tested without stopping early, so each row under the pointer raises
                // its own TextureSelected, and the result is true if any row was hit.
                foreach (TextureShaderItem texture in TextureList)
                {
                    b = texture.MouseDown(e);
                    if (b)
                    {
                        if (texture.TextureParam == null)
                            OnTextureSelected(null);
                        else
                            OnTextureSelected(texture.TextureParam.GetTargetTexParam());
                    }
                    result |= b;
                }
            }
            return result;
        }

        /// <summary>
        /// マウスムーブ
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool MouseMove(MouseEventArgs e)
        {
            // Inside the item, every row updates its hover state and the icon hover is set again.
            // The return is true when a row or the icon is under the pointer.
            if (Bounds.Contains(e.Location))
            {
                Overed = true;
                bool result = false;
                foreach (TextureShaderItem texture in TextureList)
                {
                    result |= texture.MouseMove(e);
                }
                if (ImageBounds.Contains(e.Location))
                {
                    ImageOvered = true;
                    result = true;
                }
                else
                {
                    ImageOvered = false;
                }

                return result;
            }
            else
            {
                // Outside the item, the rows get Left so no row stays highlighted.
                foreach (TextureShaderItem texture in TextureList)
                {
                    texture.Left(e);
                }
                Overed = false;
                ImageOvered = false;
                return false;
            }
        }

        /// <summary>
        /// マウスを離す
        /// </summary>
        /// <param name="e"></param>
        public override void MouseUp(MouseEventArgs e)
        {
            foreach (TextureShaderItem texture in TextureList)
            {
                texture.MouseUp(e);
            }
        }


        /// <summary>
        /// 離れた時の処理
        /// </summary>
        /// <param name="e"></param>
        public override void Left(EventArgs e)
        {
            Overed = false;
            ImageOvered = false;
            foreach (TextureShaderItem texture in TextureList)
            {
                texture.Left(e);
            }
        }

        /// <summary>
        /// 表示用名称
        /// </summary>
        public string DisplayName { get { if (Name == "Result" && (int)SystemController.Language == 0) return "結果"; else return Name; } }
    }

    /// <summary>
    /// モデル用タブの管理クラス
    /// </summary>
    internal class OriginalShaderItem : ShaderTreeItem
    {
        /// <summary>
        /// 親のコントロール
        /// </summary>
        public Control ParentControl;

        /// <summary>
        /// 画像の表示域
        /// </summary>
        public RectangleF ImageBounds { get; protected set; }
        /// <summary>
        /// 画像のマウスオーバー時の表示
        /// </summary>
        public bool ImageOvered { get; protected set; }

        /// <summary>
        /// タイトルの高さ
        /// </summary>
        public float TitleHeight;

        /// <summary>
        /// タイトルのフォント
        /// </summary>
        protected static Font TitleFont;
        /// <summary>
        /// 余白
        /// </summary>
        protected static int Margin;
        /// <summary>
        /// 行間の余白
        /// </summary>
        protected static int LineMargin;
        /// <summary>
        /// 横方向の余白
        /// </summary>
        protected static int WidthMargin;
        /// <summary>
        /// 画像の余白
        /// </summary>
        protected static int ImageMargin;
        /// <summary>
        /// 背景のブラシ
        /// </summary>
        private static Brush BackBrush;

        /// <summary>
        /// Raised by MouseDown only when the icon is hovered.
        /// </summary>
        public event EventHandler Selected;

        /// <summary>
        /// 静的コンストラクタ
        /// </summary>
        static OriginalShaderItem()
        {
            // These layout values match EffectShaderItem's but are separate static fields, so
            // changing one class leaves the other as it is.
            Margin = 8;
            LineMargin = 2;
            WidthMargin = 4;
            ImageMargin = 20;

            BackBrush = new SolidBrush(Color.LightBlue);

            TitleFont = new Font(Resources.FontFamilyName, 10.0f);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parent"></param>
        public OriginalShaderItem(Control parent)
        {
            ParentControl = parent;
            Initialize();
        }

        /// <summary>
        /// 表示サイズの取得
        /// </summary>
        public void Initialize()
        {
            // Example: an 80x17 title gives TitleHeight 17 and Size 116x33 (the width gains 20 for
            // the icon plus 2*8; the height gains 2*8).
            SizeF sf = Graphics.FromHwnd(IntPtr.Zero).MeasureString(DisplayName, TitleFont);
            TitleHeight = sf.Height;
            sf.Width += ImageMargin + Margin * 2;
            sf.Height += Margin * 2;
            Size = sf;
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="g"></param>
        public override void DrawBody(Graphics g)
        {
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.ResetTransform();
            g.TranslateTransform(Position.X, Position.Y);
            g.FillPath(BackBrush, outlinePath);
            g.DrawPath(OutlinePen, outlinePath);
            g.TranslateTransform(Margin, Margin);

            if (ImageOvered)
                g.FillRectangle(Brushes.DimGray, -2, -2, 18, 18);
            g.DrawImage(Resources.Model_s, new Point(0, 0));
            // The hit area is read from the transform, so it covers the drawn icon at Position
            // plus Margin.
            ImageBounds = new RectangleF(g.Transform.OffsetX, g.Transform.OffsetY, 16, 16);

            // The title's y is 16-TitleHeight, e.g. -1 when TitleHeight is 17.
            g.DrawString(DisplayName, TitleFont, Brushes.Black, ImageMargin, 16 - TitleHeight);

            g.TranslateTransform(WidthMargin, Margin);
            g.ResetTransform();
        }


        /// <summary>
        /// モデル描画選択
        /// </summary>
        protected virtual void OnSelected()
        {
            if (Selected != null)
                Selected(this, new EventArgs());
        }

        /// <summary>
        /// マウスダウン
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool MouseDown(MouseEventArgs e)
        {
            bool result = false;
            // Only a click on the hovered icon counts. Other clicks inside the item return false.
            if (ImageOvered)
            {
                OnSelected();
                result = true;
            }
            return result;
        }

        /// <summary>
        /// マウスムーブ
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool MouseMove(MouseEventArgs e)
        {
            // This item keeps no Overed flag, only the icon hover.
            if (Bounds.Contains(e.Location))
            {
                bool result = false;
                if (ImageBounds.Contains(e.Location))
                {
                    ImageOvered = true;
                    result = true;
                }
                else
                {
                    ImageOvered = false;
                }

                return result;
            }
            else
            {
                ImageOvered = false;
                return false;
            }
        }

        /// <summary>
        /// マウスを離す
        /// </summary>
        /// <param name="e"></param>
        public override void MouseUp(MouseEventArgs e)
        {
        }

        /// <summary>
        /// 離れた時の処理
        /// </summary>
        /// <param name="e"></param>
        public override void Left(EventArgs e)
        {
            ImageOvered = false;
        }

        /// <summary>
        /// 表示用名称
        /// </summary>
        public string DisplayName { get { if ((int)SystemController.Language == 0) return "モデル描画"; else return "Render Models"; } }
    }

    /// <summary>
    ///　テクスチャ割当の管理クラス
    /// </summary>
    internal class TextureShaderItem : ShaderItem
    {
        /// <summary>
        /// テクスチャパラメータのクラス
        /// </summary>
        public TextureParameter TextureParam;

        /// <summary>
        /// マウスオーバーしているか
        /// </summary>
        public bool Overed { get; protected set; }

        // チェックボックスの大きさ
        protected static int BoxWidth = 8;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="param"></param>
        public TextureShaderItem(TextureParameter param)
        {
            // Position is only a placeholder until Draw stores the real offset.
            TextureParam = param;
            Position = new PointF(0, 0);
            Initialize();
        }

        /// <summary>
        /// 表示サイズの取得
        /// </summary>
        protected void Initialize()
        {
            // The row is as tall as its text, and as wide as the text plus the 8-pixel box and a
            // 2-pixel gap.
            SizeF sf = Graphics.FromHwnd(IntPtr.Zero).MeasureString(DisplayName, MikuMikuMoving.ShaderItem.Font);
            sf.Width += BoxWidth + 2;
            Size = sf;
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="g"></param>
        public override void Draw(Graphics g)
        {
            // This centres the box vertically, e.g. a 15-pixel row gives y = (15-8-2)/2 = 2.5.
            float y = (Size.Height - BoxWidth - 2) / 2;
            if (Overed)
                g.FillRectangle(Brushes.Tomato, 0, y, BoxWidth, BoxWidth);
            else
                g.FillRectangle(Brushes.White, 0, y, BoxWidth, BoxWidth);
            g.DrawRectangle(Pens.Black, 0, y, BoxWidth, BoxWidth);
            g.DrawString(DisplayName, MikuMikuMoving.ShaderItem.Font, Brushes.Black, BoxWidth + 2, 0);
            // The parent has reset and translated the transform, so this offset is the row's
            // absolute top-left. The Bounds used by the mouse methods depend on it.
            Position = new PointF(g.Transform.OffsetX, g.Transform.OffsetY);
        }

        /// <summary>
        /// マウスダウン
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool MouseDown(MouseEventArgs e)
        {
            bool result = false;
            // A click inside the row's bounds reports a hit. Acting on it is left to the parent
            // item.
            if (Bounds.Contains(e.Location))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// マウスムーブ
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool MouseMove(MouseEventArgs e)
        {
            bool result = false;
            if (Bounds.Contains(e.Location))
            {
                Overed = true;
                result = true;
            }
            else
            {
                Overed = false;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// マウスを離す
        /// </summary>
        /// <param name="e"></param>
        public override void MouseUp(MouseEventArgs e)
        {
        }

        /// <summary>
        /// 離れた時の処理
        /// </summary>
        /// <param name="e"></param>
        public override void Left(EventArgs e)
        {
            Overed = false;
        }

        /// <summary>
        /// 表示用名称
        /// </summary>
        public string DisplayName
        {
            // A row without a parameter shows the localized result label. Any other row shows the
            // parameter name.
            get
            {
                if (TextureParam == null)
                {
                    if ((int)SystemController.Language == 0)
                        return "結果";
                    else
                        return "Result";
                }
                else
                    return TextureParam.Name;
            }
        }
    }

    /// <summary>
    /// エフェクトキャッシュの管理クラス
    /// </summary>
    internal class EffectCache
    {
        /// <summary>
        /// キャッシュの容量
        /// </summary>
        public static int Limit { get; set; }

        /// <summary>
        /// 使用状態
        /// </summary>
        public static bool Enable { get; set; }

        /// <summary>
        /// キャッシュの取得
        /// </summary>
        /// <param name="device"></param>
        /// <param name="hlsl"></param>
        /// <returns></returns>
        public static SlimDX.Direct3D9.Effect GetCacheEffect(SlimDX.Direct3D9.Device device, string hlsl)
        {
            // Null means there is no usable cached effect: the cache is off, the folder or file is
            // missing, or every load attempt failed.
            if (!Enable)
                return null;

            SlimDX.Direct3D9.Effect effect = null;

            // The Cache folder sits beside the running assembly. Lookup never creates it; only the
            // write path does.
            string dir = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Cache";
            if (!Directory.Exists(dir))
                return null;

            var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // BitConverter.ToString writes the 16 hash bytes as hyphen-separated uppercase hex
            // pairs (47 characters). This must match the name computed when writing. The compile
            // flags are not part of the key, so the same source built with different flags maps to
            // one file.
            var hash = BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.GetEncoding("Shift_JIS").GetBytes(hlsl)));
            var path = dir + "\\" + hash + ".fxo";
            if (File.Exists(path))
            {
                try
                {
                    // Three load modes are tried in turn: no flags, then UseLegacyD3DX9_31Dll,
                    // then EnableBackwardsCompatibility. Only CompilationException moves on to the
                    // next mode; any other exception reaches the caller.
                    effect = SlimDX.Direct3D9.Effect.FromFile(device, path, null, null, null, SlimDX.Direct3D9.ShaderFlags.None);
                }
                catch (SlimDX.CompilationException)
                {
                    try
                    {
                        effect = SlimDX.Direct3D9.Effect.FromFile(device, path, null, null, null, SlimDX.Direct3D9.ShaderFlags.UseLegacyD3DX9_31Dll);
                    }
                    catch (SlimDX.CompilationException)
                    {
                        try
                        {
                            effect = SlimDX.Direct3D9.Effect.FromFile(device, path, null, null, null, SlimDX.Direct3D9.ShaderFlags.EnableBackwardsCompatibility);
                        }
                        catch (SlimDX.CompilationException)
                        {
                            effect = null;
                        }
                    }
                }
            }

            return effect;
        }

        /// <summary>
        /// キャッシュ化
        /// </summary>
        /// <param name="hlsl"></param>
        /// <param name="flags"></param>
        public static void CacheEffect(string hlsl, SlimDX.Direct3D9.ShaderFlags flags)
        {
            // ParameterizedThreadStart takes one object, so the source and flags travel together
            // in an array.
            object[] args = new object[3];
            args[0] = hlsl;
            args[1] = flags;

            // A thread created this way is a foreground thread, and this method returns as soon as
            // it has started.
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(CacheEffect));
            thread.Start(args);
        }

        /// <summary>
        /// キャッシュ化
        /// </summary>
        /// <param name="args"></param>
        private static void CacheEffect(object args)
        {
            long size = 0;

            string dir = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Cache";
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            DirectoryInfo info = new DirectoryInfo(dir);
            FileInfo[] files = info.GetFiles("*.fxo", SearchOption.TopDirectoryOnly);
            // Files are sorted newest-accessed first, and sizes are summed down the list. Once the
            // running total exceeds Limit MB, that file and every older one are deleted, because
            // the total keeps counting deleted files. Example with Limit 10: sizes 4, 4, 3 MB give
            // totals 4, 8, 11, so the third file is removed. Files that cannot be deleted are
            // skipped.
            Array.Sort(files, (x, y) => y.LastAccessTime.CompareTo(x.LastAccessTime));
            foreach (FileInfo file in files)
            {
                size += file.Length;
                if (size > Limit * (1024 * 1024))
                {
                    try
                    {
                        file.Delete();
                    }
                    catch (IOException)
                    { }
                }
            }

            object[] values = (object[])args;
            string hlsl = (string)values[0];
            SlimDX.Direct3D9.ShaderFlags flags = (SlimDX.Direct3D9.ShaderFlags)values[1];

            var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            var hash = BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.GetEncoding("Shift_JIS").GetBytes(hlsl)));

            // The compiler gets the same Shift_JIS bytes that were hashed, plus the shared
            // definitions and include handler, and the caller's flags.
            SlimDX.Direct3D9.EffectCompiler com = SlimDX.Direct3D9.EffectCompiler.FromMemory(
                System.Text.Encoding.GetEncoding("Shift_JIS").GetBytes(hlsl),
                MikuMikuEffect.Definitions,
                MikuMikuEffect.IncludeFile,
                flags);

            try
            {
                // FileMode.Create overwrites an existing file of the same hash. An IOException
                // drops this cache entry silently, and the new file is not counted until the next
                // trim.
                using (FileStream output = new FileStream(dir + "\\" + hash + ".fxo", FileMode.Create, FileAccess.Write))
                {
                    com.CompileEffect(ShaderFlags.None).CopyTo(output);
                    output.Close();
                }
            }
            catch (IOException)
            { }
        }
    }
}
