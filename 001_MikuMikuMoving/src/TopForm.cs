 /*
  * Builds the main ribbon window around a SystemController: the constructor takes controls the
  * controller owns (the render panel, sequence markers and scroll bars, the shader tree, the
  * interpolation curve editors) and docks them into the form's tool windows. It then subscribes
  * the form's handlers to the controller's many events. Next it loads settings, applies skin,
  * splitter and screen sizes, and resolves the UI language. It adds a button for each language
  * folder, gathers the installed fonts, and opens any file passed on the command line. Later the
  * form reacts through those handlers, and UpdateFps raises FpsChanged with the configured frame
  * rate.
  */
 using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using MikuMikuMoving.Properties;
using SlimDX.Direct3D9;
using System.Web;
using System.Media;
using System.Globalization;
// ReSharper disable MemberCanBePrivate.Local
// ReSharper disable RedundantDelegateCreation
// ReSharper disable UnusedParameter.Local
// ReSharper disable RedundantStringFormatCall
namespace MikuMikuMoving
{
	internal partial class TopForm :
	DevExpress.XtraBars.Ribbon.RibbonForm,
	IMessageFilter
	{
		/// <summary>
		/// Raised by OnFpsChanged with the value of Controller.settings.screenFPS each time
		/// UpdateFps is called.
		/// </summary>
		internal event FloatValueEventHandler FpsChanged;

		/// <summary>
		/// BindingList raises ListChanged on each add or remove, so a control bound to it refreshes
		/// without extra calls.
		/// </summary>
		private BindingList<BackupRowData> datalist = new BindingList<BackupRowData>();
		private List<CheckEdit> ikcheckboxlist = new List<CheckEdit>();
		private List<RelatedData> relatedlist = new List<RelatedData>();
		private List<RelatedData> originalrlist = new List<RelatedData>();
		/// <summary>
		/// These four indexes start at -1, which no zero-based list position can equal.
		/// </summary>
		private int ModelIndex = -1;
		private int AccessoryIndex = -1;
		private int EffectIndex = -1;
		private int CameraIndex = -1;
		private List<System.Windows.Forms.Control> effectPropControls = new List<System.Windows.Forms.Control>();
		private Dictionary<object, int> effectPropControlsDic = new Dictionary<object, int>();
		private Dictionary<int, List<System.Windows.Forms.Control>> effectPropDic = new Dictionary<int, List<System.Windows.Forms.Control>>();
		/// <summary>
		/// Its delays are set in the constructor.
		/// </summary>
		private System.Windows.Forms.ToolTip ModelButtonToolTip = new System.Windows.Forms.ToolTip();
		/// <summary>
		/// Starts at 1024 by 768 until other code replaces it.
		/// </summary>
		private System.Drawing.Size settingSize = new System.Drawing.Size(1024, 768);
		private Boolean RibbonExpanded = true;
		private List<DevExpress.XtraBars.BarItem> PluginCommandBarList = new List<DevExpress.XtraBars.BarItem>();
		/// <summary>
		/// Configured near the end of the constructor: 10 second interval, disabled until started,
		/// and its tick hides autoSaveLabel and stops itself, so it fires once per start.
		/// </summary>
		private Timer completeTimer = new Timer();

		/// <summary>
		/// Controller is assigned and initialized before InitializeComponent, because the steps
		/// below add the controller's own controls into designer panels and subscribe to its
		/// events.
		/// </summary>
		internal TopForm(SystemController _controller)
		{
			SplashForm.SetMessage("Initializing Form...");

			Controller = _controller;
			Controller.Initialize(this);

			// Tooltip appears after 500 ms, switches between buttons after 100 ms, stays up 5 s,
			// and ShowAlways lets it show even while the form is inactive.
			ModelButtonToolTip.InitialDelay = 500;
			ModelButtonToolTip.ReshowDelay = 100;
			ModelButtonToolTip.AutoPopDelay = 5000;
			ModelButtonToolTip.ShowAlways = true;

			// All four panel types get an empty list up front, so indexing morphList by any of
			// them never throws KeyNotFoundException.
			morphList = new Dictionary<PanelType, List<PmxMorph>>();
			morphList.Add(PanelType.Eyes, new List<PmxMorph>());
			morphList.Add(PanelType.Mouse, new List<PmxMorph>());
			morphList.Add(PanelType.Brow, new List<PmxMorph>());
			morphList.Add(PanelType.Etc, new List<PmxMorph>());

			// These maps start empty and translate UI items and bone list positions into model and
			// bone indexes.
			ModelListButtonToModel = new Dictionary<CheckButton, int>();
			RelatedModelButtonToModel = new Dictionary<ImageComboBoxItem, int>();
			RelatedBoneIndexToBoneIndex = new Dictionary<int, int>(); 
			EffectRelatedBoneIndexToBoneIndex = new Dictionary<int, int>(); 
			CameraRelatedBoneIndexToBoneIndex = new Dictionary<int, int>(); 

			// Designer controls exist only after this call, so every line below that touches
			// mainPanel, tool windows or bar items must follow it.
			InitializeComponent();
			// With this off, pressing Alt alone does not move focus into the ribbon menus.
			Ribbon.Manager.UseAltKeyForMenu = false;

			// Motion clip panels and the property page start hidden.
			motionClipDirPanel.Visible = false;
			motionClipPropPageViewPage.PageVisible = false;
			motionClipOperationPanel.Visible = false;

			SplashForm.SetMessage("Initializing Controls...");

			//イベントハンドルの登録
			this.Move += (o, e) => { oldLocation = this.Location; };
			// The controller's render surface becomes the content of mainPanel.
			mainPanel.Controls.Add(Controller.RenderPanel);
			// Updating guards against re-entry: writing the width and height editors can raise
			// their own change handlers, and handlers that check Updating skip work while the
			// resize is being pushed back into them.
			mainPanel.Resize += (o, e) => 
			{
				if (!this.Updating)
				{
					this.Updating = true;
					Controller.RenderPanel.ChangeScreenSize();
					renderWidthEditItem.EditValue = Controller.RenderPanel.Width;
					renderHeightEditItem.EditValue = Controller.RenderPanel.Height;
					this.Updating = false;
				}
			};
			mainPanel.BackColor = System.Drawing.Color.DimGray;

			//シーケンスのコントロールを追加
			sequenceToolWindow.Controls.Add(Controller.markerAdjustPanel);
			// WinForms docks controls from the back of the z-order first, so the order of Dock
			// settings and SendToBack calls decides which control takes the edge space. Here
			// markers sit on top at 80 px and the bone scroll bar at the bottom at 15 px.
			Controller.markerAdjustPanel.Dock = System.Windows.Forms.DockStyle.Top;
			Controller.markerAdjustPanel.Height = 80;
			sequenceToolWindow.Controls.Add(Controller.boneScroll);
			Controller.boneScroll.Dock = System.Windows.Forms.DockStyle.Bottom;
			Controller.boneScroll.Height = 15;
			frameOperationsPanel.SendToBack();

			//音声フレームのコントロールを追加
			audioToolWindow.Controls.Add(Controller.audioMarkerSplitContainer);
			Controller.audioMarkerSplitContainer.Dock = System.Windows.Forms.DockStyle.Top;
			Controller.audioMarkerSplitContainer.Height = 80;
			audioToolWindow.Controls.Add(Controller.audioScroll);
			Controller.audioScroll.Dock = System.Windows.Forms.DockStyle.Bottom;
			Controller.audioScroll.Height = 15;
			// The audio sequence page fills whatever space the 80 px marker strip and the 15 px
			// scroll bar leave.
			AudioSequencePage = new SequenceContentPanel(Controller.AudioSequence);
			audioToolWindow.Controls.Add(AudioSequencePage);
			AudioSequencePage.Dock = System.Windows.Forms.DockStyle.Fill;
			AudioSequencePage.Location = new System.Drawing.Point(0, Controller.audioMarkerSplitContainer.Height);
			// Both sequence pages share one PreviewKeyDown handler with the main sequence page.
			AudioSequencePage.PreviewKeyDown += this.SequencePage_PreviewKeyDown;
			// Sending the marker strip and scroll bar to the back makes them dock first, so the
			// Fill page sits between them instead of under them.
			Controller.audioMarkerSplitContainer.SendToBack();
			Controller.audioScroll.SendToBack();
			//なぜか、これを呼ばないとTextEditのサイズが変わらない
			audioCommandBar.SendToBack();
			audioCommandBar.SendToBack();



			//キャプションフレームのコントロールを追加
			captionToolWindow.Controls.Add(Controller.captionMarkerSplitContainer);
			Controller.captionMarkerSplitContainer.Dock = System.Windows.Forms.DockStyle.Top;
			// The caption marker strip is 30 px, shorter than the 80 px audio strip.
			Controller.captionMarkerSplitContainer.Height = 30;
			captionToolWindow.Controls.Add(Controller.captionScroll);
			Controller.captionScroll.Dock = System.Windows.Forms.DockStyle.Bottom;
            Controller.captionScroll.Height = 15;
			// Built like the audio page, with the same docking order and key handler.
			CaptionSequencePage = new SequenceContentPanel(Controller.CaptionSequence);
			captionToolWindow.Controls.Add(CaptionSequencePage);
			CaptionSequencePage.Dock = System.Windows.Forms.DockStyle.Fill;
			CaptionSequencePage.Location = new System.Drawing.Point(0, Controller.captionMarkerSplitContainer.Height);
			CaptionSequencePage.PreviewKeyDown += this.SequencePage_PreviewKeyDown;
			Controller.captionMarkerSplitContainer.SendToBack();
			Controller.captionScroll.SendToBack();

			//フレーム編集サークルのコントロールを追加
			frameMidPanel.Controls.Add(Controller.frameTimeLine);
			// BringToFront keeps the frame timeline above the designer controls already in
			// frameMidPanel.
			Controller.frameTimeLine.BringToFront();

			//シェーダツリーのコントロールを追加
			effectPanel.Controls.Add(Controller.ShaderTree);
			// The shader tree is not docked; it stays at its own size, offset one pixel from the
			// panel's corner.
			Controller.ShaderTree.Dock = DockStyle.None;
			Controller.ShaderTree.Location = new Point(1, 1);

			//なぜか、これを呼ばないとTextEditのサイズが変わらない
			captionCommandBar.SendToBack(); //点滅するけどしょうがない
			captionCommandBar.SendToBack();     //点滅するけどしょうがない

			//関連モデルのコントロールのイメージリストを作る
			relatedImageList = new DevExpress.Utils.ImageCollection();
            // One 32 by 32 image collection is shared by all three related-model dropdowns. The
            // ground image is index 0, and each dropdown's first item uses it and is selected, so
            // selection index 0 always means ground.
            relatedImageList.ImageSize = new System.Drawing.Size(32, 32);
			relatedImageList.AddImage(Resources.Ground);
			relatedModelDropDownList.Properties.DropDownItemHeight = 32;
			relatedModelDropDownList.Properties.LargeImages = relatedImageList;
            var item = new ImageComboBoxItem();
			item.Description = Resources.GroundText;
			item.ImageIndex = 0;
			relatedModelDropDownList.Properties.Items.Add(item);
			relatedModelDropDownList.SelectedIndex = 0;

			// Effect and camera dropdowns use 30 px rows, while the model dropdown uses 32 px.
			effRelatedModelDropDownList.Properties.DropDownItemHeight = 30;
			effRelatedModelDropDownList.Properties.LargeImages = relatedImageList;
            item = new ImageComboBoxItem();
			item.Description = Resources.GroundText;
			item.ImageIndex = 0;
			effRelatedModelDropDownList.Properties.Items.Add(item);
			effRelatedModelDropDownList.SelectedIndex = 0;

			camRelatedModelDropDownList.Properties.DropDownItemHeight = 30;
			camRelatedModelDropDownList.Properties.LargeImages = relatedImageList;
            item = new ImageComboBoxItem();
			item.Description = Resources.GroundText;
			item.ImageIndex = 0;
			camRelatedModelDropDownList.Properties.Items.Add(item);
			camRelatedModelDropDownList.SelectedIndex = 0;

			//カメラシーケンスを有効化
			Controller.EnableCameraSequence(SequenceMode.Edit);

			//地面表示切り替え
			Controller.ShowGroundAndAxis = showAxisdBarToggleButton.Checked;
            Controller.ShowInformation = showInfoBarToggleButton.Checked;
			//ボーンとポーズハンドルの表示切り替え
            Controller.ChangeBoneMarkerShow += new BooleanEventHandler(Controller_ChangeBoneMarkerShow);
            Controller.ChangePoseHandleShow += new BooleanEventHandler(Controller_ChangePoseHandleShow);

			//セーブファイル名変更時
			Controller.SavedFileNameChanged += new EventHandler(Controller_SavedFileNameChanged);

			//保存ファイルダイアログ(ファイル名を変更する前に呼ばれる)
			Controller.OpenFileSelected += (o, e) => { };
			// Plugin events are subscribed here, before LoadPlugins runs further down, so
			// commands, resident plugins and controls added during loading reach the form.
			Controller.AddCommandPlugin += Controller_AddCommandPlugin;
			Controller.AddResidentPlugin += Controller_AddResidentPlugin;
			Controller.AddPluginControl += Controller_AddPluginControl;

			//キャプションフレームの字幕設定ページの入力可不可を切り替える
			Controller.UpdateCaptionGUI += Controller_UpdateCaptionGUI;

			//補間曲線設定ウィンドウの初期化
			rInteropPageViewPage.Padding = new System.Windows.Forms.Padding(1);
			rInteropPageViewPage.Dock = DockStyle.Fill;
			rInteropPageViewPage.Controls.Add(Controller.rInterop);
			Controller.rInterop.Dock = DockStyle.Fill;

			xInteropPageViewPage.Padding = new System.Windows.Forms.Padding(1);
			xInteropPageViewPage.Dock = DockStyle.Fill;
			xInteropPageViewPage.Controls.Add(Controller.xInterop);
			Controller.xInterop.Dock = DockStyle.Fill;

			yInteropPageViewPage.Padding = new System.Windows.Forms.Padding(1);
			yInteropPageViewPage.Dock = DockStyle.Fill;
			yInteropPageViewPage.Controls.Add(Controller.yInterop);
			Controller.yInterop.Dock = DockStyle.Fill;

			zInteropPageViewPage.Padding = new System.Windows.Forms.Padding(1);
			zInteropPageViewPage.Dock = DockStyle.Fill;
			zInteropPageViewPage.Controls.Add(Controller.zInterop);
			Controller.zInterop.Dock = DockStyle.Fill;

			morphInteropPageViewPage.Padding = new System.Windows.Forms.Padding(1);
			morphInteropPageViewPage.Dock = DockStyle.Fill;
			morphInteropPageViewPage.Controls.Add(Controller.morphInterop);
			Controller.morphInterop.Dock = DockStyle.Fill;

			// The four camera curve pages follow the same pattern, except the page itself keeps
			// its designer Dock.
			mCamInteropPageViewPage.Padding = new System.Windows.Forms.Padding(1);
			mCamInteropPageViewPage.Controls.Add(Controller.moveCamInterop);
			Controller.moveCamInterop.Dock = DockStyle.Fill;

			rCamInteropPageViewPage.Padding = new System.Windows.Forms.Padding(1);
			rCamInteropPageViewPage.Controls.Add(Controller.roteCamInterop);
			Controller.roteCamInterop.Dock = DockStyle.Fill;

			dCamInteropPageViewPage.Padding = new System.Windows.Forms.Padding(1);
			dCamInteropPageViewPage.Controls.Add(Controller.distCamInterop);
			Controller.distCamInterop.Dock = DockStyle.Fill;

			fovCamInteropPageViewPage.Padding = new System.Windows.Forms.Padding(1);
			fovCamInteropPageViewPage.Controls.Add(Controller.fovCamInterop);
			Controller.fovCamInterop.Dock = DockStyle.Fill;

			//ルック変更カーブの使用可能かどうかチェックする
			rgbToneCurvePanel.Enabled = Controller.RenderPanel.PixelShaderVersion.Major >= 3;
			//ルック変更カーブのチャンネルを特定して描画を切り替える
			rgbToneCurvePanel.UpdateCurve();

			//オーディオ音量を初期化
			volumeTrackBar.Value = 80;

			//取り消し・やり直しボタンの有効状態を設定
			undoBarButtonItem.Enabled = Controller.UndoSystem.UndoCount > 0;
			// Undo and redo buttons start with the current counts; UndoSystem_UpdateCount,
			// subscribed below, keeps them current afterwards.
			redoBarButtonItem.Enabled = Controller.UndoSystem.RedoCount > 0;

			//先にイベントハンドルを登録しないとだめ
			Controller.ChangeActiveObject += Controller_ChangeActiveObject;
			Controller.UpdateProperty += Controller_UpdateProperty;
			Controller.NewProject += Controller_NewProject;
			Controller.UpdateGUI += Controller_UpdateGUI;
            Controller.UpdateBone += Controller_UpdateBone;
			Controller.UpdateCamera += Controller_UpdateCamera;
			Controller.UpdateProjectProperty += Controller_UpdateProject;
			Controller.UpdateFilterProperty += Controller_UpdateFilter;
			Controller.UpdateCaptionProperty += Controller_UpdateCaptionProperty;
			Controller.UpdateCaptionLocation += Controller_UpdateCaptionLocation;
			Controller.UpdateSelectedCaptionCount += Controller_UpdateSelectedCaptionCount;

			// This event belongs to the undo system rather than the controller itself.
			Controller.UndoSystem.UpdateCount += UndoSystem_UpdateCount;

			Controller.RemoveObject += Controller_RemoveObject;

			Controller.StartPlay += Controller_StartPlay;
			Controller.StopPlay += Controller_StopPlay;
			Controller.StartRecordPhysics += Controller_StartRecordPhysics;
			Controller.StopRecordPhysics += Controller_StopRecordPhysics;

			Controller.ChangeVolume += Controller_ChangeVolume;

			Controller.AddModel += Controller_AddModel;
			Controller.FocusInteropControl += Controller_FocusInteropControl;
			// The controller's request is routed through the ribbon click handler with synthetic
			// click arguments whose link is null.
			Controller.ShowCenterBiasDialog += (o, e) => { this.centerBiasButtonElement_Click(this.centerBiasButtonElement, new DevExpress.XtraBars.ItemClickEventArgs(this.centerBiasButtonElement, null)); };

			// The label stays visible until the end-of-save path and the timer hide it.
			Controller.StartAutoSave += (o, e) => 
			{
				autoSaveLabel.Visible = true;
				autoSaveLabel.Text = Resources.AutoBackupMessage;
			};
			// Invoke runs CompleteBackupStatusLabel on the form's UI thread and blocks the raising
			// thread until it returns, so the label can be updated from any thread.
			Controller.EndAutoSave += (o, e) =>
				{
					this.Invoke(new NoArgsEventHandler(CompleteBackupStatusLabel));
				};
            Controller.FocusActiveSequence += new EventHandler(Controller_FocusActiveSequence);
            Controller.FocusAudioSequence += new EventHandler(Controller_FocusAudioSequence);
            Controller.FocusCaptionSequence += new EventHandler(Controller_FocusCaptionSequence);

            Controller.ChangeKinectEnable += Controller_ChangeKinectEnable;
            Controller.StartKinectCapturing += Controller_StartKinectCapturing;
            Controller.EndKinectCapturing += Controller_EndKinectCapturing;

            Controller.LoadedProjectFile += Controller_LoadedProjectFile;

            // Each tab type selects its tool window; any value not listed does nothing.
            Controller.TabChanged += (tabtype) =>
                {
                    switch (tabtype)
                    {
                        case TabType.Sequence:
                            sequenceToolWindow.Select();
                            break;
                        case TabType.Audio:
                            audioToolWindow.Select();
                            break;
                        case TabType.Caption:
                            captionToolWindow.Select();
                            break;
                        case TabType.ShaderTree:
                            effectToolWindow.Select();
                            break;
                        case TabType.Plugin:
                            pluginToolWindow.Select();
                            break;
                    }
                };

            Controller.ChangeInteropSequenceType += Controller_ChangeInteropSequenceType;
            Controller.RenamedModel += Controller_RenamedModel;

            Controller.DebugCommandProcessing += Controller_DebugCommandProcessing;
            Controller.ChangeOculusRift += Controller_ChangeOculusRift;

            Controller.MotionClipChanged += Controller_MotionClipChanged;
            Controller.MotionClipTrackAdded += Controller_MotionClipTrackAdded;
            Controller.MotionClipSelectChanged += Controller_MotionClipSelectChanged;
            Controller.MotionClipUnselected += Controller_MotionClipUnselected;
            Controller.MotionClipPropertyChanged += Controller_MotionClipPropertyChanged;
            Controller.SelectedBonePropChanged += Controller_SelectedBonePropChanged;

            // The subscription is on the SequenceControl type, not an instance, so it fires for
            // keyframe size changes from any sequence control.
            SequenceControl.KeyframeSizeChanged += (o, e) =>
                {
                    UpdateTimelineSlideBar();
                };

            SplashForm.SetMessage("Loading settings...");

			// Each bar is detached from any standalone dock control before settings are loaded.
			interopSequencePanel.Hide();
			foreach(DevExpress.XtraBars.Bar bar in mainBarManager.Bars)
			{
				bar.StandaloneBarDockControl = null;
			}
			propertyDockPanel.Height = 206;

			// LoadSettings runs before Controller.settings and settingsLanguage are read below for
			// skin, splitter widths, output size and language.
			LoadSettings();
			this.UpdateTheme(Controller.settings.SkinName);
			// All three split containers get the same saved splitter distance.
			Controller.audioMarkerSplitContainer.SplitterDistance = Controller.settings.SplitterWidth;
			Controller.captionMarkerSplitContainer.SplitterDistance = Controller.settings.SplitterWidth;
			Controller.interopSequenceSplitContainer.SplitterDistance = Controller.settings.SplitterWidth;
			
			//出力サイズに合わせて、出力領域を再変更
			Controller.RenderPanel.ChangeScreenAspect(Controller.settings.OutputScreenSize.Width, Controller.settings.OutputScreenSize.Height);

			// This handler is attached only here, after LoadSettings, so toggle changes made
			// before this point do not reach it.
			this.antiariasToggleButtonElement.CheckedChanged += this.antiariasToggleButtonElement_ToggleStateChanged;
			
			//ソフトシャドウはピクセルシェーダーバージョン３をサポートしていて、A8R8G8B8フォーマットでない場合だけ使用可能
			this.softShadowToggleButtonElement.Enabled = (Controller.RenderPanel.PixelShaderVersion.Major >= 3) && (Controller.RenderPanel.FloatingTextureFormat != Format.A8R8G8B8);

            // The handlers are called directly once so the GUI and title match the state as
            // loaded, without waiting for the controller to raise the events.
            Controller_UpdateGUI(Controller, new EventArgs());
			Controller_SavedFileNameChanged(Controller, new EventArgs());

			// AviPreset.ini is written next to the executable from the embedded resource in UTF-8
			// only when missing, so an existing file is never overwritten; finally closes the
			// writer even if Write throws.
			string _aviPresetPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\AviPreset.ini";
			if (!File.Exists(_aviPresetPath))
			{
				StreamWriter sw = new StreamWriter(_aviPresetPath, false, System.Text.Encoding.UTF8);
				try
				{
					sw.Write(Resources.AviPreset);
				}
				finally
				{
					sw.Close();
				}
			}

			//プラグインをロードする
			Controller.LoadPlugins(this);

			// An empty setting uses the current culture. A name CultureInfo rejects also falls
			// back to the current culture, and settingsLanguage is overwritten with that culture's
			// name so the value passed on below is valid. For example, an unknown name on a system
			// running en-US becomes "en-US".
			CultureInfo cul = null;
			if (!String.IsNullOrEmpty(settingsLanguage))
			{
				try
				{
					cul = new CultureInfo(settingsLanguage);
				}
				catch (Exception)
				{
					cul = CultureInfo.CurrentCulture;
					settingsLanguage = cul.Name;
				}
			}
			else
			{
				cul = CultureInfo.CurrentCulture;
			}

			// The language is switched only when the chosen culture's two-letter code differs from
			// the one already in effect; ChangeLanguage then takes over layout and text setup and the
			// plugin tabs (ReloadPlugin), so InitControlsLayout, UpdateLanguage and SetPluginControls
			// run only on the else branch.
			if (cul.TwoLetterISOLanguageName != SystemController.Language.ToString())
			{
				ChangeLanguage(settingsLanguage);
			}
			else
			{
				//ボタンイベントハンドルの登録
                InitControlsLayout();
                UpdateLanguage();
				Controller.SetPluginControls();

				// Updating is raised while the two language toggles are set in code, so handlers
				// that check it treat the change as programmatic.
				Updating = true;
				if (SystemController.Language == Language.ja)
				{
					langJaToggleButtonElement.Checked = true;
					langEnToggleButtonElement.Checked = false;
				}
				else
				{
					langJaToggleButtonElement.Checked = false;
					langEnToggleButtonElement.Checked = true;
				}
				Updating = false;
			}

			// One 64 by 64 button is added per culture that has a folder under the startup path;
			// the invariant culture (empty name) and ja are skipped. x grows by 76 before each
			// placement, so buttons land at 164, 240, 316 and so on, all at y 29.
			int height = 29;
			int left = 88;
			foreach (CultureInfo cul2 in CultureInfo.GetCultures(CultureTypes.AllCultures))
			{
				//言語フォルダがあるかどうかチェック
				if (Directory.Exists(Application.StartupPath + "\\" + cul2.Name) &&
					!String.IsNullOrEmpty(cul2.Name) && (cul2.Name != "ja"))
				{
					left += 38 * 2;
					CheckButton btn = new CheckButton();
					btn.Location = new Point(left, height);
					btn.Size = new Size(32 * 2, 32 * 2);
					btn.ImageLocation = ImageLocation.TopCenter;
					btn.Text = cul2.DisplayName;
					btn.ToolTip = cul2.Name;
					// The handler reads the culture name back from Tag.
					btn.Tag = cul2.Name;
					btn.CheckedChanged += langButton_ToggleStateChanged;
					// Any file in the folder whose name without extension is Image becomes the
					// button image; if several match, the last one listed wins.
					string[] files = Directory.GetFiles(Application.StartupPath + "\\" + cul2.Name + "\\");
					for (int i = 0; i < files.Length; i++)
					{
						if (Path.GetFileNameWithoutExtension(files[i]) == "Image")
						{
							Image image = Image.FromFile(files[i]);
							btn.Image = image;
						}
					}
					langGroupControl.Controls.Add(btn);
				}
			}

			// Both render dialogs are created once here and reused.
			renderAviDialog = new RenderAviFileDialog(Controller);
			renderPicDialog = new RenderPictureDialog(Controller);

			// Interval is 10000 ms; the tick handler disables and stops the timer before hiding
			// the label.
			completeTimer.Enabled = false;
			completeTimer.Interval = 10000;
			completeTimer.Tick += new EventHandler((object e, EventArgs o) =>
			{
				completeTimer.Enabled = false;
				completeTimer.Stop();
				autoSaveLabel.Visible = false;
			});

            // Only families that offer a Regular style are kept; the other four style flags are
            // recorded per family. Names go into fontFamilyDic for lookup and into the dropdown in
            // enumeration order.
            var fontsCollection = new System.Drawing.Text.InstalledFontCollection();
            var ff = fontsCollection.Families;

            fontFamilyDic = new Dictionary<string, System.Drawing.FontFamily>();
            var fontlist = new List<FontData>();
            foreach (var f in ff)
            {
                if (f.IsStyleAvailable(System.Drawing.FontStyle.Regular) && !fontFamilyDic.ContainsKey(f.Name))
                {
                    var fontdata = new FontData();
                    fontdata.Family = f;
                    fontdata.Bold = f.IsStyleAvailable(System.Drawing.FontStyle.Bold);
                    fontdata.Italic = f.IsStyleAvailable(System.Drawing.FontStyle.Italic);
                    fontdata.StrikeOut = f.IsStyleAvailable(System.Drawing.FontStyle.Strikeout);
                    fontdata.Underline = f.IsStyleAvailable(System.Drawing.FontStyle.Underline);

                    fontlist.Add(fontdata);
                    // Mono may list a family name more than once; only the first is kept.
                    fontFamilyDic.Add(f.Name, f);
                    fontDropDownList.Properties.Items.Add(f.Name);
                }
            }
            // The collected font data is handed to the controller as its font list.
            Controller.FontList = fontlist;

			// The floating view starts in whatever state the menu check item holds after settings
			// load.
			FloatingView(floatingViewCheckItem.Checked);

            // The Kinect driver is set to the Microsoft type at startup.
            Controller.kinect.ChangeDriver(KinectDriverType.Microsoft);

            // While the splash form is still up it is passed to the recovery check instead of this
            // form, which is not yet shown.
            if (SplashForm.Form != null)
            {
                Controller.CheckExistRecoveryProject((System.Windows.Forms.Form)SplashForm.Form);
            }
            else
            {
                Controller.CheckExistRecoveryProject(this);
            }

            // Element 0 is the program path, so element 1 is the first argument. It is opened only
            // if it names an existing file, chosen by exact extension match, so upper-case
            // extensions and unlisted types are ignored.
            string[] commandLine = System.Environment.GetCommandLineArgs();
            if (commandLine.Length > 1 && File.Exists(commandLine[1]))
            {
                switch (Path.GetExtension(commandLine[1]))
                {
                    case ".mpj":
                        SplashForm.SetMessage("Loading Project file...");
                        Controller.LoadProjectFile(commandLine[1]);
                        break;
                    case ".pmd":
                    case ".pmx":
                        SplashForm.SetMessage("Loading Model file...");
                        Controller.OpenModelFile(this, commandLine[1]);
                        break;
                    case ".x":
                    case ".mqo":
                    case ".fbx":
                    case ".obj":
                        SplashForm.SetMessage("Loading Accessory file...");
                        Controller.OpenAccessoryFile(this, commandLine[1]);
                        break;
                }
            }
        }

		/// <summary>
		/// One flag switches all five caption setting groups together.
		/// </summary>
		private void Controller_UpdateCaptionGUI(bool enable)
		{
			textGroupBox.Enabled = enable;
			borderGroupBox.Enabled = enable;
			shadowGroupBox.Enabled = enable;
			frameGroupBox.Enabled = enable;
			captionEtcGroupBox.Enabled = enable;
		}

		/// <summary>
		/// Sets TopMost before the base class raises the Shown event.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			this.TopMost = true;

			base.OnShown(e);
		}

		/// <summary>
		/// Reads the frame rate from settings at call time, so callers invoke this after changing
		/// screenFPS.
		/// </summary>
		internal void UpdateFps()
		{
			OnFpsChanged(Controller.settings.screenFPS);
		}

		/// <summary>
		/// The null check means nothing happens when no handler is subscribed; being protected
		/// virtual, subclasses can override how the event is raised.
		/// </summary>
		protected virtual void OnFpsChanged(float fps)
		{
			if (FpsChanged != null)
			{
				FpsChanged(fps);
			}
		}
	}
}
