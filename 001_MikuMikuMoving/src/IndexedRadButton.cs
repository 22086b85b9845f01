using DevExpress.XtraEditors;

namespace MikuMikuMoving
{
    /// <summary>
    /// Button that remembers which list entry it stands for.
    /// </summary>
    class IndexedRadButton : SimpleButton
    {
        public int Index { get; set; }
    }
}
