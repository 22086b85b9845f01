/*
 * Walks an FBX node tree depth-first, moving each mesh's control points into world space and
 * appending them to the shared vertex list. Polygons are split into triangles in the shared face
 * list, with one material added per mesh node. The error text is threaded through every recursive
 * call and returned.
 */
using SlimDX;

namespace MikuMikuMoving
{
    partial class FbxFile
    {
        /// <summary>
        /// ノードとその子を辿り、メッシュの多角形を扇形に三角形へ分けて頂点・面・材質に加える。
        /// メッシュのノード毎に白い材質を1つ作る。法線はGetMeshのComputeNormalsで求める。
        /// </summary>
        protected string GetNode(FbxLib.Manager manager, FbxLib.Scene scene, FbxLib.Node node, Matrix parent, string errorinfo)
        {
            // Only the node's local translation is used. With row vectors it applies before the
            // parent's matrix, so offsets accumulate down the tree.
            Matrix world = Matrix.Translation(node.LclTranslation) * parent;
            FbxLib.Mesh mesh = node.NodeAttribute as FbxLib.Mesh;
            if (mesh != null && mesh.ControlPoints.Length > 0)
            {
                // Polygon indices are local to this mesh, so they are shifted by the number of
                // vertices already collected from earlier meshes.
                int baseIndex = vertices.Count;
                foreach (Vector4 p in mesh.ControlPoints)
                {
                    TexturedNormalColoredVertex v = new TexturedNormalColoredVertex();
                    v.Position = Vector3.TransformCoordinate(new Vector3(p.X, p.Y, p.Z), world);
                    v.Color = new Color4(1.0f, 1.0f, 1.0f, 1.0f);
                    vertices.Add(v);
                }
                int material = Materials.Count;
                Materials.Add(new PmxMaterial(node.Name, node.Name));
                for (int i = 0; i < mesh.Polygons.Count; i++)
                {
                    int[] polygon = mesh.Polygons[i];
                    if (polygon.Length < 3)
                    {
                        errorinfo += node.Name + ": polygon " + i + " has " + polygon.Length + " vertices\n";
                        continue;
                    }
                    // Fan split: a polygon of n indices gives n - 2 triangles, e.g. [a,b,c,d]
                    // gives (a,b,c) and (a,c,d), and each triangle is tagged with this mesh's
                    // material.
                    for (int j = 1; j + 1 < polygon.Length; j++)
                    {
                        faces.Add(baseIndex + polygon[0]);
                        faces.Add(baseIndex + polygon[j]);
                        faces.Add(baseIndex + polygon[j + 1]);
                        MaterialIndices.Add(material);
                    }
                }
            }
            foreach (FbxLib.Node child in node.Children)
            {
                errorinfo = GetNode(manager, scene, child, world, errorinfo);
            }
            return errorinfo;
        }
    }
}
