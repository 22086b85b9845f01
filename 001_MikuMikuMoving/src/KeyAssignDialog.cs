/*
 * Edits a set of keyboard shortcuts through a grid of KeyButton controls. The constructor loads
 * each entry of the given KeyAssignList into its button, hooks KeyAssignChanged on every KeyButton
 * in keyAssignGroup, and then keeps the list in KeyAssigns. When a button's combination changes,
 * KeyAssignChanged finds any other button that holds the same key and modifier and passes it the
 * event's assign value. OK copies every button back into KeyAssigns and hides the form with
 * DialogResult.OK. Cancel hides it without writing anything, and Default reloads only the buttons
 * from a newly initialized list.
 */
using System;
using System.Windows.Forms;

namespace MikuMikuMoving
{
    internal partial class KeyAssignDialog : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// okButton_Click is the only code here that writes into this field, so its entries change
        /// only when OK is pressed.
        /// </summary>
        public KeyAssignList KeyAssigns;

        public KeyAssignDialog(KeyAssignList list)
        {
            InitializeComponent();
            // The buttons exist only after InitializeComponent. Handlers are attached after this
            // call, so even if SetKey raised KeyAssignChanged, the initial load would not run the
            // duplicate check.
            InitControls(list);

            // Only direct children of keyAssignGroup are scanned. The designer adds all 40
            // KeyButtons there, so each one gets the handler.
            foreach (Control ctrl in keyAssignGroup.Controls)
            {
                if (ctrl is KeyButton)
                    (ctrl as KeyButton).KeyAssignChanged += KeyAssignChanged;
            }

            this.KeyAssigns = list;
        }

        /// <summary>
        /// Pushes the 40 entries into their matching buttons. It reads list but does not store it,
        /// so calling it from defaultButton_Click changes only what the dialog shows.
        /// </summary>
        public void InitControls(KeyAssignList list)
        {
            this.selectAllButton.SetKey(list.SelectAll);
            this.selectAllBonesButton.SetKey(list.SelectAllBones);
            this.copyButton.SetKey(list.Copy);
            this.cutButton.SetKey(list.Cut);
            this.pasteButton.SetKey(list.Paste);
            this.reversePasteButton.SetKey(list.ReversePaste);
            this.delKeyframeButton.SetKey(list.DelKeyFrame);
            this.initPoseButton.SetKey(list.InitPose);
            this.selectUnregistedBoneButton.SetKey(list.SelectUnregisted);
            this.reversePoseButton.SetKey(list.ReversePose);
            this.registKeyframeButton.SetKey(list.RegistKeyframe);
            this.saveButton.SetKey(list.Save);
            this.undoButton.SetKey(list.Undo);
            this.redoButton.SetKey(list.Redo);
            this.boneMarkerButton.SetKey(list.BoneMarker);
            this.centerBiasButton.SetKey(list.CenterBias);
            this.globalLocalButton.SetKey(list.GlobalLocal);
            this.translucenceButton.SetKey(list.Translucence);
            this.poseHandleButton.SetKey(list.PoseHandle);
            this.insertColumnButton.SetKey(list.InsertColumn);
            this.delColumnButton.SetKey(list.DelColumn);
            this.cameraEnableButton.SetKey(list.CameraEnable);
            this.zeroFrameButton.SetKey(list.ZeroFrame);
            this.selectProjPropButton.SetKey(list.SelectProjProp);
            this.nextBookmarkButton.SetKey(list.NextBookmark);
            this.prevBookmarkButton.SetKey(list.PrevBookmark);
            this.registBookmarkButton.SetKey(list.RegistBookmark);
            this.playButton.SetKey(list.Play);
            this.rightSideViewButton.SetKey(list.RightSideView);
            this.leftSideViewButton.SetKey(list.LeftSideView);
            this.topViewButton.SetKey(list.TopView);
            this.bottomViewButton.SetKey(list.BottomView);
            this.frontalViewButton.SetKey(list.FrontalView);
            this.rearViewButton.SetKey(list.RearView);
            this.xRoteButton.SetKey(list.XRote);
            this.yRoteButton.SetKey(list.YRote);
            this.zRoteButton.SetKey(list.ZRote);
            this.xMoveButton.SetKey(list.XMove);
            this.yMoveButton.SetKey(list.YMove);
            this.zMoveButton.SetKey(list.ZMove);
        }

        /// <summary>
        /// Each assignment must pair the same entry and button as InitControls. Otherwise a
        /// shortcut would load from one entry and be saved into another.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            this.KeyAssigns.SelectAll = this.selectAllButton.GetKey();
            this.KeyAssigns.SelectAllBones = this.selectAllBonesButton.GetKey();
            this.KeyAssigns.Copy = this.copyButton.GetKey();
            this.KeyAssigns.Cut = this.cutButton.GetKey();
            this.KeyAssigns.Paste = this.pasteButton.GetKey();
            this.KeyAssigns.ReversePaste = this.reversePasteButton.GetKey();
            this.KeyAssigns.DelKeyFrame = this.delKeyframeButton.GetKey();
            this.KeyAssigns.InitPose = this.initPoseButton.GetKey();
            this.KeyAssigns.SelectUnregisted = this.selectUnregistedBoneButton.GetKey();
            this.KeyAssigns.ReversePose = this.reversePoseButton.GetKey();
            this.KeyAssigns.RegistKeyframe = this.registKeyframeButton.GetKey();
            this.KeyAssigns.Save = this.saveButton.GetKey();
            this.KeyAssigns.Undo = this.undoButton.GetKey();
            this.KeyAssigns.Redo = this.redoButton.GetKey();
            this.KeyAssigns.BoneMarker = this.boneMarkerButton.GetKey();
            this.KeyAssigns.CenterBias = this.centerBiasButton.GetKey();
            this.KeyAssigns.GlobalLocal = this.globalLocalButton.GetKey();
            this.KeyAssigns.Translucence = this.translucenceButton.GetKey();
            this.KeyAssigns.PoseHandle = this.poseHandleButton.GetKey();
            this.KeyAssigns.InsertColumn = this.insertColumnButton.GetKey();
            this.KeyAssigns.DelColumn = this.delColumnButton.GetKey();
            this.KeyAssigns.CameraEnable = this.cameraEnableButton.GetKey();
            this.KeyAssigns.ZeroFrame = this.zeroFrameButton.GetKey();
            this.KeyAssigns.SelectProjProp = this.selectProjPropButton.GetKey();
            this.KeyAssigns.NextBookmark = this.nextBookmarkButton.GetKey();
            this.KeyAssigns.PrevBookmark = this.prevBookmarkButton.GetKey();
            this.KeyAssigns.RegistBookmark = this.registBookmarkButton.GetKey();
            this.KeyAssigns.Play = this.playButton.GetKey();
            this.KeyAssigns.RightSideView = this.rightSideViewButton.GetKey();
            this.KeyAssigns.LeftSideView = this.leftSideViewButton.GetKey();
            this.KeyAssigns.TopView = this.topViewButton.GetKey();
            this.KeyAssigns.BottomView = this.bottomViewButton.GetKey();
            this.KeyAssigns.FrontalView = this.frontalViewButton.GetKey();
            this.KeyAssigns.RearView = this.rearViewButton.GetKey();
            this.KeyAssigns.XRote = this.xRoteButton.GetKey();
            this.KeyAssigns.YRote = this.yRoteButton.GetKey();
            this.KeyAssigns.ZRote = this.zRoteButton.GetKey();
            this.KeyAssigns.XMove = this.xMoveButton.GetKey();
            this.KeyAssigns.YMove = this.yMoveButton.GetKey();
            this.KeyAssigns.ZMove = this.zMoveButton.GetKey();

            // Hide rather than Close leaves the form and its KeyAssigns readable by the caller
            // after the modal call returns.
            DialogResult = DialogResult.OK;
            Hide();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // The designer also gives cancelButton DialogResult.Cancel and makes it the form's
            // CancelButton, so Escape ends the same way. KeyAssigns is left untouched.
            DialogResult = DialogResult.Cancel;
            Hide();
        }

        private void KeyAssignDialog_Click(object sender, EventArgs e)
        {
            this.Focus();
        }

        private void groupBox_Click(object sender, EventArgs e)
        {
            // Clicking empty space in the group moves focus to OK, away from whichever KeyButton
            // held it.
            this.okButton.Focus();
        }

        /// <summary>
        /// Walks the group's children, skipping controls that are not KeyButtons and skipping the
        /// sender itself. For example, if ctrl changes to Key=C with Modifier=Control and
        /// copyButton holds the same pair, copyButton.SetKey(assign) runs.
        /// </summary>
        private void KeyAssignChanged(KeyButton ctrl, KeyAssign assign)
        {
            foreach(Control cont in keyAssignGroup.Controls)
            {
                if (!(cont is KeyButton))
                    continue;

                KeyButton kb = cont as KeyButton;
                if (kb == ctrl)
                    continue;

                // Both parts must match, so C with Control and C with Shift count as different
                // combinations. Unassigned buttons all hold None/None, so they match each other
                // too.
                if (kb.Key == ctrl.Key && kb.Modifier == ctrl.Modifier)
                    kb.SetKey(assign);
            }
        }

        private void defaultButton_Click(object sender, EventArgs e)
        {
            // The fresh list only feeds the buttons. KeyAssigns keeps its old values until OK
            // copies the buttons over, and Cancel after Default discards the defaults.
            KeyAssignList assigns = new KeyAssignList();
            assigns.Initialize();
            InitControls(assigns);
        }
    }
}
