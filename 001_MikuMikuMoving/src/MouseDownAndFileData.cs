/*
 * Small holders passed between parts of the program. MouseDownData keeps a mouse-down position and
 * time and packs them, plus whether a button is held when read, into one Vector4. FileNotFoundData
 * keeps a file name with an ID and object type and, depending on the constructor, a start, track
 * index, volume data or position. SaveFileInfo pairs a file name with a stream, and PoseFileData
 * pairs two string-keyed dictionaries of motion and morph frames.
 */
namespace MikuMikuMoving
{
    using SlimDX;

    internal struct MouseDownData
    {
        public Vector2 MouseDownPos;
        public float Time;

        public MouseDownData( Vector2 _pos, float _time )
        {
            this.MouseDownPos = _pos;
            this.Time = _time;
        }

        /// <summary>
        /// The third component is 1 if any mouse button is down at the moment of this call, read
        /// from the global button state, not when the position was recorded.
        /// </summary>
        public Vector4 GetVectorData()
        {
            float flag = 0;

            if( System.Windows.Forms.Control.MouseButtons != System.Windows.Forms.MouseButtons.None )
            {
                flag = 1.0f;
            }

            return  new Vector4( this.MouseDownPos.X, this.MouseDownPos.Y, flag, this.Time );
        }
    }

    internal class FileNotFoundData
    {
        public string FileName;
        public int ID;
        public ModelObjectType ObjectType;

        public int TrackIndex;
        public long Start;

        public float Volume;
        /// <summary>
        /// The list passed in is stored by reference, so later changes made by the caller show
        /// through here.
        /// </summary>
        public System.Collections.Generic.List<VolumeFrame> volumeList;

        public Vector3 Position;

        public FileNotFoundData( int id, string filename, ModelObjectType type )
        {
            this.ID = id;
            this.FileName = filename;
            this.ObjectType = type;
            Start = 0;
            TrackIndex = 0;
            this.Start = 0;
            this.Position = Vector3.Zero;
        }

        /// <summary>
        /// Only this form sets Volume and volumeList; every other form leaves them at 0 and null.
        /// </summary>
        public FileNotFoundData( int id, long start, int trackidx, string filename, float _volume, System.Collections.Generic.List<VolumeFrame> _volumeList, ModelObjectType type )
        {
            this.ID = id;
            this.FileName = filename;
            this.ObjectType = type;
            Start = start;
            TrackIndex = trackidx;
            this.Position = Vector3.Zero;

            this.Volume = _volume;
            this.volumeList = _volumeList;
        }

        public FileNotFoundData( int id, Vector3 pos, string filename, ModelObjectType type )
        {
            this.ID = id;
            this.FileName = filename;
            this.ObjectType = type;
            Start = 0;
            TrackIndex = 0;
            this.Position = pos;
        }

        public FileNotFoundData( int id, Vector3 pos, long start, int trackidx, string filename, ModelObjectType type )
        {
            this.ID = id;
            this.FileName = filename;
            this.ObjectType = type;
            Start = start;
            TrackIndex = trackidx;
            this.Position = pos;
        }
    }

    internal struct SaveFileInfo
    {
        /// <summary>
        /// The stream is only held here; this struct neither opens nor closes it.
        /// </summary>
        public System.IO.Stream stream;
        public string filename;

        public SaveFileInfo( string _filename, System.IO.Stream _stream )
        {
            this.filename = _filename;
            this.stream = _stream;
        }
    }

    internal class PoseFileData
    {
        public System.Collections.Generic.Dictionary<string, MotionFrameData> poseData;
        public System.Collections.Generic.Dictionary<string, MorphFrameData> morphData;

        public PoseFileData( System.Collections.Generic.Dictionary<string, MotionFrameData> _poseData,
                             System.Collections.Generic.Dictionary<string, MorphFrameData> _morphData )
        {
            this.poseData = _poseData;
            this.morphData = _morphData;
        }
    }
}
