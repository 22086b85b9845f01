
/*
 * Property object for project-wide settings, shown on the track as 全体 or Project. Its constructor
 * makes one ProjectPropertySequence that serves as both the current and the property sequence,
 * seeded with a single default ProjectPropertyData entry.
 */
namespace MikuMikuMoving
{
    /// <summary>
    /// グローバルなプロジェクトの設定を編集します。
    /// </summary>
    class ProjectObject : PropertyObject<MikuMikuMoving.ProjectPropertyData>
    {
        /// <summary>
        /// このクラスの新しいインスタンスを初期化します。
        /// </summary>
        public ProjectObject()
        {
            sequence = new ProjectPropertySequence();
            CurrentSequence = sequence;
            propSequence = sequence as ProjectPropertySequence;
            propSequence.propdatalist.Add(new ProjectPropertyData());
        }

        public override string Name
        {
            get { return "全体"; }
        }

        public override string EnglishName
        {
            get { return "Project"; }
        }

        public override FrameItemType FrameItemType
        {
            get { return FrameItemType.ProjectProperty; }
        }
    }
}
