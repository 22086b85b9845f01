using System.Runtime.InteropServices;
using SlimDX;

namespace MikuMikuMoving
{
    /// <summary>
    /// GPU vertex laid out as ModelFile.PmxFVF (160 bytes). Index0-3 are palette indices that the
    /// mesh builder fills in; the last weight of a vertex is implied by the shader.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct PmxVertex
    {
        public Vector3 Position;
        public float Weight0;
        public float Weight1;
        public float Weight2;
        public byte Index0;
        public byte Index1;
        public byte Index2;
        public byte Index3;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;
        public Vector4 UV1;
        public Vector4 UV2;
        public Vector4 UV3;
        public Vector4 UV4;
        /// <summary>W is 0 when the two SDEF bones are not parent and child.</summary>
        public Vector4 SdefC;
        public Vector3 SdefR0;
        public Vector3 SdefR1;
        public float EdgeRate;
        public float Index;

        public PmxVertex(PmxAnalyzableVertex v)
        {
            Position = v.Position;
            Normal = v.Normal;
            TextureCoordinate = v.UV;
            UV1 = UV2 = UV3 = UV4 = Vector4.Zero;
            if (v.AddingUV != null)
            {
                if (v.AddingUV.Length > 0) UV1 = v.AddingUV[0];
                if (v.AddingUV.Length > 1) UV2 = v.AddingUV[1];
                if (v.AddingUV.Length > 2) UV3 = v.AddingUV[2];
                if (v.AddingUV.Length > 3) UV4 = v.AddingUV[3];
            }
            Index0 = Index1 = Index2 = Index3 = 0;
            Weight0 = Weight1 = Weight2 = 0f;
            if (v.BoneWeights != null)
            {
                switch (v.WeightType)
                {
                    case WeightType.BDEF1:
                        Weight0 = 1f;
                        break;
                    case WeightType.BDEF2:
                    case WeightType.SDEF:
                        // Two-bone types store only the first weight.
                        Weight0 = v.BoneWeights[0];
                        Weight1 = 1f - v.BoneWeights[0];
                        break;
                    default:
                        Weight0 = v.BoneWeights[0];
                        Weight1 = v.BoneWeights[1];
                        Weight2 = v.BoneWeights[2];
                        break;
                }
            }
            SdefC = new Vector4(v.SDEF_C.X, v.SDEF_C.Y, v.SDEF_C.Z, v.SDSF_PARENT ? 0f : 1f);
            SdefR0 = v.SDEF_R0;
            SdefR1 = v.SDEF_R1;
            EdgeRate = v.EdgeRate;
            Index = v.Index;
        }
    }
}
