/*
 * Holds one timed text overlay: its start, duration and fade times are kept here, while every
 * visual setting is passed through to a CaptionControl that draws the text. Seek turns a frame
 * into a time, decides Visible and sets the control's fade alpha, and Render then draws the
 * caption only when it is visible. GetData and SetData copy all settings to and from a CaptionData
 * for saving. The frame properties convert the stored times to and from frames at
 * SystemController.FPS. Static defaults seed each new caption, and an optional one-time EndEdit
 * handler sets the duration from the text length.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;
using System.Drawing;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// テキスト追加機能を実装するクラス（表示位置は相対座標で指定）
    /// </summary>
    class Caption
    {
        /// <summary>
        /// StartTime, Duration, FadeInTime and FadeOutTime count 1/10,000,000 of a second, the
        /// scale Seek and the *Frame properties convert with. A caption shows from StartTime to
        /// StartTime + Duration, inclusive.
        /// </summary>
        public long StartTime
        {
            get;
            set;
        }

        public long Duration
        {
            get;
            set;
        }

        public long FadeInTime
        {
            get;
            set;
        }

        public long FadeOutTime
        {
            get;
            set;
        }

        /// <summary>
        /// 表示位置
        /// </summary>
        public Vector3 Location
        {
            // This property and the others up to Rtf store nothing here; each reads or writes the
            // Control. Control must therefore be set before any of them is used, or the access
            // throws NullReferenceException.
            get
            {
                return this.Control.Location;
            }
            set
            {
                this.Control.Location = value;
            }
        }

        /// <summary>
        /// 相対位置
        /// </summary>
        public Vector3 RelatedPosition
        {
            get
            {
                return this.Control.RelatedPosition;
            }
            set
            {
                this.Control.RelatedPosition = value;
            }
        }

        /// <summary>
        /// フォントファミリー
        /// </summary>
        public System.Drawing.FontFamily FontFamily
        {
            get
            {
                return this.Control.FontFamily;
            }
            set
            {
                this.Control.FontFamily = value;
            }
        }

        /// <summary>
        /// フォントスタイル
        /// </summary>
        public System.Drawing.FontStyle FontStyle
        {
            get
            {
                return this.Control.FontStyle;
            }
            set
            {
                this.Control.FontStyle = value;
            }
        }

        /// <summary>
        /// フォントサイズ
        /// </summary>
        public float FontSize
        {
            get
            {
                return this.Control.FontSize;
            }
            set
            {
                this.Control.FontSize = value;
            }
        }

        /// <summary>
        /// 相対フォントサイズ
        /// </summary>
        public float RelatedFontSize
        {
            get
            {
                return this.Control.RelatedFontSize;
            }
            set
            {
                this.Control.RelatedFontSize = value;
            }
        }

        /// <summary>
        /// 影を描画するかどうか
        /// </summary>
        public bool DrawShadow
        {
            get
            {
                return this.Control.DrawShadow;
            }
            set
            {
                this.Control.DrawShadow = value;
            }
        }

        /// <summary>
        /// 影の距離
        /// </summary>
        public float ShadowDistance
        {
            get
            {
                return this.Control.ShadowDistance;
            }
            set
            {
                this.Control.ShadowDistance = value;
            }
        }

        /// <summary>
        /// 透過度
        /// </summary>
        public float Alpha
        {
            get
            {
                return this.Control.Alpha;
            }
            set
            {
                this.Control.Alpha = value;
            }
        }

        /// <summary>
        /// 行間隔倍率
        /// </summary>
        public float LineSpace
        {
            get
            {
                return this.Control.LineSpace;
            }
            set
            {
                this.Control.LineSpace = value;
            }
        }

        /// <summary>
        /// 字間隔倍率
        /// </summary>
        public float LetterSpace
        {
            get
            {
                return this.Control.LetterSpace;
            }
            set
            {
                this.Control.LetterSpace = value;
            }
        }

        /// <summary>
        /// 文字色
        /// </summary>
        public System.Drawing.Color TextColor
        {
            get
            {
                return this.Control.TextColor;
            }
            set
            {
                this.Control.TextColor = value;
            }
        }

        /// <summary>
        /// テキストの輪郭を描くかどうか
        /// </summary>
        public bool DrawTextBorder
        {
            get
            {
                return this.Control.DrawTextBorder;
            }
            set
            {
                this.Control.DrawTextBorder = value;
            }
        }

        /// <summary>
        /// 輪郭の太さ
        /// </summary>
        public float TextBorderWeight
        {
            get
            {
                return this.Control.TextBorderWeight;
            }
            set
            {
                this.Control.TextBorderWeight = value;
            }
        }

        /// <summary>
        /// 輪郭の色
        /// </summary>
        public System.Drawing.Color TextBorderColor
        {
            get
            {
                return this.Control.TextBorderColor;
            }
            set
            {
                this.Control.TextBorderColor = value;
            }
        }

        /// <summary>
        /// 回転角度
        /// </summary>
        public float Rotate
        {
            get
            {
                return this.Control.Rotate;
            }
            set
            {
                this.Control.Rotate = value;
            }
        }

        /// <summary>
        /// 水平位置のそろえかた
        /// </summary>
        public HorizontalAlignment HorizontalAlignment
        {
            get
            {
                return this.Control.HorizontalAlignment;
            }
            set
            {
                this.Control.HorizontalAlignment = value;
            }
        }

        /// <summary>
        /// リッチテキスト
        /// </summary>
        public string Rtf
        {
            get
            {
                return this.Control.RTF;
            }
            set
            {
                this.Control.RTF = value;
            }
        }

        /// <summary>
        /// 描画するクラス
        /// </summary>
        public CaptionControl Control
        {
            get;
            set;
        }

        /// <summary>
        /// Backing field for Selected; only the setter below changes it.
        /// </summary>
        bool selected;
        public bool Selected
        {
            get
            {
                return this.selected;
            }
            // Every assignment calls Control.UpdateImage, even one that does not change the value.
            // This is why the constructor sets Selected only after Control exists.
            set
            {
                this.selected = value;
                this.Control.UpdateImage();
            }
        }

        /// <summary>
        /// Set true by the constructor and by the EndEdit handler. Seek sets it true or false, and
        /// Render draws nothing while it is false.
        /// </summary>
        public bool Visible
        {
            get;
            protected set;
        }

        public bool Disposed
        {
            get;
            protected set;
        }

        /// <summary>
        /// Last time computed by Seek, in the same units as StartTime.
        /// </summary>
        [NonSerialized]
        protected long seekPosition;


        /// <summary>
        /// Read by the constructor for each new caption. The default of 50,000,000 units is five
        /// seconds at the scale Seek uses.
        /// </summary>
        public static long DefaultDuration
        {
            get;
            set;
        }

        public static long DefaultFadeTime
        {
            get;
            set;
        }

        /// <summary>
        /// Control_EndEdit sets Duration to text length × MultiplyDurationValue + AddDurationValue.
        /// </summary>
        public static long MultiplyDurationValue
        {
            get;
            set;
        }
        public static long AddDurationValue
        {
            get;
            set;
        }

        /// <summary>
        /// スタティックコンストラクタ
        /// </summary>
        static Caption()
        {
            // These defaults apply until other code assigns the static properties. Changes affect
            // only captions built, or edits ended, after the change.
            MultiplyDurationValue = 9000000;
            AddDurationValue = 0xE4E1C0;
            DefaultDuration = 50000000;
            DefaultFadeTime = 0;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Caption(Device device, RenderPanel renderpanel, float x, float y, float z, float width, float height, System.Drawing.Size screenSize, bool endeditevent)
        {
            this.Disposed = false;
            // Control is created before any property that forwards to it is touched. StartTime and
            // FadeOutTime stay 0.
            this.Control = new CaptionControl(device, renderpanel, this, x, y, z, width, height, ScreenDock.None, screenSize);
            this.Duration = Caption.DefaultDuration;
            this.FadeInTime = Caption.DefaultFadeTime;
            this.Visible = true;
            // This must come after Control is set, because the setter calls Control.UpdateImage.
            this.Selected = true;
            if (endeditevent)
            {
                // The handler unsubscribes itself, so only the first EndEdit resets Duration.
                this.Control.EndEdit += new CaptionEventHandler(Control_EndEdit);
            }
        }

        /// <summary>
        /// 保存用に情報をコピー
        /// </summary>
        /// <returns>保存用に情報をコピー</returns>
        public CaptionData GetData()
        {
            // Family and style are read at a caret after the last letter, where the rich text box
            // gives that letter's font. Mono's box keeps empty runs of the earlier fonts where
            // letters were restyled, and gives the first of them at 0, or none (so the default)
            // over several letters. The selection is put back before returning.
            int start = this.Control.rtbox.SelectionStart, length = this.Control.rtbox.SelectionLength;
            this.Control.rtbox.Select(this.Control.rtbox.TextLength, 0);
            string fontFamilyName;
            // A null family is saved as an empty name, which SetData reads as "keep the current
            // family".
            if (this.FontFamily != null)
            {
                fontFamilyName = this.FontFamily.Name;
            }
            else
            {
                fontFamilyName = "";
            }

            // Only the relative position and relative font size are stored, not Location or
            // FontSize. The text travels only as Rtf.
            CaptionData data = new CaptionData()
            {
                StartTime = this.StartTime,
                Duration = this.Duration,
                FadeInTime = this.FadeInTime,
                FadeOutTime = this.FadeOutTime,
                RelatedLocation = this.RelatedPosition,
                FontFamilyName = fontFamilyName,
                FontStyle = this.FontStyle,
                RelatedFontSize = this.RelatedFontSize,
                DrawShadow = this.DrawShadow,
                ShadowDistance = this.ShadowDistance,
                Alpha = this.Alpha,
                LineSpace = this.LineSpace,
                LetterSpace = this.LetterSpace,
                TextColor = this.TextColor,
                DrawTextBorder = this.DrawTextBorder,
                TextBorderWeight = this.TextBorderWeight,
                TextBorderColor = this.TextBorderColor,
                Rotate = this.Rotate,
                HorizontalAlignment = this.HorizontalAlignment,
                Rtf = this.Rtf
            };
            this.Control.rtbox.Select(start, length);
            return data;
        }

        /// <summary>
        /// 保存用情報から復元
        /// </summary>
        /// <param name="data">保存用情報</param>
        public void SetData(CaptionData data)
        {
            this.StartTime = data.StartTime;
            this.Duration = data.Duration;
            this.FadeInTime = data.FadeInTime;
            this.FadeOutTime = data.FadeOutTime;
            this.DrawShadow = data.DrawShadow;
            this.ShadowDistance = data.ShadowDistance;
            this.Alpha = data.Alpha;
            this.LineSpace = data.LineSpace;
            this.LetterSpace = data.LetterSpace;
            this.TextColor = data.TextColor;
            this.DrawTextBorder = data.DrawTextBorder;
            this.TextBorderWeight = data.TextBorderWeight;
            this.TextBorderColor = data.TextBorderColor;
            this.Rotate = data.Rotate;
            this.HorizontalAlignment = data.HorizontalAlignment;
            // Data with no rich text falls back to its plain Text.
            if (data.Rtf == null)
            {
                this.Text = data.Text;
            }
            else
            {
                this.Rtf = data.Rtf;
            }
            // The FontFamily constructor throws ArgumentException when no installed family has
            // this name. The fields set above stay applied when that happens. An empty name (saved
            // for a missing family) keeps the current family.
            if (!string.IsNullOrEmpty(data.FontFamilyName))
                this.FontFamily= new System.Drawing.FontFamily(data.FontFamilyName);
            // Style, relative size and position are applied after the text and family.
            // Control.Update then runs once, when every field is in place.
            this.FontStyle = data.FontStyle;
            this.RelatedFontSize = data.RelatedFontSize;
            this.RelatedPosition = data.RelatedLocation;
            this.Control.Update();
        }


        /// <summary>
        /// Runs once, on the first EndEdit after construction with endeditevent set. For example,
        /// 10 letters give 10 × 9,000,000 + AddDurationValue units.
        /// </summary>
        void Control_EndEdit(Caption caption)
        {
            this.Visible = true;
            this.Duration = (caption.Text.Length * MultiplyDurationValue + AddDurationValue);
 
            this.Control.EndEdit -= Control_EndEdit;
        }

        /// <summary>
        /// フレーム移動させます。
        /// </summary>
        /// <param name="frame"></param>
        public void Seek(float frame)
        {
            // Frame ÷ FPS gives seconds, scaled to the stored units and truncated toward zero. For
            // example, at 30 fps, frame 60 gives 2 s, which is 20,000,000.
            this.seekPosition = (long)((frame / SystemController.FPS) * 10000000);

            // Both ends are inclusive, so the caption is visible at the frame that starts it and
            // at the one that ends it.
            if (this.StartTime <= seekPosition && seekPosition <= this.StartTime + this.Duration)
            {
                this.Visible = true;

                // Fade-in is tested first, so where the fade-in and fade-out windows overlap,
                // fade-in wins. The > 0 tests keep zero-length fades from dividing by zero. With
                // StartTime 0 and FadeInTime 20, seeking to 10 gives alpha 10/20 = 0.5.
                if (this.FadeInTime > 0 && seekPosition <= this.StartTime + this.FadeInTime)
                {
                    //フェードイン
                    this.Control.FadeAlpha = (float)(seekPosition - this.StartTime) / (float)this.FadeInTime;
                }
                else if (this.FadeOutTime > 0 && seekPosition >= this.StartTime + this.Duration - this.FadeOutTime)
                {
                    //フェードアウト
                    this.Control.FadeAlpha = 1.0f - (float)(seekPosition - (this.StartTime + this.Duration - this.FadeOutTime)) / (float)this.FadeOutTime;
                }
                else
                {
                    // Between the fades the caption is fully opaque, apart from its own Alpha.
                    this.Control.FadeAlpha = 1.0f;
                }
            }
            else
            {
                // FadeAlpha is left at its last value, which is harmless because Render skips
                // invisible captions.
                this.Visible = false;
            }
        }

        /// <summary>
        /// テキスト描画
        /// </summary>
        public void Render(cylelorSprite sprite, RenderPanel renderpanel)
        {
            // A new caption is visible before any Seek, because the constructor sets Visible.
            if (this.Visible)
            {
                this.Control.Render(sprite, renderpanel);
            }
        }

        /// <summary>
        /// リソース（テキスト描画）を解放します。
        /// </summary>
        public void Dispose()
        {
            // The flag is raised even when Control is null, so Disposed reports true after any
            // Dispose call.
            this.Disposed = true;
            if (this.Control != null)
            {
                this.Control.Dispose();
            }
        }

        public string Text
        {
            get
            {
                // Control_EndEdit reads this length to size the duration.
                return this.Control.Text;
            }
            set
            {
                this.Control.Text = value;
                
            }
        }

        public double StartFrame
        {
            get
            {
                // The inverse of the conversion in Seek. For example, at 30 fps, StartTime
                // 20,000,000 gives 2 s × 30 = frame 60.0. The result may be fractional.
                return ((double)this.StartTime / 10000000) * SystemController.FPS;
            }
            set
            {
                // The setter truncates to whole units. At 30 fps, frame 1.5 becomes 500,000.
                this.StartTime = (long)((value / SystemController.FPS) * 10000000);
            }
        }

        public double DurationFrame
        {
            get
            {
                // These conversions use the same scale as StartFrame and depend on
                // SystemController.FPS at the moment of the call.
                return ((double)this.Duration / 10000000) * SystemController.FPS;
            }
            set
            {
                this.Duration = (long)((value / SystemController.FPS) * 10000000);
            }
        }

        public double FadeInFrame
        {
            get
            {
                return ((double)this.FadeInTime / 10000000) * SystemController.FPS;
            }
            set
            {
                this.FadeInTime = (long)((value / SystemController.FPS) * 10000000);
            }
        }

        public double FadeOutFrame
        {
            get
            {
                return ((double)this.FadeOutTime / 10000000) * SystemController.FPS;
            }
            set
            {
                this.FadeOutTime = (long)((value / SystemController.FPS) * 10000000);
            }
        }
    }
}
