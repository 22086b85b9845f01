/*
 * Turns rich text typed into a hidden RichTextBox into a Direct3D texture drawn as an on-screen
 * caption, and shows that box over the parent control while the caption is edited. updateString
 * splits the box's letters into runs of equal font, colour and alignment, and updateStringFigure
 * measures those runs into per-line widths, heights and ascents kept in columns. DrawString then
 * walks the same letters again with those line metrics to place each one, so that order must hold:
 * DrawString indexes columns. UpdateImage calls DrawString once to measure and then for shadow,
 * border and fill into a bitmap that becomes the texture, which Render draws rotated by Matrix and
 * faded by Alpha and FadeAlpha. Position and font size are also kept relative to the screen height
 * so ScreenSizeChanged can rescale both, and restrictSelectUpdate keeps SelectionChanged from
 * reacting to the code's own Select calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;
using Font = System.Drawing.Font;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace MikuMikuMoving
{
    /// <summary>
    /// Hit testing, texture building and the editor's event handlers all read the same shared
    /// fields, so changes to the text or its styling are only reflected in strings, columns and the
    /// texture after Update runs the three rebuild steps in order.
    /// </summary>
    internal class CaptionControl : ScreenControl
    {
        /// <summary>
        /// Size in points of the starting font; the constructor divides the resulting font size by
        /// the screen height to get relatedFontSize.
        /// </summary>
        protected const float defaultFontSize = 20f;
        protected static Font defaultFont = new Font(Properties.Resources.DefaultCaptionFont, defaultFontSize);

        /// <summary>
        /// The numeric values are cast to a byte and sent as the PARAFORMAT2 line spacing rule in
        /// changeLineSpace, so they must keep these numbers.
        /// </summary>
        protected enum LineSpacingRule { LineSpaceSingle=0, LineSpace1pt5=1, LineSpaceDouble=2, LineSpaceAtLeast=3,LineSpaceExactly=4, LineSpaceMultiple=5}

        /// <summary>
        /// Control that hosts the edit box as its child and supplies the Graphics used by
        /// updateStringFigure; Update refreshes it after each rebuild.
        /// </summary>
        public Control parentCtrl;
        public Caption Parent { get; protected set; }

        protected Device device;
        protected Texture imageTexture;
        protected Size textureSize;

        /// <summary>
        /// The four margins pad the text inside the caption: left and right are added to each line
        /// width in FitToText and used as alignment offsets, and top is where line measuring starts
        /// and the fallback vertical offset.
        /// </summary>
        protected int leftmargin = 1;
        protected int rightmargin = 2;
        protected int topmargin = 1;
        protected int bottommargin = 5;

        public Vector3 oldPositon;

        /// <summary>
        /// Font size divided by the screen height at the time it was set; ScreenSizeChanged
        /// multiplies it back, so a 0.04 ratio gives 28.8 on a 720 px high screen.
        /// </summary>
        public float relatedFontSize;

        public exRichTextBox rtbox;

        /// <summary>
        /// Origin offset for the drawn text: it is added to the start of each line in DrawString,
        /// to the bitmap size in UpdateImage and used as the path origin in the draw handlers.
        /// Setting it through TextPosition also moves the edit box.
        /// </summary>
        protected Point textPosition;
        protected int textWidth;
        protected int textHeight;

        protected static Color4 BackColor = new Color4(Color.White);

        protected StringAlignment vAlign;
        protected float linespace;
        protected float charspace;
        protected bool drawTextBorder;
        protected Brush shadowBrush;
        protected Brush textBrush = Brushes.Black;
        protected Pen textBorderPen = Pens.White;
        protected Color textColor;
        protected Color textBorderColor = Color.White;
        protected float textBorderWeight = 1f;
        protected float rotate;
        /// <summary>
        /// Runs of consecutive letters sharing font, colour and alignment, rebuilt from the edit
        /// box by updateString; after updateString it holds at least one run, empty when the box is
        /// empty.
        /// </summary>
        protected List<CaptionTextData> strings;

        /// <summary>
        /// Set to (textWidth, textHeight) by the TextWidth and TextHeight setters and copied by
        /// Clone.
        /// </summary>
        protected Size propSize;
        /// <summary>
        /// An effectively unbounded layout area, so measuring a single letter with
        /// MeasureCharacterRanges is never clipped or wrapped.
        /// </summary>
        protected RectangleF layoutRect;
        /// <summary>
        /// Total height of all lines from updateStringFigure, minus the top margin; used for
        /// vertical alignment and the edit box height.
        /// </summary>
        protected float stringHeight;
        /// <summary>
        /// Width of the widest line from updateStringFigure; center and right alignment place each
        /// line relative to it.
        /// </summary>
        protected float maxWidth;

        /// <summary>
        /// Shared by measuring and drawing: DrawString replaces it with a fresh StringFormat for
        /// each letter it measures, and the draw handlers pass it to AddString.
        /// </summary>
        protected StringFormat sf = new StringFormat();
        protected bool moving;
        protected TextFormatFlags flgs = TextFormatFlags.Bottom | TextFormatFlags.NoPadding;
        /// <summary>
        /// One entry per line of text (named columns here), holding the line's width, tallest
        /// letter height, largest ascent, alignment and first and last letter index. Rebuilt by
        /// updateStringFigure and read by DrawString, FitToText and getAlignPosition.
        /// </summary>
        private List<CaptionColumnData> columns = new List<CaptionColumnData>();

        /// <summary>
        /// When true and the box has a selection, the FontFamily, FontSize and FontStyle setters
        /// change only the selected letters; otherwise they change all letters.
        /// </summary>
        protected bool selecting;
        protected int selectStart;
        protected int selectLength;
        /// <summary>
        /// Set when Return is pressed in the box and cleared by the next ContentsResized, which
        /// then takes the new content size as it is.
        /// </summary>
        protected bool EnterFlag;
        /// <summary>
        /// While true, SelectionChanged does not call appriseFont; code that moves the selection
        /// itself sets it so its own Select calls cause no extra work.
        /// </summary>
        protected bool restrictSelectUpdate;

        /// <summary>
        /// Raised with Parent once editing ends, after the box has been hidden and the caption
        /// fitted to its text.
        /// </summary>
        public event CaptionEventHandler EndEdit;

        /// <summary>
        /// Render multiplies Alpha by FadeAlpha to get the sprite's alpha, so either at 0 makes the
        /// caption invisible.
        /// </summary>
        public float Alpha { get; set; }
        public float FadeAlpha { get; set; }
        /// <summary>
        /// Rotation applied about the caption's Center in Render and in both Contains overloads;
        /// the Rotate setter replaces it with a Z rotation.
        /// </summary>
        public Matrix Matrix { get; set; }

        #region WinAPI
        /// <summary>
        /// EM_SETPARAFORMAT is WM_USER (0x0400) plus 71; it applies a PARAFORMAT2 to the paragraphs
        /// of the current selection.
        /// </summary>
        private const int EM_SETPARAFORMAT = 0x0400 + 71; //paragraph formatting parameters. 
        /// <summary>
        /// dwMask flag telling the rich edit control that only the line spacing fields of the
        /// PARAFORMAT2 are to be applied.
        /// </summary>
        private const uint PFM_LINESPACING = 0x00000100;

        [DllImport("user32",
                   EntryPoint = "SendMessage", SetLastError = true)]
        private static extern int SendMessage(IntPtr hWnd,
              int Msg, IntPtr wParam, ref PARAFORMAT2 lParam);
        #endregion

        static CaptionControl()
        {
        }
        /// <summary>
        /// Sets up the hidden edit box with centred text and the default font, wires its events and
        /// builds the first runs. ScreenSizeChanged has to run before Location is set, because the
        /// Location setter divides by the recorded screen height.
        /// </summary>
        public CaptionControl(Device _device, Control _parentCtrl, Caption _parent, float x, float y, float z
            , float width, float height, ScreenDock dock, Size screenSize) : base(x, y, z, width, height, dock)
        {
            device = _device;
            parentCtrl = _parentCtrl;
            Parent = _parent;
            Alpha = 1f;
            textColor = Color.Black;
            // A translucent grey brush (alpha 100 of 255) used to fill the shadow copy of each
            // letter.
            shadowBrush = new SolidBrush(Color.FromArgb(100, 100, 100, 100));
            // Pixels by which the shadow is offset right and down; UpdateImage also grows the
            // bitmap by this amount when shadows are drawn.
            ShadowDistance = 5f;
            ScreenSizeChanged(screenSize);
            Location = new Vector3(x, y, z);
            Matrix = Matrix.Identity;
            // The box must exist before TextWidth is set below, because that setter writes the
            // box's width.
            this.rtbox = new exRichTextBox();
            this.propSize = new Size(int.MaxValue, int.MaxValue);
            this.layoutRect = new RectangleF(0, 0, float.MaxValue, float.MaxValue);

            // Replaces propSize with (width, 0), since textHeight is still 0 at this point.
            this.TextWidth = (int)width;
            rtbox.Location = new Point((int)this.position.X, (int)this.position.Y);
            this.vAlign = StringAlignment.Center;
            this.strings = new List<CaptionTextData>();
            rtbox.BorderStyle = BorderStyle.None;
            rtbox.Font = defaultFont;
            rtbox.BackColor = Color.White;
            rtbox.ScrollBars = RichTextBoxScrollBars.None;
            rtbox.LanguageOption = RichTextBoxLanguageOptions.UIFonts;
            rtbox.HideSelection = false;
            rtbox.BackColor = Color.WhiteSmoke;
            // Selecting all text first makes the centre alignment apply to every paragraph, not
            // only to the one holding the caret.
            rtbox.SelectAll();
            rtbox.SelectionAlignment = HorizontalAlignment.Center;
            rtbox.SelectionFont = defaultFont;
            // The box stays hidden until Click or editText shows it; while hidden the caption is
            // seen only through its texture.
            rtbox.Visible = false;
            rtbox.Multiline = true;
            // Mono: SelectionAlignment throws on a wrapped line (Document.ParagraphStart), so the edit box does not wrap there.
            rtbox.WordWrap = Type.GetType("Mono.Runtime") == null;
            // Mono: the line spacing message is a no-op there, and reading Handle for it made the hidden box's window, which
            // then scrolled on the Selects below (the box is lower than a line). Mono's scroll waits for an X event that the
            // splash thread's own event loop takes, so a project with captions loaded at start waited for ever; there the
            // window is made when the box is first shown.
            if (Type.GetType("Mono.Runtime") == null) changeLineSpace(LineSpacingRule.LineSpaceSingle, 0);
            
            rtbox.SelectionLength = 0;
            rtbox.Leave += new EventHandler(rtbox_Leave);
            rtbox.LostFocus += new EventHandler(rtbox_LostFocus);
            rtbox.SelectionChanged += new EventHandler(rtbox_SelectionChanged);
            rtbox.Enter += new EventHandler(rtbox_Enter);
            rtbox.ContentsResized += new ContentsResizedEventHandler(rtbox_ContentsResized);
            rtbox.PreviewKeyDown += new PreviewKeyDownEventHandler(rtbox_PreviewKeyDown);
            rtbox.SelectionLength = 0;
            // Making the box a child of parentCtrl puts it over that control when it is shown, at
            // the caption's screen position.
            rtbox.Parent = parentCtrl;
            rtbox.Width = (int)width;
            rtbox.Height = (int)height;
            rtbox.Refresh();
            // This runs after ScreenSizeChanged has set currentScreenSize, so the ratio uses the real screen
            // height. With a 20pt default and a 500 px screen the ratio is 0.04.
            this.RelatedFontSize = this.FontSize / currentScreenSize.Height;
            // Builds the initial run list so strings is never empty before the first Update.
            updateString();
            // Wrapping the selection reset in restrictSelectUpdate keeps SelectionChanged from
            // running appriseFont during construction.
            restrictSelectUpdate = true;
            rtbox.SelectionLength = 0;
            restrictSelectUpdate = false;
        }

        /// <summary>
        /// Rescales the caption to a new screen size from its screen-relative values. Example with
        /// relatedPosition (0.1, -0.2) and a 1280x720 screen: X = 0.1*720 + 640 = 712 and Y =
        /// -0.2*720 + 360 = 216; Width/2 and Height/2 are integer divisions.
        /// </summary>
        public override void ScreenSizeChanged(Size screensize)
        {
            // currentScreenSize holds the previous screen size and is zero until the first call. The first call
            // from the constructor only records the size, because relatedFontSize and
            // relatedPosition cannot be derived before a screen size exists.
            if(currentScreenSize.Height!=0)
            {
                // The FontSize setter restyles every letter and, through recalcRTBoxPosition,
                // rebuilds the whole texture, so a screen size change costs a full redraw.
                FontSize = relatedFontSize * screensize.Height;
                // Sizes between 0 and 1 are raised to 1; the FontSize setter itself ignores values
                // of 0 or less.
                if (FontSize < 1) FontSize = 1;
                position = new Vector3(relatedPosition.X * screensize.Height + screensize.Width / 2, relatedPosition.Y * screensize.Height + screensize.Height / 2, relatedPosition.Z);
                // rect keeps the old size and only moves; size changes after the next UpdateImage.
                rect = new RectangleF(position.X, position.Y, size.Width, size.Height);
            }
            currentScreenSize = screensize;
        }

        /// <summary>
        /// Only records the Return key; rtbox_ContentsResized reads the flag when the box reports
        /// its new content size.
        /// </summary>
        void rtbox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                EnterFlag = true;
            }
        }

        #region パブリック メソッド

        /// <summary>
        /// Disposes the edit box and the texture if one is still live, and empties the run and line
        /// lists.
        /// </summary>
        public override void Dispose()
        {
            rtbox.Dispose();
            strings.Clear();
            columns.Clear();
            if (imageTexture != null && !imageTexture.Disposed) imageTexture.Dispose();
        }

        /// <summary>
        /// Copies this caption's content into obj through RTF, so per-letter fonts, colours and
        /// alignment come along, plus the layout fields listed below. obj's selection is reset and
        /// its runs and lines are rebuilt so they match the new text; obj's texture is not rebuilt
        /// here.
        /// </summary>
        protected void Clone(CaptionControl obj)
        {
            obj.rtbox.Rtf = this.rtbox.Rtf;
            obj.textPosition = this.textPosition;
            obj.textWidth = this.textWidth;
            obj.textHeight = this.textHeight;
            obj.vAlign = this.vAlign;
            obj.linespace = this.linespace;
            obj.charspace = this.charspace;
            obj.leftmargin = this.leftmargin;
            obj.rightmargin = this.rightmargin;
            obj.topmargin = this.topmargin;
            obj.bottommargin = this.bottommargin;

            obj.drawTextBorder = this.drawTextBorder;
            obj.textBorderColor = this.textBorderColor;

            obj.propSize = this.propSize;
            obj.selectStart = 0;
            obj.selectLength = 0;
            obj.updateString();
            obj.updateStringFigure();
        }

        /// <summary>
        /// Sizes the caption around its text. With line widths 120.4 and 80 and margins 1 and 2,
        /// Width becomes ceil(123.4) = 124; with two lines of height 26.6, Height becomes
        /// ceil(53.2) = 54. Line spacing is not included in the height.
        /// </summary>
        public void FitToText(int maxWidth)
        {
            float runningmaxwidth = 0;
            float totalheight = 0;

            // Setting Width to maxWidth first lets the measuring steps below run against the
            // widest allowed caption before the real size is taken.
            this.Width = maxWidth;
            updateString();
            updateStringFigure();
            // Only the widest line sets the width, while every line adds its tallest letter to the
            // height.
            for (int i = 0; i < columns.Count; i++)
            {
                if (runningmaxwidth < columns[i].width + this.leftmargin + this.rightmargin) runningmaxwidth = columns[i].width + this.leftmargin + this.rightmargin;
                totalheight += columns[i].maxHeight;
            }
            Width = (float)Math.Ceiling(runningmaxwidth);
            Height = (float)Math.Ceiling(totalheight);
            rtbox.Width = (int)Width;
            rtbox.Height = (int)Height;
        }

        /// <summary>
        /// Hit tests a point against the rotated caption. On a hit the selection is reset and the
        /// box is repositioned, which rebuilds the texture through Update; the box is shown only if
        /// the point also lies inside its unrotated bounds. Returns true for any hit, whether or
        /// not the box was shown.
        /// </summary>
        public bool Click(Point pos)
        {
            if (this.Contains(pos, null))
            {
                selectStart = 0;
                selectLength = 0;
                rtbox.SelectionLength = 0;
                recalcRTBoxPosition();
                if (!rtbox.Visible)
                {
                    if (rtbox.Bounds.Contains(pos))
                    {
                        showBox();
                        rtbox.Focus();
                        // An empty box gets one letter put in and taken out again, so it goes
                        // through a text change once right after it is shown.
                        if (rtbox.TextLength == 0)
                        {
                            rtbox.Text = "a";
                            rtbox.Text = "";
                        }
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Opens the edit box at the caption's position with the caret after the last letter;
        /// nothing happens if the box is already visible.
        /// </summary>
        public void editText()
        {
            if (!rtbox.Visible)
            {
                rtbox.Location = new Point((int)this.position.X, (int)this.position.Y);
                rtbox.SelectionStart = rtbox.Text.Length;
                rtbox.SelectionLength = 0;
                showBox();
                // An empty caption gets a small 100 by 10 box as its starting size.
                if (string.IsNullOrEmpty(rtbox.Text))
                {
                    rtbox.Size = new Size(100, 10);
                }
                rtbox.Focus();
                if (rtbox.TextLength == 0)
                {
                    rtbox.Text = "a";
                    rtbox.Text = "";
                }
            }
        }

        /// <summary>
        /// Shows the edit box. Mono gives every letter the box's own font when the box's window is made (a font change
        /// made before is applied then), which turned a reopened caption's styled letters plain, so there the letters'
        /// fonts are put back and the selection is kept.
        /// </summary>
        void showBox()
        {
            // The array has zero length, so both loops skip, on Windows or once the box has a
            // window; only on Mono before the window exists does it hold one font per letter.
            Font[] fonts = new Font[rtbox.IsHandleCreated || Type.GetType("Mono.Runtime") == null ? 0 : rtbox.TextLength];
            int start = rtbox.SelectionStart, length = rtbox.SelectionLength;
            // The letter-by-letter Selects below would otherwise each run appriseFont through
            // SelectionChanged.
            restrictSelectUpdate = true;
            for (int i = 0; i < fonts.Length; i++) { rtbox.Select(i, 1); fonts[i] = rtbox.SelectionFont; }
            rtbox.Visible = true;
            for (int i = 0; i < fonts.Length; i++) { rtbox.Select(i, 1); rtbox.SelectionFont = fonts[i]; }
            // Puts back the selection that was saved before the letters were walked.
            rtbox.Select(start, length);
            restrictSelectUpdate = false;
        }

        /// <summary>
        /// Ends editing from outside: the selection is saved first, then the caption is fitted, the
        /// box hidden and EndEdit raised, in that order.
        /// </summary>
        public void LostFocus()
        {
            rtbox_LostFocus(this, new EventArgs());
            rtbox_Leave(this, new EventArgs());
            rtbox.Visible = false;
        }

        #endregion

        #region RichTextBox イベント
        /// <summary>
        /// Keeps the box's size in step with its content while typing, under a lock on the box.
        /// Three cases set the size and return; otherwise the content grew by a full line or more
        /// and the box is widened instead. The finally block runs on every path, including the
        /// early returns.
        /// </summary>
        protected void rtbox_ContentsResized(object sender, ContentsResizedEventArgs e)
        {   
            lock (rtbox)
            {
                rtbox.StopPaint = true;
                try
                {
                    // After Return the new content size is taken as it is, so a new line makes the
                    // box taller instead of wider.
                    if (EnterFlag)
                    {
                        rtbox.Height = e.NewRectangle.Height;
                        rtbox.Width = e.NewRectangle.Width;
                        EnterFlag = false;
                        return;
                    }
                    // A box with no height yet takes the content size as its starting size.
                    if (rtbox.Height == 0)
                    {
                        rtbox.Height = e.NewRectangle.Height;
                        rtbox.Width = e.NewRectangle.Width;
                        return;
                    }
                    
                    // If the content grew by less than one line, the new size is taken. Example:
                    // box height 30 and Font.Height 27; a new height of 50 is below 30 + 27 - 1 =
                    // 56 and is taken. Font here is this class's Font property, the selection's
                    // font or the default font.
                    if (e.NewRectangle.Height < rtbox.Height + Font.Height - 1)
                    {
                        rtbox.Height = e.NewRectangle.Height;
                        if (e.NewRectangle.Width > 0) rtbox.Width = e.NewRectangle.Width;
                        return;
                    }
                    // Otherwise the box is widened by 1.5 times the font size in points, 30 px for
                    // a 20pt font, so the last letters move back onto the line instead of starting
                    // a new one.
                    rtbox.Width += (int)(Font.SizeInPoints*1.5);
                }
                finally
                {
                    rtbox.Refresh();
                    rtbox.StopPaint = false;
                    this.ChangePosition(relatedPosition.X, relatedPosition.Y, currentScreenSize);
                }
            }
        }

        /// <summary>
        /// Unless the code itself is moving the selection, each selection change reapplies the
        /// alignment through appriseFont.
        /// </summary>
        void rtbox_SelectionChanged(object sender, EventArgs e)
        {
            if (!restrictSelectUpdate)
            {
                appriseFont();
            }
        }

        public void OnEndEdit()
        {
            if (EndEdit != null) EndEdit(Parent);
        }

        /// <summary>
        /// Leaving the box fits the caption to its text with no width limit, hides the box and
        /// raises EndEdit.
        /// </summary>
        void rtbox_Leave(object sender, EventArgs e)
        {
            rtbox.StopPaint = true;
            FitToText(int.MaxValue);
            rtbox.Visible = false;
            rtbox.StopPaint = false;
            OnEndEdit();
        }

        protected void rtbox_Enter(object sender, EventArgs e)
        {
        }

        void rtbox_LostFocus(object sender, EventArgs e)
        {
            saveSelection();
        }

        /// <summary>
        /// The saved values are the ones Update and recalcRTBoxPosition restore after rebuilding,
        /// and the ones Click and Clone reset to 0.
        /// </summary>
        void saveSelection()
        {
            selectStart = rtbox.SelectionStart;
            selectLength = rtbox.SelectionLength;
        }

        void loadSelection()
        {
            // Mono raises SelectionChanged even when SelectionStart is set to its current value, which re-enters appriseFont without end.
            if (rtbox.SelectionStart != selectStart) rtbox.SelectionStart = selectStart;
            rtbox.SelectionLength = selectLength;
        }

        /// <summary>
        /// Writes the selection's own current alignment (the HorizontalAlignment getter reads
        /// rtbox.SelectionAlignment) back to it, with the selection saved before and restored after
        /// the write.
        /// </summary>
        public void appriseFont()
        {
            saveSelection();
            rtbox.SelectionAlignment = this.HorizontalAlignment;
            loadSelection();
        }

        /// <summary>
        /// Rebuilds runs, line metrics and texture in the order they depend on each other, then
        /// refreshes the parent so the new texture is drawn. The saved selection is restored in
        /// finally, because updateString leaves the last letter selected.
        /// </summary>
        public void Update()
        {
            rtbox.StopPaint = true;
            try
            {
                saveSelection();
                updateString();
                updateStringFigure();
                UpdateImage();

            }
            finally
            {
                rtbox.Select(selectStart, selectLength);
                rtbox.StopPaint = false;
            }
            parentCtrl.Refresh();
        }
        #endregion

        #region オーバーライド メソッド

        /// <summary>
        /// Draws the texture at the caption's position, tinted white so its own colours stay and
        /// with alpha Alpha*FadeAlpha. Matrix is applied between a translation and its inverse,
        /// which moves the rotation pivot by half the difference between texture and caption size,
        /// with Y negated: a 256x64 texture on a 200x40 rect gives 28 and -12.
        /// </summary>
        public override void Render(cylelorSprite sprite, RenderPanel renderpanel)
        {
            float relatedBorderX = (textureSize.Width - this.rect.Width) / 2;
            float relatedBorderY = -(textureSize.Height - this.rect.Height) / 2;
            sprite.Draw(imageTexture, (int)position.X, (int)position.Y, textureSize.Width, textureSize.Height
                , new Color4(FadeAlpha*this.Alpha,1f,1f,1f), Matrix.Translation(relatedBorderX, relatedBorderY, 0) * this.Matrix * Matrix.Translation(-relatedBorderX, -relatedBorderY,0));
        }

        /// <summary>
        /// Rebuilds the caption's texture from the current runs and line metrics. If the measured
        /// size is empty, the old texture is disposed and no new one is made.
        /// </summary>
        public void UpdateImage()
        {
            if (imageTexture != null && !imageTexture.Disposed)
            {
                imageTexture.Dispose();
            }

            // The first pass uses the empty MeasureStringFunc on a screen Graphics, so it only
            // lays out the letters and returns the size the bitmap needs.
            size = DrawString(Graphics.FromHwnd(IntPtr.Zero), new CaptionStringHandler(MeasureStringFunc));
            if (size.Width > 0 && size.Height > 0)
            {
                // The bitmap is grown by textPosition because DrawString starts each line at that
                // offset.
                Bitmap bitmap = new Bitmap((int)size.Width + this.textPosition.X, (int)size.Height + this.textPosition.Y);
                Graphics g = Graphics.FromImage(bitmap);
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                // Shadow, border and fill are drawn in this order so the fill lands on top of the
                // other two.
                if (this.DrawShadow) this.DrawString(g, new CaptionStringHandler(DrawShadowFunc));
                if (this.drawTextBorder) this.DrawString(g, new CaptionStringHandler(DrawBorderFunc));
                this.DrawString(g, new CaptionStringHandler(DrawStringFunc));

                // rect and the box bounds follow the measured size, so hit testing and the edit
                // box match what was drawn.
                this.rect = new RectangleF(this.position.X, this.position.Y, size.Width, size.Height);

                this.rtbox.Bounds = new Rectangle((int)position.X, (int)position.Y, (int)size.Width, (int)size.Height);

                // A selected or moving caption gets a translucent grey overlay. ResetTransform is
                // needed because each draw handler leaves its per-letter translation on g.
                if (Parent.Selected || this.moving)
                {
                    g.ResetTransform();
                    g.FillRectangle(new SolidBrush(Color.FromArgb(100, 100, 100, 100)), 0, 0, size.Width - 1, size.Height - 1);
                }
                imageTexture = LoadTexture(device, bitmap);
                SurfaceDescription desc = imageTexture.GetLevelDescription(0);
                // The texture's size is read back from its top level rather than taken from the
                // bitmap, since Render centres with the difference between the two.
                textureSize = new Size(desc.Width, desc.Height);
                bitmap.Dispose();
            }
        }

        /// <summary>
        /// Places every letter in turn, calls func once per letter with its position and cell size,
        /// and returns the extent of the laid-out text. It depends on columns matching the current
        /// strings, since it reads columns[col] for each line.
        /// </summary>
        protected SizeF DrawString(Graphics g, CaptionStringHandler func)
        {
            SizeF size = new Size(0, 0);
            int col = 0;

            int charidx = 0;
            SizeF charsize;
            PointF basePos = new PointF(textPosition.X, textPosition.Y);
            PointF strPos;
            // Horizontal and vertical offset for the first line; getAlignPosition returns (0,0)
            // for a line index past the end of columns.
            PointF alignPos = getAlignPosition(col);

            CharacterRange[] ranges = { new CharacterRange(0, 1) };
            foreach (CaptionTextData s in strings)
            {
                for (int i = 0; i < s.text.Length; i++)
                {
                    // Spaces are sized from the font size rather than measured: a full-width space
                    // as a square, an ASCII space as half as wide.
                    if (s.text.Substring(i, 1) == "　")
                    {
                        charsize = new SizeF(s.font.Size, s.font.Size);
                    }
                    else if (s.text.Substring(i, 1) == " ")
                    {
                        charsize = new SizeF(s.font.Size / 2, s.font.Size);
                    }
                    else
                    {
                        // A fresh StringFormat limited to the first character gives the glyph's
                        // own bounds for the letter on its own.
                        sf = new StringFormat();
                        sf.SetMeasurableCharacterRanges(ranges);
                        charsize = g.MeasureCharacterRanges(s.text.Substring(i, 1), s.font, layoutRect, sf)[0].GetBounds(g).Size;
                    }

                    // A single letter can equal Environment.NewLine only where that is one
                    // character long; "\n" covers the other case.
                    if (s.text.Substring(i, 1) == System.Environment.NewLine || s.text.Substring(i, 1) == "\n")
                    {
                        // A line break moves down by the finished line's tallest letter plus
                        // linespace and takes the next line's alignment. The break itself is
                        // placed at the start of the new line, which matches updateStringFigure
                        // counting its width there.
                        alignPos = getAlignPosition(col + 1);
                        basePos.X = (int)textPosition.X;
                        basePos.Y += (int)columns[col].maxHeight + this.linespace;
                        strPos = new PointF(basePos.X + alignPos.X, (int)(basePos.Y + alignPos.Y));
                        col++;
                    }
                    else
                    {
                        // Letters are lowered by the line's largest ascent minus their run's
                        // ascent so baselines line up: with a line ascent of 30 and a run ascent
                        // of 20 the run sits 10 px lower.
                        strPos = new PointF(basePos.X + alignPos.X
                            , (int)(basePos.Y + alignPos.Y + columns[col].maxAsent - (int)s.asent));
                    }

                    func(g, s, i, strPos, charsize);

                    // Letter spacing is added after every letter except a line break.
                    if (s.text.Substring(i, 1) == System.Environment.NewLine || s.text.Substring(i, 1) == "\n")
                    {
                        basePos.X += (int)charsize.Width;
                    }
                    else
                    {
                        basePos.X += (int)charsize.Width + charspace;
                    }
                    size.Width = Math.Max(size.Width, basePos.X + alignPos.X);
                    size.Height = Math.Max(size.Height, (int)(basePos.Y + columns[col].maxHeight + alignPos.Y));

                    charidx++;
                }
            }
            // The border adds its weight on both sides and the shadow its distance on one: a
            // 150x40 text with border 2 and shadow 5 returns 159x49.
            if (this.drawTextBorder)
            {
                size.Width += this.textBorderWeight * 2;
                size.Height += this.textBorderWeight * 2;
            }
            if (this.DrawShadow)
            {
                size.Width += this.ShadowDistance;
                size.Height += this.ShadowDistance;
            }

            return size;
        }

        /// <summary>
        /// Fills one letter as a path in textBrush, the same colour for every letter, so the run
        /// colours are not used when drawing.
        /// </summary>
        void DrawStringFunc(Graphics g, CaptionTextData s, int idx, PointF position, SizeF size)
        {
            // Converts the point size to pixels for AddString: 20pt at 96 dpi gives 26.67.
            float emSize = s.font.SizeInPoints * g.DpiY / 72f;
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddString(s.text.Substring(idx, 1), s.font.FontFamily, (int)s.font.Style, emSize, textPosition, sf);

            RectangleF strBounds = path.GetBounds();

            g.ResetTransform();
            // The glyph's bounding box is centred in its cell of the measured width, and moved by
            // the border weight so the stroked outline is not cut at the left and top.
            if (this.drawTextBorder) g.TranslateTransform(position.X - strBounds.X + (size.Width - strBounds.Width) / 2 + textBorderWeight, position.Y + textBorderWeight);
            else g.TranslateTransform(position.X - strBounds.X + (size.Width - strBounds.Width) / 2, position.Y);

            g.FillPath(textBrush, path);
        }

        /// <summary>
        /// Strokes one letter's outline with textBorderPen, placed the same way as the fill; this
        /// handler is only passed to DrawString when drawTextBorder is set.
        /// </summary>
        void DrawBorderFunc(Graphics g, CaptionTextData s, int idx, PointF position, SizeF size)
        {
            float emSize = s.font.SizeInPoints * g.DpiY / 72f;
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddString(s.text.Substring(idx, 1), s.font.FontFamily, (int)s.font.Style, emSize, textPosition, sf);

            RectangleF strBounds = path.GetBounds();

            g.ResetTransform();
            g.TranslateTransform(position.X - strBounds.X + (size.Width - strBounds.Width) / 2 + textBorderWeight, position.Y + textBorderWeight);

            g.DrawPath(textBorderPen, path);
        }

        /// <summary>
        /// Fills a copy of the letter in shadowBrush, placed like the fill but moved right and down
        /// by ShadowDistance.
        /// </summary>
        void DrawShadowFunc(Graphics g, CaptionTextData s, int idx, PointF position, SizeF size)
        {
            float emSize = s.font.SizeInPoints * g.DpiY / 72f;
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddString(s.text.Substring(idx, 1), s.font.FontFamily, (int)s.font.Style, emSize, textPosition, sf);

            RectangleF strBounds = path.GetBounds();

            g.ResetTransform();
            if (this.drawTextBorder) g.TranslateTransform(position.X - strBounds.X + (size.Width - strBounds.Width) / 2 + textBorderWeight + this.ShadowDistance, position.Y + textBorderWeight + this.ShadowDistance);
            else g.TranslateTransform(position.X - strBounds.X + (size.Width - strBounds.Width) / 2 + this.ShadowDistance, position.Y + this.ShadowDistance);

            g.FillPath(shadowBrush, path);
        }

        /// <summary>
        /// Does nothing, so DrawString can run its layout without drawing and only return the size.
        /// </summary>
        void MeasureStringFunc(Graphics g, CaptionTextData s, int idx, PointF position, SizeF size)
        {
        }

        protected void updateStringFigure()
        {
            Graphics g = parentCtrl.CreateGraphics();
            updateStringFigure(g);
        }

        /// <summary>
        /// Measures each line into columns in the same letter order DrawString later walks. A line
        /// takes the alignment of its last letter, its widest extent, its tallest letter and its
        /// largest ascent.
        /// </summary>
        protected void updateStringFigure(Graphics g)
        {
            float runningMaxAsent, runningMaxHeight;
            HorizontalAlignment align = HorizontalAlignment.Left;
            columns.Clear();
            maxWidth = 0;
            runningMaxAsent = runningMaxHeight = 0;
            stringHeight = 0;
            PointF newpos;
            CharacterRange[] ranges = { new CharacterRange(0, 1) };
            SizeF chsize;

            newpos = new PointF(0, this.topmargin);
            float charIdx=0, colBegin=0;
            foreach (CaptionTextData s in strings)
            {
                for (int i = 0; i < s.text.Length; i++)
                {
                    align = s.align;
                    sf.SetMeasurableCharacterRanges(ranges);
                    chsize = g.MeasureCharacterRanges(s.text.Substring(i, 1), s.font, this.layoutRect, this.sf)[0].GetBounds(g).Size;

                    // A line break raises the running ascent and height only while they are still
                    // 0, so an empty line still gets the break's size but a break never makes a
                    // line with letters taller.
                    if (runningMaxAsent < s.asent)
                    {
                        if (s.text.Substring(i, 1) == System.Environment.NewLine || s.text.Substring(i, 1) == "\n")
                        {
                            if(runningMaxAsent==0)
                            {
                                runningMaxAsent = s.asent;
                            }
                        }
                        else
                        {
                            runningMaxAsent = s.asent;
                        }
                    }
                    if (runningMaxHeight < chsize.Height)
                    {
                        if (s.text.Substring(i, 1) == System.Environment.NewLine || s.text.Substring(i, 1) == "\n")
                        {
                            if (runningMaxHeight == 0)
                            {
                                runningMaxHeight = chsize.Height;
                            }
                        }
                        else
                        {
                            runningMaxHeight = chsize.Height;
                        }
                    }

                    if (s.text.Substring(i, 1) == System.Environment.NewLine || s.text.Substring(i, 1) == "\n")
                    {
                        // The finished line's end index is the running letter count, which runs
                        // across all runs, so indices refer to the whole text.
                        columns.Add(new CaptionColumnData(newpos.X, runningMaxHeight, runningMaxAsent, align, colBegin, charIdx));
                        maxWidth = Math.Max(maxWidth, newpos.X);
                        newpos.X = 0;
                        newpos.Y += (runningMaxHeight + this.linespace);
                        colBegin = charIdx+1;

                        if (s.text.Substring(i, 1) == System.Environment.NewLine || s.text.Substring(i, 1) == "\n")
                        {
                            // The next line starts with no ascent and the break's font height as
                            // its minimum height.
                            runningMaxAsent = 0;
                            runningMaxHeight = s.font.Height;
                        }
                        else
                        {
                            runningMaxAsent = s.asent;
                            runningMaxHeight = s.font.Height;
                        }
                        // The break's width is counted on the new line, matching where DrawString
                        // places it.
                        newpos.X += chsize.Width;
                    }
                    else
                    {
                        newpos.X += chsize.Width + charspace;
                    }

                    charIdx++;
                }
            }
            // Total height of all lines without the top margin. Example: two lines of 27 with
            // linespace 0 and topmargin 1 give 28 + 27 - 1 = 54.
            stringHeight = newpos.Y + runningMaxHeight - this.topmargin;
            columns.Add(new CaptionColumnData(newpos.X, runningMaxHeight, runningMaxAsent, align, colBegin, rtbox.Text.Length-1));
            maxWidth = Math.Max(maxWidth, newpos.X);
        }

        /// <summary>
        /// Rebuilds the caption and aligns the edit box's top and height with the first line of
        /// text, with the selection kept and selection handling suppressed throughout.
        /// </summary>
        protected void recalcRTBoxPosition()
        {
            restrictSelectUpdate = true;
            rtbox.StopPaint = true;
            this.saveSelection();
            this.Update();
            Point p = getAlignPosition(0);
            rtbox.Top = (int)(position.Y + p.Y);
            // Rounding the height up makes the box at least as tall as the measured text.
            rtbox.Height = (int)Math.Ceiling(stringHeight);
            loadSelection();
            rtbox.StopPaint = false;
            restrictSelectUpdate = false;
        }
        /// <summary>
        /// Centres the box vertically in the caption when the size fits, or pins it to the top when
        /// it is taller: Height 100 and s.Height 40 give a top of position.Y + 30.
        /// </summary>
        protected void recalcRTBoxPosition(Size s)
        {
            if (Height < s.Height)
            {
                rtbox.Top = (int)position.Y;
            }
            else
            {
                rtbox.Top = (int)(position.Y + (Height - s.Height) / 2);
            }
        }

        /// <summary>
        /// Offset of a line's first letter inside the caption. For center, maxWidth 200 and a line
        /// width of 150.5 give ceil(24.75) = 25; for right they give 200 - 151 + 2 = 51.
        /// </summary>
        Point getAlignPosition(int col)
        {
            if (col >= columns.Count) return new Point(0, 0);

            int strAlignX;
            switch (this.columns[col].align)
            {
                case HorizontalAlignment.Left:
                    strAlignX = this.leftmargin;
                    break;
                case HorizontalAlignment.Center:
                    strAlignX = (int)Math.Ceiling((maxWidth - columns[col].width) / 2);
                    break;
                case HorizontalAlignment.Right:
                    strAlignX = (int)(maxWidth - Math.Ceiling(columns[col].width) + this.rightmargin);
                    break;
                default:
                    strAlignX = this.leftmargin;
                    break;
            }

            int strAlignY;
            switch (vAlign)
            {
                case StringAlignment.Near:
                    strAlignY = this.topmargin;
                    break;
                case StringAlignment.Center:
                    // Both halves use integer division: textHeight 100 and stringHeight 53.2 give
                    // 50 - 27 = 23. With textHeight still 0, as after the constructor, the value
                    // is negative and falls back to topmargin.
                    strAlignY = textHeight / 2 - (int)Math.Ceiling(stringHeight) / 2;
                    if (strAlignY < 0) strAlignY = this.topmargin;
                    break;
                case StringAlignment.Far:
                    // Far alignment has no fallback, so text taller than textHeight gives a
                    // negative offset.
                    strAlignY = textHeight - (int)Math.Ceiling(stringHeight);
                    break;
                default:
                    strAlignY = this.topmargin;
                    break;
            }
            return new Point(strAlignX, strAlignY);
        }

        /// <summary>
        /// Rebuilds the run list by selecting each letter in turn and starting a new run whenever
        /// font (name, style, size), colour or alignment changes; "AB" in one font followed by a
        /// bold "C" gives two runs. An empty box gives a single empty run.
        /// </summary>
        protected void updateString()
        {
            strings.Clear();
            restrictSelectUpdate = true;
            try
            {
                // Mono: Select(0, 1) on an empty box leaves SelectionColor/SelectionFont throwing, so the length is clamped to the text.
                rtbox.Select(0, Math.Min(1, rtbox.TextLength));
                CaptionTextData current = new CaptionTextData(rtbox.SelectedText, rtbox.SelectionColor, rtbox.SelectionFont, rtbox.SelectionAlignment);
                for (int i = 1; i < rtbox.TextLength; i++)
                {
                    rtbox.Select(i, 1);
                    if (!isFontEqual(current.font, rtbox.SelectionFont)
                        || !isColorEqual(current.color, rtbox.SelectionColor)
                        || current.align != rtbox.SelectionAlignment
                        )
                    {
                        // The finished run is stored and the differing letter starts the next one.
                        strings.Add(current);
                        current = new CaptionTextData(rtbox.SelectedText, rtbox.SelectionColor, rtbox.SelectionFont, rtbox.SelectionAlignment);
                    }
                    else
                    {
                        current.text += rtbox.SelectedText;
                    }
                }
                strings.Add(current);
            }
            finally
            {
                restrictSelectUpdate = false;
            }


        }

        #endregion

        /// <summary>
        /// Sets the line spacing rule and value on all paragraphs through EM_SETPARAFORMAT, then
        /// puts back the selection the call had to replace.
        /// </summary>
        void changeLineSpace(LineSpacingRule rule, int spacing)
        {
            int start;
            int length;

            int bytes;
            PARAFORMAT2 fmt = new PARAFORMAT2();
            //必要なバイト数を求める。
            bytes = Marshal.SizeOf(typeof(PARAFORMAT2));

            //バイト数を渡す。
            fmt.cbSize = (uint)bytes;

            fmt.dwMask |= PFM_LINESPACING;
            fmt.bLineSpacingRule = (byte)rule;
            fmt.dyLineSpacing = spacing;

            start = rtbox.SelectionStart;
            length = rtbox.SelectionLength;
            rtbox.SelectAll();
            //メッセージを送る。 
            SendMessage(rtbox.Handle, EM_SETPARAFORMAT, IntPtr.Zero, ref fmt);
            rtbox.Select(start, length);
        }

        /// <summary>
        /// Sets one font on the selected letters, or on all letters when nothing is selected, then
        /// restores the selection and rebuilds the caption.
        /// </summary>
        public void replaceFont(Font font)
        {
            int start = rtbox.SelectionStart;
            int length = rtbox.SelectionLength;
            rtbox.StopPaint = true;
            try
            {
                if (length == 0) rtbox.SelectAll();
                rtbox.SelectionFont = font;
            }
            finally
            {
                rtbox.Select(start, length);
                rtbox.StopPaint = false;
            }
            Update();
        }

        #region IScreenControl メンバ

        public override void ChangePosition(float x, float y, Size screensize)
        {
        }

        public override void ChangePosition(float x, float y, ScreenDock dock, Size screensize)
        {
        }
        #endregion

        /// <summary>
        /// Moves the point into the caption's frame by applying Matrix about Center, then tests it
        /// against the unrotated rect.
        /// </summary>
        public override bool Contains(Point location, RenderPanel renderpanel)
        {
            Vector3 p = new Vector3(location.X, location.Y, 0) - Center;
            p = Vector3.TransformCoordinate(p, Matrix) + Center;
            return rect.Contains(new Point((int)p.X, (int)p.Y));
        }

        /// <summary>
        /// Tests whether a rectangle touches the caption: the rectangle's corners are moved into
        /// the caption's frame about Center, and it is a hit if any caption corner lies inside the
        /// rectangle or any edge of one crosses an edge of the other. A rectangle lying wholly
        /// inside the caption without crossing an edge returns false.
        /// </summary>
        public bool Contains(RectangleF rectangle)
        {
            Vector3[] v = new Vector3[4];
            v[0] = new Vector3( rectangle.Left, rectangle.Top, 0) - Center;
            v[1] = new Vector3( rectangle.Right, rectangle.Top, 0) - Center;
            v[2] = new Vector3( rectangle.Right, rectangle.Bottom, 0) - Center;
            v[3] = new Vector3( rectangle.Left, rectangle.Bottom, 0) - Center;
            for (int i = 0; i < 4; i++)
            {
                v[i] = Vector3.TransformCoordinate(v[i], Matrix);
                v[i] = v[i] + Center;
            }
            PointF[,] vv = new PointF[2, 4];
            for (int i = 0; i < 4; i++) vv[0, i] = new PointF(v[i].X, v[i].Y);
            vv[1, 0] = new PointF(rect.Left, rect.Top);
            vv[1, 1] = new PointF(rect.Right, rect.Top);
            vv[1, 2] = new PointF(rect.Right, rect.Bottom);
            vv[1, 3] = new PointF(rect.Left, rect.Bottom);

            // Corner test against the untransformed rectangle, before the edge crossing test
            // below.
            if (rectangle.Contains(vv[1, 0]) || rectangle.Contains(vv[1, 1]) || rectangle.Contains(vv[1, 2]) || rectangle.Contains(vv[1, 3]))
            {
                return true;
            }

            //上記に当てはまらないが、４辺が交差している場合
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (Intersect(vv[0, i], vv[0, (i + 1) % 4], vv[1, j], vv[1, (j + 1) % 4]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Segment crossing test: an overlap check of the two bounding boxes on X and Y first, then
        /// a cross-product check that each segment's ends lie on strictly opposite sides of the
        /// other. Touching or collinear segments give a product of 0 and so return false;
        /// (0,0)-(2,2) and (0,2)-(2,0) give -16 and -16 and return true.
        /// </summary>
        private bool Intersect(PointF p1, PointF p2, PointF p3, PointF p4)
        {
            //矩形で判定
            if (p1.X >= p2.X)
            {
                if ((p1.X < p3.X && p1.X < p4.X)
                   || (p2.X > p3.X && p2.X > p4.X))
                {
                    return false;
                }
            }
            else
            {
                if ((p2.X < p3.X && p2.X < p4.X)
                   || (p1.X > p3.X && p1.X > p4.X))
                {
                    return false;
                }
            }

            if (p1.Y >= p2.Y)
            {
                if ((p1.Y < p3.Y && p1.Y < p4.Y)
                   || (p2.Y > p3.Y && p2.Y > p4.Y))
                {
                    return false;
                }
            }
            else
            {
                if ((p2.Y < p3.Y && p2.Y < p4.Y)
                   || (p1.Y > p3.Y && p1.Y > p4.Y))
                {
                    return false;
                }
            }


            //外積で判定
            if ((((p1.X - p2.X) * (p3.Y - p1.Y) + (p1.Y - p2.Y) * (p1.X - p3.X))
                * ((p1.X - p2.X) * (p4.Y - p1.Y) + (p1.Y - p2.Y) * (p1.X - p4.X)) < 0) &&

               (((p3.X - p4.X) * (p1.Y - p3.Y) + (p3.Y - p4.Y) * (p3.X - p1.X))
                * ((p3.X - p4.X) * (p2.Y - p3.Y) + (p3.Y - p4.Y) * (p3.X - p2.X)) < 0))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The font of the selected letters, or null when they differ. Mono's box also compares the empty runs that
        /// restyling letter by letter leaves between the letters, and gives null for letters of one font, so there the
        /// letters are compared one by one.
        /// </summary>
        Font selectionFont
        {
            get
            {
                Font font = rtbox.SelectionFont;
                int start = rtbox.SelectionStart, length = rtbox.SelectionLength;
                if (font != null || length < 2 || Type.GetType("Mono.Runtime") == null) return font;
                // The flag is saved and put back rather than cleared, because this getter can run
                // while a caller has already set it.
                bool restrict = restrictSelectUpdate;
                restrictSelectUpdate = true;
                rtbox.Select(start, 1);
                font = rtbox.SelectionFont;
                for (int i = start + 1; i < start + length && font != null; i++)
                {
                    rtbox.Select(i, 1);
                    if (!isFontEqual(font, rtbox.SelectionFont)) font = null;
                }
                rtbox.Select(start, length);
                restrictSelectUpdate = restrict;
                return font;
            }
        }

        /// <summary>
        /// Two nulls never count as equal. Only name, style and size are compared, so fonts
        /// differing in anything else are the same run.
        /// </summary>
        bool isFontEqual(Font f1, Font f2)
        {
            if (f1 == null || f2 == null) return false;
            if (f1.Name != f2.Name) return false;
            if (f1.Style != f2.Style) return false;
            if (f1.Size != f2.Size) return false;
            return true;
        }

        /// <summary>
        /// Compares the four channels directly, so a named colour and an unnamed colour with the
        /// same values count as equal.
        /// </summary>
        bool isColorEqual(Color c1, Color c2)
        {
            if (c1.A == c2.A &&c1.R == c2.R && c1.G == c2.G && c1.B == c2.B) return true;
            return false;
        }


        #region Property

        public Point TextPosition
        {
            get { return this.textPosition; }
            // The edit box moves with the text origin.
            set { this.textPosition = value; this.rtbox.Location = value; }
        }

        public int TextWidth
        {
            get { return this.textWidth; }
            set
            {
                // Width, box width and propSize are kept in step; TextHeight does the same for
                // height.
                this.textWidth = value; this.rtbox.Width = value; propSize = new Size(this.textWidth, this.textHeight);
            }
        }

        public int TextHeight
        {
            get { return this.textHeight; }
            set
            {
                this.textHeight = value; this.rtbox.Height = value; propSize = new Size(this.textWidth, this.textHeight);
            }
        }

        public bool Moving
        {
            get { return moving; }
            // Changing the moving state rebuilds the texture so the grey overlay appears or goes
            // away.
            set
            {
                moving = value;
                UpdateImage();
            }
        }

        public override Vector3 Location
        {
            get { return position; }
            set
            {
                position = value;
                // This is the inverse of RelatedPosition. It divides by currentScreenSize.Height, so it needs a
                // nonzero screen size. The constructor calls ScreenSizeChanged before setting
                // Location for this reason.
                relatedPosition = new Vector3((position.X - currentScreenSize.Width / 2) / currentScreenSize.Height, (position.Y - currentScreenSize.Height / 2) / currentScreenSize.Height, 0);
                rect = new RectangleF(position.X, position.Y, size.Width, size.Height);
            }
        }
        /// <summary>
        /// Sets the screen-relative position and derives the pixel position from it, the inverse of
        /// the Location setter; rect is not updated here.
        /// </summary>
        public Vector3 RelatedPosition
        {
            get { return this.relatedPosition; }
            set
            {
                this.relatedPosition = value;
                this.position = new Vector3(relatedPosition.X * currentScreenSize.Height + currentScreenSize.Width / 2, relatedPosition.Y * currentScreenSize.Height + currentScreenSize.Height / 2, relatedPosition.Z);
            }
        }

        public FontFamily FontFamily
        {
            get
            {
                return this.Font.FontFamily;
            }
            // Changes the family letter by letter, keeping each letter's own size and style, so
            // mixed sizes in the text survive. Covers the selection only when selecting with a
            // selection, otherwise all text, and then rebuilds the caption.
            set
            {
                int start = rtbox.SelectionStart;
                int length = rtbox.SelectionLength;
                rtbox.StopPaint = true;
                try
                {
                    int i_start;
                    int i_end;
                    if (selecting && length > 0)
                    {
                        i_start = start;
                        i_end = start + length;
                    }
                    else
                    {
                        i_start = 0;
                        i_end = rtbox.Text.Length;
                    }
                    for (int i = i_start; i < i_end; i++)
                    {
                        rtbox.Select(i, 1);
                        rtbox.SelectionFont = new Font(value, rtbox.SelectionFont.Size, rtbox.SelectionFont.Style);
                    }
                }
                finally
                {
                    // A letter left without a font gets the default, before the original selection
                    // is put back.
                    if (rtbox.SelectionFont == null) rtbox.SelectionFont = defaultFont;
                    rtbox.Select(start, length);
                    rtbox.StopPaint = false;
                }
                Update();
            }
        }

        public float FontSize
        {
            get
            {
                return this.Font.Size;
            }
            // Values of 0 or less are ignored. Each letter keeps its family and style and gets the
            // new size, then recalcRTBoxPosition rebuilds the caption and resizes the box to the
            // new text height.
            set
            {
                int start = rtbox.SelectionStart;
                int length = rtbox.SelectionLength;
                if (value <= 0) return;
                rtbox.StopPaint = true;
                try
                {
                    int i_start;
                    int i_end;
                    if (selecting && length > 0)
                    {
                        i_start = start;
                        i_end = start + length;
                    }
                    else
                    {
                        i_start = 0;
                        i_end = rtbox.Text.Length;
                    }
                    for (int i = i_start; i < i_end; i++)
                    {
                        rtbox.Select(i, 1);
                        rtbox.SelectionFont = new Font(rtbox.SelectionFont.FontFamily, value, rtbox.SelectionFont.Style);
                    }
                }
                finally
                {
                    if (rtbox.SelectionFont == null) rtbox.SelectionFont = defaultFont;
                    rtbox.Select(start, length);
                    rtbox.StopPaint = false;
                }
                recalcRTBoxPosition();
            }
        }
        public float RelatedFontSize
        {
            get { return this.relatedFontSize; }
            // Also sets the absolute size: 0.04 on a 720 px high screen gives 28.8.
            set
            {
                relatedFontSize = value;
                FontSize = relatedFontSize * currentScreenSize.Height;
            }
        }

        public FontStyle FontStyle
        {
            get
            {
                return this.Font.Style;
            }
            // Applies a style letter by letter, falling back to Bold, Italic, Underline, Strikeout
            // in that order when the family lacks the requested style, and to the default font
            // when it has none of them or the letter has no font. This setter does not rebuild the
            // texture itself.
            set
            {
                int start = rtbox.SelectionStart;
                int length = rtbox.SelectionLength;
                rtbox.StopPaint = true;
                try
                {
                    int i_start;
                    int i_end;
                    if (selecting && length > 0)
                    {
                        i_start = start;
                        i_end = start + length;
                    }
                    else
                    {
                        i_start = 0;
                        i_end = rtbox.Text.Length;
                    }
                    for (int i = i_start; i < i_end; i++)
                    {
                        rtbox.Select(i, 1);
                        if (rtbox.SelectionFont == null) rtbox.SelectionFont = defaultFont;
                        else if (rtbox.SelectionFont.FontFamily.IsStyleAvailable(value))
                        {
                            rtbox.SelectionFont = new Font(rtbox.SelectionFont, value);
                        }
                        else if (rtbox.SelectionFont.FontFamily.IsStyleAvailable(FontStyle.Bold))
                        {
                            rtbox.SelectionFont = new Font(rtbox.SelectionFont, FontStyle.Bold);
                        }
                        else if (rtbox.SelectionFont.FontFamily.IsStyleAvailable(FontStyle.Italic))
                        {
                            rtbox.SelectionFont = new Font(rtbox.SelectionFont, FontStyle.Italic);
                        }
                        else if (rtbox.SelectionFont.FontFamily.IsStyleAvailable(FontStyle.Underline))
                        {
                            rtbox.SelectionFont = new Font(rtbox.SelectionFont, FontStyle.Underline);
                        }
                        else if (rtbox.SelectionFont.FontFamily.IsStyleAvailable(FontStyle.Strikeout))
                        {
                            rtbox.SelectionFont = new Font(rtbox.SelectionFont, FontStyle.Strikeout);
                        }
                        else rtbox.SelectionFont = defaultFont;
                    }
                }
                finally
                {
                    if (rtbox.SelectionFont == null) rtbox.SelectionFont = defaultFont;
                    rtbox.Select(start, length);
                    rtbox.StopPaint = false;
                }
            }
        }

        public Font Font
        {
            get
            {
                // With no font, or mixed fonts across the selection, the default font is returned.
                return this.selectionFont ?? defaultFont;
            }
        }

        public Color TextColor
        {
            get
            {
                return this.textColor;
            }
            set
            {
                // The brush used by DrawStringFunc for every letter is replaced along with the
                // colour.
                this.textBrush = new SolidBrush(value);
                this.textColor = value;
            }
        }

        public bool DrawTextBorder
        {
            get
            {
                return this.drawTextBorder;
            }
            set
            {
                this.drawTextBorder = value;
            }
        }

        public bool DrawShadow
        {
            get;
            set;
        }
        public float ShadowDistance
        {
            get;
            set;
        }

        public Color TextBorderColor
        {
            get
            {
                return this.textBorderColor;
            }
            set
            {
                this.textBorderColor = value;
                // The pen is rebuilt with the new colour at the current weight; round joins keep
                // thick outlines from spiking at sharp corners. TextBorderWeight rebuilds it the
                // same way.
                this.textBorderPen = new Pen(this.textBorderColor, textBorderWeight);
                this.textBorderPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            }
        }

        public float TextBorderWeight
        {
            get
            {
                return this.textBorderWeight;
            }
            set
            {
                this.textBorderWeight = value;
                this.textBorderPen = new Pen(this.textBorderColor, textBorderWeight);
                this.textBorderPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            }
        }

        public float Rotate
        {
            get { return this.rotate; }
            // Degrees are converted to radians for the Z rotation: 90 gives π/2.
            set { this.rotate = value; this.Matrix = Matrix.RotationZ((float)(this.rotate * Math.PI / 180)); }
        }

        public System.Windows.Forms.HorizontalAlignment oggHorizontalAlignment
        {
            get { return rtbox.SelectionAlignment; }
            set
            {
                // The alignment goes to the selection only while selecting with the box visible;
                // otherwise it goes to all text.
                if (!selecting || !rtbox.Visible) rtbox.SelectAll();
                rtbox.SelectionAlignment = value;
                appriseFont();
            }
        }

        public System.Windows.Forms.HorizontalAlignment HorizontalAlignment
        {
            get { return rtbox.SelectionAlignment; }
            set
            {
                // The alignment goes to the selection only while selecting with the box visible;
                // otherwise it goes to all text.
                if (!selecting || !rtbox.Visible) rtbox.SelectAll();
                rtbox.SelectionAlignment = value;
                appriseFont();
            }
        }

        public string Text
        {
            get { return this.rtbox.Text; }
            // Plain text replaces all styling with the box's current format; the runs are rebuilt
            // and the caption and box repositioned.
            set { this.rtbox.Text = value; updateString(); recalcRTBoxPosition(); }
        }

        public string RTF
        {
            get { return this.rtbox.Rtf; }
            set
            {
                this.rtbox.Rtf = value;
                // Mono reads the closing \par of the RTF as one more line break (Windows does not), so that break is dropped again.
                // Its box then writes no closing \par, and read without one the last line is left open (the caret after it has
                // no paragraph), so such RTF is read again with the \par.
                if (Type.GetType("Mono.Runtime") != null && !rtbox.Text.EndsWith("\n")) this.rtbox.Rtf = value.Insert(value.LastIndexOf('}'), "\\par ");
                if (Type.GetType("Mono.Runtime") != null && rtbox.Text.EndsWith("\n")) { rtbox.Select(rtbox.TextLength - 1, 1); rtbox.SelectedText = ""; }
            }
        }

        public System.Windows.Forms.RichTextBox RichTextBoxControl
        {
            get
            {
                // The box is handed out only while selecting with it visible; otherwise callers
                // get null.
                if (selecting && rtbox.Visible) return this.rtbox;
                return null;
            }
        }

        public SizeF Size
        {
            get { return this.size; }
            set
            {
                // The text area grows or shrinks by the difference from the current Width and
                // Height, truncated to whole pixels: going from 100 to 120.7 wide adds 20 to
                // TextWidth.
                float wid = value.Width - this.Width;
                float ht = value.Height - this.Height;
                TextWidth += (int)wid;
                TextHeight += (int)ht;
                this.size = value;
            }
        }
        public float LineSpace
        {
            get
            {
                return this.linespace;
            }
            set
            {
                // Pixels added between lines by updateStringFigure and DrawString; the new value
                // is only used after the next Update.
                this.linespace = value;
            }
        }

        public float LetterSpace
        {
            get
            {
                return this.charspace;
            }
            set
            {
                // Pixels added after each letter except line breaks; the new value is only used
                // after the next Update.
                this.charspace = value;
            }
        }

        internal RichTextBox RichTextBox
        {
            // Gives the box whatever its state, unlike RichTextBoxControl.
            get{return this.rtbox;}
        }
        #endregion
    }
}
