namespace MikuMikuMoving
{
    /// <summary>
    /// タイムラインマウスダウン情報
    /// </summary>
    struct MouseDownInfo
    {
        /// <summary>
        /// 種類
        /// </summary>
        public SequenceMouseDownType type;
        /// <summary>
        /// 成功 
        /// </summary>
        public bool success;
        /// <summary>
        /// 選択されているか
        /// </summary>
        public bool selected;

        /// <summary>
        /// Holds the result of one mouse press on the timeline.
        /// </summary>
        public MouseDownInfo(SequenceMouseDownType _type, bool _success, bool _selected)
        {
            this.type = _type;
            this.success = _success;
            this.selected = _selected;
        }
    }
}
