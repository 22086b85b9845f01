/*
 * SpinEdit whose key handler, on Return, parses the typed text as a decimal, clamps it to
 * Properties.MinValue and MaxValue and assigns it to Value; text that fails to parse leaves Value
 * as it was.
 */
using System.Drawing.Text;
using System.Security.Permissions;
using System.Windows.Forms.Design;
using System.Windows.Forms;

using DevExpress.XtraEditors;

namespace MikuMikuMoving
{
    // エンターキー押下でバインドすることができる SpinEdit
    class EnterSpinEditor : SpinEdit
    {
        static EnterSpinEditor()
        {

        }

        public EnterSpinEditor()
        {

        }

        void TextBoxItem_KeyDown(object sender, KeyEventArgs e)
        {
            decimal val;

            if (e.KeyCode == Keys.Return
                && decimal.TryParse(Text, out val))
            {
                // With MinValue 0 and MaxValue 100, typing 150 sets Value to 100 and typing -5
                // sets it to 0.
                if (val < Properties.MinValue)
                    val = Properties.MinValue;
                else
                    if (val > Properties.MaxValue)
                        val = Properties.MaxValue;

                Value = val;
            }
        }


    }
}
