/*
 * Physics recording choice: None, the zero default, or Bookmark.
 */
namespace MikuMikuMoving
{
    internal enum RecordPhysicsType
    {
        None,
        Bookmark
    }
}
