/*
 * Fills a read-only dialog with statistics and comment text from the ModelFile passed to the
 * constructor, and lists related text files that can be opened. The constructor does all the work
 * after InitializeComponent, choosing the Japanese or English tab and model name by
 * SystemController.Language and whether an English comment exists. When Comment is null, the tabs
 * are hidden and the form shrinks. The rigid body, morph and bone counts show "-" when their array
 * is null. Double-clicking a list entry passes its full path to ModelFile.ExecuteFile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MikuMikuMoving
{
	internal partial class ItemInformationDialog : DevExpress.XtraEditors.XtraForm
	{
		private ModelFile modelfile;

		public ItemInformationDialog(ModelFile _modelfile)
		{
			modelfile = _modelfile;
			// Must run before any control is touched, because the controls are created here.
			InitializeComponent();
			if(modelfile.Comment != null)
			{
				// Each bare "\n" becomes Environment.NewLine so line breaks show in the memo, and
				// a blank first line is added.
				japaneseTextBox.Text = Environment.NewLine + modelfile.Comment.Replace("\n", Environment.NewLine);
				if(!String.IsNullOrEmpty(modelfile.CommentEnglish))
				{
                    englishTextBox.Text = Environment.NewLine + modelfile.CommentEnglish.Replace("\n", Environment.NewLine);
				}
				else
				{
					englishTextBox.Text = "";
				}
				// Because of the added leading newline, Trim is needed to treat an empty English
				// comment as blank.
				if(SystemController.Language == 0 || string.IsNullOrEmpty(englishTextBox.Text.Trim()))
				{
					modelInfoPageView.SelectedTabPage = japanesePageViewPage;
				}
				else
				{
					modelInfoPageView.SelectedTabPage = englishPageViewPage;
				}
			}
			else
			{
				modelInfoPageView.Visible = false;
                // The fixed height 230 and button Y 165 close the gap left by the hidden tabs.
                Size = new Size(Size.Width, 230);
                okButton.Location = new Point(okButton.Location.X, 165);
			}

			// Same test as the tab choice, so the English name only appears when an English
			// comment is shown.
			if(SystemController.Language == 0 || string.IsNullOrEmpty(englishTextBox.Text.Trim()))
			{
				modelNameValueLabel.Text = modelfile.ModelName;
			}
			else
			{
				modelNameValueLabel.Text = modelfile.ModelEnglishName;
			}
			filePathTextBox.Text = modelfile.FileName;
            // The box is sized to the measured path text plus a 5 px margin so the whole path is
            // visible, up to its MaximumSize (.resx: the group's right edge); a longer path scrolls in it.
            filePathTextBox.Width = TextRenderer.MeasureText(filePathTextBox.Text, filePathTextBox.Font).Width + 5;

            vertexCountValueLabel.Text = modelfile.VertexCount.ToString();
			faceCountValueLabel.Text = modelfile.FaceCount.ToString();
			materialCountValueLabel.Text = modelfile.Materials.Length.ToString();

			if(modelfile.RigidBodies != null)
			{
				rigidCountValueLabel.Text = modelfile.RigidBodies.Length.ToString();
			}
			else
			{
				rigidCountValueLabel.Text = "-";
			}

			if(modelfile.Morphs != null)
			{
				if(modelfile is PmdFile)
				{
					// For example, 17 entries in a PMD file display as 16.
					morphCountValueLabel.Text = (modelfile.Morphs.Length - 1).ToString();//「base」分の数を引かないと…。
				}
				else
				{
					morphCountValueLabel.Text = modelfile.Morphs.Length.ToString();
				}
			}
			else
			{
				morphCountValueLabel.Text = "-";
			}

			if(modelfile.Bones != null)
			{
				boneCountValueLabel.Text = modelfile.Bones.Length.ToString();
			}
			else
			{
				boneCountValueLabel.Text = "-";
			}

			// Each item shows only the file name, while Tag keeps the full path that the
			// double-click handler uses.
			List<string> filePathList = ModelFile.GetTextFromFile(modelfile.FileName, modelfile.ModelFileName);
			if(filePathList != null)
			{
				for(int i = 0; i < filePathList.Count; i++)
				{
					ListViewItem item = new ListViewItem(System.IO.Path.GetFileName(filePathList[i]));
					item.Tag = filePathList[i];
					textListView.Items.Add(item);
				}
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void textListView_DoubleClick(object sender, EventArgs e)
		{
			// A double-click with nothing selected does nothing.
			if(textListView.SelectedItems.Count == 1)
			{
				ModelFile.ExecuteFile(modelfile.FileName, modelfile.ModelFileName, (string)textListView.SelectedItems[0].Tag);
			}
		}
	}
}
