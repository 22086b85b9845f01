/*
 * Shows a dialog with one row per entry of the model file's related list, where the user links
 * that entry to another character and one of its bones and sets an interpolation checkbox.
 * Initialize builds the rows, fills each model drop-down from the controller's object list, and
 * restores the saved model, bone and interpolation choice from the model's property data. Changing
 * a model selection refills that row's bone list. Every model or bone change rebuilds the result
 * list and raises UpdateRelated when a handler is attached. OK rebuilds result once more, sets
 * DialogResult to OK and hides the form, and callers read the public result field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using MikuMikuMoving.Properties;

namespace MikuMikuMoving
{
    /// <summary>
    /// Drop-down entry pairing a bone index with its display text; ToString returns Text, so the
    /// combo box shows the name while code reads the index.
    /// </summary>
    class RelatedBoneComboBoxItem
    {
        public int BoneIndex { get; set; }
        public string Text { get; set; }
        public RelatedBoneComboBoxItem( int index, string text )
        {
            BoneIndex = index;
            Text = text;
        }
        public override string ToString()
        {
            return Text;
        }
    }

    class EditModelRelatedDialog : XtraForm
    {
        #region クラス変数
        /// <summary>
        /// Source of the object list, keyed by object id, that fills the model drop-downs and
        /// supplies bones and thumbnails.
        /// </summary>
        SystemController controller;

        /// <summary>
        /// 現在の値モデル
        /// </summary>
        Character model;

        /// <summary>
        /// One row per entry of the model file's related list, at the same index; slots for null
        /// entries are left null.
        /// </summary>
        RelatedControl[] relatedCtrlList;

        /// <summary>
        /// Thumbnails shared by every row's model drop-down; each row appends its own copies, and
        /// item ImageIndex values point into this one collection.
        /// </summary>
        public ImageCollection imagelist;

        #endregion

        /// <summary>
        /// Raised after any model or bone selection changes, once result has been rebuilt.
        /// </summary>
        public event EventHandler UpdateRelated;

        #region メソッド

        public EditModelRelatedDialog( SystemController _controller, Character _model )
        {
            controller = _controller;
            model = _model;
            // Must run before Initialize, which adds rows to relatedPanel created here.
            InitializeComponent();
            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // A related list holding only one null entry gives no rows; relatedCtrlList and result
            // then stay null.
            if ( model.modelfile.RelatedList.Count == 1 && model.modelfile.RelatedList[0] == null )
            {
                return;
            }
            relatedCtrlList = new RelatedControl[model.modelfile.RelatedList.Count];

            imagelist = new ImageCollection();

            RelatedControl ctrl;
            int modelid;
            int boneindex;
            // Rows are added from the last index down to 1, and entry 0, the model itself, is
            // added last.
            for ( int i = model.modelfile.RelatedList.Count - 1; i >= 1; i-- )
            {
                if ( model.modelfile.RelatedList[i] != null )
                {
                    ctrl = new RelatedControl();
                    AddRelatedControl( ctrl, i, model.modelfile.RelatedList[i].DisplayName );
                }
            }
            if ( model.modelfile.RelatedList[0] != null )
            {
                // モデル自身
                ctrl = new RelatedControl();
                AddRelatedControl( ctrl, 0, Resources.RootRelatedName );
            }
            // The form takes the darkened color of row 0.
            if ( relatedCtrlList.Length != 0 && relatedCtrlList[0] != null )
            {
                BackColor = relatedCtrlList[0].BackColor;
            }
            for ( int i = 0; i < model.modelfile.RelatedList.Count; i++ )
            {
                // Saved choices live in the property data's relatedList at the same index as the
                // model file's entries.
                modelid = model.propSequence.Propdata.relatedList[i].RelatedModelID;
                boneindex = model.propSequence.Propdata.relatedList[i].RelatedBoneID;
                relatedCtrlList[i].interpolCheckEdit.Checked = model.propSequence.Propdata.relatedList[i].Interpol;
                // Index 0 is the none item with value -1; selecting it fires the model handler,
                // which clears the bone list, so a missing or unknown model id ends as none.
                relatedCtrlList[i].relatedModelDropDownList.SelectedIndex = 0;
                if ( modelid >= 0 && controller.ObjectList.ContainsKey( modelid ) )
                {
                    for ( int j = 0; j < relatedCtrlList[i].relatedModelDropDownList.Properties.Items.Count; j++ )
                    {
                        if ( modelid == (int)( relatedCtrlList[i].relatedModelDropDownList.Properties.Items[j] as ImageComboBoxItem ).Value )
                        {
                            // This fires the model handler, which fills the bones of modelid and
                            // picks bone 0, so bone 0 stays selected when the saved bone index is
                            // out of range or not found.
                            relatedCtrlList[i].relatedModelDropDownList.SelectedIndex = j;
                            relatedCtrlList[i].relatedBoneDropDownList.SelectedIndex = 0;
                            if ( boneindex < 0 || boneindex >= controller.ObjectList[modelid].Bones.Length )
                            {
                                break;
                            }
                            for ( int k = 0; k < relatedCtrlList[i].relatedBoneDropDownList.Properties.Items.Count; k++ )
                            {
                                if ( boneindex == ( relatedCtrlList[i].relatedBoneDropDownList.Properties.Items[k] as RelatedBoneComboBoxItem ).BoneIndex )
                                {
                                    relatedCtrlList[i].relatedBoneDropDownList.SelectedIndex = k;
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
            }
            // Builds the initial result so it matches the restored selections even before any
            // change.
            CreateResult();
        }

        private void AddRelatedControl( RelatedControl ctrl, int index, string name )
        {
            ctrl.nameLabel.Text = name;
            ctrl.Dock = DockStyle.Top;

            // The first item is always none with value -1, which CreateResult and the handler read
            // as no relation.
            ImageComboBoxItem item = new ImageComboBoxItem();
            item.Description = Resources.NoneText;
            item.Value = -1;
            ctrl.relatedModelDropDownList.Properties.Items.Add( item );
            ctrl.relatedModelDropDownList.Properties.DropDownItemHeight = 48;
            ctrl.relatedModelDropDownList.Properties.LargeImages = imagelist;
            foreach ( int key in controller.ObjectList.Keys )
            {
                // Only characters other than the edited model are offered, so a model cannot be
                // related to itself.
                if ( controller.ObjectList[key] is Character && controller.ObjectList[key] != model )
                {
                    imagelist.AddImage( controller.ObjectList[key].Thumbnail );
                    item = new ImageComboBoxItem();
                    // The thumbnail was just appended, so its index is the last one in the
                    // collection.
                    item.ImageIndex = imagelist.Images.Count - 1;
                    item.Description = controller.ObjectList[key].DisplayName;
                    item.Value = key;
                    ctrl.relatedModelDropDownList.Properties.Items.Add( item );
                }
            }

            ctrl.relatedBoneDropDownList.SelectedIndexChanged += new EventHandler( relatedBoneDropDownList_SelectedIndexChanged );
            ctrl.relatedModelDropDownList.SelectedIndexChanged += new EventHandler( relatedModelDropDownList_SelectedIndexChanged );
            // The model handler reads this index back to find its row in relatedCtrlList.
            ctrl.relatedModelDropDownList.Tag = index;
            // Darkens each channel to 90 percent, truncated; for example 240 becomes 216.
            ctrl.BackColor = Color.FromArgb( (int)( ctrl.BackColor.R * 0.9 ), (int)( ctrl.BackColor.G * 0.9 ), (int)( ctrl.BackColor.B * 0.9 ) );
            relatedCtrlList[index] = ctrl;

            relatedPanel.Controls.Add( ctrl );

        }

        private void relatedModelDropDownList_SelectedIndexChanged( object sender, EventArgs e )
        {
            ImageComboBoxEdit cb = sender as ImageComboBoxEdit;
            // Tag holds the row index set in AddRelatedControl.
            int index = (int)cb.Tag;
            int modelid = (int)( cb.SelectedItem as ImageComboBoxItem ).Value;
            // The old bone list is always cleared, so choosing none leaves the row with no bone.
            relatedCtrlList[index].relatedBoneDropDownList.Properties.Items.Clear();
            if ( modelid >= 0 )
            {
                ComboBoxItem item;
                ComboBoxItem defItem = null;
                // One bone item per bone of the chosen object, in index order, with the first
                // remembered as the default.
                for ( int i = 0; i < controller.ObjectList[modelid].Bones.Length; i++ )
                {
                    item = new ComboBoxItem();
                    item.Value = new RelatedBoneComboBoxItem( i, controller.ObjectList[modelid].Bones[i].DisplayName );
                    if ( i == 0 )
                    {
                        defItem = item;
                    }
                    relatedCtrlList[index].relatedBoneDropDownList.Properties.Items.Add( item );
                    relatedCtrlList[index].relatedBoneDropDownList.SelectedItem = null;
                }
                // A model with no bones leaves the bone list empty and unselected.
                if ( relatedCtrlList[index].relatedBoneDropDownList.Properties.Items.Count > 0 )
                {
                    relatedCtrlList[index].relatedBoneDropDownList.SelectedItem = defItem;
                }
            }
            // Raised for both none and a real model, so listeners see the cleared or refilled bone
            // choice.
            OnUpdateRelated();
        }

        private void relatedBoneDropDownList_SelectedIndexChanged( object sender, EventArgs e )
        {
            OnUpdateRelated();
        }

        /// <summary>
        /// Builds one RelatedData per related-list entry, in index order, keyed by the model file
        /// entry's Key.
        /// </summary>
        private void CreateResult()
        {
            result = new List<RelatedData>( model.modelfile.RelatedList.Count );
            for ( int i = 0; i < model.modelfile.RelatedList.Count; i++ )
            {
                if ( relatedCtrlList[i].relatedModelDropDownList.SelectedItem != null && relatedCtrlList[i].relatedBoneDropDownList.SelectedItem != null )
                {
                    result.Add( new RelatedData( model.modelfile.RelatedList[i].Key,
                                                (int)( relatedCtrlList[i].relatedModelDropDownList.SelectedItem as ImageComboBoxItem ).Value,
                                                ( relatedCtrlList[i].relatedBoneDropDownList.SelectedItem as RelatedBoneComboBoxItem ).BoneIndex,
                                                relatedCtrlList[i].interpolCheckEdit.Checked ) );
                }
                else
                {
                    // When either drop-down has no selection the relation is stored as model -1
                    // and bone -1, while the interpolation flag is still kept.
                    result.Add( new RelatedData( model.modelfile.RelatedList[i].Key, -1, -1, relatedCtrlList[i].interpolCheckEdit.Checked ) );
                }
            }
        }
        #endregion

        private void okButton_Click( object sender, EventArgs e )
        {
            DialogResult = DialogResult.OK;
            // Rebuilt here because OnUpdateRelated skips the rebuild when no handler is attached.
            CreateResult();
            Hide();
        }

        protected void OnUpdateRelated()
        {
            // Without subscribers the result is not refreshed on each change.
            if ( UpdateRelated != null )
            {
                CreateResult();
                UpdateRelated( this, new EventArgs() );
            }
        }

        #region プロパティ
        /// <summary>
        /// 結果のリスト
        /// </summary>
        public List<RelatedData> result;

        /// <summary>
        /// 更新中フラグ
        /// </summary>
        protected bool Updating;

        #endregion

        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditModelRelatedDialog));
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.relateGroupControl = new DevExpress.XtraEditors.GroupControl();
            this.relatedPanel = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.relateGroupControl)).BeginInit();
            this.relateGroupControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.relatedPanel)).BeginInit();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            // 
            // relateGroupControl
            // 
            resources.ApplyResources(this.relateGroupControl, "relateGroupControl");
            this.relateGroupControl.Controls.Add(this.relatedPanel);
            this.relateGroupControl.Name = "relateGroupControl";
            this.relateGroupControl.ShowCaption = false;
            // 
            // relatedPanel
            // 
            resources.ApplyResources(this.relatedPanel, "relatedPanel");
            this.relatedPanel.Name = "relatedPanel";
            // 
            // EditModelRelatedDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.relateGroupControl);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditModelRelatedDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(this.relateGroupControl)).EndInit();
            this.relateGroupControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.relatedPanel)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Designer-created controls; relatedPanel hosts the rows that AddRelatedControl adds.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton okButton;
        private DevExpress.XtraEditors.SimpleButton cancelButton;
        private DevExpress.XtraEditors.GroupControl relateGroupControl;
        private DevExpress.XtraEditors.PanelControl relatedPanel;
    }
}
