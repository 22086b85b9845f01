/*
 * Parses one line of a material block into a material's name and properties. The quoted name is
 * split off with MqoFile.GetString. ReadParam then consumes "key(value)" pairs from the front of
 * the remaining text, storing each recognized key into its property. Any value that fails to parse
 * stops the line there, leaving the remaining keys unread.
 */
using SlimDX;

namespace MikuMikuMoving
{
    /// <summary>
    /// Instances are built by MqoFile.ReadMaterialChunk from one text line each; properties are set
    /// only during parsing, and keys the line does not contain keep their default values.
    /// </summary>
    internal class MqoMaterial
    {

        /// <summary>
        /// マテリアル名
        /// </summary>
        public string Name
        {
            get;
            protected set;
        }

        /// <summary>
        /// シェーダータイプ
        /// </summary>
        public MqoShader ShaderType
        {
            get;
            protected set;
        }

        /// <summary>
        /// 頂点カラーの使用
        /// </summary>
        public bool VertexColor
        {
            get;
            protected set;
        }

        /// <summary>
        /// 基本カラー
        /// </summary>
        public Color4 Color
        {
            get;
            protected set;
        }

        /// <summary>
        /// 拡散
        /// </summary>
        public float Diffuse
        {
            get;
            protected set;
        }

        /// <summary>
        /// 環境
        /// </summary>
        public float Ambient
        {
            get;
            protected set;
        }

        /// <summary>
        /// 放射
        /// </summary>
        public float Emissive
        {
            get;
            protected set;
        }

        /// <summary>
        /// 反射
        /// </summary>
        public float Specular
        {
            get;
            protected set;
        }

        /// <summary>
        /// 鏡面反射
        /// </summary>
        public float Power
        {
            get;
            protected set;
        }

        /// <summary>
        /// テクスチャ
        /// </summary>
        public string TextureName
        {
            get;
            protected set;
        }

        /// <summary>
        /// アルファテクスチャ（透明度マッピング）
        /// </summary>
        public string AlphaMapName
        {
            get;
            protected set;
        }

        /// <summary>
        /// バンプマップ（法線マッピング用）
        /// </summary>
        public string BumpMapName
        {
            get;
            protected set;
        }

        /// <summary>
        /// 投影法
        /// </summary>
        public MqoMappingType MappingType
        {
            get;
            protected set;
        }

        /// <summary>
        /// 投影座標
        /// </summary>
        public Vector3 ProjectPosition
        {
            get;
            protected set;
        }

        /// <summary>
        /// 投影スケール
        /// </summary>
        public Vector3 ProjectScale
        {
            get;
            protected set;
        }

        /// <summary>
        /// 投影角度
        /// </summary>
        public Vector3 ProjectAngle
        {
            get;
            protected set;
        }

        /// <summary>
        /// マテリアルを読む
        /// </summary>
        /// <param name="text"></param>
        public MqoMaterial( string text )
        {
            // All parsing happens here, so a constructed material already holds every value its
            // line supplied.
            ReadMaterial( text );
        }

        /// <summary>
        /// テキストを解析する
        /// </summary>
        /// <param name="line"></param>
        protected void ReadMaterial( string line )
        {
            // Splits off the name, then calls ReadParam repeatedly on whatever text it returns.
            // The loop ends when the text is used up or ReadParam returns null, for example after
            // a malformed value.
            if ( !string.IsNullOrEmpty( line ) )
            {
                string name;
                line = MqoFile.GetString( line, out name );

                this.Name = name;
                while ( !string.IsNullOrEmpty( line ) )
                    line = ReadParam( line );
            }
        }

        /// <summary>
        /// パラメータを読み込む
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        protected string ReadParam( string line )
        {
            // Parses the first "key(value)" pair of line and returns the rest of the text for the
            // next call, or null when no pair is found or a value fails to parse. Keys are matched
            // in lower case. A recognized key stores its value; an unrecognized one is skipped but
            // parsing goes on.
            if ( line == null )
                return null;

            // Text left only with whitespace counts as finished.
            line = line.Trim();
            if ( string.IsNullOrEmpty( line ) )
                return null;

            int index1, index2;
            index1 = line.IndexOf( '(' );
            index2 = line.IndexOf( ')' );
            // When the value begins with a quote, the closing ")" is searched for after the
            // closing quote, so a file name such as "a(1).png" does not end the value early.
            if ( index1 >= 0 && index1 + 1 < line.Length && line[ index1 + 1 ] == '"' )
            {
                int quote = line.IndexOf( '"', index1 + 2 );
                if ( quote >= 0 )
                    index2 = line.IndexOf( ')', quote );
            }
            // No "(" or no ")" means no parameter remains, which ends the line.
            if ( index1 < 0 || index2 < 0 )
                return null;

            string target;
            string param;
            string text;

            // For example, "dif(0.800) amb(0.600)" gives target "dif", param "0.800" and returns
            // "amb(0.600)" for the next call.
            target = line.Substring( 0, index1 ).ToLower();
            param = line.Substring( index1 + 1, index2 - index1 - 1 );
            text = line.Substring( index2 + 1, line.Length - index2 - 1 ).Trim();

            int val;
            float r, g, b, a;
            float x, y, z;
            string textname;
            string[] arr;
            switch ( target )
            {
                case "shader":
                    // The shader number is cast to MqoShader without a range check.
                    if ( !int.TryParse( param, out val ) )
                        return null;
                    this.ShaderType = ( MqoShader )val;
                    break;
                case "vcol":
                    if ( !int.TryParse( param, out val ) )
                        return null;
                    // Only the value 1 turns vertex colour on; any other integer turns it off.
                    if ( val == 1 )
                        this.VertexColor = true;
                    else
                        this.VertexColor = false;
                    break;
                case "col":
                    //RGBA
                    arr = param.Split( new char[] { ' ' } );
                    if ( arr.Length != 4 )
                        return null;
                    if ( !float.TryParse( arr[ 0 ], out r ) )
                        return null;
                    if ( !float.TryParse( arr[ 1 ], out g ) )
                        return null;
                    if ( !float.TryParse( arr[ 2 ], out b ) )
                        return null;
                    if ( !float.TryParse( arr[ 3 ], out a ) )
                        return null;

                    // SlimDX's Color4 constructor takes alpha first, so the file's RGBA values are
                    // passed reordered as (a, r, g, b).
                    this.Color = new Color4( a, r, g, b );
                    break;
                case "dif":
                    // Diffuse, ambient, emissive, specular and power are single floats; a parse
                    // failure returns null and ends the line.
                    if ( !float.TryParse( param, out r ) )
                        return null;

                    this.Diffuse = r;
                    break;
                case "amb":
                    if ( !float.TryParse( param, out r ) )
                        return null;

                    this.Ambient = r;
                    break;
                case "emi":
                    if ( !float.TryParse( param, out r ) )
                        return null;

                    this.Emissive = r;
                    break;
                case "spc":
                    if ( !float.TryParse( param, out r ) )
                        return null;

                    this.Specular = r;
                    break;
                case "power":
                    if ( !float.TryParse( param, out r ) )
                        return null;

                    this.Power = r;
                    break;
                case "tex":
                    // Texture names go through GetString to remove surrounding quotes, for example
                    // "\"a.png\"" becomes a.png; the remainder it returns is discarded.
                    MqoFile.GetString( param, out textname );
                    this.TextureName = textname;
                    break;
                case "aplane":
                    MqoFile.GetString( param, out textname );
                    this.AlphaMapName = textname;
                    break;
                case "bump":
                    MqoFile.GetString( param, out textname );
                    this.BumpMapName = textname;
                    break;
                case "proj_type":
                    // The projection type number is cast to MqoMappingType without a range check.
                    if ( !int.TryParse( param, out val ) )
                        return null;
                    this.MappingType = ( MqoMappingType )val;
                    break;
                case "proj_pos":
                    // Projection position, scale and angle are three comma-separated floats,
                    // unlike the space-separated colour; anything other than exactly three parts
                    // stops parsing.
                    arr = param.Split( new char[] { ',' } );
                    if ( arr.Length != 3 )
                        return null;
                    if ( !float.TryParse( arr[ 0 ], out x ) )
                        return null;
                    if ( !float.TryParse( arr[ 1 ], out y ) )
                        return null;
                    if ( !float.TryParse( arr[ 2 ], out z ) )
                        return null;
                    this.ProjectPosition = new Vector3( x, y, z );
                    break;
                case "proj_scale":
                    arr = param.Split( new char[] { ',' } );
                    if ( arr.Length != 3 )
                        return null;
                    if ( !float.TryParse( arr[ 0 ], out x ) )
                        return null;
                    if ( !float.TryParse( arr[ 1 ], out y ) )
                        return null;
                    if ( !float.TryParse( arr[ 2 ], out z ) )
                        return null;
                    this.ProjectScale = new Vector3( x, y, z );
                    break;
                case "proj_angle":
                    arr = param.Split( new char[] { ',' } );
                    if ( arr.Length != 3 )
                        return null;
                    if ( !float.TryParse( arr[ 0 ], out x ) )
                        return null;
                    if ( !float.TryParse( arr[ 1 ], out y ) )
                        return null;
                    if ( !float.TryParse( arr[ 2 ], out z ) )
                        return null;
                    this.ProjectAngle = new Vector3( x, y, z );
                    break;
            }

            // Returns the text after ")", trimmed, so the caller's loop moves on to the next pair.
            return text;
        }
    }
}
