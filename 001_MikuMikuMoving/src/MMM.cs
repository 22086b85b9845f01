/*
 * Provides three independent pieces used elsewhere in the program. The first is a dialog that
 * lists FileNotFoundData entries and lets the user type or browse a replacement path for each; on
 * OK it writes the paths back into the caller's list. The second is a panel that hosts a 132×132
 * InteropControl and passes its two control points through. The third is a Daubechies wavelet
 * smoother for float and Vector3 sequences: it pads a slice to a power of two, transforms it,
 * zeroes small coefficients, inverts the transform, and then re-flattens runs that were flat in
 * the input.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using SlimDX;

namespace MikuMikuMoving
{
    #region [MMM-複数選択不足ファイル提示フォーム]
    /// <summary>
    /// Dialog with one row per input entry: an icon and file-name label in the left split panel,
    /// and a path text box with a "..." browse button in the right one.
    /// </summary>
    class FileNotFoundForm : Form
    {
        /// <summary>
        /// Source of the recent-folder lists that the browse handlers use for the initial directory
        /// and the dialog's custom places.
        /// </summary>
        private SystemController Controller;
        /// <summary>
        /// Maps each row's browse button to that row's text box, so a shared click handler can find
        /// where to write the chosen path.
        /// </summary>
        private Dictionary<Button, TextBox> buttonDic;
        /// <summary>
        /// Maps each entry's ID to its row's text box; okButton_Click reads the paths back through
        /// this map.
        /// </summary>
        private Dictionary<int, TextBox> indexDic;

        /// <summary>
        /// The caller's list, kept by reference; okButton_Click replaces its elements in place, so
        /// the caller sees the new paths after the dialog returns.
        /// </summary>
        public List<FileNotFoundData> InputFileList;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label textLabel;
        private System.Windows.Forms.Panel scrollPanel;
        private System.Windows.Forms.SplitContainer filesSplitContainer;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;

        public FileNotFoundForm(SystemController controller, List<FileNotFoundData> _inputFileList)
        {
            InitializeComponent();

            Controller = controller;
            InputFileList = _inputFileList;

            buttonDic = new Dictionary<Button, TextBox>();
            indexDic = new Dictionary<int, TextBox>();

            // Each row is 22 px tall, and y is the top of the current row; after three entries y
            // is 66, which becomes the split container's height.
            int Height = 22;
            int y = 0;
            TextBox firstTextBox = null;
            for (int i = 0; i < InputFileList.Count; i++)
            {
                Label label = new Label();
                label.Text = Path.GetFileName(InputFileList[i].FileName);
                label.TextAlign = ContentAlignment.MiddleLeft;
                label.Dock = DockStyle.None;
                // Labels start 20 px in to leave room for the 20×20 icon placed at x=0 in the same
                // panel.
                label.Bounds = new Rectangle(20, y, filesSplitContainer.Panel1.Width - 20, Height);
                label.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
                // Rows alternate background colours, and the button copies the label's colour.
                if (i % 2 == 0)
                {
                    label.BackColor = Color.WhiteSmoke;
                }
                else
                {
                    label.BackColor = Color.LightGray;
                }
                this.filesSplitContainer.Panel1.Controls.Add(label);

                TextBox textBox = new TextBox();
                textBox.Dock = DockStyle.None;
                // The text box leaves 30 px on the right for the 20 px button placed at
                // Panel2.Width - 25; anchoring on Left and Right lets it stretch when the form is
                // resized.
                textBox.Bounds = new Rectangle(0, y + 2, filesSplitContainer.Panel2.Width - 30, Height - 2);
                textBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
                this.filesSplitContainer.Panel2.Controls.Add(textBox);

                if (i == 0)
                {
                    firstTextBox = textBox;
                }

                Button button = new Button();
                button.Text = "...";
                button.BackColor = label.BackColor;
                button.Dock = DockStyle.None;
                button.Bounds = new Rectangle(this.filesSplitContainer.Panel2.Width - 25, y + 1, Height - 2, Height - 2);
                button.UseVisualStyleBackColor = true;
                button.Anchor = (AnchorStyles.Top | AnchorStyles.Right);

                PictureBox picture = new PictureBox();
                picture.Dock = DockStyle.None;
                picture.Bounds = new Rectangle(0, y + 1, 20, 20);
                picture.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
                this.filesSplitContainer.Panel1.Controls.Add(picture);

                // A browse handler and icon are attached only when the entry has a file-name part
                // and one of the six listed object types; otherwise the button does nothing when
                // clicked.
                if (false == string.IsNullOrEmpty(Path.GetFileName(InputFileList[i].FileName)))
                {
                    switch (InputFileList[i].ObjectType)
                    {
                        case ModelObjectType.Character:
                            picture.Image = MikuMikuMoving.Properties.Resources.Model;
                            button.Click += new EventHandler(CharacterFile_Click);
                            break;
                        case ModelObjectType.Accessory:
                            picture.Image = MikuMikuMoving.Properties.Resources.accessory;
                            button.Click += new EventHandler(AccessoryFile_Click);
                            break;
                        case ModelObjectType.Effect:
                            picture.Image = MikuMikuMoving.Properties.Resources.Effect;
                            button.Click += new EventHandler(EffectFile_Click);
                            break;
                        case ModelObjectType.Media:
                            picture.Image = MikuMikuMoving.Properties.Resources.Audio;
                            button.Click += new EventHandler(AudioFile_Click);
                            break;
                        case ModelObjectType.BgPicture:
                            picture.Image = MikuMikuMoving.Properties.Resources.ShowBackPicture;
                            button.Click += new EventHandler(BgPictureFile_Click);
                            break;
                        case ModelObjectType.BgMovie:
                            picture.Image = MikuMikuMoving.Properties.Resources.ShowBackMovie;
                            button.Click += new EventHandler(BgMovieFile_Click);
                            break;
                    }
                }
                this.filesSplitContainer.Panel2.Controls.Add(button);

                // Both maps use Dictionary.Add, so a repeated ID among the entries throws and
                // stops the form from being built.
                buttonDic.Add(button, textBox);
                indexDic.Add(InputFileList[i].ID, textBox);

                y += Height;
            }
            // The container is sized to the total row height so the enclosing scrollPanel can
            // scroll the rows.
            filesSplitContainer.Height = y;
            filesSplitContainer.Visible = true;

            if (firstTextBox != null)
            {
                firstTextBox.Focus();
            }
        }

        /// <summary>
        /// Opens a file dialog filtered for models. The most recent model folder is used as the
        /// initial directory only if it is non-empty and still exists; every recent folder is
        /// offered as a custom place. On OK, the chosen path goes into the text box of the row
        /// whose button was clicked. The other five handlers follow the same steps with their own
        /// filter and folder list.
        /// </summary>
        private void CharacterFile_Click(Object sender, EventArgs e)
        {
            using (OpenFileDialog Dialog = new OpenFileDialog())
            {
                Dialog.Filter = MikuMikuMoving.Properties.Resources.ModelFileFilter;
                // With an empty recent list, the dialog opens at its default location with no
                // custom places.
                if (Controller.settings.RecentModelFolders.Count > 0)
                {
                    if (false == string.IsNullOrEmpty(Controller.settings.RecentModelFolders[Controller.settings.RecentModelFolders.Count - 1])
                     && true == Directory.Exists(Controller.settings.RecentModelFolders[Controller.settings.RecentModelFolders.Count - 1]))
                    {
                        Dialog.InitialDirectory = Controller.settings.RecentModelFolders[Controller.settings.RecentModelFolders.Count - 1];
                    }
                    for (int i = 0; i < Controller.settings.RecentModelFolders.Count; i++)
                    {
                        Dialog.CustomPlaces.Add(Controller.settings.RecentModelFolders[i]);
                    }
                }
                if (DialogResult.OK == Dialog.ShowDialog())
                {
                    // Only the text box changes here; the entry itself is not rebuilt until OK is
                    // pressed.
                    this.buttonDic[sender as Button].Text = Dialog.FileName;
                }
            }
        }

        /// <summary>
        /// Same steps as CharacterFile_Click, using the accessory filter and the recent accessory
        /// folders.
        /// </summary>
        private void AccessoryFile_Click(Object sender, EventArgs e)
        {
            using (OpenFileDialog Dialog = new OpenFileDialog())
            {
                Dialog.Filter = MikuMikuMoving.Properties.Resources.AccessoryFileFilter;
                if (Controller.settings.RecentAccessoryFolders.Count > 0)
                {
                    if (false == string.IsNullOrEmpty(Controller.settings.RecentAccessoryFolders[Controller.settings.RecentAccessoryFolders.Count - 1])
                     && true == Directory.Exists(Controller.settings.RecentAccessoryFolders[Controller.settings.RecentAccessoryFolders.Count - 1]))
                    {
                        Dialog.InitialDirectory = Controller.settings.RecentAccessoryFolders[Controller.settings.RecentAccessoryFolders.Count - 1];
                    }
                    for (int i = 0; i < Controller.settings.RecentAccessoryFolders.Count; i++)
                    {
                        Dialog.CustomPlaces.Add(Controller.settings.RecentAccessoryFolders[i]);
                    }
                }
                if (DialogResult.OK == Dialog.ShowDialog())
                {
                    this.buttonDic[sender as Button].Text = Dialog.FileName;
                }
            }
        }

        /// <summary>
        /// Same steps as CharacterFile_Click, using the effect (.fx) filter and the recent effect
        /// folders.
        /// </summary>
        private void EffectFile_Click(Object sender, EventArgs e)
        {
            using (OpenFileDialog Dialog = new OpenFileDialog())
            {
                Dialog.Filter = MikuMikuMoving.Properties.Resources.FxFileFilter;
                if (Controller.settings.RecentEffectFolders.Count > 0)
                {
                    if (false == string.IsNullOrEmpty(Controller.settings.RecentEffectFolders[Controller.settings.RecentEffectFolders.Count - 1])
                     && true == Directory.Exists(Controller.settings.RecentEffectFolders[Controller.settings.RecentEffectFolders.Count - 1]))
                    {
                        Dialog.InitialDirectory = Controller.settings.RecentEffectFolders[Controller.settings.RecentEffectFolders.Count - 1];
                    }
                    for (int i = 0; i < Controller.settings.RecentEffectFolders.Count; i++)
                    {
                        Dialog.CustomPlaces.Add(Controller.settings.RecentEffectFolders[i]);
                    }
                }
                if (DialogResult.OK == Dialog.ShowDialog())
                {
                    this.buttonDic[sender as Button].Text = Dialog.FileName;
                }
            }
        }

        /// <summary>
        /// Same steps as CharacterFile_Click, using the audio filter and the recent audio folders.
        /// </summary>
        private void AudioFile_Click(Object sender, EventArgs e)
        {
            using (OpenFileDialog Dialog = new OpenFileDialog())
            {
                Dialog.Filter = MikuMikuMoving.Properties.Resources.AudioFileFilter;
                if (Controller.settings.RecentAudioFolders.Count > 0)
                {
                    if (false == string.IsNullOrEmpty(Controller.settings.RecentAudioFolders[Controller.settings.RecentAudioFolders.Count - 1])
                     && true == Directory.Exists(Controller.settings.RecentAudioFolders[Controller.settings.RecentAudioFolders.Count - 1]))
                    {
                        Dialog.InitialDirectory = Controller.settings.RecentAudioFolders[Controller.settings.RecentAudioFolders.Count - 1];
                    }
                    for (int i = 0; i < Controller.settings.RecentAudioFolders.Count; i++)
                    {
                        Dialog.CustomPlaces.Add(Controller.settings.RecentAudioFolders[i]);
                    }
                }
                if (DialogResult.OK == Dialog.ShowDialog())
                {
                    this.buttonDic[sender as Button].Text = Dialog.FileName;
                }
            }
        }

        /// <summary>
        /// Same steps as CharacterFile_Click, using the image filter and the recent
        /// background-image folders.
        /// </summary>
        private void BgPictureFile_Click(Object sender, EventArgs e)
        {
            using (OpenFileDialog Dialog = new OpenFileDialog())
            {
                Dialog.Filter = MikuMikuMoving.Properties.Resources.ImageFilter;
                if (Controller.settings.RecentBackImageFolders.Count > 0)
                {
                    if (false == string.IsNullOrEmpty(Controller.settings.RecentBackImageFolders[Controller.settings.RecentBackImageFolders.Count - 1])
                     && true == Directory.Exists(Controller.settings.RecentBackImageFolders[Controller.settings.RecentBackImageFolders.Count - 1]))
                    {
                        Dialog.InitialDirectory = Controller.settings.RecentBackImageFolders[Controller.settings.RecentBackImageFolders.Count - 1];
                    }
                    for (int i = 0; i < Controller.settings.RecentBackImageFolders.Count; i++)
                    {
                        Dialog.CustomPlaces.Add(Controller.settings.RecentBackImageFolders[i]);
                    }
                }
                if (DialogResult.OK == Dialog.ShowDialog())
                {
                    this.buttonDic[sender as Button].Text = Dialog.FileName;
                }
            }
        }

        /// <summary>
        /// Same steps as CharacterFile_Click, using the movie filter and the recent
        /// background-movie folders.
        /// </summary>
        private void BgMovieFile_Click(Object sender, EventArgs e)
        {
            using (OpenFileDialog Dialog = new OpenFileDialog())
            {
                Dialog.Filter = MikuMikuMoving.Properties.Resources.MovieFileFilter;
                if (Controller.settings.RecentBackMovieFolders.Count > 0)
                {
                    if (false == string.IsNullOrEmpty(Controller.settings.RecentBackMovieFolders[Controller.settings.RecentBackMovieFolders.Count - 1])
                     && true == Directory.Exists(Controller.settings.RecentBackMovieFolders[Controller.settings.RecentBackMovieFolders.Count - 1]))
                    {
                        Dialog.InitialDirectory = Controller.settings.RecentBackMovieFolders[Controller.settings.RecentBackMovieFolders.Count - 1];
                    }
                    for (int i = 0; i < Controller.settings.RecentBackMovieFolders.Count; i++)
                    {
                        Dialog.CustomPlaces.Add(Controller.settings.RecentBackMovieFolders[i]);
                    }
                }
                if (DialogResult.OK == Dialog.ShowDialog())
                {
                    this.buttonDic[sender as Button].Text = Dialog.FileName;
                }
            }
        }

        /// <summary>
        /// Rebuilds each entry with its ID, position, start, track index and object type unchanged,
        /// and with the file name taken from the text box for its ID. The text box text is used as
        /// is, so an empty box gives an empty file name. The form is then hidden rather than
        /// disposed, so the caller can still read InputFileList.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < InputFileList.Count; i++)
            {
                InputFileList[i] = new FileNotFoundData(InputFileList[i].ID, InputFileList[i].Position, InputFileList[i].Start, InputFileList[i].TrackIndex, this.indexDic[InputFileList[i].ID].Text, InputFileList[i].ObjectType);
            }
            this.DialogResult = DialogResult.OK;
            this.Hide();
        }

        /// <summary>
        /// Leaves InputFileList untouched, so any paths typed or browsed are discarded.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Hide();
        }

        /// <summary>
        /// Disposes the designer's component container along with the form; the controls added at
        /// run time are owned by the split panels' control collections.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed controls and applies their layout and text from the form's resources.
        /// okButton is set as AcceptButton and cancelButton as CancelButton, so Enter and Escape
        /// trigger them; the per-entry rows are added later by the constructor into
        /// filesSplitContainer.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileNotFoundForm));
            this.filesSplitContainer = new System.Windows.Forms.SplitContainer();
            this.textLabel = new System.Windows.Forms.Label();
            this.scrollPanel = new System.Windows.Forms.Panel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.filesSplitContainer.SuspendLayout();
            this.scrollPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // filesSplitContainer
            // 
            resources.ApplyResources(this.filesSplitContainer, "filesSplitContainer");
            this.filesSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.filesSplitContainer.Name = "filesSplitContainer";
            this.filesSplitContainer.TabStop = false;
            // 
            // textLabel
            // 
            resources.ApplyResources(this.textLabel, "textLabel");
            this.textLabel.Name = "textLabel";
            // 
            // scrollPanel
            // 
            resources.ApplyResources(this.scrollPanel, "scrollPanel");
            this.scrollPanel.BackColor = System.Drawing.Color.White;
            this.scrollPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.scrollPanel.Controls.Add(this.filesSplitContainer);
            this.scrollPanel.Name = "scrollPanel";
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // FileNotFoundForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.scrollPanel);
            this.Controls.Add(this.textLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FileNotFoundForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.filesSplitContainer.ResumeLayout(false);
            this.scrollPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
    #endregion

    #region [MMM-補間曲線]
    /// <summary>
    /// Panel that holds one InteropControl at a fixed 132×132 size and exposes its two curve
    /// points; Index can be set only at construction or by subclasses.
    /// </summary>
    class InterpolPalette : Panel
    {
        public int Index { get; protected set; }
        protected InteropControl interpolCtrl;
        public InterpolPalette(int index)
        {
            Index = index;

            interpolCtrl = new InteropControl();
            this.Controls.Add(interpolCtrl);
            interpolCtrl.Bounds = new Rectangle(0, 0, 132, 132);
        }
        /// <summary>
        /// Sets both points together and then turns on the control's Enable and ControllerEnable
        /// flags, which the InterpolA and InterpolB setters do not touch.
        /// </summary>
        public void SetPoints(Point pointa, Point pointb)
        {
            interpolCtrl.InteropA = pointa;
            interpolCtrl.InteropB = pointb;
            interpolCtrl.Enable = true;
            interpolCtrl.ControllerEnable = true;
        }
        public Point InterpolA
        {
            get { return interpolCtrl.InteropA; }
            set { interpolCtrl.InteropA = value; }
        }
        public Point InterpolB
        {
            get { return interpolCtrl.InteropB; }
            set { interpolCtrl.InteropB = value; }
        }
    }
    #endregion
    
    #region [DaubechiesWavelet]
    /// <summary>
    /// Periodic discrete wavelet transform built from 20 scaling coefficients, with hard-threshold
    /// denoising of sample sequences.
    /// </summary>
    class DaubechiesWavelet
    {
        /// <summary>
        /// Low-pass filter taps used by both the forward and the inverse transform; their count
        /// (20) sets how far each output coefficient reaches, wrapping around the input.
        /// </summary>
        private static double[] scalingFactor = new double[]{
            0.02667005790055555358661744877130858277192498290851289932779975f, 
            0.18817680007769148902503117920164011278398544761039369889683610f,
            0.52720118892856007223633607388564048832367131857162511251835378f,
            0.68845903945259212110445329214025950619534650029529015595008215f,
            0.28117233548892894979156311132196579743446834434631889208578455f,
            -0.2498464243271598188796368069739250457126294803794987738092660f,
            -0.19594627437659665039774169237019088699035363507108419846161661f,
            0.12736934033579326008313579118766812118457673527416012597396260f,
            0.09305736460359720032779461578411315831599586905970168624916650f,
            -0.07139414716639708714533609307605063768993553038224472252088540f,
            -0.02945753682194567647401546111292518518008777328931239431559950f,
            0.03321267405934100173976365318215912897978337413267096043323350f,
            0.00360655356695616965542329142338680935933557649907135389530580f,
            -0.0107331754833007096432125877499500244750092024841520906430350f,
            0.00139535174705290116578931845324181746494171175978689995380510f,
            0.00199240529499085444791683521817127224048102165602551779650652f,
            -0.0006858566949564913994650852416476377456155776487110413479521f,
            -0.0001164668551284993001617111236167709715688344016571978481259f,
            0.00009358867032006959133405013034222854399688456215297540066919f,
            -0.000013264202895166000795490381103198657613802270391712575599175f};
        /// <summary>
        /// High-pass taps, derived from the scaling taps in the static constructor.
        /// </summary>
        private static double[] motherWavelet;

        static DaubechiesWavelet()
        {
            motherWavelet = new double[scalingFactor.Length];
            for (int i = 0; i < scalingFactor.Length; i++)
            {
                // Quadrature-mirror construction: g[i] = (-1)^i · h[19 - i], so g[0] = h[19], g[1]
                // = -h[18], and so on.
                motherWavelet[i] = (Math.Pow(-1, i) * scalingFactor[scalingFactor.Length - i - 1]);
            }
        }

        /// <summary>
        /// Smooths data[start..end) one axis at a time and returns a new array with the samples
        /// outside the slice copied unchanged. If the slice has fewer than two samples, the input
        /// array itself is returned.
        /// </summary>
        public static Vector3[] FastWaveletTransform(Vector3[] data, int start, int end, double threshold)
        {
            int length = end - start;
            if (length <= 1) return data;
            Vector3[] wave = new Vector3[data.Length];
            // n is the smallest power of two that is at least 2 and not below length; for example,
            // length 5 gives n 8 and length 8 gives n 8.
            int n = 2;
            while (n < length)
            {
                n *= 2;
            }
            double[] tempData = new double[n];
            double[] tempWaveX, tempWaveY, tempWaveZ;
            tempWaveX = tempWaveY = tempWaveZ = null;
            for (int i = 0; i < length; i++)
            {
                tempData[i] = data[start + i].X;
            }
            // Padding repeats the last sample of the slice, for example five samples padded to
            // eight with three copies of the fifth. This keeps the padded tail flat, and only the
            // first length outputs are kept.
            for (int i = length; i < n; i++)
            {
                tempData[i] = data[start + length - 1].X;
            }
            DaubechiesWavelet.Process(tempData, out tempWaveX, threshold);
            for (int i = 0; i < length; i++)
            {
                tempData[i] = data[start + i].Y;
            }
            for (int i = length; i < n; i++)
            {
                tempData[i] = data[start + length - 1].Y;
            }
            DaubechiesWavelet.Process(tempData, out tempWaveY, threshold);
            for (int i = 0; i < length; i++)
            {
                tempData[i] = data[start + i].Z;
            }
            for (int i = length; i < n; i++)
            {
                tempData[i] = data[start + length - 1].Z;
            }
            DaubechiesWavelet.Process(tempData, out tempWaveZ, threshold);
            for (int i = 0; i < start; i++)
            {
                wave[i] = data[i];
            }
            for (int i = 0; i < length; i++)
            {
                // Each axis was processed separately; only the first length values of each result
                // are kept, so the padding is dropped.
                wave[start + i] = new Vector3((float)tempWaveX[i], (float)tempWaveY[i], (float)tempWaveZ[i]);
            }
            for (int i = end; i < data.Length; i++)
            {
                wave[i] = data[i];
            }
            return wave;
        }

        /// <summary>
        /// Scalar version of the Vector3 overload: the same padding, processing and copy-back, on a
        /// single channel.
        /// </summary>
        public static float[] FastWaveletTransform(float[] data, int start, int end, double threshold)
        {
            int length = end - start;
            if (length <= 1) return data;
            float[] wave = new float[data.Length];
            int n = 2;
            while (n < length)
            {
                n *= 2;
            }
            double[] tempData = new double[n];
            double[] tempWave = null;
            for (int i = 0; i < length; i++)
            {
                tempData[i] = data[start + i];
            }
            for (int i = length; i < n; i++)
            {
                tempData[i] = data[start + length - 1];
            }
            DaubechiesWavelet.Process(tempData, out tempWave, threshold);
            for (int i = 0; i < start; i++)
            {
                wave[i] = data[i];
            }
            for (int i = 0; i < length; i++)
            {
                wave[start + i] = (float)tempWave[i];
            }
            for (int i = end; i < data.Length; i++)
            {
                wave[i] = data[i];
            }
            return wave;
        }

        /// <summary>
        /// Denoises one power-of-two-length signal. It applies the forward transform, zeroes every
        /// coefficient whose magnitude is below threshold (including the coarse scaling term), and
        /// inverts. It then restores flat stretches: wherever the input holds steady, the output is
        /// made constant over that stretch.
        /// </summary>
        protected static void Process(double[] wave, out double[] outwave, double threshold)
        {
            // eps is the largest step between neighbouring input samples that still counts as
            // flat; Threshold is the minimum number of such steps for a run to be flattened.
            double eps = 1.0e-4;
            int Threshold = 3;
            int start = -1;

            // The forward transform returns a new array, so wave stays the original input and is
            // used below to find flat runs.
            outwave = FastWaveletTransform(wave);

            for (int i = 0; i < outwave.Length; i++)
            {
                if (Math.Abs(outwave[i]) < threshold)
                {
                    outwave[i] = 0;
                }
            }

            outwave = FastWaveletInvTransform(outwave);

            start = -1;
            // The runs are found in the input wave, not the output. For input 5,5,5,5,7, the run
            // starts at 0, and at i=3 the step to 7 ends it after 3 flat steps. Output indices 0
            // to 2 are then set to outwave[0]; index 3 keeps its reconstructed value. A run still
            // open when the loop ends, such as the repeated padding tail, is left as
            // reconstructed.
            for (int i = 0; i < outwave.Length - 1; i++)
            {
                if (Math.Abs(wave[i] - wave[i + 1]) < eps)
                {
                    if (start < 0)
                    {
                        start = i;
                    }
                    continue;
                }
                if (start >= 0)
                {
                    if (i - start >= Threshold)
                    {
                        for (int j = start; j < i; j++)
                        {
                            outwave[j] = outwave[start];
                        }
                    }
                    start = -1;
                }
            }
        }

        /// <summary>
        /// Forward multi-level transform on a copy of the input. Each level splits the first length
        /// values into length/2 scaling and length/2 detail coefficients, stored as [scaling |
        /// detail], and the next level works on the scaling half. The level count is
        /// floor(log2(length)), so a power-of-two input ends with a single scaling coefficient at
        /// index 0.
        /// </summary>
        public static double[] FastWaveletTransform(double[] wave)
        {
            int waveletType = 1;
            int length = wave.Length;
            double[] workWave = new double[wave.Length];

            for (int i = 0; i < wave.Length; i++)
            {
                workWave[i] = wave[i];
            }

            // For length 8: len goes 2→4→8→16 while waveletType goes 1→2→3→4, then the decrement
            // gives 3 levels.
            int len = 2;
            while (len <= length)
            {
                len *= 2;
                waveletType++;
            }
            waveletType--;

            for (int i = 1; i <= waveletType; i++)
            {
                double[] tmpS, tmpW;
                Transform(workWave, length, out tmpS, out tmpW);
                length /= 2;
                for (int j = 0; j < length; j++) 
                {
                    workWave[j] = tmpS[j];
                    workWave[j + length] = tmpW[j];
                }
                
            }
            return workWave;
        }

        /// <summary>
        /// Inverse of FastWaveletTransform. Starting from one scaling coefficient, each level
        /// rebuilds 2·length values from wave[0..length) and wave[length..2·length) and writes them
        /// back into the front of wave. The input array is overwritten and returned.
        /// </summary>
        public static double[] FastWaveletInvTransform(double[] wave)
        {
            int waveletType = 1;
            int length = wave.Length;
            int len = 2;
            while (len <= length)
            {
                len *= 2;
                waveletType++;
            }
            waveletType--;
            // Reconstruction runs from the coarsest level up, so length goes 1, 2, 4, … and
            // doubles after each level.
            length = 1;
            for (int i = waveletType; i > 0; i--)
            {
                double[] tmpSW = InvTransform(wave, length);
                length *= 2;
                for (int j = 0; j < length; j++)
                {
                    wave[j] = tmpSW[j];
                }
            }

            return wave;
        }

        /// <summary>
        /// One analysis level on wave[0..length): each output pair i takes the 20-tap dot products
        /// starting at sample 2i, wrapping periodically. Only the first length/2 slots of each
        /// output array are filled.
        /// </summary>
        private static void Transform(double[] wave, int length, out double[] scaling, out double[] wavelet)
        {
            scaling = new double[length];
            wavelet = new double[length];

            for (int i = 0; i < length / 2; i++)
            {
                scaling[i] = 0.0;
                wavelet[i] = 0.0;
                for (int j = 0; j < DaubechiesWavelet.scalingFactor.Length; j++)
                {
                    // The modulo makes the signal periodic; at the final level, with length 2,
                    // every tap alternates between wave[0] and wave[1].
                    int k = (j + 2 * i) % length;
                    scaling[i] += DaubechiesWavelet.scalingFactor[j] * wave[k];
                    wavelet[i] += DaubechiesWavelet.motherWavelet[j] * wave[k];
                }
            }
        }

        /// <summary>
        /// One synthesis level: rebuilds 2·length samples from length scaling values at wave[0..]
        /// and length detail values at wave[length..]. Even outputs use the even-numbered taps and
        /// odd outputs the odd-numbered ones, summed over 10 shifts. The output array has wave's
        /// length, and positions beyond 2·length remain zero.
        /// </summary>
        private static double[] InvTransform(double[] wave, int length)
        {
            int index;

            double[] outwave = new double[wave.Length];
            int maxLen = Math.Max(wave.Length, length);

            for (int i = 0; i < length; i++)
            {
                outwave[i * 2 + 1] = 0;
                outwave[i * 2] = 0;
                for (int j = 0; j < DaubechiesWavelet.scalingFactor.Length / 2; j++)
                {
                    // Periodic index i - j kept non-negative: adding maxLen and then wrapping
                    // twice gives, for i=0, j=3, length=2, maxLen=8, (5 % 2 + 2) % 2 = 1.
                    index = ((i - j + maxLen) % length + length) % length;
                    outwave[i * 2 + 1] +=
                        DaubechiesWavelet.scalingFactor[j * 2 + 1] * wave[index] +
                        DaubechiesWavelet.motherWavelet[j * 2 + 1] * wave[length + index];
                    outwave[i * 2] +=
                        DaubechiesWavelet.scalingFactor[j * 2] * wave[index] +
                        DaubechiesWavelet.motherWavelet[j * 2] * wave[length + index];
                }
            }
            return outwave;
        }

        /// <summary>
        /// Self-check on a 1024-sample signal: an envelope √(t(1-t)) times a sine whose frequency
        /// rises as t falls, plus uniform noise in [0, 0.1). The code computes the noise mean and
        /// standard deviation, round-trips the noisy signal through the forward and inverse
        /// transforms without thresholding, and sums the squared difference from the clean signal.
        /// All results stay local, and nothing is returned or reported.
        /// </summary>
        public static void Test()
        {
            int N = 1024;
            double[] noise = new double[N];
            double[] wave = new double[N];
            double[] waveTest = new double[N];
            double[] orignalWavelet = new double[N];
            double t;
            for (int i = 0; i < N; i++)
            {
                t = (double)(i + 1) / N;
                waveTest[i] = 40 * Math.Sqrt(t * (1.0 - t)) * Math.Sin(2.2 * Math.PI / (t + 0.08));
            }

            Random R = new Random();
            for (int i = 0; i < N; i++)
            {
                noise[i] = Convert.ToDouble(R.NextDouble() / 10);
            }

            double avNoise = 0;
            for (int i = 0; i < N; i++)
            {
                avNoise += noise[i];
            }
            avNoise /= N;

            double sigma = 0;
            for (int i = 0; i < N; i++)
            {
                sigma += (noise[i] - avNoise) * (noise[i] - avNoise);
            }
            sigma = Convert.ToDouble(Math.Sqrt(sigma / N));

            for (int i = 0; i < N; i++)
            {
                wave[i] = waveTest[i] + noise[i];
            }

            for (int i = 0; i < N; i++)
            {
                orignalWavelet[i] = wave[i];
            }
            // FastWaveletTransform copies its input, but the inverse below overwrites the array it
            // is given, which is why the round trip works on orignalWavelet rather than on wave.
            orignalWavelet = DaubechiesWavelet.FastWaveletTransform(orignalWavelet);

            double sigmaN = Math.Sqrt(2.0 * Math.Log(N));

            orignalWavelet = DaubechiesWavelet.FastWaveletInvTransform(orignalWavelet);

            double diff = 0;
            for (int i = 0; i < N; i++)
            {
                diff += (waveTest[i] - orignalWavelet[i]) * (waveTest[i] - orignalWavelet[i]);
            }
        }
    }
    #endregion
}
