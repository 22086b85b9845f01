/*
 * Tree item whose DrawBody draws nothing, so only its connector lines appear.
 */
using System.Drawing;

namespace MikuMikuMoving
{
    class ModelMaterialItem : ShaderTreeItem
    {
        public override void DrawBody(Graphics g)
        {
        }
    }
}
