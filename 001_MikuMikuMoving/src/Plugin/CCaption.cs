/*
 * Lets plugin code read and change one caption held by the controller's caption manager. The
 * wrapper stores only the controller and a position in CaptionList, and every property getter and
 * setter indexes that list again on each call. Nothing is cached, so a read always reflects the
 * current entry and a write lands on it at once. Most properties pass values through unchanged;
 * Location converts between the plugin vector type and the internal one in both directions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DxMath;

namespace MikuMikuMoving.Plugin
{
    /// <summary>
    /// Stores a position rather than a reference to the caption object, so it addresses whatever
    /// entry sits at Index when each property is used.
    /// </summary>
    public class CCaption : MikuMikuPlugin.ICaption
    {
        //　ジェネレーター
        internal SystemController Controller;
        /// <summary>
        /// Position in Controller.CaptionManager.CaptionList; every property re-reads the list at
        /// this position.
        /// </summary>
        internal int Index;

        /// <summary>
        /// Internal, so only code in this assembly can create wrappers and choose the index.
        /// </summary>
        internal CCaption(SystemController _controller, int _index)
        {
            this.Controller = _controller;
            this.Index = _index;
        }


        //　プロパティ
        public double StartFrame { get { return Controller.CaptionManager.CaptionList[Index].StartFrame; } set { Controller.CaptionManager.CaptionList[Index].StartFrame = value; } }
        /// <summary>
        /// Frame values are doubles and are stored as given, with no clamping or rounding here.
        /// </summary>
        public double DurationFrame { get { return Controller.CaptionManager.CaptionList[Index].DurationFrame; } set { Controller.CaptionManager.CaptionList[Index].DurationFrame = value; } }
        public double FadeInFrame { get { return Controller.CaptionManager.CaptionList[Index].FadeInFrame; } set { Controller.CaptionManager.CaptionList[Index].FadeInFrame = value; } }
        public double FadeOutFrame { get { return Controller.CaptionManager.CaptionList[Index].FadeOutFrame; } set { Controller.CaptionManager.CaptionList[Index].FadeOutFrame = value; } }
        /// <summary>
        /// CommonAPI.ConvertTo is applied on read and on write, so each get returns a freshly
        /// converted vector and not the stored object.
        /// </summary>
        public Vector3 Location { get { return CommonAPI.ConvertTo(Controller.CaptionManager.CaptionList[Index].Location); } set { Controller.CaptionManager.CaptionList[Index].Location = CommonAPI.ConvertTo(value); } }

        /// <summary>
        /// The font and drawing values below are passed straight to and from the caption entry,
        /// with no validation.
        /// </summary>
        public FontFamily FontFamily { get { return Controller.CaptionManager.CaptionList[Index].FontFamily; } set { Controller.CaptionManager.CaptionList[Index].FontFamily = value; } }
        public FontStyle FontStyle { get { return Controller.CaptionManager.CaptionList[Index].FontStyle; } set { Controller.CaptionManager.CaptionList[Index].FontStyle = value; } }
        public float FontSize { get { return Controller.CaptionManager.CaptionList[Index].FontSize; } set { Controller.CaptionManager.CaptionList[Index].FontSize = value; } }
        public bool DrawShadow { get { return Controller.CaptionManager.CaptionList[Index].DrawShadow; } set { Controller.CaptionManager.CaptionList[Index].DrawShadow = value; } }
        public float ShadowDistance { get { return Controller.CaptionManager.CaptionList[Index].ShadowDistance; } set { Controller.CaptionManager.CaptionList[Index].ShadowDistance = value; } }
        public float Alpha { get { return Controller.CaptionManager.CaptionList[Index].Alpha; } set { Controller.CaptionManager.CaptionList[Index].Alpha = value; } }
        public float LineSpace { get { return Controller.CaptionManager.CaptionList[Index].LineSpace; } set { Controller.CaptionManager.CaptionList[Index].LineSpace = value; } }
        public float LetterSpace { get { return Controller.CaptionManager.CaptionList[Index].LetterSpace; } set { Controller.CaptionManager.CaptionList[Index].LetterSpace = value; } }
        public Color TextColor { get { return Controller.CaptionManager.CaptionList[Index].TextColor; } set { Controller.CaptionManager.CaptionList[Index].TextColor = value; } }
        public bool DrawTextBorder { get { return Controller.CaptionManager.CaptionList[Index].DrawTextBorder; } set { Controller.CaptionManager.CaptionList[Index].DrawTextBorder = value; } }
        public float TextBorderWeight { get { return Controller.CaptionManager.CaptionList[Index].TextBorderWeight; } set { Controller.CaptionManager.CaptionList[Index].TextBorderWeight = value; } }
        public Color TextBorderColor { get { return Controller.CaptionManager.CaptionList[Index].TextBorderColor; } set { Controller.CaptionManager.CaptionList[Index].TextBorderColor = value; } }
        public float Rotate { get { return Controller.CaptionManager.CaptionList[Index].Rotate; } set { Controller.CaptionManager.CaptionList[Index].Rotate = value; } }
        /// <summary>
        /// Uses the Windows Forms HorizontalAlignment enum directly, so plugins share the same type
        /// as the caption entry.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment { get { return Controller.CaptionManager.CaptionList[Index].HorizontalAlignment; } set { Controller.CaptionManager.CaptionList[Index].HorizontalAlignment = value; } }

        /// <summary>
        /// The text is read from and written to the same entry at Index, like every other property
        /// here.
        /// </summary>
        public string Text { get { return Controller.CaptionManager.CaptionList[Index].Text; } set { Controller.CaptionManager.CaptionList[Index].Text = value; } }
    }

}
