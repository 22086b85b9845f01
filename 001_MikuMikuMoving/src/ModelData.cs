/*
 * Containers for model data for Direct3D 9 through SlimDX: raw vertex, normal, face and material
 * arrays; a named mesh with its bounding sphere, materials and textures; and an accessory material
 * built from an ExtendedMaterial.
 */
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class ModelDataObject
    {
        public Vector3[] Verticies;
        public Vector3[] Normals;
        public int[] FaceIndexList;
        public int[] MaterialIndexList;
        public ExtendedMaterial[] Materials;
        public SlimDX.Direct3D9.Texture[] Textures;
    }

    class MeshObject
    {
        public string Name;
        public SlimDX.Direct3D9.Mesh Mesh;
        public BoundingSphere BoundingSphere;
        public PmxMaterial[] Materials;
        public SlimDX.Direct3D9.Texture[] Textures;
        public string[] TextureFileNames;

        /// <summary>
        /// Skips null and already disposed objects, so calling it twice is harmless; the arrays
        /// themselves are kept.
        /// </summary>
        public void Dispose() {
            if (Mesh != null && !Mesh.Disposed)
            {
                Mesh.Dispose();
            }
            if (Textures != null)
            {
                for (int i = 0; i < Textures.Length; i++)
                {
                    if (Textures[i] != null && !Textures[i].Disposed)
                    {
                        Textures[i].Dispose();
                    }
                }
            }
        }
    }

    class AccessoryMaterial
    {
        public Material MaterialD3D { get; set; }

        public string TextureFileName { get; set; }
        public SphereType SphereMode { get; set; }

        /// <summary>
        /// Copies the Direct3D material and texture name; the sphere mode always starts disabled.
        /// </summary>
        public AccessoryMaterial(ExtendedMaterial mat) {
            MaterialD3D = mat.MaterialD3D;
            TextureFileName = mat.TextureFileName;
            SphereMode = SphereType.Disable;
        }
    }
}
