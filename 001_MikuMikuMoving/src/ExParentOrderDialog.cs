/*
 * Reuses the rendering-order dialog with a filter that keeps only Character objects from the model
 * list.
 */
using System.Collections.Generic;

namespace MikuMikuMoving
{
    /// <summary>
    /// 外部親の計算順ダイアログ。モデルだけを並べ替える。
    /// </summary>
    internal class ExParentOrderDialog : RenderingOrderDialog
    {
        public ExParentOrderDialog(List<ModelObject> models)
            : base(models, o => o is Character, "External parent order")
        {
        }
    }
}
