/*
 * Connects the editor's timeline and selected objects to several outside tasks: streaming a
 * received Neuron pose into a character and, while recording, storing it as keys; saving and
 * loading capture presets as comma-separated lines; writing rotating backups and a recovery
 * project; stepping the frame marker from buttons and the frame box; cycling the selected object
 * forward or, with Shift, backward; and moving the render panel in and out of a full-screen
 * window. OpenNeuron and CloseNeuron only set request flags, and NeuronUpdate opens or closes the
 * link and copies poses. Each marker move sets the marker panel's position, then updates its page
 * view and repaints it.
 */
using DevExpress.XtraEditors;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace MikuMikuMoving
{
	internal partial class SystemController : IDisposable
	{
		//ニューロン関係
		protected bool StartNeuron;
		/// <summary>
		/// Request flags: StartNeuron is set by OpenNeuron and this one by CloseNeuron.
		/// NeuronUpdate alone opens or closes the TCP link, and it clears each flag once it acts on
		/// it.
		/// </summary>
		protected bool StopNeuron;
		/// <summary>
		/// Character that receives the incoming pose. SetNeuronModel compares it by reference, so
		/// the receiver model is rebuilt only when the target changes.
		/// </summary>
		protected Character NeuronModel;
		public bool NeuronRecording;
		/// <summary>
		/// Marker frame at the moment recording started. Recorded keys go at this frame plus the
		/// time elapsed since then.
		/// </summary>
		protected long neuronstartframe;

		private int PhysicsDebugDrawIdx;
		private SecretForm FullScreenForm;
		private Control oldParent;
		protected RenderPanelState previousState;
		private ModelObject activeObject;
		internal PluginManager pluginManager;
		internal UndoRedo UndoSystem;
		internal RenderPanel RenderPanel;
		internal Dictionary<int, ModelObject> ObjectList;
		internal MediaTimeLine Timeline;
		internal CaptionManager CaptionManager;
		internal List<FontData> FontList;
		internal Kinect kinect;
		protected int CurrentID;
		public FocusPanelType FocusedPanel;
		internal ControllerState MainState;
		protected PhysicsType physicsType;
		internal WavePanel wavePanel;
		internal WavePanel audioWavePanel;
		internal NoKeySplitContainer markerSplitContainer;
		internal System.Windows.Forms.Panel markerAdjustPanel;
		internal System.Windows.Forms.Panel markerAdjustLeftPanel;
		internal SequenceMarkerPanel markerPanel;
		internal InteropSequenceTrack interopSequencePanel;
		internal System.Windows.Forms.Label kfpslabel;
		internal System.Windows.Forms.Label framelabel;
		internal EnterSpinEditor timelineFrametextbox;
		internal EnterSpinEditor audioFrametextbox;
		internal EnterSpinEditor captionFrametextbox;
		internal FrameTimeLinePanel frameTimeLine;
		internal System.Windows.Forms.Button nextFrameButton;
		internal System.Windows.Forms.Button backFrameButton;
		internal System.Windows.Forms.Button nextKeyFrameButton;
		internal System.Windows.Forms.Button backKeyFrameButton;
		internal cylelorScrollBar boneScroll;
		/// <summary>
		/// frametextbox_TextChanged skips its work while this is set, so text that code writes into
		/// the frame box does not move the marker a second time.
		/// </summary>
		internal bool updating;
		internal bool noGuiUpdate;
		internal bool keypreviewing;
		internal bool noseek;
		internal bool ForceInitRigids;
		internal long StartFrame;
		internal long EndFrame;
		internal long EndToFrame;
		protected bool repeat;
		internal ProjectObject ProjectObject;
		internal FilterObject FilterObject;
		internal SequencePanel NullSequencePanel;
		internal SequencePanel AccessorySequencePanel;
		internal SequencePanel CameraSequencePanel;
		internal SequencePanel EffectSequencePanel;
		internal List<int> CameraIndexList;
		internal NoKeySplitContainer audioMarkerSplitContainer;
		internal SequenceMarkerPanel audioMarkerPanel;
		internal cylelorScrollBar audioScroll;
		internal AudioSequencePanel AudioSequence;
		internal NoKeySplitContainer captionMarkerSplitContainer;
		internal SequenceMarkerPanel captionMarkerPanel;
		internal cylelorScrollBar captionScroll;
		internal CaptionSequencePanel CaptionSequence;
		internal NoKeySplitContainer interopSequenceSplitContainer;
		internal System.Windows.Forms.RadioButton rInterpolRadioBtn;
		internal System.Windows.Forms.RadioButton xInterpolRadioBtn;
		internal System.Windows.Forms.RadioButton yInterpolRadioBtn;
		internal System.Windows.Forms.RadioButton zInterpolRadioBtn;
		internal ShaderTreePanel ShaderTree;
		internal InteropControl rInterop;
		internal InteropControl xInterop;
		internal InteropControl yInterop;
		internal InteropControl zInterop;
		internal InteropControl morphInterop;
		internal InteropControl moveCamInterop;
		internal InteropControl roteCamInterop;
		internal InteropControl distCamInterop;
		internal InteropControl fovCamInterop;
		internal static InterpolData DefaultInterpol;
		internal List<InterpolPalette> InterpolPaletteList;
		private const int InterpolPaletteCount = 6;
		private MotionClip SelectedMotionClip;
		public LightInfo light;
		protected BoneSequenceTrack ContextMenuTrack;
		protected MorphSequenceTrack ContextMorphMenuTrack;
		protected CameraSequenceTrack ContextMenuCameraTrack;
		protected MotionClipSequenceTrack ContextMenuMotionClipTrack;
		private long SoundWhenMovingLength;
		private System.Windows.Forms.Timer SoundTimer;
		private System.Diagnostics.Stopwatch SoundStopWatch;
		private long SoundEndPosition;
		private long currentLastFrame;
		private long _entireWidth;
		private bool SoundWhenMoving;
		private bool RestrictSound;
		private long Position;
		/// <summary>
		/// Selected keys, nested by an int key, then by item type, then by a string key, then by an
		/// int key, ending in lists of frame data.
		/// </summary>
		public Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> selectedKeyFrames;
		protected bool changed;
		private DebugStep DebugEffectStep;
		private MikuMikuEffect DebugTargetEffect;
		protected bool _updatedCameraFromPlugin;
		protected bool _updateLightFromPlugin;
		internal static float PlayTime;
		internal double StartPlayTime;
		public AviSettings AviSettings;
		public Settings settings;
		protected System.Windows.Forms.Timer autoSaveTimer;
		private System.Windows.Forms.ImageList dragImageList;
		private bool UpDownSelecting;
		private DebugStep EffectDebugStep;
		public static Language Language;
		public static float FrameWidthMin;
		private const int MarkerSideMargin = 30;
		private long fpscount;
		private double fpstime;
		/// <summary>
		/// These names and the two constants below are used as clipboard data format names for
		/// motion, media, caption and interpolation data.
		/// </summary>
		public static string ClipboardMotionDataName = "MMM_MotionData";
		public static string ClipboardMediaDataName = "MMM_MediaData";
		public static string ClipboardCaptionDataName = "MMM_CaptionData";
		private const string ClipboardInteropDataName = "MMM_InteropData";
		private const string ClipboardAllInteropDataName = "MMM_InteropData_All";
		/// <summary>
		/// SaveRecoveryProject writes to this one fixed file in the application folder and
		/// overwrites it each time.
		/// </summary>
		private const string RecoveryProjectFileName = "_recovery.mpj";

		public string NeuronIpAddress { get; set; }
		public int NeuronDataPort { get; set; }
		public int NeuronCalcPort { get; set; }
		/// <summary>
		/// Takes the currently chosen object; anything that is not a Character clears the target.
		/// The receiver's model is synced first. A pending open is handled only while disconnected
		/// and a pending close only while connected, so at most one of them acts per call. While
		/// connected with a target, each received bone rotation, the center position and both leg
		/// IK poses are copied into the model's user transforms, and during recording they are also
		/// stored as keys.
		/// </summary>
		public void NeuronUpdate(ModelObject model)
		{
			if (model is Character)
			{
				SetNeuronModel(model as Character);
			}
			else
			{
				SetNeuronModel(null);
			}
			if (!Neuron.NeuronReceiver.TCPOpened)
			{
				if (this.StartNeuron)
				{
					Neuron.NeuronReceiver.OpenTCP(this.NeuronIpAddress, this.NeuronDataPort, this.NeuronCalcPort);
					this.StartNeuron = false;
				}
			}
			else
			{
				if (this.StopNeuron)
				{
					Neuron.NeuronReceiver.CloseTCP();
					this.StopNeuron = false;
					// Clearing the target skips pose copying for the rest of this call. It also
					// makes the next call's SetNeuronModel see a change and build a new receiver
					// model.
					this.NeuronModel = null;
				}
				if (NeuronModel != null && NeuronModel.modelfile.FrameList != null)
				{
					// Bones with no received data are null and left as they are. j.Index comes
					// from the model bone index i that SetNeuronModel passed to NeuronBone, and it
					// is used here to reach the matching FrameList entry.
					for (int i = 0; i < Neuron.NeuronReceiver.Model.Bones.Length; i++)
					{
						var j = Neuron.NeuronReceiver.Model.Bones[i];
						if (j != null)
						{
							var quatern = new SlimDX.Quaternion(j.ConvertedQuaternionX, j.ConvertedQuaternionY, j.ConvertedQuaternionZ, j.ConvertedQuaternionW);
							NeuronModel.modelfile.FrameList[j.Index].UserRotation = quatern;
						}
					}
					PmxFrame center;
					// If the model has no bone named "センター", center stays null. Its position is
					// then not set, and the recording step below skips it.
					if (NeuronModel.modelfile.FrameDic.TryGetValue("センター", out center))
					{
						center.UserXYZ = new SlimDX.Vector3(Neuron.NeuronReceiver.Model.CenterBone.ConvertedPositionX, Neuron.NeuronReceiver.Model.CenterBone.ConvertedPositionY, Neuron.NeuronReceiver.Model.CenterBone.ConvertedPositionZ);
					}

					// Leg IK is applied only when both sides were received, so one leg is never
					// moved on its own.
					if (Neuron.NeuronReceiver.Model.RightLegIK != null && Neuron.NeuronReceiver.Model.LeftLegIK != null)
					{
						NeuronModel.modelfile.FrameList[Neuron.NeuronReceiver.Model.RightLegIK.Index].UserXYZ = new SlimDX.Vector3(Neuron.NeuronReceiver.Model.RightLegIK.ConvertedPositionX, Neuron.NeuronReceiver.Model.RightLegIK.ConvertedPositionY, Neuron.NeuronReceiver.Model.RightLegIK.ConvertedPositionZ);
						NeuronModel.modelfile.FrameList[Neuron.NeuronReceiver.Model.LeftLegIK.Index].UserXYZ = new SlimDX.Vector3(Neuron.NeuronReceiver.Model.LeftLegIK.ConvertedPositionX, Neuron.NeuronReceiver.Model.LeftLegIK.ConvertedPositionY, Neuron.NeuronReceiver.Model.LeftLegIK.ConvertedPositionZ);

						NeuronModel.modelfile.FrameList[Neuron.NeuronReceiver.Model.RightLegIK.Index].UserRotation = new SlimDX.Quaternion(Neuron.NeuronReceiver.Model.RightLegIK.ConvertedQuaternionX, Neuron.NeuronReceiver.Model.RightLegIK.ConvertedQuaternionY, Neuron.NeuronReceiver.Model.RightLegIK.ConvertedQuaternionZ, Neuron.NeuronReceiver.Model.RightLegIK.ConvertedQuaternionW);
						NeuronModel.modelfile.FrameList[Neuron.NeuronReceiver.Model.LeftLegIK.Index].UserRotation = new SlimDX.Quaternion(Neuron.NeuronReceiver.Model.LeftLegIK.ConvertedQuaternionX, Neuron.NeuronReceiver.Model.LeftLegIK.ConvertedQuaternionY, Neuron.NeuronReceiver.Model.LeftLegIK.ConvertedQuaternionZ, Neuron.NeuronReceiver.Model.LeftLegIK.ConvertedQuaternionW);
					}

					if (this.NeuronRecording)
					{
						// Bone matrices are refreshed after the user transforms above were set and
						// before keys are registered.
						NeuronModel.UpdateBoneMatricies();
						var motion = NeuronModel.CurrentSequence as MotionSequence;
						// Recording frame = marker frame at start plus elapsed time in frames.
						// At 30 FPS, 1000 ms after starting at frame 100 gives 100 + 30
						// = 130. Whether the division truncates before rounding depends on the
						// type of FPS.
						long neuroncurrentframe = this.neuronstartframe + (long)Math.Round(this.neuronStopWatch.ElapsedMilliseconds * SystemController.FPS / 1000);
						for (int i = 0; i < Neuron.NeuronReceiver.Model.Bones.Length; i++)
						{
							var j = Neuron.NeuronReceiver.Model.Bones[i];
							if (j != null)
							{
								// The key found at or before the current frame is passed as where
								// the search for the insert position starts (the slot after it would
								// pass over the frame-0 key when the first sample is at frame -1).
								// Each bone uses its own track, so the numbers differ between bones.
								int boneFrameNumber = Sequencer.GetFrameNumber<MotionFrameData>(motion.motiondata[j.Index][0], neuroncurrentframe);
								motion.RegistKinectFrame(j.Index, 0, neuroncurrentframe, boneFrameNumber);
							}
						}
						if (center != null)
						{
							// The center key goes on the track of center.Bone, which was found by
							// name rather than by a received bone index.
							int boneFrameNumber = Sequencer.GetFrameNumber<MotionFrameData>(motion.motiondata[center.Bone.Index][0], neuroncurrentframe);
							motion.RegistKinectFrame(center.Bone.Index, 0, neuroncurrentframe, boneFrameNumber);
						}
						// Uses the same rule that both sides must be present. Each leg looks up
						// its insert position in its own track.
						if (Neuron.NeuronReceiver.Model.RightLegIK != null && Neuron.NeuronReceiver.Model.LeftLegIK != null)
						{
							int boneFrameNumber = Sequencer.GetFrameNumber<MotionFrameData>(motion.motiondata[Neuron.NeuronReceiver.Model.RightLegIK.Index][0], neuroncurrentframe);
							motion.RegistKinectFrame(Neuron.NeuronReceiver.Model.RightLegIK.Index, 0, neuroncurrentframe, boneFrameNumber);
							boneFrameNumber = Sequencer.GetFrameNumber<MotionFrameData>(motion.motiondata[Neuron.NeuronReceiver.Model.LeftLegIK.Index][0], neuroncurrentframe);
							motion.RegistKinectFrame(Neuron.NeuronReceiver.Model.LeftLegIK.Index, 0, neuroncurrentframe, boneFrameNumber);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns false and changes nothing unless the link is open. The start frame is taken from
		/// the marker. The stopwatch is reset before it starts, so elapsed time counts from this
		/// call.
		/// </summary>
		public bool StartNeuronRecord()
		{
			if (Neuron.NeuronReceiver.TCPOpened)
			{
				this.NeuronRecording = true;
				this.neuronstartframe = this.markerPanel.MarkerPosition;
				this.neuronStopWatch.Reset();
				this.neuronStopWatch.Start();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Ends recording only while the link is open; while disconnected the call does nothing.
		/// </summary>
		public void StopNeuronRecord()
		{
			if (Neuron.NeuronReceiver.TCPOpened)
			{
				this.NeuronRecording = false;
				this.neuronStopWatch.Stop();
			}
		}

		/// <summary>
		/// Passing the same character again does nothing. Passing null only clears the target and
		/// leaves the receiver's last model in place. Otherwise a new receiver model gets one bone
		/// per model bone, with its index, name and rest position, and Construct runs once after
		/// every bone has been added.
		/// </summary>
		public void SetNeuronModel(Character model)
		{
			if (this.NeuronModel == model)
			{
				return;
			}
			NeuronModel = model;
			if (NeuronModel != null)
			{
				Neuron.NeuronReceiver.Model = new Neuron.NeuronModel(model.Name);
				Neuron.NeuronReceiver.Model.IsUpperBodyParentLower = false;
				for (int i = 0; i < NeuronModel.Bones.Length; i++)
				{
					var nb = new Neuron.NeuronBone(i, NeuronModel.Bones[i].Name, NeuronModel.Bones[i].Position.X, NeuronModel.Bones[i].Position.Y, NeuronModel.Bones[i].Position.Z);
					Neuron.NeuronReceiver.Model.AddBone(nb);
					// Sets the hierarchy flag when the bone named "上半身" has the bone named "下半身"
					// as its parent. A negative parent means no parent, and the check stops before
					// indexing with it.
					if (NeuronModel.Bones[i].Name == "上半身" && NeuronModel.Bones[i].Parent >= 0)
					{
						if (NeuronModel.Bones[NeuronModel.Bones[i].Parent].Name == "下半身")
						{
							Neuron.NeuronReceiver.Model.IsUpperBodyParentLower = true;
						}
					}
				}
				Neuron.NeuronReceiver.Model.Construct();
			}
		}

		public bool OpenNeuron(Form form, string _neuronIp, int _neurondataport, int _neuroncalcport)
		{
			// The start flag is set only when the address parses. A stop left pending by the
			// uncheck after a refused address is dropped, as no connection was opened for it.
			System.Net.IPAddress address;
			if (System.Net.IPAddress.TryParse(_neuronIp, out address))
			{
				// The address is stored as IPAddress formats it, not as the raw text that was
				// typed.
				this.NeuronIpAddress = address.ToString();
				this.NeuronDataPort = _neurondataport;
				this.NeuronCalcPort = _neuroncalcport;
				this.StartNeuron = true;
				this.StopNeuron = false;
				return true;
			}
			else
			{
				// On a bad address nothing is stored. The error box is owned by the given form,
				// and the caller gets false.
				MessageBox.Show(form, "Incorrect IP Address", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		public void CloseNeuron()
		{
			// Only requests the close. NeuronUpdate carries it out on its next call while the link
			// is open.
			this.StopNeuron = true;
		}
		//ニューロン関係ここまで

		//Avi記録プリセット保存
		public const string PresetFileName = "AviPreset.ini";
		/// <summary>
		/// Overwrites the preset file in the application folder. It writes one UTF-8 line per
		/// preset: name, width, height, FPS, and 1 or 0 for enabled, comma separated. LoadPreset
		/// reads this same layout back.
		/// </summary>
		public void SavePreset(List<PresetData> list)
		{
			using (StreamWriter sw = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + PresetFileName, false, Encoding.UTF8))
			{
				for (int i = 0; i < list.Count; i++)
				{
					string TellEnable;
					if (list[i].Enable)
					{
						TellEnable = "1";
					}
					else
					{
						TellEnable = "0";
					}
					sw.WriteLine(list[i].Name + "," + list[i].Width + "," + list[i].Height + "," + list[i].FPS + "," + TellEnable);
				}

			}
		}
		/// <summary>
		/// Avi記録プリセットを読み込みます
		/// </summary>
		/// <returns>プリセットリスト</returns>
		public List<PresetData> LoadPreset()
		{
			List<PresetData> list = new List<PresetData>();

			// A preset file that does not exist gives an empty list.
			if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + PresetFileName))
			{
				using (StreamReader sr = new StreamReader(AppDomain.CurrentDomain.BaseDirectory + PresetFileName, Encoding.UTF8))
				{
					while (!sr.EndOfStream)
					{

						int w = 1;
						int h = 1;
						float fps;
						bool enable = true;
						string[] splittext = sr.ReadLine().Split(',');
						// Lines that do not split into exactly five fields are skipped.
						if (splittext.Length == 5)
						{
							// Only the exact text "0" disables a preset; any other flag value
							// counts as enabled.
							if (splittext[4] == "0")
							{
								enable = false;
							}
							else
							{
								enable = true;
							}
							// If width, height or FPS is empty, the preset is kept with zeros,
							// even when the name is empty. Otherwise the name must be non-empty
							// and all three numbers must parse, or the line is dropped. Example:
							// "HD,1280,720,30,1" loads as 1280x720 at 30 FPS, enabled;
							// "A,,720,30,0" loads as A with 0, 0, 0, disabled.
							if (string.IsNullOrEmpty(splittext[1]) || string.IsNullOrEmpty(splittext[2]) || string.IsNullOrEmpty(splittext[3]))
							{
								list.Add(new PresetData(splittext[0], 0, 0, 0, enable));
							}
							else if (!string.IsNullOrEmpty(splittext[0]) && int.TryParse(splittext[1], out w) && int.TryParse(splittext[2], out h) && float.TryParse(splittext[3], out fps))
							{
								list.Add(new PresetData(splittext[0], w, h, fps, enable));
							}
						}
					}
				}
			}
			return list;
		}
		//Avi記録プリセットとここまで

		//////////自動バックアップ//////////
		private void backupTimer_Tick(object sender, EventArgs e)
		{
			// Raises the start event on the timer's UI thread. AutoSave then runs through the
			// delegate's BeginInvoke on a pool thread, so the save does not block the UI.
			// AutoSaveCallback raises the end event once that call has finished.
			this.OnStartAutoSave();
			AutoBackupMethod = new NoArgsEventHandler(AutoSave);
			AutoBackupMethod.BeginInvoke(new AsyncCallback(AutoSaveCallback), null);
		}

		/// <summary>
		/// Rotates over settings.AutoBackupCount numbered files in the Backup folder under the
		/// application directory, and creates that folder first if needed.
		/// </summary>
		public void AutoSave()
		{
			if (!System.IO.Directory.Exists(System.AppDomain.CurrentDomain.BaseDirectory + BackupFolderName))
			{
				System.IO.Directory.CreateDirectory(System.AppDomain.CurrentDomain.BaseDirectory + BackupFolderName);
			}
			// The first slot whose file does not exist is taken at once. If every slot exists, the
			// one with the oldest write time is reused. Example with three slots: if 00 and 01
			// exist and 02 does not, 02 is written; if all three exist and 01 is oldest, 01 is
			// overwritten. With a count of zero the loop does not run and slot 00 is used.
			int count = 0;
			string filename;
			DateTime old = DateTime.Now;
			for (int i = 0; i < settings.AutoBackupCount; i++)
			{

				// The "00" format gives two-digit names, so slot 7 becomes backup07.mpj.
				filename = AppDomain.CurrentDomain.BaseDirectory + BackupFolderName + "\\" + BackupFileName + i.ToString("00") + ".mpj";
				if (System.IO.File.Exists(filename))
				{
					var fi = System.IO.File.GetLastWriteTime(filename);
					if (fi < old)
					{
						count = i;
						old = fi;
					}
				}
				else
				{
					count = i;
					break;
				}
			}
			filename = AppDomain.CurrentDomain.BaseDirectory + BackupFolderName + "\\" + BackupFileName + count.ToString("00") + ".mpj";
			// Absolute-path mode is forced only for the length of this save, and the user's own
			// setting is put back afterwards.
			bool oldabso = settings.AbsolutePath;
			settings.AbsolutePath = true;
			SaveFile.Save(filename, this);
			settings.AbsolutePath = oldabso;
		}

		/// <summary>
		/// Saves the same way as AutoSave, with absolute paths forced, but always to the single
		/// recovery file, which replaces any earlier one.
		/// </summary>
		public void SaveRecoveryProject()
		{
			bool oldabso = settings.AbsolutePath;
			settings.AbsolutePath = true;
			SaveFile.Save(AppDomain.CurrentDomain.BaseDirectory + RecoveryProjectFileName, this);
			settings.AbsolutePath = oldabso;
		}

		private void AutoSaveCallback(IAsyncResult ar)
		{
			// Runs on the pool thread that did the save, not on the UI thread.
			this.OnEndAutoSave();
		}

		private const string BackupFileName = "backup";
		public const string BackupFolderName = "Backup";
		NoArgsEventHandler AutoBackupMethod;

		//////////再生キー//////////
		#region FrameEvents
		#region KeyFrameEvents
		private void backKeyFrameButton_Click(object sender, EventArgs e)
		{
			// Each step button moves the marker first, then calls OnFocusActiveSequence.
			this.BackKeyFrame();
			this.OnFocusActiveSequence();
		}
		private void nextKeyFrameButton_Click(object sender, EventArgs e)
		{
			this.NextKeyFrame();
			this.OnFocusActiveSequence();
		}
		#endregion
		private void backFrameButton_Click(object sender, EventArgs e)
		{
			this.BackFrame();
			this.OnFocusActiveSequence();
		}
		private void nextFrameButton_Click(object sender, EventArgs e)
		{
			this.NextFrame();
			this.OnFocusActiveSequence();
		}

		internal double Time;
		protected void NextFrame()
		{
			// Steps one frame. The page view is updated before Refresh, so the repaint uses the
			// range that follows the marker.
			this.markerPanel.MarkerPosition++;
			this.markerPanel.OnUpdatePageView();
			this.markerPanel.Refresh();
		}
		protected void BackFrame()
		{
			this.markerPanel.MarkerPosition--;
			this.markerPanel.OnUpdatePageView();
			this.markerPanel.Refresh();
		}
		public void NextKeyFrame()
		{
			// The active sequence panel supplies the key frame next to the marker. With no active
			// panel the marker stays where it is.
			if (this.ActiveSequencePanel != null)
			{
				this.markerPanel.MarkerPosition = this.ActiveSequencePanel.GetNextKeyFrameNumber(this.markerPanel.MarkerPosition);
				this.markerPanel.OnUpdatePageView();
				this.markerPanel.Refresh();
			}
		}
		public void BackKeyFrame()
		{
			if (this.ActiveSequencePanel != null)
			{
				this.markerPanel.MarkerPosition = this.ActiveSequencePanel.GetBackKeyFrameNumber(this.markerPanel.MarkerPosition);
				this.markerPanel.OnUpdatePageView();
				this.markerPanel.Refresh();
			}
		}
		private void frametextbox_TextChanged(object sender, EventArgs e)
		{
			// Each parseable number moves the marker while the user types; empty or non-numeric
			// text is ignored. The caret position is saved before the marker moves and set again
			// afterwards, so typing continues at the same place.
			if (!updating)
			{
				var control = sender as SpinEdit;
				int oldselect = control.SelectionStart;
				long number;
				if (!string.IsNullOrEmpty(control.Text) && long.TryParse(control.Text, out number))
				{
					this.markerPanel.MarkerPosition = number;
					this.markerPanel.OnUpdatePageView();
					this.markerPanel.Refresh();
				}
				control.SelectionStart = oldselect;
				control.SelectionStart = oldselect;
			}
		}

		private void frametextbox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Tab or Enter commits the typed frame through SetMarkerPosition. Focus then moves to
			// the render panel and FocusedPanel records that, even when the text does not parse.
			// Other keys pass through untouched.
			var keyevent = e.KeyCode;
			if (keyevent == Keys.Tab || keyevent == Keys.Enter)
			{
				var control = sender as SpinEdit;
				long number;
				if (!string.IsNullOrEmpty(control.Text) && long.TryParse(control.Text, out number))
				{
					this.markerPanel.SetMarkerPosition(number);
					this.markerPanel.OnUpdatePageView();
					this.markerPanel.Refresh();
				}
				this.RenderPanel.Focus();
				this.FocusedPanel = FocusPanelType.RenderPanel;
			}
		}
		/// <summary>
		/// In edit mode, forward order is characters, then accessories, then the camera; Shift
		/// walks the same order backwards. Example with characters A and B and accessory X: forward
		/// from B gives X, forward from X gives the camera, and Shift from A gives the camera.
		/// </summary>
		public void TabChange()
		{
			if (this.ActiveObject != null)
			{
				int currentindex = -1;//現在選択中のオブジェクトのindex
				// Shift is read from the live keyboard state, not from a key event.
				if ((Control.ModifierKeys & Keys.Shift) > 0)
				{
					switch (RenderPanel.SequenceMode)
					{
						case SequenceMode.Edit:
							{
								if (this.ActiveObject is Character)
								{
									currentindex = this.RenderPanel.characterlist.FindIndex((ModelObject obj) =>
									{
										return obj == this.ActiveObject;
									});
									currentindex--;
									if (currentindex < 0)
									{
										this.SelectModelObject(this.CameraObject);
									}
									else
									{
										this.SelectModelObject(this.RenderPanel.characterlist[currentindex]);
									}
								}
								else if (this.ActiveObject is Accessory)
								{

									currentindex = this.RenderPanel.accessorylist.FindIndex((ModelObject obj) =>
									{
										return obj == this.ActiveObject;
									});
									currentindex--;
									if (currentindex < 0)
									{
										if (0 < this.RenderPanel.characterlist.Count)
										{
											this.SelectModelObject(this.RenderPanel.characterlist[this.RenderPanel.characterlist.Count - 1]);
										}
										else
										{
											this.SelectModelObject(this.CameraObject);
										}
									}
									else
									{
										this.SelectModelObject(this.RenderPanel.accessorylist[currentindex]);
									}
								}
							}
							break;
						// Backward in camera mode picks the last accessory, or the last character
						// when there are no accessories. With neither, the selection does not
						// change.
						case SequenceMode.Camera:
							if (0 < this.RenderPanel.accessorylist.Count)
							{
								this.SelectModelObject(this.RenderPanel.accessorylist[this.RenderPanel.accessorylist.Count - 1]);
							}
							else if (0 < this.RenderPanel.characterlist.Count)
							{
								this.SelectModelObject(this.RenderPanel.characterlist[this.RenderPanel.characterlist.Count - 1]);
							}
							break;
					}
				}
				else
				{
					switch (RenderPanel.SequenceMode)
					{
						case SequenceMode.Edit:
							{
								if (this.ActiveObject is Character)
								{
									currentindex = this.RenderPanel.characterlist.FindIndex((ModelObject obj) =>
									{
										return obj == this.ActiveObject;
									});
									currentindex++;
									if (currentindex >= this.RenderPanel.characterlist.Count)
									{
										if (0 < this.RenderPanel.accessorylist.Count)
										{
											this.SelectModelObject(this.RenderPanel.accessorylist[0]);
										}
										else
										{
											this.SelectModelObject(this.CameraObject);
										}
									}
									else
									{
										this.SelectModelObject(this.RenderPanel.characterlist[currentindex]);
									}
								}
								else if (this.ActiveObject is Accessory)
								{

									currentindex = this.RenderPanel.accessorylist.FindIndex((ModelObject obj) =>
									{
										return obj == this.ActiveObject;
									});
									currentindex++;
									if (currentindex >= this.RenderPanel.accessorylist.Count)
									{
										this.SelectModelObject(this.CameraObject);
									}
									else
									{
										this.SelectModelObject(this.RenderPanel.accessorylist[currentindex]);
									}
								}
							}
							break;
						// Forward in camera mode picks the first character, or else the first
						// accessory.
						case SequenceMode.Camera:
							if (0 < this.RenderPanel.characterlist.Count)
							{
								this.SelectModelObject(this.RenderPanel.characterlist[0]);
							}
							else if (0 < this.RenderPanel.accessorylist.Count)
							{
								this.SelectModelObject(this.RenderPanel.accessorylist[0]);
							}
							break;
					}
				}
			}
			else
			{
				// With nothing selected, edit mode starts the cycle at the camera; other modes do
				// nothing.
				SequenceMode mode = this.RenderPanel.SequenceMode;
				if (mode == SequenceMode.Edit)
				{
					this.SelectModelObject(this.CameraObject);
				}
			}
		}
		#endregion

		public void ToggleFullScreen()
		{
			// Moves the single RenderPanel between its normal parent and a borderless, topmost,
			// maximized window sized to the primary screen. Leaving needs both the saved parent
			// and the window. The panel goes back to its old parent before the window is closed
			// and disposed, because disposing a form also disposes the controls it still contains.
			if (RenderPanel.FullScreen && FullScreenForm != null && oldParent != null)
			{
				this.FullScreenForm.Controls.Remove(this.RenderPanel);
				this.oldParent.Controls.Add(this.RenderPanel);
				this.RenderPanel.ChangeScreenSize();
				this.FullScreenForm.Close();
				this.FullScreenForm.Dispose();
				this.FullScreenForm = null;
				this.oldParent = null;
				this.RenderPanel.FullScreen = false;
			}
			else
			{
				if (this.FullScreenForm == null)
				{
					this.FullScreenForm = new SecretForm(Screen.PrimaryScreen.Bounds.Size);
					this.FullScreenForm.FormBorderStyle = FormBorderStyle.None;
					this.FullScreenForm.WindowState = FormWindowState.Maximized;
					this.FullScreenForm.ShowInTaskbar = false;
					this.FullScreenForm.TopMost = true;
					this.oldParent = this.RenderPanel.Parent;
					this.oldParent.Controls.Remove(this.RenderPanel);
					this.FullScreenForm.Controls.Add(this.RenderPanel);
					this.RenderPanel.ChangeScreenSize();
					// The window is shown owned by the top-level ancestor of the old parent, so it
					// stays with that window and closes along with it.
					Control ioparent = this.oldParent;
					while (ioparent.Parent != null)
					{
						ioparent = ioparent.Parent;
					}
					this.FullScreenForm.Show(ioparent);
					this.RenderPanel.Focus();
					this.RenderPanel.FullScreen = true;
				}
			}
			// Mono: once the X server's report of the move to the other form is handled, the panel is
			// back at the place it had in its old parent; its place is set again after that.
			Application.DoEvents();
			this.RenderPanel.ChangeScreenSize();
		}


		#region キーアサイン
		/// <summary>
		/// With no modifier assigned, the key matches only when no modifier is held. With a
		/// modifier, any overlap with the held modifiers is enough: an assignment of Ctrl+S also
		/// matches Ctrl+Shift+S, and one of Ctrl+Shift+S matches Ctrl+S.
		/// </summary>
		protected bool matchKeyAssign(Keys key, KeyAssign assign)
		{
			if (assign.Modifier == Keys.None)
			{
				if (key == assign.Key && Control.ModifierKeys == Keys.None)
				{
					return true;
				}
			}
			else
			{

				if (key == assign.Key && (Control.ModifierKeys & assign.Modifier) != 0)
				{
					return true;
				}
			}
			return false;

		}
		#endregion
	}
}
