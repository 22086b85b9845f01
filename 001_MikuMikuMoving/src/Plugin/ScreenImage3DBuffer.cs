/*
 * Holds a managed Direct3D 9 mesh for a single textured quad with a white material, used to draw
 * one 3D screen image. The constructor writes the two-triangle index buffer once. SetSize rewrites
 * the four vertices whenever the size or UV extent changes. Draw applies the image's world
 * transform and texture before drawing subset 0.
 */
using System.Runtime.InteropServices;
using SlimDX.Direct3D9;
using SlimDX;

namespace MikuMikuMoving.Plugin
{
    class ScreenImage3DBuffer
    {
        Device Device;
        public Mesh mesh;
        public Material material;

        public ScreenImage3DBuffer(Device _device, Vector2 size, Vector2 uvsize)
        {
            Device = _device;
            // Two faces and four vertices, each with a position and one texture-coordinate set.
            mesh = new Mesh(Device, 2, 4, MeshFlags.Managed, VertexFormat.Position | VertexFormat.Texture1);

            //set vertex
            SetSize(size, uvsize);
            
            //set face
            using (DataStream stream = mesh.IndexBuffer.Lock(0, Marshal.SizeOf(typeof(short)) * 6, LockFlags.None))
            {
                // Two triangles that share the edge between vertices 1 and 2 and together cover
                // the quad.
                short[] indices = new short[]{
                    0, 1, 2,
                    3, 2, 1,
                };
                stream.WriteRange(indices);
            }
            mesh.IndexBuffer.Unlock();

            material = new Material();
            material.Ambient = new Color4(1f, 1f, 1f, 1f);
            material.Diffuse = new Color4(1f, 1f, 1f, 1f);
            material.Emissive = new Color4(1f, 1f, 1f, 1f);
        }

        public void SetSize(Vector2 size, Vector2 uvsize)
        {
            using (DataStream stream = mesh.VertexBuffer.Lock(0, Marshal.SizeOf(typeof(TexturedVertex)) * 4, LockFlags.None))
            {
                // The quad is centred on the origin in the XY plane, ordered top-left, top-right,
                // bottom-left, bottom-right. A size of (4, 2), for example, puts the corners at
                // ±2, ±1. uvsize limits the texture coordinates to the part of the texture the
                // image occupies.
                TexturedVertex[] verticies = new TexturedVertex[4]{
                    new TexturedVertex(new Vector3( -0.5f * size.X,  0.5f * size.Y, 0.0f), new Vector2(    0.0f,     0.0f)),
                    new TexturedVertex(new Vector3(  0.5f * size.X,  0.5f * size.Y, 0.0f), new Vector2(uvsize.X,     0.0f)),
                    new TexturedVertex(new Vector3( -0.5f * size.X, -0.5f * size.Y, 0.0f), new Vector2(    0.0f, uvsize.Y)),
                    new TexturedVertex(new Vector3(  0.5f * size.X, -0.5f * size.Y, 0.0f), new Vector2(uvsize.X, uvsize.Y)),
                };
                stream.WriteRange(verticies);
            }
            mesh.VertexBuffer.Unlock();
        }

        public void Draw(RenderPanel renderpanel, ScreenImage_3D obj)
        {
            Device.SetTransform(TransformState.World, obj.Transform);
            Device.SetTexture(0, obj.texture);
            Device.Material = material;
            mesh.DrawSubset(0);
        }

        public void Dispose()
        {
            mesh.Dispose();
        }
    }
}
