/*
 * Holds one relation row whose label, drop-downs and checkbox the dialog fills.
 */
using System.Windows.Forms;

namespace MikuMikuMoving
{
    partial class RelatedControl : UserControl
    {
        public RelatedControl()
        {
            InitializeComponent();
        }
    }
}
