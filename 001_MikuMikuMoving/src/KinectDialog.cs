/*
 * Lets the user smooth and offset a captured Kinect skeleton clip before it is used. Initialize
 * turns each frame's absolute joint positions into offsets from a parent joint, fills gaps where a
 * joint was lost, and builds one graph tab per joint. The unfiltered offsets stay in initdata, and
 * every filter or smoothing change rebuilds lastdata from them. Every change to filters, frame,
 * position or rotation then runs UpdateMotion, which rebuilds the absolute pose for the shown
 * frame and hands it to the Kinect object. Pressing OK converts every frame of lastdata back to
 * absolute positions, with the position and rotation offsets applied, and stores them in
 * ResultData; Initialize must run first because the handlers read the fields it sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MikuMikuMoving.Properties;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTab;
using SlimDX;

namespace MikuMikuMoving
{
	/// <summary>
	/// Modal editor form: a caller calls Initialize with the pose data before showing it, then
	/// reads ResultData and RotateOffset after OK.
	/// </summary>
	internal class KinectDialog : XtraForm
	{
		/// <summary>
		/// オフセットの回転成分を取得·設定します
		/// </summary>
		/// 
		/// <value>Matrix</value>
		public Matrix RotateOffset { get; private set; }
		/// <summary>
		/// 編集した姿勢などを取得します
		/// </summary>
		/// 
		/// <value>Vector3 array array</value>
		public Vector3[][] ResultData { get; private set; }

		/// <summary>
		/// Preview panel whose camera the view buttons reposition; set only by Initialize.
		/// </summary>
		private RenderPanel RenderPanel;
		/// <summary>
		/// Decides by its Version whether joints 20 to 22 are handled, supplies the Kinectdst scale
		/// for the position offset, and receives the previewed pose in UpdateMotion.
		/// </summary>
		private Kinect kinect;
		/// <summary>
		/// Per frame, per joint offsets from the parent joint after gap filling; the unfiltered
		/// source that ProcessFilters always starts from, so filter settings never compound.
		/// </summary>
		private Vector3[][] initdata;
		/// <summary>
		/// Filtered copy of initdata with the same frame-then-joint layout; read by the preview,
		/// the graphs and the OK handler.
		/// </summary>
		private Vector3[][] lastdata;
		/// <summary>
		/// Number of frames taken from the data passed to Initialize; the caller's array must have
		/// at least this many rows.
		/// </summary>
		private int FrameCount;
		/// <summary>
		/// Created empty by Initialize and cleared on OK; nothing in this class pushes to it.
		/// </summary>
		public Stack<Vector3[][]> historydata;
		/// <summary>
		/// One graph per joint index; entries 20 to 22 stay null below Kinect version 1.5 because
		/// no tab is made for them, which is why UpdateMotion checks for null.
		/// </summary>
		private GraphPanel[] gpanels = null;

		private IContainer components;
		private SimpleButton okButton;
		private SimpleButton cancelButton;
		private GroupControl frameGroupBox;
		private LabelControl startFrameLabel;
		private LabelControl infoFrameCountLabel;
		private GroupControl smoothingGroupBox;
		private LabelControl movingAvFrameLabel;
		private SpinEdit smoothingSpinEditor;
		private LabelControl smoothingRangeLabel;
		private CheckEdit movingAvgCheckBox;
		private GroupControl filterGroupBox;
		private CheckEdit filterCheckBox;
		private LabelControl lvLabel;
		private SpinEdit waveletLevelSpinEditor;
		private LabelControl percentLabel;
		private SpinEdit fftPowerSpinEditor;
		private RadioGroup filterRadioGroup;
		private GroupControl posOffsetGroupBox;
		private LabelControl zPosLabel;
		private SpinEdit zPosSpinEditor;
		private LabelControl yPosLabel;
		private SpinEdit yPosSpinEditor;
		private LabelControl xPosLabel;
		private SpinEdit xPosSpinEditor;
		private GroupControl roteOffsetGroupBox;
		private LabelControl zRoteLabel;
		private SpinEdit zRoteSpinEditor;
		private LabelControl yRoteLabel;
		private SpinEdit yRoteSpinEditor;
		private LabelControl xRoteLabel;
		private SpinEdit xRoteSpinEditor;
		private SpinEdit currentFrameSpinEditor;
		private LabelControl currentFrameLabel;
		private SimpleButton frontViewButton;
		private SimpleButton backViewButton;
		private SimpleButton upViewButton;
		private SimpleButton rightViewButton;
		private SimpleButton leftViewButton;
		private XtraTabControl graphTabControl;
		/// <summary>
		/// These controls are public, unlike the rest; the body-part check boxes below have no
		/// handlers in this class.
		/// </summary>
		public SpinEdit startFrameSpinEditor;
		public LabelControl infoFrameCountValueLabel;
		public CheckEdit centerRegCheckBox;
		public CheckEdit ubodyRegCheckBox;
		public CheckEdit shoulderRegCheckBox;
		public CheckEdit elbowRegCheckBox;
		public CheckEdit legRegCheckBox;
		public CheckEdit legIkRegCheckBox;
		public CheckEdit kneeRegCheckBox;
		public CheckEdit wristRegCheckBox;
		public CheckEdit armRegCheckBox;
		public CheckEdit lbodyRegCheckBox;
		public CheckEdit neckRegCheckBox;

		/// <summary>
		/// 編集するデータを設定して初期化します
		/// </summary>
		/// <param name="_renderpanel">RenderPanel.</param>
		/// <param name="_kinect">Kinect.</param>
		public void Initialize(RenderPanel _renderpanel, Kinect _kinect, Vector3[][] data, int framecount)
		{
			// Each row of data must hold at least 23 joints, since indices 20, 21 and 22 are read
			// for every frame whatever the version.
			RenderPanel = _renderpanel;
			kinect = _kinect;
			FrameCount = framecount;
			// The rotation offset starts at identity and is rebuilt from the rotation spinners
			// only when one of them changes.
			RotateOffset = Matrix.Identity;

			// Joint 0 stays an absolute position; every other joint becomes its position minus its
			// parent's, so each frame describes bone vectors hanging from the root.
			initdata = new Vector3[FrameCount][];
			for (int n = 0; n < initdata.Length; n++)
			{
				initdata[n] = new Vector3[data[n].Length];
				initdata[n][0] = data[n][0];
				// A difference is taken only when both the joint and its parent are tracked;
				// otherwise the raw value is copied, which keeps the lost marker in Y when the
				// joint itself is lost.
				if (data[n][15].Y != Kinect.LOSTBONE_Y && data[n][0].Y != Kinect.LOSTBONE_Y)
				{
					initdata[n][15] = data[n][15] - data[n][0];
				}
				else
				{
					initdata[n][15] = data[n][15];
				}
				if (data[n][1].Y != Kinect.LOSTBONE_Y && data[n][15].Y != Kinect.LOSTBONE_Y)
				{
					initdata[n][1] = data[n][1] - data[n][15];
				}
				else
				{
					initdata[n][1] = data[n][1];
				}
				if (data[n][2].Y != Kinect.LOSTBONE_Y && data[n][1].Y != Kinect.LOSTBONE_Y)
				{
					initdata[n][2] = data[n][2] - data[n][1];
				}
				else
				{
					initdata[n][2] = data[n][2];
				}
				if (data[n][3].Y != Kinect.LOSTBONE_Y && data[n][1].Y != Kinect.LOSTBONE_Y)
				{
					initdata[n][3] = data[n][3] - data[n][1];
				}
				else
				{
					initdata[n][3] = data[n][3];
				}
				if (data[n][6].Y != Kinect.LOSTBONE_Y && data[n][1].Y != Kinect.LOSTBONE_Y)
				{
					initdata[n][6] = data[n][6] - data[n][1];
				}
				else
				{
					initdata[n][6] = data[n][6];
				}
				// From version 1.5 joints 4 and 7 hang from joints 20 and 21, which hang from
				// joint 1; below it joints 20 and 21 are copied raw and joints 4 and 7 hang from
				// joints 3 and 6. GetAbsoluteFrameData mirrors this same choice.
				if (kinect.Version >= 1.5f)
				{
					if (
						data[n][20].Y != Kinect.LOSTBONE_Y
						&& data[n][1].Y != Kinect.LOSTBONE_Y)
					{
						initdata[n][20] = data[n][20] - data[n][1];
					}
					else
					{
						initdata[n][20] = data[n][20];
					}
					if (data[n][21].Y != Kinect.LOSTBONE_Y && data[n][1].Y != Kinect.LOSTBONE_Y)
					{
						initdata[n][21] = data[n][21] - data[n][1];
					}
					else
					{
						initdata[n][21] = data[n][21];
					}
					if (
						data[n][4].Y != Kinect.LOSTBONE_Y
						&& data[n][20].Y != Kinect.LOSTBONE_Y)
					{
						initdata[n][4] = data[n][4] - data[n][20];
					}
					else
					{
						initdata[n][4] = data[n][4];
					}
					if (
						data[n][7].Y != Kinect.LOSTBONE_Y
						&& data[n][21].Y != Kinect.LOSTBONE_Y)
					{
						initdata[n][7] = data[n][7] - data[n][21];
					}
					else
					{
						initdata[n][7] = data[n][7];
					}
				}
				else
				{
					initdata[n][20] = data[n][20];
					initdata[n][21] = data[n][21];
					if (
						data[n][4].Y != Kinect.LOSTBONE_Y
						&& data[n][3].Y != Kinect.LOSTBONE_Y)
					{
						initdata[n][4] = data[n][4] - data[n][3];
					}
					else
					{
						initdata[n][4] = data[n][4];
					}
					if (
						data[n][7].Y != Kinect.LOSTBONE_Y
						&& data[n][6].Y != Kinect.LOSTBONE_Y)
					{
						initdata[n][7] = data[n][7] - data[n][6];
					}
					else
					{
						initdata[n][7] = data[n][7];
					}
				}
				// The chains continue outward: each joint below is offset from a joint already
				// handled above it.
				if (data[n][5].Y != Kinect.LOSTBONE_Y && data[n][4].Y != Kinect.LOSTBONE_Y)
				{
					initdata[n][5] = data[n][5] - data[n][4];
				}
				else
				{
					initdata[n][5] = data[n][5];
				}
				if (data[n][8].Y != Kinect.LOSTBONE_Y && data[n][7].Y != Kinect.LOSTBONE_Y)
				{
					initdata[n][8] = data[n][8] - data[n][7];
				}
				else
				{
					initdata[n][8] = data[n][8];
				}
				if (data[n][16].Y != Kinect.LOSTBONE_Y && data[n][5].Y != Kinect.LOSTBONE_Y)
				{
					initdata[n][16] = data[n][16] - data[n][5];
				}
				else
				{
					initdata[n][16] = data[n][16];
				}
				if (data[n][17].Y != Kinect.LOSTBONE_Y && data[n][8].Y != Kinect.LOSTBONE_Y)
				{
					initdata[n][17] = data[n][17] - data[n][8];
				}
				else
				{
					initdata[n][17] = data[n][17];
				}
				if (data[n][9].Y != Kinect.LOSTBONE_Y && data[n][15].Y != Kinect.LOSTBONE_Y)
				{
					initdata[n][9] = data[n][9] - data[n][15];
				}
				else
				{
					initdata[n][9] = data[n][9];
				}
				if (data[n][12].Y != Kinect.LOSTBONE_Y && data[n][15].Y != Kinect.LOSTBONE_Y)
				{
					initdata[n][12] = data[n][12] - data[n][15];
				}
				else
				{
					initdata[n][12] = data[n][12];
				}
				if (data[n][10].Y != Kinect.LOSTBONE_Y && data[n][9].Y != Kinect.LOSTBONE_Y)
				{
					initdata[n][10] = data[n][10] - data[n][9];
				}
				else
				{
					initdata[n][10] = data[n][10];
				}
				if (data[n][13].Y != Kinect.LOSTBONE_Y && data[n][12].Y != Kinect.LOSTBONE_Y)
				{
					initdata[n][13] = data[n][13] - data[n][12];
				}
				else
				{
					initdata[n][13] = data[n][13];
				}
				if (data[n][11].Y != Kinect.LOSTBONE_Y && data[n][10].Y != Kinect.LOSTBONE_Y)
				{
					initdata[n][11] = data[n][11] - data[n][10];
				}
				else
				{
					initdata[n][11] = data[n][11];
				}
				if (data[n][14].Y != Kinect.LOSTBONE_Y && data[n][13].Y != Kinect.LOSTBONE_Y)
				{
					initdata[n][14] = data[n][14] - data[n][13];
				}
				else
				{
					initdata[n][14] = data[n][14];
				}
				if (data[n][18].Y != Kinect.LOSTBONE_Y && data[n][11].Y != Kinect.LOSTBONE_Y)
				{
					initdata[n][18] = data[n][18] - data[n][11];
				}
				else
				{
					initdata[n][18] = data[n][18];
				}
				if (data[n][19].Y != Kinect.LOSTBONE_Y && data[n][14].Y != Kinect.LOSTBONE_Y)
				{
					initdata[n][19] = data[n][19] - data[n][14];
				}
				else
				{
					initdata[n][19] = data[n][19];
				}
				// Joint 22 hangs from joint 2 only from version 1.5; in every other case it is
				// copied raw.
				if (kinect.Version >= 1.5f && data[n][22].Y != Kinect.LOSTBONE_Y && data[n][2].Y != Kinect.LOSTBONE_Y)
				{
					initdata[n][22] = data[n][22] - data[n][2];
				}
				else
				{
					initdata[n][22] = data[n][22];
				}
			}
			// Gap filling works joint by joint over frames 1 onward; frame 0 is never filled, so a
			// lost value there stays lost. For a run of k lost frames followed by a tracked one,
			// each lost frame moves 1/(k+1) of the way from the previous value toward that tracked
			// value, and because the previous value is the one just filled, the steps come out
			// even. Example: values 0, lost, lost, 3 give k=2 and 0+3/3=1, then k=1 and
			// 1+(3-1)/2=2.
			for (int i = 0; i < Kinect.KNNUMBONE; i++)
			{
				for (int j = 1; j < initdata.Length; j++)
				{
					if (initdata[j][i].Y == Kinect.LOSTBONE_Y)
					{
						int k = 1;
						// k counts the lost frames starting at j; the loop stops at the first
						// tracked frame or at the end of the clip.
						while (j + k < FrameCount && initdata[j + k][i].Y == Kinect.LOSTBONE_Y)
						{
							k++;
						}
						// When the lost run reaches the last frame, there is no tracked frame to
						// step toward, so the previous frame's value is held.
						if (j + k == FrameCount)
						{
							initdata[j][i] = initdata[j - 1][i];
							continue;
						}
						initdata[j][i] = initdata[j - 1][i] + (initdata[j + k][i] - initdata[j - 1][i]) / (k + 1);
					}
				}
			}
			// lastdata starts as a deep copy, so the preview and graphs work before any filter is
			// applied and filter output never alters initdata.
			lastdata = new Vector3[FrameCount][];
			for (int j = 0; j < lastdata.Length; j++)
			{
				lastdata[j] = new Vector3[Kinect.KNNUMBONE];
				for (int k = 0; k < lastdata[j].Length; k++)
				{
					lastdata[j][k] = initdata[j][k];
				}
			}
			historydata = new Stack<Vector3[][]>();
			// Tabs are cleared first so a second Initialize on the same dialog does not append a
			// second set.
			graphTabControl.TabPages.Clear();
			// Graph index matches joint index; the resource string is only the tab title.
			gpanels = new GraphPanel[Kinect.KNNUMBONE];
			CreateGraph(0, Resources.Kinect_Center);
			CreateGraph(1, Resources.Kinect_Neck);
			CreateGraph(2, Resources.Kinect_Head);
			CreateGraph(3, Resources.Kinect_Shoulder_L);
			CreateGraph(4, Resources.Kinect_Elbow_L);
			CreateGraph(5, Resources.Kinect_Wrist_L);
			CreateGraph(6, Resources.Kinect_Shoulder_R);
			CreateGraph(7, Resources.Kinect_Elbow_R);
			CreateGraph(8, Resources.Kinect_Wrist_R);
			CreateGraph(9, Resources.Kinect_Leg_L);
			CreateGraph(10, Resources.Kinect_Knee_L);
			CreateGraph(11, Resources.Kinect_Ancle_L);
			CreateGraph(12, Resources.Kinect_Leg_R);
			CreateGraph(13, Resources.Kinect_Knee_R);
			CreateGraph(14, Resources.Kinect_Ancle_L);
			CreateGraph(15, Resources.Kinect_Torso);
			CreateGraph(16, Resources.Kinect_Hand_L);
			CreateGraph(17, Resources.Kinect_Hand_R);
			CreateGraph(18, Resources.Kinect_Foot_L);
			CreateGraph(19, Resources.Kinect_Foot_R);
			// Joints 20 to 22 get tabs only from version 1.5, matching the joints the offset
			// conversion and filters handle.
			if (kinect.Version >= 1.5f)
			{
				CreateGraph(20, Resources.Kinect_Q_Shoulder_L);
				CreateGraph(21, Resources.Kinect_Q_Shoulder_R);
				CreateGraph(22, Resources.Kinect_Face);
			}
			// With 120 frames the spinner runs 0 to 119 and starts at 60. This comes last because
			// a value change raises the handler that calls UpdateMotion, which needs lastdata and
			// gpanels to exist.
			currentFrameSpinEditor.Properties.MaxValue = FrameCount - 1;
			currentFrameSpinEditor.Value = FrameCount / 2;
		}
		private void CreateGraph(int index, string Title)
		{
			// Adds one scrollable tab holding a GraphPanel sized to the panel's own graph size and
			// bound first to the unfiltered initdata; UpdateMotion later rebinds it to lastdata.
			// gpanels must already be allocated.
			XtraTabPage page = new XtraTabPage();
			page.Text = Title;
			page.AutoScroll = true;
			gpanels[index] = new GraphPanel();
			gpanels[index].SetData(initdata, index, FrameCount);
			gpanels[index].Bounds = new Rectangle(0, 0, gpanels[index].GraphWidth, gpanels[index].GraphHeight);
			gpanels[index].Dock = DockStyle.None;
			page.Controls.Add(gpanels[index]);
			graphTabControl.TabPages.Add(page);
		}

		#region congstruction code

		public KinectDialog()
		{
			InitializeComponent();
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// Every frame of the filtered data is converted back to absolute positions with the
			// current position and rotation offsets, so the result matches the preview.
			ResultData = new Vector3[FrameCount][];
			for (int i = 0; i < FrameCount; i++)
			{
				ResultData[i] = GetAbsoluteFrameData(lastdata[i]);
			}
			DialogResult = DialogResult.OK;
			historydata.Clear();
			Hide();
		}

		/// <summary>
		/// Frame changes only redraw; filtering is not rerun because lastdata already covers every
		/// frame.
		/// </summary>
		private void currentFrameSpinEditor_ValueChanged(object sender, EventArgs e)
		{
			UpdateMotion();
		}

		#endregion

		/// <summary>
		/// 相对坐标数据转换成绝对坐标数据
		/// </summary>
		/// <param name="data">要转换的的Vector3数组</param>
		/// <returns>转换好的的Vector3数组</returns>
		private Vector3[] GetAbsoluteFrameData(Vector3[] data)
		{
			// Undoes the parent-relative encoding made by Initialize. Parents are rebuilt before
			// their children so each result[parent] is already absolute when a child adds it;
			// reordering these blocks would add a relative offset instead of a position.
			Vector3[] result = new Vector3[Kinect.KNNUMBONE];
			// The position spinners are scaled by kinect.Kinectdst and added only to the root, and
			// the whole body follows because every other joint is rebuilt from it. Example: root
			// (0,1,0) with an offset of (0.5,0,0) after scaling gives (0.5,1,0), and a joint 15
			// offset of (0,0.2,0) then gives (0.5,1.2,0).
			Vector3 vsenter = new Vector3((float)xPosSpinEditor.Value, (float)yPosSpinEditor.Value, (float)zPosSpinEditor.Value) * kinect.Kinectdst;
			if (data[0].Y != Kinect.LOSTBONE_Y)
			{
				result[0] = data[0] + vsenter;
			}
			else
			{
				result[0] = data[0];
			}
			// A joint is rebuilt from its parent only when both are tracked; otherwise its stored
			// value is passed through unchanged.
			if (data[15].Y != Kinect.LOSTBONE_Y && data[0].Y != Kinect.LOSTBONE_Y)
			{
				result[15] = data[15] + result[0];
			}
			else
			{
				result[15] = data[15];
			}

			if (data[1].Y != Kinect.LOSTBONE_Y && data[15].Y != Kinect.LOSTBONE_Y)
			{
				result[1] = data[1] + result[15];
			}
			else
			{
				result[1] = data[1];
			}
			if (data[2].Y != Kinect.LOSTBONE_Y && data[1].Y != Kinect.LOSTBONE_Y)
			{
				result[2] = data[2] + result[1];
			}
			else
			{
				result[2] = data[2];
			}
			if (data[3].Y != Kinect.LOSTBONE_Y && data[1].Y != Kinect.LOSTBONE_Y)
			{
				result[3] = data[3] + result[1];
			}
			else
			{
				result[3] = data[3];
			}
			if (data[6].Y != Kinect.LOSTBONE_Y && data[1].Y != Kinect.LOSTBONE_Y)
			{
				result[6] = data[6] + result[1];
			}
			else
			{
				result[6] = data[6];
			}
			// Same version split as in Initialize: from 1.5 joints 4 and 7 hang from 20 and 21,
			// else from 3 and 6.
			if (kinect.Version >= 1.5f)
			{
				if (
					data[20].Y != Kinect.LOSTBONE_Y
					&& data[1].Y != Kinect.LOSTBONE_Y)
				{
					result[20] = data[20] + result[1];
				}
				else
				{
					result[20] = data[20];
				}
				if (data[21].Y != Kinect.LOSTBONE_Y && data[1].Y != Kinect.LOSTBONE_Y)
				{
					result[21] = data[21] + result[1];
				}
				else
				{
					result[21] = data[21];
				}

				if (
					data[4].Y != Kinect.LOSTBONE_Y
					&& data[20].Y != Kinect.LOSTBONE_Y)
				{
					result[4] = data[4] + result[20];
				}
				else
				{
					result[4] = data[4];
				}
				if (
					data[7].Y != Kinect.LOSTBONE_Y
					&& data[21].Y != Kinect.LOSTBONE_Y)
				{
					result[7] = data[7] + result[21];
				}
				else
				{
					result[7] = data[7];
				}
			}
			else
			{
				result[20] = data[20];
				result[21] = data[21];

				if (
					data[4].Y != Kinect.LOSTBONE_Y
					&& data[3].Y != Kinect.LOSTBONE_Y)
				{
					result[4] = data[4] + result[3];
				}
				else
				{
					result[4] = data[4];
				}
				if (
					data[7].Y != Kinect.LOSTBONE_Y
					&& data[6].Y != Kinect.LOSTBONE_Y)
				{
					result[7] = data[7] + result[6];
				}
				else
				{
					result[7] = data[7];
				}
			}
			if (data[5].Y != Kinect.LOSTBONE_Y && data[4].Y != Kinect.LOSTBONE_Y)
			{
				result[5] = data[5] + result[4];
			}
			else
			{
				result[5] = data[5];
			}
			if (data[8].Y != Kinect.LOSTBONE_Y && data[7].Y != Kinect.LOSTBONE_Y)
			{
				result[8] = data[8] + result[7];
			}
			else
			{
				result[8] = data[8];
			}
			if (data[16].Y != Kinect.LOSTBONE_Y && data[5].Y != Kinect.LOSTBONE_Y)
			{
				result[16] = data[16] + result[5];
			}
			else
			{
				result[16] = data[16];
			}
			if (data[17].Y != Kinect.LOSTBONE_Y && data[8].Y != Kinect.LOSTBONE_Y)
			{
				result[17] = data[17] + result[8];
			}
			else
			{
				result[17] = data[17];
			}
			if (data[9].Y != Kinect.LOSTBONE_Y && data[15].Y != Kinect.LOSTBONE_Y)
			{
				result[9] = data[9] + result[15];
			}
			else
			{
				result[9] = data[9];
			}
			if (data[12].Y != Kinect.LOSTBONE_Y && data[15].Y != Kinect.LOSTBONE_Y)
			{
				result[12] = data[12] + result[15];
			}
			else
			{
				result[12] = data[12];
			}
			if (data[10].Y != Kinect.LOSTBONE_Y && data[9].Y != Kinect.LOSTBONE_Y)
			{
				result[10] = data[10] + result[9];
			}
			else
			{
				result[10] = data[10];
			}
			if (data[13].Y != Kinect.LOSTBONE_Y && data[12].Y != Kinect.LOSTBONE_Y)
			{
				result[13] = data[13] + result[12];
			}
			else
			{
				result[13] = data[13];
			}
			if (data[11].Y != Kinect.LOSTBONE_Y && data[10].Y != Kinect.LOSTBONE_Y)
			{
				result[11] = data[11] + result[10];
			}
			else
			{
				result[11] = data[11];
			}
			if (data[14].Y != Kinect.LOSTBONE_Y && data[13].Y != Kinect.LOSTBONE_Y)
			{
				result[14] = data[14] + result[13];
			}
			else
			{
				result[14] = data[14];
			}
			if (data[18].Y != Kinect.LOSTBONE_Y && data[11].Y != Kinect.LOSTBONE_Y)
			{
				result[18] = data[18] + result[11];
			}
			else
			{
				result[18] = data[18];
			}
			if (data[19].Y != Kinect.LOSTBONE_Y && data[14].Y != Kinect.LOSTBONE_Y)
			{
				result[19] = data[19] + result[14];
			}
			else
			{
				result[19] = data[19];
			}
			if (kinect.Version >= 1.5f && data[22].Y != Kinect.LOSTBONE_Y && data[2].Y != Kinect.LOSTBONE_Y)
			{
				result[22] = data[22] + result[2];
			}
			else
			{
				result[22] = data[22];
			}
			// Rotation pivots on the root. In SlimDX's row-vector order each point is moved so the
			// root sits at the origin, rotated by RotateOffset, and moved back. The root itself is
			// never transformed, and lost joints keep their raw values.
			Matrix matrix = Matrix.Translation(-result[0]) * RotateOffset * Matrix.Translation(result[0]);
			if (data[15].Y != Kinect.LOSTBONE_Y)
			{
				result[15] = Vector3.TransformCoordinate(result[15], matrix);
			}
			if (data[1].Y != Kinect.LOSTBONE_Y)
			{
				result[1] = Vector3.TransformCoordinate(result[1], matrix);
			}
			if (data[2].Y != Kinect.LOSTBONE_Y)
			{
				result[2] = Vector3.TransformCoordinate(result[2], matrix);
			}
			if (data[3].Y != Kinect.LOSTBONE_Y)
			{
				result[3] = Vector3.TransformCoordinate(result[3], matrix);
			}
			if (data[6].Y != Kinect.LOSTBONE_Y)
			{
				result[6] = Vector3.TransformCoordinate(result[6], matrix);
			}
			if (kinect.Version >= 1.5f)
			{
				if (data[20].Y != Kinect.LOSTBONE_Y)
				{
					result[20] = Vector3.TransformCoordinate(result[20], matrix);
				}
				if (data[21].Y != Kinect.LOSTBONE_Y)
				{
					result[21] = Vector3.TransformCoordinate(result[21], matrix);
				}
				if (data[4].Y != Kinect.LOSTBONE_Y)
				{
					result[4] = Vector3.TransformCoordinate(result[4], matrix);
				}
				if (data[7].Y != Kinect.LOSTBONE_Y)
				{
					result[7] = Vector3.TransformCoordinate(result[7], matrix);
				}
			}
			else
			{
				// Below version 1.5 joints 20 and 21 keep their raw values and are not rotated.
				result[20] = data[20];
				result[21] = data[21];
				if (data[4].Y != Kinect.LOSTBONE_Y)
				{
					result[4] = Vector3.TransformCoordinate(result[4], matrix);
				}
				if (data[7].Y != Kinect.LOSTBONE_Y)
				{
					result[7] = Vector3.TransformCoordinate(result[7], matrix);
				}
			}
			if (data[5].Y != Kinect.LOSTBONE_Y)
			{
				result[5] = Vector3.TransformCoordinate(result[5], matrix);
			}
			if (data[8].Y != Kinect.LOSTBONE_Y)
			{
				result[8] = Vector3.TransformCoordinate(result[8], matrix);
			}
			if (data[16].Y != Kinect.LOSTBONE_Y)
			{
				result[16] = Vector3.TransformCoordinate(result[16], matrix);
			}
			if (data[17].Y != Kinect.LOSTBONE_Y)
			{
				result[17] = Vector3.TransformCoordinate(result[17], matrix);
			}
			if (data[9].Y != Kinect.LOSTBONE_Y)
			{
				result[9] = Vector3.TransformCoordinate(result[9], matrix);
			}
			if (data[12].Y != Kinect.LOSTBONE_Y)
			{
				result[12] = Vector3.TransformCoordinate(result[12], matrix);
			}
			if (data[10].Y != Kinect.LOSTBONE_Y)
			{
				result[10] = Vector3.TransformCoordinate(result[10], matrix);
			}
			if (data[13].Y != Kinect.LOSTBONE_Y)
			{
				result[13] = Vector3.TransformCoordinate(result[13], matrix);
			}
			if (data[11].Y != Kinect.LOSTBONE_Y)
			{
				result[11] = Vector3.TransformCoordinate(result[11], matrix);
			}
			if (data[14].Y != Kinect.LOSTBONE_Y)
			{
				result[14] = Vector3.TransformCoordinate(result[14], matrix);
			}
			if (data[18].Y != Kinect.LOSTBONE_Y)
			{
				result[18] = Vector3.TransformCoordinate(result[18], matrix);
			}
			if (data[19].Y != Kinect.LOSTBONE_Y)
			{
				result[19] = Vector3.TransformCoordinate(result[19], matrix);
			}
			// Joint 22 is rotated only from version 1.5 and only when tracked; in every other case
			// it is reset to its raw value.
			if (kinect.Version >= 1.5f && data[22].Y != Kinect.LOSTBONE_Y)
			{
				result[22] = Vector3.TransformCoordinate(result[22], matrix);
			}
			else
			{
				result[22] = data[22];
			}
			return result;
		}

		/// <summary>
		/// 使用滤波器处理数据
		/// </summary>
		private void ProcessFilters()
		{
			// Transposes initdata into one time series per joint, tmp[joint][frame], because the
			// filters work along time. Starting from initdata on each call means only the current
			// settings apply.
			Vector3[][] tmp = new Vector3[Kinect.KNNUMBONE][];
			for (int i = 0; i < tmp.Length; i++)
			{
				tmp[i] = new Vector3[FrameCount];
				for (int j = 0; j < tmp[i].Length; j++)
				{
					tmp[i][j] = initdata[j][i];
				}
			}
			// The frequency filter runs first and the moving average second, so both can be
			// stacked. Radio index 0 picks FFT with the percent spinner divided by 100 (50 becomes
			// 0.5); index 1 picks the wavelet at the chosen level. The filters act on
			// parent-relative offsets, not on absolute positions.
			if (filterCheckBox.Checked)
			{
				if (filterRadioGroup.SelectedIndex == 0)
				{
					for (int i = 0; i < tmp.Length; i++)
					{
						// Joints 20 to 22 are left unfiltered below version 1.5, where they are
						// raw copies.
						if (!((i == 20 || i == 21 || i == 22) && kinect.Version < 1.5f))
						{
							tmp[i] = FourierTransform.FFT(tmp[i], 0, FrameCount, (float)fftPowerSpinEditor.Value / 100);
						}
					}
				}
				else if (filterRadioGroup.SelectedIndex == 1)
				{
					for (int i = 0; i < tmp.Length; i++)
					{
						if (!((i == 20 || i == 21 || i == 22) && kinect.Version < 1.5f))
						{
							tmp[i] = DaubechiesWavelet.FastWaveletTransform(tmp[i], 0, FrameCount, (float)waveletLevelSpinEditor.Value);
						}
					}
				}
			}
			if (movingAvgCheckBox.Checked)
			{
				for (int i = 0; i < tmp.Length; i++)
				{
					if (!((i == 20 || i == 21 || i == 22) && kinect.Version < 1.5f))
					{
						// The window size comes from the smoothing spinner, which
						// InitializeComponent caps at 600.
						tmp[i] = MovingAverage.Process(tmp[i], 0, FrameCount, (int)smoothingSpinEditor.Value);
					}
				}
			}
			// Transposes back into the existing lastdata rows rather than allocating new ones.
			for (int i = 0; i < tmp.Length; i++)
			{
				for (int j = 0; j < tmp[i].Length; j++)
				{
					lastdata[j][i] = tmp[i][j];
				}
			}
		}

		/// <summary>
		/// 更新预览的动作画面
		/// </summary>
		private void UpdateMotion()
		{
			// Builds the absolute pose of the shown frame from the filtered data, assigns it to
			// kinect.BP and passes RotateOffset to KinectPose, then rebinds every existing graph
			// to lastdata so the graphs show the filtered curves. Callers that change filter
			// settings must run ProcessFilters first.
			kinect.BP = GetAbsoluteFrameData(lastdata[(int)currentFrameSpinEditor.Value]);
			kinect.KinectPose(RotateOffset);
			for (int i = 0; i < gpanels.Length; i++)
			{
				if (gpanels[i] != null)
				{
					gpanels[i].SetData(lastdata, i, FrameCount);
				}
			}
		}

		#region Trivia

		private void xRoteSpinEditor_ValueChanged(object sender, EventArgs e)
		{
			// The spinners hold degrees; each is converted to radians (90 becomes π/2), with Y as
			// yaw, X as pitch and Z as roll. All three rotation handlers rebuild from all three
			// spinners, so the order of edits does not matter.
			RotateOffset = Matrix.RotationYawPitchRoll((float)((double)yRoteSpinEditor.Value * Math.PI / 180), (float)((double)xRoteSpinEditor.Value * Math.PI / 180), (float)((double)zRoteSpinEditor.Value * Math.PI / 180));
			UpdateMotion();
		}

		private void yRoteSpinEditor_ValueChanged(object sender, EventArgs e)
		{
			RotateOffset = Matrix.RotationYawPitchRoll((float)((double)yRoteSpinEditor.Value * Math.PI / 180), (float)((double)xRoteSpinEditor.Value * Math.PI / 180), (float)((double)zRoteSpinEditor.Value * Math.PI / 180));
			UpdateMotion();
		}

		private void zRoteSpinEditor_ValueChanged(object sender, EventArgs e)
		{
			RotateOffset = Matrix.RotationYawPitchRoll((float)((double)yRoteSpinEditor.Value * Math.PI / 180), (float)((double)xRoteSpinEditor.Value * Math.PI / 180), (float)((double)zRoteSpinEditor.Value * Math.PI / 180));
			UpdateMotion();
		}

		/// <summary>
		/// Position edits need no extra state, since GetAbsoluteFrameData reads the position
		/// spinners directly on each redraw.
		/// </summary>
		private void xPosSpinEditor_ValueChanged(object sender, EventArgs e)
		{
			UpdateMotion();
		}

		private void yPosSpinEditor_ValueChanged(object sender, EventArgs e)
		{
			UpdateMotion();
		}

		private void zPosSpinEditor_ValueChanged(object sender, EventArgs e)
		{
			UpdateMotion();
		}

		#endregion

		#region Filtering Interface (Include Event Handler)

		/// <summary>
		/// Filter handlers rerun the filters before redrawing, because UpdateMotion only reads
		/// lastdata.
		/// </summary>
		private void movingAvgCheckBox_ToggleStateChanged(object sender, EventArgs args)
		{
			ProcessFilters();
			UpdateMotion();
		}

		private void smoothingSpinEditor_ValueChanged(object sender, EventArgs e)
		{
			ProcessFilters();
			UpdateMotion();
		}

		private void filterCheckBox_ToggleStateChanged(object sender, EventArgs args)
		{
			ProcessFilters();
			UpdateMotion();
		}

		private void fftPowerSpinEditor_ValueChanged(object sender, EventArgs e)
		{
			ProcessFilters();
			UpdateMotion();
		}

		private void waveletLevelSpinEditor_ValueChanged(object sender, EventArgs e)
		{
			ProcessFilters();
			UpdateMotion();
		}

		private void fftRadioButton_ToggleStateChanged(object sender, EventArgs args)
		{
			// Whichever branch runs, the FFT spinner is enabled and the wavelet spinner disabled;
			// data is reprocessed only when the FFT item is the one selected.
			if (filterRadioGroup.SelectedIndex == 0)
			{
				fftPowerSpinEditor.Enabled = true;
				waveletLevelSpinEditor.Enabled = false;
				ProcessFilters();
				UpdateMotion();
			}
			else
			{
				fftPowerSpinEditor.Enabled = true;
				waveletLevelSpinEditor.Enabled = false;
			}
		}

		private void waveletRadioButton_ToggleStateChanged(object sender, EventArgs args)
		{
			// Mirror of the FFT handler: the wavelet spinner is enabled either way, and data is
			// reprocessed only when index 1 is selected.
			if (filterRadioGroup.SelectedIndex == 1)
			{
				fftPowerSpinEditor.Enabled = false;
				waveletLevelSpinEditor.Enabled = true;
				ProcessFilters();
				UpdateMotion();
			}
			else
			{
				fftPowerSpinEditor.Enabled = false;
				waveletLevelSpinEditor.Enabled = true;
			}
		}

		#endregion

		#region Preview View Interface

		private void SetCameraView(float phi, float theta, float dist, Vector3 move)
		{
			// Writes the angles, distance and target to the preview camera with ZAngle reset to 0,
			// stores that state as a temporary motion at index 0 of the camera object, then
			// rebuilds the view from the stored motion so the camera and its motion agree.
			RenderPanel.camera.Phi = phi;
			RenderPanel.camera.Theta = theta;
			RenderPanel.camera.ZAngle = 0;
			RenderPanel.camera.Radius = dist;
			RenderPanel.camera.cameramove = move;
			RenderPanel.camera.move = move;
			MotionData md = new MotionData(RenderPanel.camera, false);
			RenderPanel.CameraObject.SetTemporaryMotion(0, 0, md);
			RenderPanel.camera.UpdateView(
				RenderPanel.CameraObject.CurrentSequence.motionvalues[0].Move,
				RenderPanel.CameraObject.CurrentSequence.motionvalues[0].Quaternion,
				RenderPanel.CameraObject.CurrentSequence.motionvalues[0].VectorA,
				RenderPanel.CameraObject.CurrentSequence.motionvalues[0].ValueA,
				RenderPanel.CameraObject.CurrentSequence.motionvalues[0].ValueB,
				Matrix.Identity);
		}

		private void frontViewButton_Click(object sender, EventArgs e)
		{
			// Front and back differ only in theta, π versus 0; left and right use 3π/2 and π/2.
			SetCameraView(0, (float)Math.PI, Camera.DefaultRadius, Camera.DefaultMove);
		}

		private void backViewButton_Click(object sender, EventArgs e)
		{
			SetCameraView(0, 0, Camera.DefaultRadius, Camera.DefaultMove);
		}

		private void upViewButton_Click(object sender, EventArgs e)
		{
			// The top view keeps phi 0.0001 below π/2 and targets the origin instead of the
			// default move.
			SetCameraView((float)Math.PI / 2 - 0.0001f, (float)Math.PI, Camera.DefaultRadius, Vector3.Zero);
		}

		private void leftViewButton_Click(object sender, EventArgs e)
		{
			SetCameraView(0, 3 * (float)Math.PI / 2, Camera.DefaultRadius, Camera.DefaultMove);
		}

		private void rightViewButton_Click(object sender, EventArgs e)
		{
			SetCameraView(0, (float)Math.PI / 2, Camera.DefaultRadius, Camera.DefaultMove);
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			// Only the component container is released here; RenderPanel and the Kinect object
			// come from the caller and are not disposed.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and lays out the controls. It wires okButton to okButton_Click, gives
		/// cancelButton a Cancel result, makes them the accept and cancel buttons, and hooks the
		/// filter, smoothing, position, rotation and frame spinners and the view buttons to their
		/// handlers. Limits: position spinners run from -9999 to 9999 and rotation spinners from
		/// -360 to 360 (the last int of each decimal carries the sign bit), smoothing goes up to
		/// 600, wavelet level 1 to 100, FFT percent up to 100.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(KinectDialog));
			okButton = new SimpleButton();
			cancelButton = new SimpleButton();
			frameGroupBox = new GroupControl();
			startFrameSpinEditor = new SpinEdit();
			startFrameLabel = new LabelControl();
			infoFrameCountValueLabel = new LabelControl();
			infoFrameCountLabel = new LabelControl();
			smoothingGroupBox = new GroupControl();
			movingAvgCheckBox = new CheckEdit();
			movingAvFrameLabel = new LabelControl();
			smoothingSpinEditor = new SpinEdit();
			smoothingRangeLabel = new LabelControl();
			filterGroupBox = new GroupControl();
			filterCheckBox = new CheckEdit();
			lvLabel = new LabelControl();
			waveletLevelSpinEditor = new SpinEdit();
			percentLabel = new LabelControl();
			fftPowerSpinEditor = new SpinEdit();
			filterRadioGroup = new RadioGroup();
			posOffsetGroupBox = new GroupControl();
			zPosLabel = new LabelControl();
			zPosSpinEditor = new SpinEdit();
			yPosLabel = new LabelControl();
			yPosSpinEditor = new SpinEdit();
			xPosLabel = new LabelControl();
			xPosSpinEditor = new SpinEdit();
			roteOffsetGroupBox = new GroupControl();
			zRoteLabel = new LabelControl();
			zRoteSpinEditor = new SpinEdit();
			yRoteLabel = new LabelControl();
			yRoteSpinEditor = new SpinEdit();
			xRoteLabel = new LabelControl();
			xRoteSpinEditor = new SpinEdit();
			centerRegCheckBox = new CheckEdit();
			ubodyRegCheckBox = new CheckEdit();
			shoulderRegCheckBox = new CheckEdit();
			elbowRegCheckBox = new CheckEdit();
			legRegCheckBox = new CheckEdit();
			legIkRegCheckBox = new CheckEdit();
			kneeRegCheckBox = new CheckEdit();
			wristRegCheckBox = new CheckEdit();
			armRegCheckBox = new CheckEdit();
			lbodyRegCheckBox = new CheckEdit();
			neckRegCheckBox = new CheckEdit();
			currentFrameSpinEditor = new SpinEdit();
			currentFrameLabel = new LabelControl();
			frontViewButton = new SimpleButton();
			backViewButton = new SimpleButton();
			upViewButton = new SimpleButton();
			rightViewButton = new SimpleButton();
			leftViewButton = new SimpleButton();
			graphTabControl = new XtraTabControl();
			((ISupportInitialize)frameGroupBox).BeginInit();
			frameGroupBox.SuspendLayout();
			((ISupportInitialize)startFrameSpinEditor.Properties).BeginInit();
			((ISupportInitialize)smoothingGroupBox).BeginInit();
			smoothingGroupBox.SuspendLayout();
			((ISupportInitialize)movingAvgCheckBox.Properties).BeginInit();
			((ISupportInitialize)smoothingSpinEditor.Properties).BeginInit();
			((ISupportInitialize)filterGroupBox).BeginInit();
			filterGroupBox.SuspendLayout();
			((ISupportInitialize)filterCheckBox.Properties).BeginInit();
			((ISupportInitialize)waveletLevelSpinEditor.Properties).BeginInit();
			((ISupportInitialize)fftPowerSpinEditor.Properties).BeginInit();
			((ISupportInitialize)filterRadioGroup.Properties).BeginInit();
			((ISupportInitialize)posOffsetGroupBox).BeginInit();
			posOffsetGroupBox.SuspendLayout();
			((ISupportInitialize)zPosSpinEditor.Properties).BeginInit();
			((ISupportInitialize)yPosSpinEditor.Properties).BeginInit();
			((ISupportInitialize)xPosSpinEditor.Properties).BeginInit();
			((ISupportInitialize)roteOffsetGroupBox).BeginInit();
			roteOffsetGroupBox.SuspendLayout();
			((ISupportInitialize)zRoteSpinEditor.Properties).BeginInit();
			((ISupportInitialize)yRoteSpinEditor.Properties).BeginInit();
			((ISupportInitialize)xRoteSpinEditor.Properties).BeginInit();
			((ISupportInitialize)centerRegCheckBox.Properties).BeginInit();
			((ISupportInitialize)ubodyRegCheckBox.Properties).BeginInit();
			((ISupportInitialize)shoulderRegCheckBox.Properties).BeginInit();
			((ISupportInitialize)elbowRegCheckBox.Properties).BeginInit();
			((ISupportInitialize)legRegCheckBox.Properties).BeginInit();
			((ISupportInitialize)legIkRegCheckBox.Properties).BeginInit();
			((ISupportInitialize)kneeRegCheckBox.Properties).BeginInit();
			((ISupportInitialize)wristRegCheckBox.Properties).BeginInit();
			((ISupportInitialize)armRegCheckBox.Properties).BeginInit();
			((ISupportInitialize)lbodyRegCheckBox.Properties).BeginInit();
			((ISupportInitialize)neckRegCheckBox.Properties).BeginInit();
			((ISupportInitialize)currentFrameSpinEditor.Properties).BeginInit();
			((ISupportInitialize)graphTabControl).BeginInit();
			SuspendLayout();
			// 
			// okButton
			// 
			resources.ApplyResources(okButton, "okButton");
			okButton.Name = "okButton";
			okButton.Click += new EventHandler(okButton_Click);
			// 
			// cancelButton
			// 
			resources.ApplyResources(cancelButton, "cancelButton");
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Name = "cancelButton";
			// 
			// frameGroupBox
			// 
			frameGroupBox.Controls.Add(startFrameSpinEditor);
			frameGroupBox.Controls.Add(startFrameLabel);
			frameGroupBox.Controls.Add(infoFrameCountValueLabel);
			frameGroupBox.Controls.Add(infoFrameCountLabel);
			resources.ApplyResources(frameGroupBox, "frameGroupBox");
			frameGroupBox.Name = "frameGroupBox";
			// 
			// startFrameSpinEditor
			// 
			resources.ApplyResources(startFrameSpinEditor, "startFrameSpinEditor");
			startFrameSpinEditor.Name = "startFrameSpinEditor";
			startFrameSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
			startFrameSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
			startFrameSpinEditor.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton((ButtonPredefines)resources.GetObject("startFrameSpinEditor.Properties.Buttons"))});
			startFrameSpinEditor.Properties.IsFloatValue = false;
			startFrameSpinEditor.Properties.Mask.EditMask = resources.GetString("startFrameSpinEditor.Properties.Mask.EditMask");
			// 
			// startFrameLabel
			// 
			resources.ApplyResources(startFrameLabel, "startFrameLabel");
			startFrameLabel.Name = "startFrameLabel";
			// 
			// infoFrameCountValueLabel
			// 
			resources.ApplyResources(infoFrameCountValueLabel, "infoFrameCountValueLabel");
			infoFrameCountValueLabel.Name = "infoFrameCountValueLabel";
			// 
			// infoFrameCountLabel
			// 
			resources.ApplyResources(infoFrameCountLabel, "infoFrameCountLabel");
			infoFrameCountLabel.Name = "infoFrameCountLabel";
			// 
			// smoothingGroupBox
			// 
			smoothingGroupBox.Controls.Add(movingAvgCheckBox);
			smoothingGroupBox.Controls.Add(movingAvFrameLabel);
			smoothingGroupBox.Controls.Add(smoothingSpinEditor);
			smoothingGroupBox.Controls.Add(smoothingRangeLabel);
			resources.ApplyResources(smoothingGroupBox, "smoothingGroupBox");
			smoothingGroupBox.Name = "smoothingGroupBox";
			// 
			// movingAvgCheckBox
			// 
			resources.ApplyResources(movingAvgCheckBox, "movingAvgCheckBox");
			movingAvgCheckBox.Name = "movingAvgCheckBox";
			movingAvgCheckBox.Properties.Caption = resources.GetString("movingAvgCheckBox.Properties.Caption");
			movingAvgCheckBox.CheckedChanged += new EventHandler(movingAvgCheckBox_ToggleStateChanged);
			// 
			// movingAvFrameLabel
			// 
			resources.ApplyResources(movingAvFrameLabel, "movingAvFrameLabel");
			movingAvFrameLabel.Name = "movingAvFrameLabel";
			// 
			// smoothingSpinEditor
			// 
			resources.ApplyResources(smoothingSpinEditor, "smoothingSpinEditor");
			smoothingSpinEditor.Name = "smoothingSpinEditor";
			smoothingSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
			smoothingSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
			smoothingSpinEditor.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton((ButtonPredefines)resources.GetObject("smoothingSpinEditor.Properties.Buttons"))});
			smoothingSpinEditor.Properties.IsFloatValue = false;
			smoothingSpinEditor.Properties.Mask.EditMask = resources.GetString("smoothingSpinEditor.Properties.Mask.EditMask");
			smoothingSpinEditor.Properties.MaxValue = new decimal(new int[] { 600, 0, 0, 0 });
			smoothingSpinEditor.EditValueChanged += new EventHandler(smoothingSpinEditor_ValueChanged);
			// 
			// smoothingRangeLabel
			// 
			resources.ApplyResources(smoothingRangeLabel, "smoothingRangeLabel");
			smoothingRangeLabel.Name = "smoothingRangeLabel";
			// 
			// filterGroupBox
			// 
			filterGroupBox.Controls.Add(filterCheckBox);
			filterGroupBox.Controls.Add(lvLabel);
			filterGroupBox.Controls.Add(waveletLevelSpinEditor);
			filterGroupBox.Controls.Add(percentLabel);
			filterGroupBox.Controls.Add(fftPowerSpinEditor);
			filterGroupBox.Controls.Add(filterRadioGroup);
			resources.ApplyResources(filterGroupBox, "filterGroupBox");
			filterGroupBox.Name = "filterGroupBox";
			// 
			// filterCheckBox
			// 
			resources.ApplyResources(filterCheckBox, "filterCheckBox");
			filterCheckBox.Name = "filterCheckBox";
			filterCheckBox.Properties.Caption = resources.GetString("filterCheckBox.Properties.Caption");
			filterCheckBox.CheckedChanged += new EventHandler(filterCheckBox_ToggleStateChanged);
			// 
			// lvLabel
			// 
			resources.ApplyResources(lvLabel, "lvLabel");
			lvLabel.Name = "lvLabel";
			// 
			// waveletLevelSpinEditor
			// 
			resources.ApplyResources(waveletLevelSpinEditor, "waveletLevelSpinEditor");
			waveletLevelSpinEditor.Name = "waveletLevelSpinEditor";
			waveletLevelSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
			waveletLevelSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
			waveletLevelSpinEditor.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton((ButtonPredefines)resources.GetObject("waveletLevelSpinEditor.Properties.Buttons"))});
			waveletLevelSpinEditor.Properties.IsFloatValue = false;
			waveletLevelSpinEditor.Properties.Mask.EditMask = resources.GetString("waveletLevelSpinEditor.Properties.Mask.EditMask");
			waveletLevelSpinEditor.Properties.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
			waveletLevelSpinEditor.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
			waveletLevelSpinEditor.EditValueChanged += new EventHandler(waveletLevelSpinEditor_ValueChanged);
			// 
			// percentLabel
			// 
			resources.ApplyResources(percentLabel, "percentLabel");
			percentLabel.Name = "percentLabel";
			// 
			// fftPowerSpinEditor
			// 
			resources.ApplyResources(fftPowerSpinEditor, "fftPowerSpinEditor");
			fftPowerSpinEditor.Name = "fftPowerSpinEditor";
			fftPowerSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
			fftPowerSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
			fftPowerSpinEditor.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton((ButtonPredefines)resources.GetObject("fftPowerSpinEditor.Properties.Buttons"))});
			fftPowerSpinEditor.Properties.IsFloatValue = false;
			fftPowerSpinEditor.Properties.Mask.EditMask = resources.GetString("fftPowerSpinEditor.Properties.Mask.EditMask");
			fftPowerSpinEditor.Properties.MaxValue = new decimal(new int[] { 100, 0, 0, 0 });
			fftPowerSpinEditor.EditValueChanged += new EventHandler(fftPowerSpinEditor_ValueChanged);
			// 
			// filterRadioGroup
			// 
			resources.ApplyResources(filterRadioGroup, "filterRadioGroup");
			filterRadioGroup.Name = "filterRadioGroup";
			filterRadioGroup.Properties.Appearance.BackColor = (Color)resources.GetObject("filterRadioGroup.Properties.Appearance.BackColor");
			filterRadioGroup.Properties.Appearance.Options.UseBackColor = true;
			filterRadioGroup.Properties.BorderStyle = BorderStyles.NoBorder;
			filterRadioGroup.Properties.Items.AddRange(new RadioGroupItem[] {
				new RadioGroupItem(resources.GetObject("filterRadioGroup.Properties.Items"), resources.GetString("filterRadioGroup.Properties.Items1")),
				new RadioGroupItem(resources.GetObject("filterRadioGroup.Properties.Items2"), resources.GetString("filterRadioGroup.Properties.Items3"))});
			// 
			// posOffsetGroupBox
			// 
			posOffsetGroupBox.Controls.Add(zPosLabel);
			posOffsetGroupBox.Controls.Add(zPosSpinEditor);
			posOffsetGroupBox.Controls.Add(yPosLabel);
			posOffsetGroupBox.Controls.Add(yPosSpinEditor);
			posOffsetGroupBox.Controls.Add(xPosLabel);
			posOffsetGroupBox.Controls.Add(xPosSpinEditor);
			resources.ApplyResources(posOffsetGroupBox, "posOffsetGroupBox");
			posOffsetGroupBox.Name = "posOffsetGroupBox";
			// 
			// zPosLabel
			// 
			resources.ApplyResources(zPosLabel, "zPosLabel");
			zPosLabel.Name = "zPosLabel";
			// 
			// zPosSpinEditor
			// 
			resources.ApplyResources(zPosSpinEditor, "zPosSpinEditor");
			zPosSpinEditor.Name = "zPosSpinEditor";
			zPosSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
			zPosSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
			zPosSpinEditor.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton((ButtonPredefines)resources.GetObject("zPosSpinEditor.Properties.Buttons"))});
			zPosSpinEditor.Properties.DisplayFormat.FormatString = "###0.0####";
			zPosSpinEditor.Properties.DisplayFormat.FormatType = FormatType.Numeric;
			zPosSpinEditor.Properties.IsFloatValue = false;
			zPosSpinEditor.Properties.Mask.EditMask = resources.GetString("zPosSpinEditor.Properties.Mask.EditMask");
			zPosSpinEditor.Properties.MaxValue = new decimal(new int[] { 9999, 0, 0, 0 });
			zPosSpinEditor.Properties.MinValue = new decimal(new int[] { 9999, 0, 0, -2147483648 });
			zPosSpinEditor.EditValueChanged += new EventHandler(zPosSpinEditor_ValueChanged);
			// 
			// yPosLabel
			// 
			resources.ApplyResources(yPosLabel, "yPosLabel");
			yPosLabel.Name = "yPosLabel";
			// 
			// yPosSpinEditor
			// 
			resources.ApplyResources(yPosSpinEditor, "yPosSpinEditor");
			yPosSpinEditor.Name = "yPosSpinEditor";
			yPosSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
			yPosSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
			yPosSpinEditor.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton((ButtonPredefines)resources.GetObject("yPosSpinEditor.Properties.Buttons"))});
			yPosSpinEditor.Properties.DisplayFormat.FormatString = "###0.0####";
			yPosSpinEditor.Properties.DisplayFormat.FormatType = FormatType.Numeric;
			yPosSpinEditor.Properties.IsFloatValue = false;
			yPosSpinEditor.Properties.Mask.EditMask = resources.GetString("yPosSpinEditor.Properties.Mask.EditMask");
			yPosSpinEditor.Properties.MaxValue = new decimal(new int[] { 9999, 0, 0, 0 });
			yPosSpinEditor.Properties.MinValue = new decimal(new int[] { 9999, 0, 0, -2147483648 });
			yPosSpinEditor.EditValueChanged += new EventHandler(yPosSpinEditor_ValueChanged);
			// 
			// xPosLabel
			// 
			resources.ApplyResources(xPosLabel, "xPosLabel");
			xPosLabel.Name = "xPosLabel";
			// 
			// xPosSpinEditor
			// 
			resources.ApplyResources(xPosSpinEditor, "xPosSpinEditor");
			xPosSpinEditor.Name = "xPosSpinEditor";
			xPosSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
			xPosSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
			xPosSpinEditor.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton((ButtonPredefines)resources.GetObject("xPosSpinEditor.Properties.Buttons"))});
			xPosSpinEditor.Properties.DisplayFormat.FormatString = "###0.0####";
			xPosSpinEditor.Properties.DisplayFormat.FormatType = FormatType.Numeric;
			xPosSpinEditor.Properties.IsFloatValue = false;
			xPosSpinEditor.Properties.Mask.EditMask = resources.GetString("xPosSpinEditor.Properties.Mask.EditMask");
			xPosSpinEditor.Properties.MaxValue = new decimal(new int[] { 9999, 0, 0, 0 });
			xPosSpinEditor.Properties.MinValue = new decimal(new int[] { 9999, 0, 0, -2147483648 });
			xPosSpinEditor.EditValueChanged += new EventHandler(xPosSpinEditor_ValueChanged);
			// 
			// roteOffsetGroupBox
			// 
			roteOffsetGroupBox.Controls.Add(zRoteLabel);
			roteOffsetGroupBox.Controls.Add(zRoteSpinEditor);
			roteOffsetGroupBox.Controls.Add(yRoteLabel);
			roteOffsetGroupBox.Controls.Add(yRoteSpinEditor);
			roteOffsetGroupBox.Controls.Add(xRoteLabel);
			roteOffsetGroupBox.Controls.Add(xRoteSpinEditor);
			resources.ApplyResources(roteOffsetGroupBox, "roteOffsetGroupBox");
			roteOffsetGroupBox.Name = "roteOffsetGroupBox";
			// 
			// zRoteLabel
			// 
			resources.ApplyResources(zRoteLabel, "zRoteLabel");
			zRoteLabel.Name = "zRoteLabel";
			// 
			// zRoteSpinEditor
			// 
			resources.ApplyResources(zRoteSpinEditor, "zRoteSpinEditor");
			zRoteSpinEditor.Name = "zRoteSpinEditor";
			zRoteSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
			zRoteSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
			zRoteSpinEditor.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton((ButtonPredefines)resources.GetObject("zRoteSpinEditor.Properties.Buttons"))});
			zRoteSpinEditor.Properties.DisplayFormat.FormatString = "##0.0####";
			zRoteSpinEditor.Properties.DisplayFormat.FormatType = FormatType.Numeric;
			zRoteSpinEditor.Properties.IsFloatValue = false;
			zRoteSpinEditor.Properties.Mask.EditMask = resources.GetString("zRoteSpinEditor.Properties.Mask.EditMask");
			zRoteSpinEditor.Properties.MaxValue = new decimal(new int[] { 360, 0, 0, 0 });
			zRoteSpinEditor.Properties.MinValue = new decimal(new int[] { 360, 0, 0, -2147483648 });
			zRoteSpinEditor.EditValueChanged += new EventHandler(zRoteSpinEditor_ValueChanged);
			// 
			// yRoteLabel
			// 
			resources.ApplyResources(yRoteLabel, "yRoteLabel");
			yRoteLabel.Name = "yRoteLabel";
			// 
			// yRoteSpinEditor
			// 
			resources.ApplyResources(yRoteSpinEditor, "yRoteSpinEditor");
			yRoteSpinEditor.Name = "yRoteSpinEditor";
			yRoteSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
			yRoteSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
			yRoteSpinEditor.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton((ButtonPredefines)resources.GetObject("yRoteSpinEditor.Properties.Buttons"))});
			yRoteSpinEditor.Properties.DisplayFormat.FormatString = "##0.0####";
			yRoteSpinEditor.Properties.DisplayFormat.FormatType = FormatType.Numeric;
			yRoteSpinEditor.Properties.IsFloatValue = false;
			yRoteSpinEditor.Properties.Mask.EditMask = resources.GetString("yRoteSpinEditor.Properties.Mask.EditMask");
			yRoteSpinEditor.Properties.MaxValue = new decimal(new int[] { 360, 0, 0, 0 });
			yRoteSpinEditor.Properties.MinValue = new decimal(new int[] { 360, 0, 0, -2147483648 });
			yRoteSpinEditor.EditValueChanged += new EventHandler(yRoteSpinEditor_ValueChanged);
			// 
			// xRoteLabel
			// 
			resources.ApplyResources(xRoteLabel, "xRoteLabel");
			xRoteLabel.Name = "xRoteLabel";
			// 
			// xRoteSpinEditor
			// 
			resources.ApplyResources(xRoteSpinEditor, "xRoteSpinEditor");
			xRoteSpinEditor.Name = "xRoteSpinEditor";
			xRoteSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
			xRoteSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
			xRoteSpinEditor.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton((ButtonPredefines)resources.GetObject("xRoteSpinEditor.Properties.Buttons"))});
			xRoteSpinEditor.Properties.DisplayFormat.FormatString = "##0.0####";
			xRoteSpinEditor.Properties.DisplayFormat.FormatType = FormatType.Numeric;
			xRoteSpinEditor.Properties.IsFloatValue = false;
			xRoteSpinEditor.Properties.Mask.EditMask = resources.GetString("xRoteSpinEditor.Properties.Mask.EditMask");
			xRoteSpinEditor.Properties.MaxValue = new decimal(new int[] { 360, 0, 0, 0 });
			xRoteSpinEditor.Properties.MinValue = new decimal(new int[] { 360, 0, 0, -2147483648 });
			xRoteSpinEditor.EditValueChanged += new EventHandler(xRoteSpinEditor_ValueChanged);
			// 
			// centerRegCheckBox
			// 
			resources.ApplyResources(centerRegCheckBox, "centerRegCheckBox");
			centerRegCheckBox.Name = "centerRegCheckBox";
			centerRegCheckBox.Properties.Caption = resources.GetString("centerRegCheckBox.Properties.Caption");
			// 
			// ubodyRegCheckBox
			// 
			resources.ApplyResources(ubodyRegCheckBox, "ubodyRegCheckBox");
			ubodyRegCheckBox.Name = "ubodyRegCheckBox";
			ubodyRegCheckBox.Properties.Caption = resources.GetString("ubodyRegCheckBox.Properties.Caption");
			// 
			// shoulderRegCheckBox
			// 
			resources.ApplyResources(shoulderRegCheckBox, "shoulderRegCheckBox");
			shoulderRegCheckBox.Name = "shoulderRegCheckBox";
			shoulderRegCheckBox.Properties.Caption = resources.GetString("shoulderRegCheckBox.Properties.Caption");
			// 
			// elbowRegCheckBox
			// 
			resources.ApplyResources(elbowRegCheckBox, "elbowRegCheckBox");
			elbowRegCheckBox.Name = "elbowRegCheckBox";
			elbowRegCheckBox.Properties.Caption = resources.GetString("elbowRegCheckBox.Properties.Caption");
			// 
			// legRegCheckBox
			// 
			resources.ApplyResources(legRegCheckBox, "legRegCheckBox");
			legRegCheckBox.Name = "legRegCheckBox";
			legRegCheckBox.Properties.Caption = resources.GetString("legRegCheckBox.Properties.Caption");
			// 
			// legIkRegCheckBox
			// 
			resources.ApplyResources(legIkRegCheckBox, "legIkRegCheckBox");
			legIkRegCheckBox.Name = "legIkRegCheckBox";
			legIkRegCheckBox.Properties.Caption = resources.GetString("legIkRegCheckBox.Properties.Caption");
			// 
			// kneeRegCheckBox
			// 
			resources.ApplyResources(kneeRegCheckBox, "kneeRegCheckBox");
			kneeRegCheckBox.Name = "kneeRegCheckBox";
			kneeRegCheckBox.Properties.Caption = resources.GetString("kneeRegCheckBox.Properties.Caption");
			// 
			// wristRegCheckBox
			// 
			resources.ApplyResources(wristRegCheckBox, "wristRegCheckBox");
			wristRegCheckBox.Name = "wristRegCheckBox";
			wristRegCheckBox.Properties.Caption = resources.GetString("wristRegCheckBox.Properties.Caption");
			// 
			// armRegCheckBox
			// 
			resources.ApplyResources(armRegCheckBox, "armRegCheckBox");
			armRegCheckBox.Name = "armRegCheckBox";
			armRegCheckBox.Properties.Caption = resources.GetString("armRegCheckBox.Properties.Caption");
			// 
			// lbodyRegCheckBox
			// 
			resources.ApplyResources(lbodyRegCheckBox, "lbodyRegCheckBox");
			lbodyRegCheckBox.Name = "lbodyRegCheckBox";
			lbodyRegCheckBox.Properties.Caption = resources.GetString("lbodyRegCheckBox.Properties.Caption");
			// 
			// neckRegCheckBox
			// 
			resources.ApplyResources(neckRegCheckBox, "neckRegCheckBox");
			neckRegCheckBox.Name = "neckRegCheckBox";
			neckRegCheckBox.Properties.Caption = resources.GetString("neckRegCheckBox.Properties.Caption");
			// 
			// currentFrameSpinEditor
			// 
			resources.ApplyResources(currentFrameSpinEditor, "currentFrameSpinEditor");
			currentFrameSpinEditor.Name = "currentFrameSpinEditor";
			currentFrameSpinEditor.Properties.Appearance.Options.UseTextOptions = true;
			currentFrameSpinEditor.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
			currentFrameSpinEditor.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton((ButtonPredefines)resources.GetObject("currentFrameSpinEditor.Properties.Buttons"))});
			currentFrameSpinEditor.Properties.IsFloatValue = false;
			currentFrameSpinEditor.Properties.Mask.EditMask = resources.GetString("currentFrameSpinEditor.Properties.Mask.EditMask");
			currentFrameSpinEditor.EditValueChanged += new EventHandler(currentFrameSpinEditor_ValueChanged);
			// 
			// currentFrameLabel
			// 
			resources.ApplyResources(currentFrameLabel, "currentFrameLabel");
			currentFrameLabel.Name = "currentFrameLabel";
			// 
			// frontViewButton
			// 
			frontViewButton.Image = Resources.FrontView;
			frontViewButton.ImageLocation = ImageLocation.MiddleCenter;
			resources.ApplyResources(frontViewButton, "frontViewButton");
			frontViewButton.Name = "frontViewButton";
			frontViewButton.Click += new EventHandler(frontViewButton_Click);
			// 
			// backViewButton
			// 
			backViewButton.Image = Resources.BackView;
			backViewButton.ImageLocation = ImageLocation.MiddleCenter;
			resources.ApplyResources(backViewButton, "backViewButton");
			backViewButton.Name = "backViewButton";
			backViewButton.Click += new EventHandler(backViewButton_Click);
			// 
			// upViewButton
			// 
			upViewButton.Image = Resources.UpView;
			upViewButton.ImageLocation = ImageLocation.MiddleCenter;
			resources.ApplyResources(upViewButton, "upViewButton");
			upViewButton.Name = "upViewButton";
			upViewButton.Click += new EventHandler(upViewButton_Click);
			// 
			// rightViewButton
			// 
			rightViewButton.Image = Resources.RightView;
			rightViewButton.ImageLocation = ImageLocation.MiddleCenter;
			resources.ApplyResources(rightViewButton, "rightViewButton");
			rightViewButton.Name = "rightViewButton";
			rightViewButton.Click += new EventHandler(rightViewButton_Click);
			// 
			// leftViewButton
			// 
			leftViewButton.Image = Resources.LeftView;
			leftViewButton.ImageLocation = ImageLocation.MiddleCenter;
			resources.ApplyResources(leftViewButton, "leftViewButton");
			leftViewButton.Name = "leftViewButton";
			leftViewButton.Click += new EventHandler(leftViewButton_Click);
			// 
			// graphTabControl
			// 
			resources.ApplyResources(graphTabControl, "graphTabControl");
			graphTabControl.Name = "graphTabControl";
			// 
			// KinectDialog
			// 
			AcceptButton = okButton;
			AutoScaleMode = AutoScaleMode.None;
			CancelButton = cancelButton;
			resources.ApplyResources(this, "$this");
			Controls.Add(graphTabControl);
			Controls.Add(rightViewButton);
			Controls.Add(leftViewButton);
			Controls.Add(upViewButton);
			Controls.Add(backViewButton);
			Controls.Add(frontViewButton);
			Controls.Add(currentFrameLabel);
			Controls.Add(currentFrameSpinEditor);
			Controls.Add(kneeRegCheckBox);
			Controls.Add(wristRegCheckBox);
			Controls.Add(armRegCheckBox);
			Controls.Add(lbodyRegCheckBox);
			Controls.Add(neckRegCheckBox);
			Controls.Add(legIkRegCheckBox);
			Controls.Add(legRegCheckBox);
			Controls.Add(elbowRegCheckBox);
			Controls.Add(shoulderRegCheckBox);
			Controls.Add(ubodyRegCheckBox);
			Controls.Add(centerRegCheckBox);
			Controls.Add(roteOffsetGroupBox);
			Controls.Add(posOffsetGroupBox);
			Controls.Add(filterGroupBox);
			Controls.Add(smoothingGroupBox);
			Controls.Add(frameGroupBox);
			Controls.Add(cancelButton);
			Controls.Add(okButton);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "KinectDialog";
			ShowInTaskbar = false;
			SizeGripStyle = SizeGripStyle.Hide;
			((ISupportInitialize)frameGroupBox).EndInit();
			frameGroupBox.ResumeLayout(false);
			frameGroupBox.PerformLayout();
			((ISupportInitialize)startFrameSpinEditor.Properties).EndInit();
			((ISupportInitialize)smoothingGroupBox).EndInit();
			smoothingGroupBox.ResumeLayout(false);
			smoothingGroupBox.PerformLayout();
			((ISupportInitialize)movingAvgCheckBox.Properties).EndInit();
			((ISupportInitialize)smoothingSpinEditor.Properties).EndInit();
			((ISupportInitialize)filterGroupBox).EndInit();
			filterGroupBox.ResumeLayout(false);
			filterGroupBox.PerformLayout();
			((ISupportInitialize)filterCheckBox.Properties).EndInit();
			((ISupportInitialize)waveletLevelSpinEditor.Properties).EndInit();
			((ISupportInitialize)fftPowerSpinEditor.Properties).EndInit();
			((ISupportInitialize)filterRadioGroup.Properties).EndInit();
			((ISupportInitialize)posOffsetGroupBox).EndInit();
			posOffsetGroupBox.ResumeLayout(false);
			posOffsetGroupBox.PerformLayout();
			((ISupportInitialize)zPosSpinEditor.Properties).EndInit();
			((ISupportInitialize)yPosSpinEditor.Properties).EndInit();
			((ISupportInitialize)xPosSpinEditor.Properties).EndInit();
			((ISupportInitialize)roteOffsetGroupBox).EndInit();
			roteOffsetGroupBox.ResumeLayout(false);
			roteOffsetGroupBox.PerformLayout();
			((ISupportInitialize)zRoteSpinEditor.Properties).EndInit();
			((ISupportInitialize)yRoteSpinEditor.Properties).EndInit();
			((ISupportInitialize)xRoteSpinEditor.Properties).EndInit();
			((ISupportInitialize)centerRegCheckBox.Properties).EndInit();
			((ISupportInitialize)ubodyRegCheckBox.Properties).EndInit();
			((ISupportInitialize)shoulderRegCheckBox.Properties).EndInit();
			((ISupportInitialize)elbowRegCheckBox.Properties).EndInit();
			((ISupportInitialize)legRegCheckBox.Properties).EndInit();
			((ISupportInitialize)legIkRegCheckBox.Properties).EndInit();
			((ISupportInitialize)kneeRegCheckBox.Properties).EndInit();
			((ISupportInitialize)wristRegCheckBox.Properties).EndInit();
			((ISupportInitialize)armRegCheckBox.Properties).EndInit();
			((ISupportInitialize)lbodyRegCheckBox.Properties).EndInit();
			((ISupportInitialize)neckRegCheckBox.Properties).EndInit();
			((ISupportInitialize)currentFrameSpinEditor.Properties).EndInit();
			((ISupportInitialize)graphTabControl).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
