/*
 * Finds plugin DLLs in a Plugins folder next to the executable and wraps each in a PluginProxy.
 * Each proxy is sorted into lists by the flags in its PluginType, and a single plugin can appear
 * in several lists. LoadPlugins must run first: it stores the controller and form, and until then
 * Update returns at once. On each call, Update snapshots the camera motion values, runs every
 * enabled resident plugin, and refreshes the camera view if a plugin changed the camera. The file
 * also holds RenameForm, a borderless single-text-box popup that accepts its input on Tab, Enter
 * or loss of focus.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using SlimDX;
using SlimDX.Direct3D9;

using DevExpress.XtraEditors;

using MikuMikuMoving;
using MikuMikuMoving.Plugin;

namespace MikuMikuMoving
{
    class PluginManager
    {
        private SystemController Controller;
        private System.Windows.Forms.Form Form;

        public ScreenObjectCollection ScreenObjects;
        public List<PluginProxy> CommandPluginList;
        public List<PluginProxy> ResidentPluginList;
        public List<PluginProxy> CanSavePluginList;
        public List<PluginProxy> HaveCtrlPluginList;

        /// <summary>
        /// Update holds this lock for its whole body.
        /// </summary>
        private Object lockobj = new object();

        public PluginManager()
        {
            this.CommandPluginList = new List<PluginProxy>();
            this.ResidentPluginList = new List<PluginProxy>();
            this.CanSavePluginList = new List<PluginProxy>();
            this.HaveCtrlPluginList = new List<PluginProxy>();
        }

        /// <summary>
        /// Clears the camera and light flags before running plugins, so afterwards they show only
        /// what this pass changed. The camera motion values are copied into copiedMotionvalues
        /// beforehand, keeping the values from before any plugin ran.
        /// </summary>
        public void Update(float frame, float elapsedTime)
        {
            lock (this.lockobj)
            {
                if (this.Controller == null) return;

                this.Controller.UpdatedCameraFromPlugin = false;
                this.Controller.UpdatedLightFromPlugin = false;
                for (int i = 0; i < this.Controller.CameraObject.CurrentSequence.motionvalues.Length; i++)
                {
                    (this.Controller.CameraObject.CurrentSequence as CameraSequence).copiedMotionvalues[i] = this.Controller.CameraObject.CurrentSequence.motionvalues[i];
                }
                if (this.ResidentPluginList.Count > 0)
                {
                    // Counts the plugins that actually ran, so the camera refresh is skipped when
                    // every resident plugin is disabled.
                    int c = 0;
                    for (int i = 0; i < this.ResidentPluginList.Count; i++)
                        if (this.ResidentPluginList[i].Enable)
                        {
                            this.ResidentPluginList[i].Update(frame, elapsedTime);
                            c++;
                        }
                    if (c > 0 && this.Controller.UpdatedCameraFromPlugin)
                    {
                        // The camera motion is only refreshed while the view follows the camera or
                        // the panel is in its camera state.
                        if (this.Controller.RenderPanel.CameraFollowView || this.Controller.RenderPanel.state is RenderPanelCameraState)
                        {
                            this.Controller.RenderPanel.UpdateCameraMotion(false);
                        }
                    }
                }
            }
        }

        public void LoadPlugins(SystemController controller, System.Windows.Forms.Form form)
        {
            this.Controller = controller;
            this.Form = form;
            // ScreenObjects is created only once, so a later load reuses the existing collection.
            if (this.ScreenObjects == null) this.ScreenObjects = new ScreenObjectCollection(controller);
            LoadPlugins();
        }

        protected void LoadPlugins()
        {
            // The folder is resolved from the executing assembly's location, not the working
            // directory; if it does not exist, no plugins load.
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Plugins";
            if (!Directory.Exists(path)) return;

            foreach (string file in Directory.GetFiles(path, "*.dll"))
            {
                var pl = new PluginProxy(file);
                // DLLs whose PluginType is None are skipped and are not kept in any list.
                if (pl.PluginType == PluginType.None) continue;

                pl.ApplicationForm = this.Form;

                if ((pl.PluginType & PluginType.Save) > 0) this.CanSavePluginList.Add(pl);
                if ((pl.PluginType & PluginType.Control) > 0) this.HaveCtrlPluginList.Add(pl);
                if ((pl.PluginType & PluginType.Command) > 0)
                {
                    // Command and resident plugins each get a new Scene. A plugin with both flags
                    // ends up with the resident one, because that assignment runs second.
                    pl.Scene = new MikuMikuMoving.Plugin.Scene(this.Controller);
                    this.CommandPluginList.Add(pl);
		            this.Controller.OnAddCommandPlugin(pl);
                }
                if ((pl.PluginType & PluginType.Resident) > 0)
                {
                    pl.Scene = new MikuMikuMoving.Plugin.Scene(this.Controller);
                    this.ResidentPluginList.Add(pl);
		            // Resident plugins are initialized at load time, before the controller is
		            // notified; command plugins are not initialized here.
		            pl.Initialize();
		            this.Controller.OnAddResidentPlugin(pl);
                }
            }
        }

        public void UnloadPlugins()
        {
            // unload all plugins
            for (int i = 0; i < this.CommandPluginList.Count; i++)
            {
                this.CommandPluginList[i].Dispose();
            }
            this.CommandPluginList.Clear();
            for (int i = 0; i < this.ResidentPluginList.Count; i++)
            {
                this.ResidentPluginList[i].Dispose();
            }
            this.ResidentPluginList.Clear();

            // The save and control lists are only cleared; Dispose is called only for entries in
            // the command and resident lists.
            this.CanSavePluginList.Clear();
            this.HaveCtrlPluginList.Clear();
        }

        public void Dispose()
        {
            this.UnloadPlugins();
            // Unloads plugins before disposing the screen objects, then sets ScreenObjects to
            // null, so a later LoadPlugins call builds a new collection.
            if (this.ScreenObjects != null) this.ScreenObjects.Dispose();
            this.ScreenObjects = null;
        }

    }

	public class RenameForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;

		public RenameForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Leaving the text box counts as confirming. The form is hidden rather than closed, so the
		/// caller can still read nameTextBox afterwards.
		/// </summary>
		private void nameTextBox_Leave(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			this.Hide();
		}
		/// <summary>
		/// Tab is normally taken for focus moves before KeyDown sees it; handling it here in
		/// PreviewKeyDown lets Tab confirm as well.
		/// </summary>
		private void RenameForm_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			var keyCode = e.KeyCode;
			switch (keyCode)
			{
				case System.Windows.Forms.Keys.Tab:
				case System.Windows.Forms.Keys.Enter:
					DialogResult = DialogResult.OK;
					this.Hide();
					break;

				default:
					break;
			}
		}
		private void RenameForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Tab
				|| e.KeyCode == System.Windows.Forms.Keys.Enter)
			{
				DialogResult = DialogResult.OK;
				this.Hide();
			}
		}

		/// <summary>
		/// Shrinks the form to exactly the text box's size each time it is shown.
		/// </summary>
		private void RenameForm_Shown(object sender, System.EventArgs e)
		{
			this.Size = nameTextBox.Size;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないようにしてください。
		/// </summary>
		private void InitializeComponent()
		{
			this.nameTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// nameTextBox
			// 
			this.nameTextBox.Location = new System.Drawing.Point(0, 0);
			this.nameTextBox.Name = "nameTextBox";
			this.nameTextBox.Size = new System.Drawing.Size(100, 19);
			this.nameTextBox.TabIndex = 0;
			this.nameTextBox.Leave += new System.EventHandler(this.nameTextBox_Leave);
			// 
			// RenameForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(100, 19);
			this.ControlBox = false;
			this.Controls.Add(this.nameTextBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RenameForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "RenameForm";
			this.Shown += new System.EventHandler(this.RenameForm_Shown);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RenameForm_KeyDown);
			this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.RenameForm_PreviewKeyDown);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		/// <summary>
		/// Internal so the code that opens the form can set and read the name.
		/// </summary>
		internal System.Windows.Forms.TextBox nameTextBox;
	}
}
