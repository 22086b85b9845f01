using System.Windows.Forms;

namespace MikuMikuMoving
{
    /// <summary>
    /// ショートカットキー
    /// </summary>
    struct ShortcutKey
    {
        /// <summary>
        /// キー
        /// </summary>
        public Keys Key;
        /// <summary>
        /// 変換キー(CtrlやShiftなど)
        /// </summary>
        public Keys ModifiedKey;

        /// <summary>
        /// Key is the main key. ModifiedKey holds the modifier flags, such as Ctrl or Shift.
        /// </summary>
        public ShortcutKey(Keys _key, Keys _modifiedKey)
        {
            Key = _key;
            ModifiedKey = _modifiedKey;
        }
    }
}
