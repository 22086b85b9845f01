/*
 * Contract for undo entries, which expose a model ID, and the categories an undo step can belong
 * to.
 */
namespace MikuMikuMoving
{
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal interface UndoEntity
    {
        int ModelID { get; }
    }

    internal enum UndoType
    {
        None,
        CharacterFrameData,
        AccessoryFrameData,
        CameraFrameData,
        /// <summary>
        /// Light data has three distinct members, values 4 to 6.
        /// </summary>
        LightFrameData0,
        LightFrameData1,
        LightFrameData2,
        TempMotion,
        Audio,
        Stage,
        Effect,
        ProjectProperty,
        Caption
    }
}
