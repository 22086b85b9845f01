using System;
using System.Runtime.CompilerServices;

using SlimDX;

namespace MikuMikuMoving
{
    public struct TexturedNormalColoredVertex
    {
        /// <summary>
        /// 頂点の座標を設定、または取得します。
        /// </summary>
        public Vector3 Position { get; set; }

        /// <summary>
        /// 頂点法線方向を設定、またはします。
        /// </summary>
        public Vector3 Normal { get; set; }

        /// <summary>
        /// テクスチャ座標を設定、または取得します。
        /// </summary>
        public Vector2 Texture { get; set; }

        /// <summary>
        /// 頂点の色を設定、または取得します。
        /// </summary>
        public Color4 Color { get; set; }

        /// <summary>
        /// 法線マップのためのタンジェント行列を設定、または取得します。
        /// </summary>
        public Vector3 Tangent { get; set; }

        /// <summary>
        /// 法線マップのための従法線行列を設定、または取得します。
        /// </summary>
        public Vector3 Binormal { get; set; }
        
        /// <summary>
        /// パレットされているかどうかを設定、または取得します。
        /// </summary>
        public float Index { get; set; }

        /// <summary>
        /// 指定したオブジェクトが、このインスタンスと等しいかどうかを判断します。
        /// </summary>
        /// <param name="obj">評価対象となる object。 </param>
        /// <returns><paramref name="obj"/> パラメータが現在のインスタンスと等しい場合は true。それ以外の場合は false。 </returns>
        public override bool Equals(object obj)
        {
            // A non-vertex obj throws an InvalidCastException rather than returning false.
            // Tangent, Binormal and Index are left out of the comparison.
            TexturedNormalColoredVertex v = (TexturedNormalColoredVertex)obj;
            return Position == v.Position && Texture == v.Texture && Color == v.Color && Normal == v.Normal;
        }

        /// <summary>
        /// TexturedNormalColoredVertex を初期化します。
        /// </summary>
        /// <param name="position">頂点の座標です。</param>
        /// <param name="texture">頂点のテクスチャ座標です。</param>
        /// <param name="normal">法線方向を計算するための法線の方向とベクトルの大きさを指定します。</param>
        /// <param name="color">頂点の色です。</param>
        /// <param name="index">頂点のパレットインデックスの状態です。</param>
        public TexturedNormalColoredVertex(Vector3 position, Vector2 texture, Vector3 normal, Color4 color, float index)
            : this()
        {
            this.Position = position;
            this.Texture = texture;
            this.Normal = normal;
            this.Color = color;
            this.Index = index;
        }
    }
}
