/*
 * Holds one light's position and its diffuse, ambient and specular colors. Values come from the
 * static defaults, from explicit arguments, or from the first motion value of a light object. All
 * four values are value types, so Clone gives a fully independent copy.
 */
using SlimDX;

namespace MikuMikuMoving
{
    class LightInfo
    {
        public LightInfo()
        {
            this.position = DefaultPosition;
            this.diffuse = DefaultDiffuse;
            this.ambient = DefaultAmbient;
            this.specular = DefaultSpecular;
        }

        public LightInfo(Vector3 _position, Color3 _diffuse, Color3 _ambient, Color3 _specular)
        {
            position = _position;
            diffuse = _diffuse;
            ambient = _ambient;
            specular = _specular;
        }

        public LightInfo(LightObject lightobj)
        {
            // Reads element 0, so the light's sequence must hold at least one motion value. The
            // ambient color is taken from that value's quaternion X, Y and Z.
            this.position = lightobj.sequence.motionvalues[0].Move;
            this.diffuse = DefaultDiffuse;
            this.ambient = new Color3(lightobj.sequence.motionvalues[0].Quaternion.X, lightobj.sequence.motionvalues[0].Quaternion.Y, lightobj.sequence.motionvalues[0].Quaternion.Z);
            this.specular = DefaultSpecular;
        }

        public LightInfo Clone()
        {
            return new LightInfo(position, diffuse, ambient, specular);
        }

        private Vector3 position;
        /// <summary>
        /// Public, static and writable: changing a default affects every LightInfo built afterwards
        /// by the parameterless constructor.
        /// </summary>
        public static Vector3 DefaultPosition = new Vector3(50, 100, -50);

        private Color3 diffuse;
        public static Color3 DefaultDiffuse = new Color3(0, 0, 0);

        private Color3 ambient;
        public static Color3 DefaultAmbient = new Color3(0.6f, 0.6f, 0.6f);

        private Color3 specular;
        public static Color3 DefaultSpecular = new Color3(0.6f, 0.6f, 0.6f);

        /// <summary>
        /// Gives 0.6 × 0.69 = 0.414 per channel. AccessoryAmbientRate is a const, so its value is
        /// already known here even though it is declared below.
        /// </summary>
        public static Color3 DefaultAccessoryAmbient = new Color3(DefaultAmbient.Red * AccessoryAmbientRate, DefaultAmbient.Green * AccessoryAmbientRate, DefaultAmbient.Blue * AccessoryAmbientRate);

        public const float AccessoryAmbientRate = 0.69f;

        public Vector3 Position
        {
            get { return this.position; }
            set { this.position = value; }
        }

        public Color3 Diffuse
        {
            get { return this.diffuse; }
            set { this.diffuse = value; }
        }
        public Color3 Ambient
        {
            get { return this.ambient; }
            set { this.ambient = value; }
        }
        public Color3 Specular
        {
            get { return this.specular; }
            set { this.specular = value; }
        }
    }
}
