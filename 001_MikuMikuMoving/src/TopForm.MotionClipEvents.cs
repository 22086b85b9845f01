/*
 * Copies caption settings between a caption object and the caption controls on the form, and keeps
 * the timeline and motion clip property page in step with clip selection and the current sequence.
 * SetCaptionProperty fills the controls from a Caption with Updating raised, so a call to
 * UpdateCaptionProperty made during that time returns without writing anything.
 * UpdateCaptionProperty reads the controls back into SelectedCaption between
 * CaptionManager.OnSetBefore and OnSetAfter. Controller_MotionClipChanged replaces the timeline
 * page with the given sequence's panel. It also rebuilds a column of buttons for that sequence's
 * ancestors, and each button passes its sequence to the supplied handler.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using System;
using System.Drawing;
using SlimDX;
using MikuMikuMoving;
using System.Resources;
using System.Drawing.Text;

namespace MikuMikuMoving
{
    internal partial class TopForm : DevExpress.XtraBars.Ribbon.RibbonForm, IMessageFilter
    {
        /// <summary>
        /// キャプションプロパティを操作パネルにセットする
        /// </summary>
        /// <param name="caption">キャプション</param>
        private void SetCaptionProperty(Caption caption)
        {
            // Updating stays raised for the whole copy, so UpdateCaptionProperty does not push
            // half-filled control values back into the caption. Any exception is swallowed, so the
            // reset after the catch always runs.
            Updating = true;
            try
            {
                // If the caption's font name is not in the list, the drop-down keeps whatever it
                // showed before.
                foreach (string fontName in fontDropDownList.Properties.Items)
                {
                    if (fontName == caption.FontFamily.Name)
                    {
                        fontDropDownList.SelectedItem = fontName;
                        break;
                    }
                }

                // Each style flag is tested on its own by masking, so a Bold|Italic caption checks
                // both toggles.
                if ((caption.FontStyle & FontStyle.Bold) > 0)
                    fontBoldToggleButton.Checked = true;
                else
                    fontBoldToggleButton.Checked = false;

                if ((caption.FontStyle & FontStyle.Italic) > 0)
                    fontItalicToggleButton.Checked = true;
                else
                    fontItalicToggleButton.Checked = false;

                if ((caption.FontStyle & FontStyle.Strikeout) > 0)
                    fontStrikeoutToggleButton.Checked = true;
                else
                    fontStrikeoutToggleButton.Checked = false;

                if ((caption.FontStyle & FontStyle.Underline) > 0)
                    fontUndelineToggleButton.Checked = true;
                else
                    fontUndelineToggleButton.Checked = false;

                // The caption stores size as a ratio and the editor shows a percentage, so
                // RelatedFontSize 0.5 shows as 50. UpdateCaptionProperty divides by 100 to undo
                // this.
                fontSizeSpinEditor.Value = GetSpinEditorValue(fontSizeSpinEditor, (decimal)(caption.RelatedFontSize * 100));
                captionAlphaSpinEditor.Value = GetSpinEditorValue(captionAlphaSpinEditor, (decimal)caption.Alpha);
                lineSpaceSpinEditor.Value = GetSpinEditorValue(lineSpaceSpinEditor, (decimal)caption.LineSpace);
                letterSpaceSpinEditor.Value = GetSpinEditorValue(letterSpaceSpinEditor, (decimal)caption.LetterSpace);
                fontColorButton.Color = caption.TextColor;

                if (caption.DrawShadow)
                    fontShadowToggleButton.Checked = true;
                else
                    fontShadowToggleButton.Checked = false;

                captionShadowDistSpinEditor.Value = GetSpinEditorValue(captionShadowDistSpinEditor, (decimal)caption.ShadowDistance);
                startFrameSpinEditor.Value = GetSpinEditorValue(startFrameSpinEditor, (decimal)caption.StartFrame);
                durationSpinEditor.Value = GetSpinEditorValue(durationSpinEditor, (decimal)caption.DurationFrame);
                fadeInSpinEditor.Value = GetSpinEditorValue(fadeInSpinEditor, (decimal)caption.FadeInFrame);
                fadeOutSpinEditor.Value = GetSpinEditorValue(fadeOutSpinEditor, (decimal)caption.FadeOutFrame);

                if (caption.DrawTextBorder)
                    borderToggleButton.Checked = true;
                else
                    borderToggleButton.Checked = false;

                borderWeightSpinEditor.Value = GetSpinEditorValue(borderWeightSpinEditor, (decimal)caption.TextBorderWeight);
                borderColorPanel.BackColor = caption.TextBorderColor;
                rotateSpinEditor.Value = GetSpinEditorValue(rotateSpinEditor, (decimal)caption.Rotate);
                captionXSpinEditor.Value = GetSpinEditorValue(captionXSpinEditor, (decimal)caption.Location.X);
                captionYSpinEditor.Value = GetSpinEditorValue(captionYSpinEditor, (decimal)caption.Location.Y);

                // Exactly one alignment toggle ends up checked for these three values. Any other
                // value leaves the toggles as they were.
                switch (caption.HorizontalAlignment)
                {
                    case HorizontalAlignment.Center:
                        centerAlignToggleButton.Checked = true;
                        leftAlignToggleButton.Checked = false;
                        rightAlignToggleButton.Checked = false;
                        break;
                    case HorizontalAlignment.Left:
                        centerAlignToggleButton.Checked = false;
                        leftAlignToggleButton.Checked = true;
                        rightAlignToggleButton.Checked = false;
                        break;
                    case HorizontalAlignment.Right:
                        centerAlignToggleButton.Checked = false;
                        leftAlignToggleButton.Checked = false;
                        rightAlignToggleButton.Checked = true;
                        break;
                }
            }
            catch (Exception e)
            {
            }
            Updating = false;
        }
        /// <summary>
        /// Writes every control value into SelectedCaption, then redraws that caption's control and
        /// all captions. It does nothing while Updating is set, which prevents re-entry and writes
        /// during SetCaptionProperty.
        /// </summary>
        private void UpdateCaptionProperty()
        {
            if (!Updating)
            {
                Updating = true;
                // OnSetBefore and OnSetAfter bracket the writes. Because the catch swallows
                // errors, OnSetAfter and the Updating reset still run if a setter throws.
                Controller.CaptionManager.OnSetBefore();
                try
                {
                    // The font family changes only when text is selected and fontFamilyDic has
                    // that name; otherwise the caption keeps its current family.
                    if (!string.IsNullOrEmpty(fontDropDownList.SelectedText))
                    {
                        try
                        {
                            if (fontFamilyDic.ContainsKey(fontDropDownList.SelectedText))
                            {
                                SelectedCaption.FontFamily = fontFamilyDic[fontDropDownList.SelectedText];
                            }
                        }
                        catch (Exception e)
                        {
                        }
                    }

                    // The style starts at Regular and ORs in one flag per checked toggle, the
                    // inverse of the masks in SetCaptionProperty.
                    FontStyle fontStyle = FontStyle.Regular;
                    if (fontBoldToggleButton.Checked)
                        fontStyle = fontStyle | FontStyle.Bold;
                    if (fontItalicToggleButton.Checked)
                        fontStyle = fontStyle | FontStyle.Italic;
                    if (fontStrikeoutToggleButton.Checked)
                        fontStyle = fontStyle | FontStyle.Strikeout;
                    if (fontUndelineToggleButton.Checked)
                        fontStyle = fontStyle | FontStyle.Underline;
                    SelectedCaption.FontStyle = fontStyle;
                    SelectedCaption.DrawShadow = fontShadowToggleButton.Checked;
                    SelectedCaption.ShadowDistance = (float)captionShadowDistSpinEditor.Value;
                    // The percentage is turned back into a ratio: 50 becomes 0.5.
                    SelectedCaption.RelatedFontSize = (float)(fontSizeSpinEditor.Value / 100);
                    SelectedCaption.Alpha = (float)captionAlphaSpinEditor.Value;
                    SelectedCaption.LineSpace = (float)lineSpaceSpinEditor.Value;
                    SelectedCaption.LetterSpace = (float)letterSpaceSpinEditor.Value;
                    SelectedCaption.TextColor = fontColorButton.Color;
                    SelectedCaption.StartFrame = (double)startFrameSpinEditor.Value;
                    SelectedCaption.DurationFrame = (double)durationSpinEditor.Value;
                    SelectedCaption.FadeInFrame = (double)fadeInSpinEditor.Value;
                    SelectedCaption.FadeOutFrame = (double)fadeOutSpinEditor.Value;
                    SelectedCaption.DrawTextBorder = borderToggleButton.Checked;
                    SelectedCaption.TextBorderWeight = (float)borderWeightSpinEditor.Value;
                    SelectedCaption.TextBorderColor = borderColorPanel.BackColor;
                    SelectedCaption.Rotate = (float)rotateSpinEditor.Value;
                    // Only X and Y come from the editors; Z is always written as 0.
                    SelectedCaption.Location = new Vector3((float)captionXSpinEditor.Value, (float)captionYSpinEditor.Value, 0);

                    // Center is the fallback when no alignment toggle is checked, and it wins if
                    // more than one is.
                    HorizontalAlignment ha = HorizontalAlignment.Center;
                    if (centerAlignToggleButton.Checked)
                        ha = HorizontalAlignment.Center;
                    else if (leftAlignToggleButton.Checked)
                        ha = HorizontalAlignment.Left;
                    else if (rightAlignToggleButton.Checked)
                        ha = HorizontalAlignment.Right;

                    SelectedCaption.HorizontalAlignment = ha;
                    SelectedCaption.Control.Update();
                    Controller.UpdateCaptions();
                }
                catch (Exception e)
                {
                }
                Controller.CaptionManager.OnSetAfter();
                Updating = false;
            }
        }

        public void UpdateLanguage()
        {
            Controller.UpdateLanguage();
        }

        /// <summary>
        /// The clip page is shown and brought to front only when a sequence panel is active and the
        /// clip reports itself selected. Its values come from the clip's sequence.
        /// </summary>
        private void Controller_MotionClipSelectChanged(MotionClip clip)
        {
            if (Controller.ActiveSequencePanel != null && clip.Selected)
            {
                SetMotionClipProperties(clip.Sequence);
                motionClipPropPageViewPage.PageVisible = true;
                motionPropPageView.SelectedTabPage = motionClipPropPageViewPage;
            }
        }

        /// <summary>
        /// The clip page is hidden and the model page selected only when no clip on the active
        /// panel's clip track is still selected. With no clip track, nothing counts as selected, so
        /// the page is hidden.
        /// </summary>
        private void Controller_MotionClipUnselected(MotionClip clip)
        {
            bool select = false;
            if (Controller.ActiveSequencePanel.MotionClipTrack != null)
            {
                foreach (MotionClip c in Controller.ActiveSequencePanel.MotionClipTrack.motionClipList)
                {
                    if (c.Selected)
                    {
                        select = true;
                        break;
                    }
                }
            }
            if (!select)
            {
                motionClipPropPageViewPage.PageVisible = false;
                motionPropPageView.SelectedTabPage = modelPropPageViewPage;
            }
        }

        private void Controller_MotionClipPropertyChanged(MotionClip clip)
        {
            // Reloads the values from the clip's sequence and repaints the page so the shown
            // values follow the change.
            SetMotionClipProperties(clip.Sequence);
            motionClipPropPageViewPage.Refresh();
        }

        private void Controller_MotionClipTrackAdded(MotionSequence seq)
        {
            motionClipOperationPanel.Visible = true;
        }

        /// <summary>
        /// A null sequence only hides and clears the ancestor button column and the marker adjust
        /// panel, leaving the timeline page in place.
        /// </summary>
        private void Controller_MotionClipChanged(MotionSequence seq, OpenMotionClipEventHandler motionclipchanged)
        {
            if (seq == null)
            {
                motionClipDirPanel.Visible = false;
                Controller.markerAdjustLeftPanel.Visible = false;
                motionClipDirPanel.Controls.Clear();
                return;
            }
            // Layout is suspended while the old page is removed and the new one added, and resumed
            // once at the end.
            timelineScrollableControl.SuspendLayout();
            timelineScrollableControl.Controls.Clear();
            if (seq.SequencePanel != null)
            {
                ActiveSequencePage = new SequencePage(seq.SequencePanel);
                // Mono: a page added at size 0 gets a 1x1 window, its scroll bar ends at -1 and the next layout throws.
                ActiveSequencePage.Size = timelineScrollableControl.ClientSize;
                Controller.ActiveSequencePanel = seq.SequencePanel;
                // Double buffering is on only while the page is added to the scrollable control,
                // then switched off again.
                ActiveSequencePage.EnableDoubleBuffer();
                timelineScrollableControl.Controls.Add(ActiveSequencePage);
                ActiveSequencePage.DisableDoubleBuffer();

                ActiveSequencePage.PreviewKeyDown += SequencePage_PreviewKeyDown;
                // Alt with the wheel changes the key frame width by Delta/600. One notch up (Delta
                // 120) widens it by 0.2.
                ActiveSequencePage.AltScroll += delegate(object o, MouseEventArgs e)
                {
                    Controller.UpdateSequenceSize(SequenceControl.KeyFrameSize.Width + (e.Delta / 600f));
                };
            }

            // The clip operation panel shows only when seq has a panel with a clip track.
            if (seq.SequencePanel != null && seq.SequencePanel.MotionClipTrack != null)
                motionClipOperationPanel.Visible = true;
            else
                motionClipOperationPanel.Visible = false;

            // The ancestor column is cleared on every change, so old buttons and their handlers go
            // away.
            motionClipDirPanel.Controls.Clear();
            if (seq.ParentSequence == null)
            {
                motionClipDirPanel.Visible = false;
                Controller.markerAdjustLeftPanel.Visible = false;
            }
            else
            {
                motionClipDirPanel.Visible = true;
                Controller.markerAdjustLeftPanel.Visible = true;

                // seqTreeList collects ancestors from the nearest parent up to the root. For C
                // inside B inside A, the list is [B, A].
                List<MotionSequence> seqTreeList = new List<MotionSequence>();
                MotionSequence currentSeq = seq;
                while (currentSeq.ParentSequence != null)
                {
                    currentSeq = currentSeq.ParentSequence;
                    seqTreeList.Add(currentSeq);
                }

                Button btn;
                PictureBox pic;
                int pos = 2;
                // Ancestors are laid out root first, from the last index down to 1. Each button
                // has a small down triangle under it, and each step moves 36 pixels down from a
                // start of 2. For [B, A], A's button sits at y 2 and its triangle at y 26.
                for (int i = seqTreeList.Count - 1; i > 0; i--)
                {
                    btn = new Button();
                    btn.AutoSize = false;
                    btn.Dock = DockStyle.None;
                    btn.Size = new Size(24, 24);
                    btn.Image = global::MikuMikuMoving.Properties.Resources.MotionMixer_s;
                    btn.Tag = seqTreeList[i];
                    // The handler reads the target sequence from the clicked button's Tag, so each
                    // button opens its own ancestor. It passes true as the second argument.
                    btn.Click += delegate(object o, EventArgs e)
                    {
                        motionclipchanged((o as Button).Tag as MotionSequence, true);
                    };
                    this.motionClipDirPanel.Controls.Add(btn);
                    btn.Location = new Point(2, pos);

                    pic = new PictureBox();
                    pic.AutoSize = false;
                    pic.Size = new Size(12, 12);
                    pic.Image = global::MikuMikuMoving.Properties.Resources.DownTriangle_s;
                    pic.Dock = DockStyle.None;
                    this.motionClipDirPanel.Controls.Add(pic);
                    pic.Location = new Point(8, pos + 24);

                    pos += 36;
                }
                // The nearest parent comes last and sits at the final pos. For [B, A], B is at y
                // 38. The list is never empty here because seq has a parent.
                btn = new Button();
                btn.AutoSize = false;
                btn.Dock = DockStyle.None;
                btn.Size = new Size(24, 24);
                btn.Image = global::MikuMikuMoving.Properties.Resources.MotionMixer_s;
                btn.Tag = seqTreeList[0];
                btn.Click += delegate(object o, EventArgs e)
                {
                    motionclipchanged((o as Button).Tag as MotionSequence, true);
                };
                this.motionClipDirPanel.Controls.Add(btn);
                btn.Location = new Point(2, pos);

                pic = new PictureBox();
                pic.AutoSize = false;
                pic.Size = new Size(16, 16);
                // A 16 by 16 DirArrow, shifted to x 10, marks the step into the current sequence
                // in place of the small triangle.
                pic.Image = global::MikuMikuMoving.Properties.Resources.DirArrow;
                pic.Dock = DockStyle.None;
                this.motionClipDirPanel.Controls.Add(pic);
                pic.Location = new Point(10, pos + 24);
            }
            timelineScrollableControl.ResumeLayout();
        }
    }
}
