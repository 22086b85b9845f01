using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace MikuMikuMoving
{
    /// <summary>
    /// 描画順ダイアログ。モデル・アクセサリ・エフェクトを並べ替え、modellistにID順で返す。
    /// </summary>
    internal class RenderingOrderDialog : XtraForm
    {
        public List<int> modellist = new List<int>();
        private ListBox listBox;
        private List<ModelObject> objects = new List<ModelObject>();

        public RenderingOrderDialog(List<ModelObject> models)
            : this(models, o => o is Character || o is Accessory || o is EffectObject, "Rendering order")
        {
        }

        protected RenderingOrderDialog(List<ModelObject> models, Predicate<ModelObject> match, string title)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 320);
            listBox = new ListBox();
            listBox.Location = new Point(10, 10);
            listBox.Size = new Size(200, 265);
            Controls.Add(listBox);
            AddButton("Up", 10, -1);
            AddButton("Down", 45, 1);
            MultiplyTimelineDialog.AddOkCancel(this, 285);
            if (models != null)
            {
                foreach (ModelObject o in models)
                {
                    if (match(o))
                    {
                        objects.Add(o);
                        listBox.Items.Add(o.DisplayName);
                    }
                }
            }
            if (listBox.Items.Count > 0) listBox.SelectedIndex = 0;
            FormClosing += (s, e) =>
            {
                modellist.Clear();
                foreach (ModelObject o in objects) modellist.Add(o.ID);
            };
        }

        private void AddButton(string text, int y, int direction)
        {
            SimpleButton button = new SimpleButton();
            button.Text = text;
            button.Location = new Point(220, y);
            button.Size = new Size(70, 25);
            button.Click += (s, e) =>
            {
                int i = listBox.SelectedIndex;
                int j = i + direction;
                if (i < 0 || j < 0 || j >= objects.Count) return;
                ModelObject o = objects[i];
                objects[i] = objects[j];
                objects[j] = o;
                object item = listBox.Items[i];
                listBox.Items[i] = listBox.Items[j];
                listBox.Items[j] = item;
                listBox.SelectedIndex = j;
            };
            Controls.Add(button);
        }
    }
}
