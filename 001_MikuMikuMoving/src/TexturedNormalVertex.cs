using System;
using SlimDX;

namespace MikuMikuMoving
{
    /// <summary>
    /// 法線とテクスチャをともなった頂点
    /// </summary>
    public struct TexturedNormalVertex
    {
        /// <summary>
        /// 頂点座標
        /// </summary>
        public Vector3 Position { get; set; }

        /// <summary>
        /// 法線
        /// </summary>
        public Vector3 Normal { get; set; }

	    /// <summary>
	    /// テクスチャ
	    /// </summary>
	    public Vector2 Texture { get; set; }

        /// <summary>
        /// 固定されている骨のインデックス
        /// </summary>
        public float Index { get; set; }

	    /// <summary>
	    /// Equals
	    /// </summary>
	    /// <param name="obj"></param>
	    public override bool Equals(object obj)
	    {
		    // This is a direct unboxing cast. Passing null throws NullReferenceException, and
		    // passing any other type throws InvalidCastException. Index does not take part in
		    // equality.
		    TexturedNormalVertex v = (TexturedNormalVertex)obj;
		    return this.Position == v.Position && this.Texture == v.Texture && this.Normal == v.Normal;
	    }

	    /// <summary>
	    /// 位置とテクスチャを指定してインスタンスを初期化
	    /// </summary>
	    /// <param name="position"></param>
	    /// <param name="texture"></param>
	    /// <param name="normal"></param>
	    public TexturedNormalVertex(Vector3 position, Vector2 texture, Vector3 normal)
        : this()
	    {
		    // The chained this() is needed before struct auto-properties can be assigned. It also
		    // leaves Index at 0.
		    this.Position = position;
		    this.Texture = texture;
		    this.Normal = normal;
	    }
    }
}
