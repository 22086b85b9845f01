/*
 * Reads and writes pose text files in Shift_JIS. Reading walks the lines once: a line containing
 * '{' opens a bone or morph record, the numeric lines after it fill that record, and the closing
 * '}' stores it by name. Writing takes a model's current sequence values for the selected bones
 * and morphs and puts them in the same block layout, with six decimals in the invariant culture,
 * so ParseValues can read them back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using SlimDX;

namespace MikuMikuMoving
{
    /// <summary>
    /// ポーズファイル(.vpd, Shift_JISのテキスト)の読み書き
    /// </summary>
    static class VpdFile
    {
        public const string Header = "Vocaloid Pose Data file";

        public static PoseFileData OpenVpdFile(string path)
        {
            Dictionary<string, MotionFrameData> pose = new Dictionary<string, MotionFrameData>();
            Dictionary<string, MorphFrameData> morph = new Dictionary<string, MorphFrameData>();
            string[] lines = File.ReadAllLines(path, Encoding.GetEncoding("Shift_JIS"));
            // A file that is empty, or whose first line lacks the header, throws before anything
            // is parsed.
            if (lines.Length == 0 || !lines[0].StartsWith(Header)) throw new Exception(path + " is NOT VPD file");

            MotionFrameData bone = null;
            MorphFrameData mor = null;
            int row = 0;
            for (int l = 1; l < lines.Length; l++)
            {
                string s = lines[l];
                int c = s.IndexOf("//");
                // Text after // is dropped, so the trailing labels that SaveVpdFile writes are
                // ignored.
                if (c >= 0) s = s.Substring(0, c);
                s = s.Trim();
                if (s.Length == 0) continue;
                int brace = s.IndexOf('{');
                if (brace >= 0)
                {
                    // The name is the text after the brace; for example, 'Bone0{arm' gives 'arm'.
                    string name = s.Substring(brace + 1).Trim();
                    if (s.StartsWith("Bone"))
                    {
                        bone = new MotionFrameData();
                        bone.boneName = name;
                    }
                    else if (s.StartsWith("Morph"))
                    {
                        mor = new MorphFrameData(name, 0, 0f);
                    }
                    row = 0;
                    continue;
                }
                if (s.StartsWith("}"))
                {
                    // A later block with the same name replaces an earlier one. A block still open
                    // at the end of the file is not stored.
                    if ((object)bone != null) pose[bone.boneName] = bone;
                    if (mor != null) morph[mor.boneName] = mor;
                    bone = null;
                    mor = null;
                    continue;
                }
                // Lines outside any block, such as the parent file name and the bone count, are
                // parsed here but then discarded because bone and mor are both null.
                float[] v = ParseValues(s.TrimEnd(';'));
                if ((object)bone != null)
                {
                    if (row == 0 && v.Length >= 3) bone.position = new Vector3(v[0], v[1], v[2]);
                    else if (row == 1 && v.Length >= 4) bone.quaternion = new Quaternion(v[0], v[1], v[2], v[3]);
                    // row advances on every value line in a bone block, even one with too few
                    // numbers, so the line after a short position line is still read as the
                    // rotation.
                    row++;
                }
                else if (mor != null && v.Length >= 1)
                {
                    // Each value line in a morph block overwrites the weight with its first
                    // number.
                    mor.weight = v[0];
                }
            }
            return new PoseFileData(pose, morph);
        }

        public static void SaveVpdFile(string path, ModelObject obj, Dictionary<int, bool> bones, Dictionary<int, bool> morphs)
        {
            CultureInfo ci = CultureInfo.InvariantCulture;
            StringBuilder sb = new StringBuilder();
            sb.Append(Header + "\r\n\r\n");
            sb.Append(obj.Name + ".osm;\t\t// 親ファイル名\r\n");
            // The count written is the number of entries in the bones dictionary.
            sb.Append(bones.Count + ";\t\t\t\t// 総ポーズボーン数\r\n\r\n");
            int n = 0;
            for (int i = 0; i < obj.Bones.Length; i++)
            {
                // Only the presence of a key selects a bone; its bool value is never read. Blocks
                // are numbered n from 0 in index order, separately from the bone index.
                if (!bones.ContainsKey(i)) continue;
                MotionData m = obj.CurrentSequence.motionvalues[i];
                sb.Append("Bone" + n + "{" + obj.Bones[i].Name + "\r\n");
                sb.Append(string.Format(ci, "  {0:F6},{1:F6},{2:F6};\t\t\t\t// trans x,y,z\r\n", m.Move.X, m.Move.Y, m.Move.Z));
                sb.Append(string.Format(ci, "  {0:F6},{1:F6},{2:F6},{3:F6};\t\t// Quaternion x,y,z,w\r\n", m.Quaternion.X, m.Quaternion.Y, m.Quaternion.Z, m.Quaternion.W));
                sb.Append("}\r\n\r\n");
                n++;
            }
            n = 0;
            for (int i = 0; i < obj.modelfile.Morphs.Length; i++)
            {
                // Morphs are selected and numbered the same way as bones.
                if (!morphs.ContainsKey(i)) continue;
                sb.Append("Morph" + n + "{" + obj.modelfile.Morphs[i].Name + "\r\n");
                sb.Append(string.Format(ci, "  {0:F6};\t\t\t\t// weight\r\n", obj.CurrentSequence.morphvalues[i]));
                sb.Append("}\r\n\r\n");
                n++;
            }
            File.WriteAllText(path, sb.ToString(), Encoding.GetEncoding("Shift_JIS"));
        }

        private static float[] ParseValues(string s)
        {
            // Parts that fail to parse are dropped without leaving a gap, so '1.0,x,2.0' gives [1,
            // 2]. An empty string gives an empty array.
            string[] parts = s.Split(',');
            List<float> ret = new List<float>();
            foreach (string p in parts)
            {
                float f;
                if (float.TryParse(p.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f)) ret.Add(f);
            }
            return ret.ToArray();
        }
    }
}
