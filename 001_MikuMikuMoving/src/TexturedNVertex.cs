/*
 * Vertex holding a position, normal and texture coordinate; note that the constructor takes the
 * texture before the normal.
 */
using SlimDX;
using System.Collections.Concurrent;


namespace MikuMikuMoving {

	public struct TexturedNVertex {
		public Vector3 Position { get; set; }
		public Vector3 Normal { get; set; }
		public Vector2 Texture { get; set; }

		public TexturedNVertex( Vector3 position, Vector2 texture, Vector3 normal ) : this() {
			Position = position;
			Texture = texture;
			Normal = normal;
		}
	}
}
