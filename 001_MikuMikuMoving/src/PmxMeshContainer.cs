/*
 * Groups a Direct3D9 mesh with per-frame matrices and rotations, attribute and vertex lists, and
 * soft-body state. Only the constructor's collections are created; Mesh, the vertex and index
 * lists and the soft-body fields start null.
 */
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
    class PmxMeshContainer
    {
        public Mesh Mesh;
        public PmxFrame[] FrameList;
        public List<uint> AttributeList;
        public bool Use32Bit;

        public bool SDEF;
        public bool IsSoftBody;
        public PmxSoftBody SoftBodyData;
        public List<PmxAnalyzableVertex> OriginVertices;
        public List<PmxAnalyzableVertex> Vertices;
        
        public List<int> Indices;
        public int[] VertexDic;

        public SoftBodyVertex[] SoftBodyVertices;
        public Matrix[] boneMatricies;
        public Vector4[] boneLocalQuaternions;

        /// <summary>
        /// Sizes FrameList and both per-frame arrays to framecount and starts each frame at
        /// identity: an identity matrix and the quaternion (0, 0, 0, 1) in x, y, z, w order.
        /// </summary>
        public PmxMeshContainer(int framecount)
        {
            AttributeList = new List<uint>();
            FrameList = new PmxFrame[framecount];
            boneMatricies = new Matrix[framecount];
            boneLocalQuaternions = new Vector4[framecount];

            for ( int i = 0; i < framecount; i++ )
            {
                boneMatricies[i] = Matrix.Identity;
                boneLocalQuaternions[i] = new Vector4(0, 0, 0, 1);
            }
        }
    }
}
