/*
 * Shows the render panel's background setup (image file, movie file, screen camera and the
 * movie-screen flag) so the user can edit it. The constructor copies state from the controller's
 * RenderPanel and settings into the public controls. The browse handlers put a chosen path into a
 * text box and switch the radio selection to match. OK and Cancel only set DialogResult and hide
 * the form, so the caller reads the public controls afterwards; no code here writes back to the
 * controller.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace MikuMikuMoving
{
    partial class ScreenImageDialog : XtraForm
    {
        /// <summary>
        /// Shared by the constructor and both browse handlers to reach RenderPanel state and the
        /// recent-folder settings.
        /// </summary>
        SystemController controller = null;

        public ScreenImageDialog(SystemController _controller)
        {
            this.controller = _controller;

            // Must run before the controls are filled below, since it creates them.
            InitializeComponent();

            this.imageFileTextBox.Text = controller.RenderPanel.backgroundImageControl.ImageFileName;
            this.movieFileTextBox.Text = controller.RenderPanel.backgroundMovieControl.ImageFileName;
            for (int i = 0; i < controller.RenderPanel.cameralist.Count; i++)
            {
                TextListBoxItem item = new TextListBoxItem(controller.RenderPanel.cameralist[i].Name);
                this.cameraDropDownList.Properties.Items.Add(item);
                // Cameras are matched by name, so if two share the name of CameraToScreen, the
                // later one ends up selected.
                if (controller.RenderPanel.CameraToScreen == controller.RenderPanel.cameralist[i].Name)
                {
                    this.cameraDropDownList.SelectedItem = item;
                }
            }
            // Falls back to the first camera when no name matched. This needs cameralist to hold
            // at least one camera.
            if (this.cameraDropDownList.SelectedItem == null)
            {
                this.cameraDropDownList.SelectedItem = this.cameraDropDownList.Properties.Items[0];
            }

            // The movie setting takes priority over the image one: with both enabled, index 2 is
            // chosen. Index 3 is used only when neither is enabled and a ScreenCamera exists,
            // otherwise 0.
            if(controller.RenderPanel.backgroundMovieControl.Enable)
            {
                this.screenRadioGroup.SelectedIndex = 2;
            }
            else if(controller.RenderPanel.backgroundImageControl.Enable)
            {
                this.screenRadioGroup.SelectedIndex = 1;
            }
            else
            {
                this.screenRadioGroup.SelectedIndex = controller.RenderPanel.ScreenCamera == null ? 0 : 3;
            }

            this.attachScreenCheckBox.Checked = controller.settings.MovieScreen;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // The caller checks this result before reading the controls.
            this.DialogResult = DialogResult.OK;
            this.Hide();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Hide();
        }

        private void selectImageFileButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = MikuMikuMoving.Properties.Resources.ImageFilter;
                openFileDialog.Multiselect = false;

                if (controller.settings.RecentBackImageFolders.Count > 0)
                {
                    // Only the newest entry (the last in the list) becomes the starting folder,
                    // and only if it is non-empty and still exists. Every entry, even a missing
                    // one, is added as a custom place.
                    if (!String.IsNullOrEmpty(controller.settings.RecentBackImageFolders[controller.settings.RecentBackImageFolders.Count - 1]) && System.IO.Directory.Exists(controller.settings.RecentBackImageFolders[controller.settings.RecentBackImageFolders.Count - 1]))
        		    {
                        openFileDialog.InitialDirectory = controller.settings.RecentBackImageFolders[controller.settings.RecentBackImageFolders.Count - 1];
        		    }
                    for (int i = 0; i < controller.settings.RecentBackImageFolders.Count; i++)
                    {
                        openFileDialog.CustomPlaces.Add(controller.settings.RecentBackImageFolders[i]);
                    }
                }

                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.imageFileTextBox.Text = openFileDialog.FileName;
                    // Choosing a file also selects the image option, so the path and the mode
                    // agree.
                    this.screenRadioGroup.SelectedIndex = 1;
                }
            }
        }

        private void selectMovieFileButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = MikuMikuMoving.Properties.Resources.MovieFileFilter;
                openFileDialog.Multiselect = false;

                if (controller.settings.RecentBackMovieFolders.Count > 0)
                {
                    // Same rule as for images: the last movie folder starts the dialog if it
                    // exists.
                    if (!String.IsNullOrEmpty(controller.settings.RecentBackMovieFolders[controller.settings.RecentBackMovieFolders.Count - 1]) && System.IO.Directory.Exists(controller.settings.RecentBackMovieFolders[controller.settings.RecentBackMovieFolders.Count - 1]))
                    {
                        openFileDialog.InitialDirectory = controller.settings.RecentBackMovieFolders[controller.settings.RecentBackMovieFolders.Count - 1];
                    }
                    for (int i = 0; i < controller.settings.RecentBackMovieFolders.Count; i++)
                    {
                        openFileDialog.CustomPlaces.Add(controller.settings.RecentBackMovieFolders[i]);
                    }
                }

                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.movieFileTextBox.Text = openFileDialog.FileName;
                    // Selects the movie option to match the chosen file.
                    this.screenRadioGroup.SelectedIndex = 2;
                }
            }
        }

    }

    /// <summary>
    /// Wraps a camera name as an item for the camera drop-down.
    /// </summary>
    class TextListBoxItem : ListBoxItem
    {
        public TextListBoxItem(string text)
            : base(text)
        { }
    }
}
