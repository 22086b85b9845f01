/*
 * Value type that packs one key's state into a position, a quaternion, an extra vector and two
 * floats, which each constructor fills differently. The camera and light forms reuse the
 * quaternion slots for angles and colour. The pose forms set ValueA to 0 and ValueB to 1 unless
 * those are given. Dirty is false except where a constructor takes it as an argument.
 */
namespace MikuMikuMoving
{
    using SlimDX;

    internal struct MotionData
    {
        Vector3 move;
        Quaternion quaternion;

        public Vector3 Move
        {
            get { return this.move; }
            set { this.move = value; }
        }

        public Quaternion Quaternion
        {
            get { return this.quaternion; }
            set { this.quaternion = value; }
        }

        Vector3 vectorA;
        float valueA;
        float valueB;

        public Vector3 VectorA
        {
            get { return this.vectorA; }
            set { this.vectorA = value; }
        }

        public float ValueA
        {
            get { return this.valueA; }
            set { this.valueA = value; }
        }

        public float ValueB
        {
            get { return this.valueB; }
            set { this.valueB = value; }
        }

        public bool Dirty;
        
        /// <summary>
        /// The : this() call zero-fills every field first; without it, a struct constructor may not
        /// call the property setters before all fields are assigned.
        /// </summary>
        public MotionData(Camera camera, bool _dirty)
            : this()
        {
            this.Move = camera.move;
            // The camera's Phi, Theta and ZAngle go into the quaternion's X, Y and Z with W set to
            // 1, stored as raw components rather than built as a rotation from angles.
            this.Quaternion = new Quaternion( (float)camera.Phi, (float)camera.Theta, (float)camera.ZAngle, 1.0f );
            this.VectorA = Vector3.Zero;
            this.ValueA = camera.Radius;
            this.ValueB = camera.Fov;
            this.Dirty = _dirty;
        }

        public MotionData( LightInfo light, bool _dirty )
            : this()
        {
            this.Move = light.Position;
            // Ambient red, green and blue are stored in the quaternion's X, Y and Z with W 0, so
            // here the quaternion carries a colour, not a rotation.
            this.Quaternion = new Quaternion( light.Ambient.Red, light.Ambient.Green, light.Ambient.Blue, 0 );
            this.VectorA = Vector3.Zero;
            this.ValueA = 0;
            this.ValueB = 0;
            this.Dirty = _dirty;
        }

        public MotionData( Vector3 _move, Quaternion _angler )
            : this()
        {
            this.Move = _move;
            this.Quaternion = _angler;
            this.VectorA = Vector3.Zero;
            this.ValueA = 0f;
            this.ValueB = 1f;
            this.Dirty = false;
        }

        public MotionData( Vector3 _move, Quaternion _angler, float _bspline )
            : this()
        {
            this.Move = _move;
            this.Quaternion = _angler;
            this.VectorA = Vector3.Zero;
            this.ValueA = _bspline;
            this.ValueB = 1f;
            this.Dirty = false;
        }

        /// <summary>
        /// Fullest pose form: _bspline lands in ValueA and _physics in ValueB; the shorter forms
        /// above fill in 0 for ValueA and 1 for ValueB when they omit them.
        /// </summary>
        public MotionData( Vector3 _move, Quaternion _angler, float _bspline, float _physics )
            : this()
        {
            this.Move = _move;
            this.Quaternion = _angler;
            this.VectorA = Vector3.Zero;
            this.ValueA = _bspline;
            this.ValueB = _physics;
            this.Dirty = false;
        }

        public MotionData( Vector3 _move, Quaternion _angler, bool _dirty )
            : this()
        {
            this.Move = _move;
            this.Quaternion = _angler;
            this.VectorA = Vector3.Zero;
            this.ValueA = 0f;
            this.ValueB = 1f;
            this.Dirty = _dirty;
        }

        public MotionData( Vector3 _move, Quaternion _angler, Vector3 _v, float _valueA, float _valueB)
            : this()
        {
            this.Move = _move;
            this.Quaternion = _angler;
            // Writes the field directly, which has the same effect as the VectorA setter.
            this.vectorA = _v;
            this.ValueA = _valueA;
            this.ValueB = _valueB;
            this.Dirty = false;
        }
    }
}
