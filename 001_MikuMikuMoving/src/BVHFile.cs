/*
 * Imports a BVH motion-capture file onto a Character's current motion sequence as keyframes.
 * LoadBVHFile reads the whole file and hands the HIERARCHY section to LoadHierarchy. LoadHierarchy
 * walks the joint tree through recursive LoadElement calls, filling a name-keyed dictionary and a
 * pre-order list of BvhFrame nodes, which are tied to model bones by common joint names.
 * LoadBVHFile then derives length ratios between the BVH skeleton and the model, plus per-joint
 * rotation offsets that line up the BVH rest pose with the model's bones. The MOTION section goes
 * to LoadMotion, which turns each line of channel values into bone moves and rotations, resamples
 * them to SystemController.FPS and, when the model has leg IK bones, writes IK targets instead of
 * hip and knee keys. The hierarchy must come before the motion section, because the motion reader
 * uses the channel layout and offsets built from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace MikuMikuMoving
{
    /// <summary>
    /// Holds static helpers only. No state is kept between calls: every dictionary and list lives
    /// in locals of LoadBVHFile and is passed down as an argument.
    /// </summary>
    class BVHFile
    {
        /// <summary>
        /// startframe is the keyframe index that receives the first resampled BVH sample; each
        /// later output frame is written at startframe plus its resampled index.
        /// </summary>
        public static void LoadBVHFile(string filename, ModelObject obj, long startframe)
        {
            // Anything that is not a Character, or a path that does not exist, returns at once
            // without any change.
            if (obj is Character && File.Exists(filename))
            {
                // The whole file is read into memory and the stream is closed straight away, so
                // the parsing below works on a StringReader and never touches the file again.
                StreamReader sr = new StreamReader(filename);
                StringReader reader = new StringReader(sr.ReadToEnd());
                sr.Close();
                Character chara = obj as Character;
                // This scale is applied to every BVH position channel in LoadMotion. It stays 1
                // when the hierarchy lacks a mapped right hip or right ankle node, or when the
                // model lacks either bone.
                float footlength_rate = 1F;
                string buf;
                Dictionary<string, BvhFrame> frameDic = null;
                List<BvhFrame> framelist = null;
                // Lines at this level are skipped unless they are a section keyword. A MOTION line
                // met before any HIERARCHY finds frameDic null and is ignored.
                while (reader.Peek() > -1)
                {
                    // Each line is trimmed and uppercased before the comparison, so the keywords
                    // are found whatever their case or indentation.
                    buf = reader.ReadLine().Trim().ToUpper();
                    if (buf == "HIERARCHY")
                    {
                        // Fills frameDic with the first node for each key, keyed by model bone
                        // name where the joint name was recognised. Fills framelist with every
                        // node in file order, which is the column order of the motion lines.
                        LoadHierarchy(reader,chara,out frameDic, out framelist);
                        if (frameDic != null && frameDic.Count > 0)
                        {
                            //下半身と足首の長さの比率を取る
                            BvhFrame footNode = null,footendNode = null;
                            List<BvhFrame> chestnodelist = new List<BvhFrame>();
                            // Every chest-like joint is collected, while footNode and footendNode
                            // end up as the last node flagged IsLeg and IsFoot. LoadElement sets
                            // these flags only on the right hip and right ankle, and a flagged
                            // node is entered in frameDic only when its key was not already taken.
                            foreach(string name in frameDic.Keys)
                            {
                                if (frameDic[name].IsChest == true)
                                {
                                    chestnodelist.Add(frameDic[name]);
                                    continue;
                                }
                                if (frameDic[name].IsLeg == true)
                                {
                                    footNode = frameDic[name];
                                    continue;
                                }
                                
                                if (frameDic[name].IsFoot== true)
                                {
                                    footendNode = frameDic[name];
                                    continue;
                                }
                            }
                            // A single chest joint maps straight to 上半身. With several, the first
                            // half (rounded down) drive 上半身 and the rest drive 上半身2 when the model
                            // has both; for example, three chest joints give half = 1, so one goes
                            // to 上半身 and two go to 上半身2. Without 上半身2 every chest joint gets 上半身,
                            // and without 上半身 none is mapped.
                            if (chestnodelist.Count == 1)
                            {
                                //一個だったら、上半身へ
                                if (chara.modelfile.FrameDic.ContainsKey("上半身"))
                                {
                                    chestnodelist[0].bones.Add(chara.modelfile.FrameDic["上半身"].Bone);
                                }
                            }
                            else
                            {
                                if (chara.modelfile.FrameDic.ContainsKey("上半身"))
                                {
                                    if (chara.modelfile.FrameDic.ContainsKey("上半身2"))
                                    {
                                        int half = chestnodelist.Count / 2;
                                        for (int i = 0; i < half; i++)
                                        {
                                            chestnodelist[i].bones.Add(chara.modelfile.FrameDic["上半身"].Bone);
                                        }
                                        for (int i = half; i < chestnodelist.Count; i++)
                                        {
                                            chestnodelist[i].bones.Add(chara.modelfile.FrameDic["上半身2"].Bone);
                                        }
                                    }
                                    else
                                    {
                                        for (int i = 0; i < chestnodelist.Count; i++)
                                        {
                                            chestnodelist[i].bones.Add(chara.modelfile.FrameDic["上半身"].Bone);
                                        }
                                    }
                                }
                            }

                            // chest_rate is the model-to-BVH length ratio of the
                            // upper-body-to-neck segment. The BVH side uses the accumulated
                            // offsets from LoadElement, so it measures the rest-pose distance
                            // between the two joints; for example, a model distance of 4 and a BVH
                            // distance of 20 give 0.2.
                            float chest_rate = 1F;
                            if (frameDic.ContainsKey("上半身") && frameDic.ContainsKey("首"))
                            {
                                if (chara.modelfile.FrameDic.ContainsKey("上半身") && chara.modelfile.FrameDic.ContainsKey("首"))
                                {
                                    chest_rate = (chara.modelfile.FrameDic["首"].Bone.Position - chara.modelfile.FrameDic["上半身"].Bone.Position).Length() / (frameDic["首"].Offset - frameDic["上半身"].Offset).Length();
                                }
                            }
                            // Sets each named joint's rate to the model segment length divided by
                            // the BVH segment length, for the segment running to its child.
                            // Shoulder and upper-arm joints instead store chest_rate divided by
                            // that ratio. A joint whose child node or model bones are missing
                            // keeps its rate unchanged.
                            foreach (string name in frameDic.Keys)
                            {
                                switch (name)
                                {
                                    case "首":
                                        if (frameDic.ContainsKey("頭") && chara.modelfile.FrameDic.ContainsKey("頭") && chara.modelfile.FrameDic.ContainsKey("首"))
                                        {
                                            frameDic[name].rate = (chara.modelfile.FrameDic["頭"].Bone.Position - chara.modelfile.FrameDic["首"].Bone.Position).Length() / (frameDic["頭"].Offset - frameDic["首"].Offset).Length();
                                        }
                                        break;
                                    case "右肩":
                                        if (frameDic.ContainsKey("右腕") && chara.modelfile.FrameDic.ContainsKey("右肩") && chara.modelfile.FrameDic.ContainsKey("右腕"))
                                        {
                                            // For example, a chest_rate of 0.2 and a model-to-BVH
                                            // ratio of 0.25 for this segment give a rate of 0.8.
                                            frameDic[name].rate = chest_rate / ((chara.modelfile.FrameDic["右腕"].Bone.Position - chara.modelfile.FrameDic["右肩"].Bone.Position).Length() / (frameDic["右腕"].Offset - frameDic["右肩"].Offset).Length());
                                        }
                                        break;
                                    case "右腕":
                                        if (frameDic.ContainsKey("右ひじ") && chara.modelfile.FrameDic.ContainsKey("右腕") && chara.modelfile.FrameDic.ContainsKey("右ひじ"))
                                        {
                                            frameDic[name].rate = chest_rate / ((chara.modelfile.FrameDic["右ひじ"].Bone.Position - chara.modelfile.FrameDic["右腕"].Bone.Position).Length() / (frameDic["右ひじ"].Offset - frameDic["右腕"].Offset).Length());
                                        }
                                        break;
                                    case "右ひじ":
                                        if (frameDic.ContainsKey("右手首") && chara.modelfile.FrameDic.ContainsKey("右ひじ") && chara.modelfile.FrameDic.ContainsKey("右手首"))
                                        {
                                            // Elbows, hips and knees store the plain model-to-BVH
                                            // ratio, without chest_rate.
                                            frameDic[name].rate = (chara.modelfile.FrameDic["右手首"].Bone.Position - chara.modelfile.FrameDic["右ひじ"].Bone.Position).Length() / (frameDic["右手首"].Offset - frameDic["右ひじ"].Offset).Length();
                                        }
                                        break;
                                    case "左肩":
                                        if (frameDic.ContainsKey("左腕") && chara.modelfile.FrameDic.ContainsKey("左肩") && chara.modelfile.FrameDic.ContainsKey("左腕"))
                                        {
                                            frameDic[name].rate = chest_rate / ((chara.modelfile.FrameDic["左腕"].Bone.Position - chara.modelfile.FrameDic["左肩"].Bone.Position).Length() / (frameDic["左腕"].Offset - frameDic["左肩"].Offset).Length());
                                        }
                                        break;
                                    case "左腕":
                                        if (frameDic.ContainsKey("左ひじ") && chara.modelfile.FrameDic.ContainsKey("左腕") && chara.modelfile.FrameDic.ContainsKey("左ひじ"))
                                        {
                                            frameDic[name].rate = chest_rate / ((chara.modelfile.FrameDic["左ひじ"].Bone.Position - chara.modelfile.FrameDic["左腕"].Bone.Position).Length() / (frameDic["左ひじ"].Offset - frameDic["左腕"].Offset).Length());
                                        }
                                        break;
                                    case "左ひじ":
                                        if (frameDic.ContainsKey("左手首") && chara.modelfile.FrameDic.ContainsKey("左ひじ") && chara.modelfile.FrameDic.ContainsKey("左手首"))
                                        {
                                            frameDic[name].rate = (chara.modelfile.FrameDic["左手首"].Bone.Position - chara.modelfile.FrameDic["左ひじ"].Bone.Position).Length() / (frameDic["左手首"].Offset - frameDic["左ひじ"].Offset).Length();
                                        }
                                        break;
                                    case "右足":
                                        if (frameDic.ContainsKey("右ひざ") && chara.modelfile.FrameDic.ContainsKey("右足") && chara.modelfile.FrameDic.ContainsKey("右ひざ"))
                                        {
                                            frameDic[name].rate = (chara.modelfile.FrameDic["右ひざ"].Bone.Position - chara.modelfile.FrameDic["右足"].Bone.Position).Length() / (frameDic["右ひざ"].Offset - frameDic["右足"].Offset).Length();
                                        }
                                        break;
                                    case "右ひざ":
                                        if (frameDic.ContainsKey("右足首") && chara.modelfile.FrameDic.ContainsKey("右ひざ") && chara.modelfile.FrameDic.ContainsKey("右足首"))
                                        {
                                            frameDic[name].rate = (chara.modelfile.FrameDic["右足首"].Bone.Position - chara.modelfile.FrameDic["右ひざ"].Bone.Position).Length() / (frameDic["右足首"].Offset - frameDic["右ひざ"].Offset).Length();
                                        }
                                        break;
                                    case "左足":
                                        if (frameDic.ContainsKey("左ひざ") && chara.modelfile.FrameDic.ContainsKey("左足") && chara.modelfile.FrameDic.ContainsKey("左ひざ"))
                                        {
                                            frameDic[name].rate = (chara.modelfile.FrameDic["左ひざ"].Bone.Position - chara.modelfile.FrameDic["左足"].Bone.Position).Length() / (frameDic["左ひざ"].Offset - frameDic["左足"].Offset).Length();
                                        }
                                        break;
                                    case "左ひざ":
                                        if (frameDic.ContainsKey("左足首") && chara.modelfile.FrameDic.ContainsKey("左ひざ") && chara.modelfile.FrameDic.ContainsKey("左足首"))
                                        {
                                            frameDic[name].rate = (chara.modelfile.FrameDic["左足首"].Bone.Position - chara.modelfile.FrameDic["左ひざ"].Bone.Position).Length() / (frameDic["左足首"].Offset - frameDic["左ひざ"].Offset).Length();
                                        }
                                        break;                                        
                                }
                            }
                            // footlength_rate compares the model's right hip-to-ankle distance
                            // with the BVH distance between the IsLeg and IsFoot nodes, measured
                            // over the whole leg in one step. For example, 8 and 40 give 0.2, so a
                            // root move of 10 BVH units becomes 2 model units.
                            if (footNode != null && footendNode != null)
                            {
                                if (chara.modelfile.FrameDic.ContainsKey("右足") && chara.modelfile.FrameDic.ContainsKey("右足首"))
                                {
                                    footlength_rate = (chara.modelfile.FrameDic["右足"].Bone.Position - chara.modelfile.FrameDic["右足首"].Bone.Position).Length() / (footNode.Offset - footendNode.Offset).Length();
                                }
                            }
                            //回転オフセットを求める
                            foreach (string name in frameDic.Keys)
                            {
                                
                                // Only nodes that map to at least one bone and have exactly one
                                // child get a rest-pose correction. Shoulders and the head are
                                // left out, judged by the name of their first mapped bone.
                                if (frameDic[name].bones.Count > 0
                                    && frameDic[name].Childs != null
                                    && frameDic[name].Childs.Count == 1
                                    && frameDic[name].bones[0].Name!="右肩"
                                    && frameDic[name].bones[0].Name != "左肩"
                                    && frameDic[name].bones[0].Name!= "頭"
                                    )
                                {
                                    // This is the direction of the BVH bone from this joint to its
                                    // single child, taken from the accumulated rest-pose offsets.
                                    SlimDX.Vector3 bvhhonevec = frameDic[name].Childs[0].Offset - frameDic[name].Offset;
                                    SlimDX.Vector3 mmdbonevec;                                
                                    // The model direction points to the bone mapped by the child
                                    // node. When the child maps none, as with an end marker or an
                                    // unrecognised joint, it points to the model bone's link bone
                                    // or to its link offset instead.
                                    if (frameDic[name].Childs[0].bones.Count > 0)
                                    {
                                        // Both ends are model rest positions, so the comparison
                                        // below is between rest-pose directions.
                                        mmdbonevec = frameDic[name].Childs[0].bones[0].Position - frameDic[name].bones[0].Position;
                                    }
                                    else
                                    {
                                        if (frameDic[name].bones[0].LinkBoneIndex >= 0)
                                        {
                                            mmdbonevec = chara.Bones[frameDic[name].bones[0].LinkBoneIndex].Position-frameDic[name].bones[0].Position;
                                        }
                                        else
                                        {
                                            mmdbonevec = frameDic[name].bones[0].LinkOffset-frameDic[name].bones[0].Position;
                                        }
                                    }
                                    

                                    // A zero model vector cannot be normalised, so such nodes get
                                    // no offset.
                                    if (mmdbonevec != SlimDX.Vector3.Zero)
                                    {
                                        mmdbonevec.Z = -mmdbonevec.Z;
                                        //このままだとZが反転してるので
                                        SlimDX.Vector3 axis = SlimDX.Vector3.Normalize(SlimDX.Vector3.Cross(bvhhonevec, mmdbonevec));
                                        // The dot product of the two normalised directions is the
                                        // cosine of the angle between them; Math.Acos turns it
                                        // into radians, and roteq rotates by that angle about
                                        // their cross product. For example, a BVH bone along +Y
                                        // and a model bone along +X give cosine 0, an angle of π/2
                                        // and an axis of Y×X = −Z.
                                        float angle = SlimDX.Vector3.Dot(SlimDX.Vector3.Normalize(bvhhonevec), SlimDX.Vector3.Normalize(mmdbonevec));
                                        SlimDX.Quaternion roteq = SlimDX.Quaternion.RotationAxis(axis, (float)Math.Acos(angle));

                                        // OriginalRoteOffset keeps roteq for this node's children.
                                        // RoteOffset combines the parent's roteq with the inverse
                                        // of this node's, so it depends on the parent having been
                                        // handled earlier in this loop; LoadElement adds each node
                                        // to frameDic before recursing into its children.
                                        frameDic[name].OriginalRoteOffset = roteq;
                                        if (frameDic[name].Parent != null)
                                        {
                                            // A node with no parent has no parent rotation to
                                            // combine, so its offset is just the inverse.
                                            frameDic[name].RoteOffset = frameDic[name].Parent.OriginalRoteOffset * SlimDX.Quaternion.Invert(roteq);
                                        }
                                        else
                                        {
                                            frameDic[name].RoteOffset = SlimDX.Quaternion.Invert(roteq);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (buf == "MOTION")
                    {
                        // Positions are scaled by footlength_rate, and IK output is always
                        // requested.
                        if (frameDic != null)
                        {
                            LoadMotion(reader, chara, framelist, frameDic, startframe, footlength_rate, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the line after HIERARCHY, normally ROOT and a name, and starts the recursive walk
        /// with no parent. The line is uppercased here, so the root's name is stored in upper case.
        /// It is split on single spaces, so the kind and the name must be separated by exactly one
        /// space; with fewer than two tokens both collections come back empty.
        /// </summary>
        protected static void LoadHierarchy(StringReader reader, Character model, out Dictionary<string,BvhFrame> frameDic, out List<BvhFrame> frameList)
        {
            // Both out collections are created before anything is read, so the caller always gets
            // non-null, possibly empty, results.
            frameDic=new Dictionary<string,BvhFrame> ();
            frameList=new List<BvhFrame> ();
            string buf = reader.ReadLine().Trim().ToUpper();
            string[] list = buf.Split(' ');
            if (list.Length >= 2)
            {
                LoadElement(reader, null, list[0], list[1], model,frameDic ,frameList);
            }
        }
        protected static void LoadElement(StringReader reader, BvhFrame parent, string elemName, string name, Character model, Dictionary<string, BvhFrame> frameDic, List<BvhFrame> frameList)
        {
            BvhFrame f = null;
            // The element keyword is compared in upper case, while name keeps the case it was
            // given.
            elemName = elemName.Trim().ToUpper();
            string buf;
            switch (elemName)
            {
                case "ROOT":
                    f = new BvhFrame(name, parent);
                    f.IsRoot = true;
                    // The root node drives every model bone that has no parent (Parent == -1), so
                    // root translation and rotation are applied to each of them.
                    for (int i = 0; i < model.Bones.Length; i++)
                    {
                        if (model.Bones[i].Parent == -1)
                        {
                            f.bones.Add(model.Bones[i]);
                        }
                    }
                    // Only the first node registered under a key is kept in frameDic. Later
                    // duplicates can be reached only through frameList and their parents' Childs.
                    if (!frameDic.ContainsKey(name))
                    {
                        frameDic.Add(name, f);
                    }
                    frameList.Add(f);
                    break;
                case "JOINT":
                    f = new BvhFrame(name, parent);
                    // lastname is the frameDic key. It starts as the BVH name and is replaced by a
                    // model bone name when one is matched.
                    string lastname = name;
                    parent.Childs.Add(f);
                    // Joints whose names start with CHEST or SPINE, or equal LOWERBACK, in any
                    // case, are chest joints. The first one takes the key 上半身 so the chest_rate
                    // lookup can find it, and later ones keep their own names. Their model bones
                    // are assigned later in LoadBVHFile, not here.
                    if ((name.Length >= 5 && name.Substring(0, 5).ToUpper() == "CHEST") || (name.Length >= 5 && name.Substring(0, 5).ToUpper() == "SPINE") || name.ToUpper() == "LOWERBACK")
                    {
                        f.IsChest = true;
                        lastname = "上半身";
                        if (frameDic.ContainsKey(lastname))
                        {
                            //上半身が存在するパターン
                            lastname = name;
                        }
                    }
                    else
                    {
                        // Joint names from several BVH naming schemes map to one model bone each.
                        // A node gets a bone and a model-bone key only if the model has that bone;
                        // otherwise, and for unknown names, it keeps its BVH name and drives no
                        // bone.
                        switch (name.ToUpper())
                        {
                            case "NECK":
                                if (model.modelfile.FrameDic.ContainsKey("首"))
                                {
                                    f.bones.Add(model.modelfile.FrameDic["首"].Bone);
                                    lastname = "首";
                                }
                                break;
                            case "HEAD":
                                if (model.modelfile.FrameDic.ContainsKey("頭"))
                                {
                                    f.bones.Add(model.modelfile.FrameDic["頭"].Bone);
                                    lastname = "頭";
                                }
                                break;
                            case "RIGHTCOLLAR":
                            case "RCOLLAR":
                                if (model.modelfile.FrameDic.ContainsKey("右肩"))
                                {
                                    f.bones.Add(model.modelfile.FrameDic["右肩"].Bone);
                                    lastname = "右肩";
                                }
                                break;
                            case "RIGHTSHOULDER":
                            case "RIGHTUPARM":
                            case "RIGHTARM":
                            case "RSHLDR":
                                if (model.modelfile.FrameDic.ContainsKey("右腕"))
                                {
                                    f.bones.Add(model.modelfile.FrameDic["右腕"].Bone);
                                    lastname = "右腕";
                                }
                                break;
                            case "RIGHTELBOW":
                            case "RIGHTLOWARM":
                            case "RIGHTFOREARM":
                            case "RFOREARM":
                                if (model.modelfile.FrameDic.ContainsKey("右ひじ"))
                                {
                                    f.bones.Add(model.modelfile.FrameDic["右ひじ"].Bone);
                                    lastname = "右ひじ";
                                }
                                break;
                            case "RIGHTWRIST":
                            case "RIGHTHAND":
                            case "RHAND":
                                if (model.modelfile.FrameDic.ContainsKey("右手首"))
                                {
                                    f.bones.Add(model.modelfile.FrameDic["右手首"]. Bone);
                                    lastname="右手首";
                                }
                                break;
                            case "LEFTCOLLAR":
                            case "LCOLLAR":
                                if (model.modelfile.FrameDic.ContainsKey("左肩"))
                                {
                                    f.bones.Add(model.modelfile.FrameDic["左肩"].Bone);
                                    lastname = "左肩";
                                }
                                break;
                            case "LEFTSHOULDER":
                            case "LEFTUPARM":
                            case "LEFTARM":
                            case "LSHLDR":
                                if (model.modelfile.FrameDic.ContainsKey("左腕"))
                                {
                                    f.bones.Add(model.modelfile.FrameDic["左腕"].Bone);
                                    lastname = "左腕";
                                }
                                break;
                            case "LEFTELBOW":
                            case "LEFTLOWARM":
                            case "LEFTFOREARM":
                            case "LFOREARM":
                                if (model.modelfile.FrameDic.ContainsKey("左ひじ"))
                                {
                                    f.bones.Add(model.modelfile.FrameDic["左ひじ"].Bone);
                                    lastname = "左ひじ";
                                }
                                break;
                            case "LEFTWRIST":
                            case "LEFTHAND":
                            case "LHAND":
                                if (model.modelfile.FrameDic.ContainsKey("左手首"))
                                {
                                    f.bones.Add(model.modelfile.FrameDic["左手首"].Bone);
                                    lastname = "左手首";
                                }
                                break;
                            case "RIGHTHIP":
                            case "RIGHTUPLEG":
                            case "RHIPJOINT":
                            case "RTHIGH":
                                if (model.modelfile.FrameDic.ContainsKey("右足"))
                                {
                                    f.bones.Add(model.modelfile.FrameDic["右足"].Bone);
                                    // IsLeg and IsFoot are set only on the right side, and
                                    // LoadBVHFile uses them to measure the leg for
                                    // footlength_rate.
                                    f.IsLeg =true;
                                    lastname = "右足";
                                }
                                break;
                            case "RIGHTKNEE":
                            case "RIGHTLOWLEG":
                            case "RIGHTLEG":
                            case "RSHIN":
                                if (model.modelfile.FrameDic.ContainsKey("右ひざ"))
                                {
                                    f.bones.Add(model.modelfile.FrameDic["右ひざ"].Bone);
                                    lastname = "右ひざ";
                                }
                                break;
                            case "RIGHTANKLE":
                            case "RIGHTFOOT":
                            case "RFOOT":
                                if (model.modelfile.FrameDic.ContainsKey("右足首"))
                                {
                                    f.bones.Add(model.modelfile.FrameDic["右足首"].Bone);
                                    f.IsFoot = true;
                                    lastname = "右足首";
                                }
                                break;
                            case "LEFTHIP":
                            case "LEFTUPLEG":
                            case "LHIPJOINT":
                            case "LTHIGH":
                                if (model.modelfile.FrameDic.ContainsKey("左足"))
                                {
                                    f.bones.Add(model.modelfile.FrameDic["左足"].Bone);
                                    lastname = "左足";
                                }
                                break;
                            case "LEFTKNEE":
                            case "LEFTLOWLEG":
                            case "LEFTLEG":
                            case "LSHIN":
                                if (model.modelfile.FrameDic.ContainsKey("左ひざ"))
                                {
                                    f.bones.Add(model.modelfile.FrameDic["左ひざ"].Bone);
                                    lastname = "左ひざ";
                                }
                                break;
                            case "LEFTANKLE":
                            case "LEFTFOOT":
                            case "LFOOT":
                                if (model.modelfile.FrameDic.ContainsKey("左足首"))
                                {
                                    f.bones.Add(model.modelfile.FrameDic["左足首"].Bone);
                                    lastname = "左足首";
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    // A JOINT is keyed by its mapped bone name when one was found, so the rate and
                    // IK lookups can use model bone names.
                    if (!frameDic.ContainsKey(lastname))
                    {
                        frameDic.Add(lastname, f);
                    }
                    frameList.Add(f);
                    break;
                // End markers create leaf nodes with no bones. In standard BVH each is written as
                // End Site, so all share the name Site and only the first one enters frameDic.
                case "END":
                    f = new BvhFrame(name, parent);
                    parent.Childs.Add(f);
                    if (!frameDic.ContainsKey(name))
                    {
                        frameDic.Add(name,f );
                    }
                    frameList.Add(f);
                    break;
                // For an unknown element kind, lines are skipped up to a lone opening brace and
                // then up to the next lone closing brace, and no node is made.
                default:
                    buf = reader.ReadLine().Trim();
                    while (buf != "{")
                    {
                        buf = reader.ReadLine().Trim();
                    }
                    buf = reader.ReadLine().Trim();
                    while (buf != "}")
                    {
                        buf = reader.ReadLine().Trim();
                    }
                    return;
            }
            // This is the element's body: lines up to its opening brace are skipped, then each
            // line is handled until the closing brace. Nested JOINT or END lines recurse, and the
            // recursive call consumes the child's whole block, so this loop resumes after it.
            if (f != null)
            {
                // Lines before the opening brace, including blank or unexpected ones, are
                // discarded.
                buf = reader.ReadLine().Trim();
                while (buf != "{")
                {
                    buf = reader.ReadLine().Trim();
                }
                buf = reader.ReadLine().Trim();
                while (buf != "}")
                {
                    // Tokens come from splitting on single spaces, so fields separated by tabs or
                    // by several spaces do not line up with the indexes used below.
                    string[] lists = buf.Split(' ');
                    if (lists.Length != 0)
                    {
                        switch (lists[0].ToUpper())
                        {
                            case "OFFSET":
                                // A component that fails to parse keeps its previous value. Adding
                                // the parent's already-accumulated offset makes Offset the joint's
                                // rest-pose position in the skeleton's frame; for example, a
                                // parent at (0,10,0) with OFFSET 5 0 0 gives (5,10,0).
                                if (lists.Length < 4)
                                {
                                    break;
                                }
                                float x;
                                if (float.TryParse(lists[1], out x))
                                {
                                    f.Offset.X = x;
                                }
                                if (float.TryParse(lists[2], out x))
                                {
                                    f.Offset.Y = x;
                                }
                                if (float.TryParse(lists[3], out x))
                                {
                                    f.Offset.Z = x;
                                }
                                // Only the root keeps its raw OFFSET, because it has no parent.
                                if (parent != null)
                                {
                                    f.Offset = f.Offset + parent.Offset;
                                }
                                break;
                            // CHANNELS needs a count followed by at least that many names;
                            // otherwise the line is ignored and Channels stays as it was. The
                            // order of Channels is the order in which LoadMotion consumes this
                            // node's values on every motion line.
                            case "CHANNELS":
                                if (lists.Length < 2)
                                {
                                    break;
                                }
                                int channelcnt = 0;
                                if (int.TryParse(lists[1], out channelcnt))
                                {
                                    if (lists.Length < 2 + channelcnt)
                                    {
                                        break;
                                    }
                                    f.Channels = new BvhChannelType[channelcnt];
                                    for (int i = 0; i < channelcnt; i++)
                                    {
                                        switch (lists[i + 2].ToUpper())
                                        {
                                            case "XPOSITION":
                                                f.Channels[i] = BvhChannelType.XPosition;
                                                break;
                                            case "YPOSITION":
                                                f.Channels[i] = BvhChannelType.YPosition;
                                                break;
                                            case "ZPOSITION":
                                                f.Channels[i] = BvhChannelType.ZPosition;
                                                break;
                                            case "XROTATION":
                                                f.Channels[i] = BvhChannelType.XRotation;
                                                break;
                                            case "YROTATION":
                                                f.Channels[i] = BvhChannelType.YRotation;
                                                break;
                                            case "ZROTATION":
                                                f.Channels[i] = BvhChannelType.ZRotation;
                                                break;
                                        }
                                    }
                                }
                                break;
                            case "JOINT":
                            case "END":
                                if (lists.Length < 2)
                                {
                                    break;
                                }
                                // The child is built with this node as its parent, so its
                                // accumulated offset uses this node's Offset only if the OFFSET
                                // line came before the nested element.
                                LoadElement(reader, f, lists[0], lists[1],model,frameDic, frameList);
                                break;
                            // A bare opening brace inside the body starts a block whose lines are
                            // skipped up to the next closing brace.
                            case "{":
                                buf = reader.ReadLine().Trim();
                                while (buf != "}")
                                {
                                    buf = reader.ReadLine().Trim();
                                }
                                break;
                            default:
                                break;
                        }   
                    }
                    buf = reader.ReadLine().Trim();
                }
            }
        }

        /// <summary>
        /// Reads the Frames and Frame Time header lines, then one line of values per BVH sample.
        /// Each sample is split into per-bone moves and rotations, interpolated to the output rate
        /// given by SystemController.FPS, and written as keyframes on model.CurrentSequence
        /// starting at startframe. rate scales every position channel. When ik is set and the model
        /// has IK bones, hip and knee keys are replaced by IK targets built with forward
        /// kinematics.
        /// </summary>
        protected static void LoadMotion(StringReader reader, Character model, List<BvhFrame> framelist, Dictionary<string, BvhFrame> frameDic, long startframe, float rate, bool ik)
        {
            string[] list;
            long frames = 0;
            double frametime = 0;
            bool ik_footleft = false;
            bool ik_footright = false;
            // Both headers are matched by splitting on a colon. If a header line carries another
            // label, its value stays 0 and the sample loop never runs; a matching label with an
            // unparsable value returns at once.
            list = reader.ReadLine().Trim().ToUpper().Split(':');
            if (list.Length >= 2)
            {
                if (list[0].Trim().ToUpper() == "FRAMES")
                {
                    if (!long.TryParse(list[1].Trim(), out frames))
                    {
                        return;
                    }
                }
            }
            // In BVH the Frame Time value is the number of seconds between samples.
            list = reader.ReadLine().Trim().ToUpper().Split(':');
            if (list.Length >= 2)
            {
                if (list[0].Trim().ToUpper() == "FRAME TIME")
                {
                    if (!double.TryParse(list[1].Trim(), out frametime))
                    {
                        return;
                    }
                }
            }
            // This is the total channel count over all nodes, and each motion line must hold
            // exactly this many values.
            int channelcnt = 0;
            for (int i = 0; i < framelist.Count; i++)
            {
                if (framelist[i].Channels != null)
                {
                    for (int k = 0; k < framelist[i].Channels.Length; k++)
                    {
                        channelcnt++;
                    }
                }
            }
            // Three maps keyed by model bone index: motiondatas holds the current BVH sample,
            // next_motiondatas holds the previous sample (it is filled at the end of each line),
            // and prev_motiondatas holds the value interpolated for the output frame.
            Dictionary<int, BvhMotionData> motiondatas = new Dictionary<int, BvhMotionData>();
            Dictionary<int, BvhMotionData> prev_motiondatas = new Dictionary<int, BvhMotionData>();
            Dictionary<int, BvhMotionData> next_motiondatas = new Dictionary<int, BvhMotionData>();
            for (int j = 0; j < framelist.Count; j++)
            {
                for (int k = 0; k < framelist[j].bones.Count; k++)
                {
                    // The existence check on prev_motiondatas covers all three maps, which always
                    // hold the same keys. A bone shared by several nodes, such as 上半身 when several
                    // chest joints drive it, is therefore added once.
                    if (!prev_motiondatas.ContainsKey(framelist[j].bones[k].Index))
                    {
                        motiondatas.Add(framelist[j].bones[k].Index, new BvhMotionData(SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity));
                        prev_motiondatas.Add(framelist[j].bones[k].Index, new BvhMotionData(SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity));
                        next_motiondatas.Add(framelist[j].bones[k].Index, new BvhMotionData(SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity));
                    } 
                }
            }
            // rootMove is the root position of the first sample. It is subtracted from every later
            // root position so that root motion starts at the origin.
            SlimDX.Vector3 rootMove = SlimDX.Vector3.Zero;
            //最初に初期設定を入れる
            if (frames > 0 && frametime > 0 && channelcnt > 0)
            {
                // This block runs only when the header gave a positive frame count and frame time
                // and the hierarchy declared at least one channel.
                long nframe = 0;
                double time = 0;//BVH上の現在の時間スタンプ
                // IK output needs all six leg joints mapped and a センター bone in the model.
                // ik_footright is set when both leg IK bones exist and gates the leg IK targets;
                // ik_footleft is set when both toe IK bones exist and gates the toe IK targets.
                if (ik)
                {
                    //IK用のをチェックしておく
                    if (frameDic.ContainsKey("右足") && frameDic.ContainsKey("右ひざ") && frameDic.ContainsKey("右足首")
                        && frameDic.ContainsKey("左足") && frameDic.ContainsKey("左ひざ") && frameDic.ContainsKey("左足首")
                        && model.modelfile.FrameDic.ContainsKey("センター"))
                    {
                        if (model.modelfile.FrameDic.ContainsKey("右足ＩＫ") && model.modelfile.FrameDic.ContainsKey("左足ＩＫ"))
                        {
                            ik_footright = true;
                        }
                        if (model.modelfile.FrameDic.ContainsKey("右つま先ＩＫ") && model.modelfile.FrameDic.ContainsKey("左つま先ＩＫ"))
                        {
                            ik_footleft = true;
                        }
                    }
                }
                //それぞれのボーン位置を再計算する
                //上半身
                //右足
                //右ひざ
                //右足首
                //左足
                //左ひざ
                //左足首
                //センター
                double currenttime;
                // These are the forward-kinematics inputs gathered from each output frame: the
                // root node's data and, for each side, hip, knee and ankle at indexes 0, 1 and 2.
                BvhTempMotionData centerdata = null;
                BvhTempMotionData[] right_foot = new BvhTempMotionData[3];
                BvhTempMotionData[] left_foot = new BvhTempMotionData[3];                
                // nextframe is the index of the next output frame, counted from startframe.
                // currenttime is nextframe / SystemController.FPS, that frame's position on the
                // BVH time axis.
                long nextframe = 0;
                currenttime = 0;
                // botehandleData receives the raw values of the current line in the order they are
                // consumed.
                float[] botehandleData = new float[channelcnt];
                for (int i = 0; i < botehandleData.Length; i++)
                {
                    botehandleData[i] = 0;
                }
                // The loop runs once per BVH sample line, up to the declared frame count or the
                // end of input. time is the sample's time, nframe times frametime.
                while (reader.Peek() > -1 && nframe < frames)
                {
                    list = reader.ReadLine().Trim().Split(' ');
                    SlimDX.Vector3 motionMove, motionRote;
                    motionMove = SlimDX.Vector3.Zero;
                    motionRote = SlimDX.Vector3.Zero;
                    
                    // The entries are cleared on each line because flushing adds and multiplies
                    // into the existing values, which lets several nodes that share a bone
                    // combine.
                    foreach(int index in motiondatas.Keys)
                    {
                        motiondatas[index].SetData(SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity, SlimDX.Quaternion.Identity);
                        
                    }
                    int cnt = 0;
                    int channelsize = 0;
                    int nposcnt = 0;
                    // A line is used only when its value count equals channelcnt exactly. Any
                    // other line leaves every entry at zero move and identity rotation, and those
                    // values still go through the resampling below and are copied to
                    // next_motiondatas.
                    if (list.Length == channelcnt)
                    {                        
                        // Values are walked in order. nposcnt points at the node that owns them
                        // and cnt counts the values taken for it. When cnt reaches that node's
                        // channel count, the collected move and rotation are flushed to its bones,
                        // and nposcnt skips past nodes with no channels, such as end-marker
                        // leaves.
                        for (int i = 0; i < list.Length; i++)
                        {                            
                            float val;
                            // A token that fails to parse is passed over without advancing cnt or
                            // channelsize. Nothing more is taken once nposcnt runs past the last
                            // node.
                            if (float.TryParse(list[i], out val) && nposcnt < framelist.Count && framelist[nposcnt].Channels != null)
                            {
                                if (cnt >= framelist[nposcnt].Channels.Length)
                                {
                                    //このチャンネルは終了
                                    //次のやつに進む
                                    if (framelist[nposcnt].IsRoot)
                                    {
                                        // The first line (time 0) fixes rootMove, and root moves
                                        // are relative from then on. For example, a root Y of 90
                                        // on the first line and 95 later gives 5, times rate.
                                        if (time == 0)
                                        {
                                            rootMove = motionMove;
                                        }
                                        motionMove = motionMove - rootMove;
                                    }
                                    for(int k=0;k<framelist[nposcnt].bones.Count;k++)
                                    {
                                        // For each bone, the move accumulates the BVH move plus
                                        // the node's MoveOffset. The rotation is multiplied by one
                                        // quaternion built from the angles converted from degrees
                                        // to radians: yaw from Y, pitch from X and roll from Z,
                                        // whatever order the channels appeared in. RoteOffset is
                                        // stored for later use, and Frame records the node so the
                                        // root can be recognised.
                                        motiondatas[framelist[nposcnt].bones[k].Index].SetData(motiondatas[framelist[nposcnt].bones[k].Index].Move + motionMove + framelist[nposcnt].MoveOffset, motiondatas[framelist[nposcnt].bones[k].Index].Rote * SlimDX.Quaternion.RotationYawPitchRoll((float)(Math.PI * motionRote.Y / 180), (float)(Math.PI * motionRote.X / 180), (float)(Math.PI * motionRote.Z / 180)), framelist[nposcnt].RoteOffset);
                                        motiondatas[framelist[nposcnt].bones[k].Index].Frame = framelist[nposcnt];
                                    }                                    
                                    nposcnt++;
                                    while (nposcnt < framelist.Count && framelist[nposcnt].Channels == null)
                                    {
                                        nposcnt++;
                                    }
                                    // The counters and accumulators are reset, so the value that
                                    // triggered this flush becomes the first channel of the new
                                    // node.
                                    cnt = 0;
                                    motionMove = SlimDX.Vector3.Zero;
                                    motionRote = SlimDX.Vector3.Zero;
                                }
                                if (nposcnt < framelist.Count && framelist[nposcnt].Channels != null)
                                {
                                    float value = val;
                                    // Position channels are scaled by rate, and rotations stay in
                                    // degrees. Z position and the X and Y rotations are negated,
                                    // which mirrors the motion across the XY plane to match the Z
                                    // flip used for the rest-pose offsets.
                                    switch(framelist [nposcnt].Channels [cnt] )
                                    {
                                        case BvhChannelType.XPosition:
                                            motionMove.X = value * rate;
                                            break;
                                        case BvhChannelType.YPosition:
                                            motionMove.Y = value * rate;
                                            break;
                                        case BvhChannelType.ZPosition:
                                            motionMove.Z = -value * rate;
                                            break;
                                        case BvhChannelType.XRotation:
                                            motionRote.X =-value;
                                            break;
                                        case BvhChannelType.YRotation:
                                            motionRote.Y =-value;
                                            break;
                                        case BvhChannelType.ZRotation:
                                            motionRote.Z = value;
                                            break;
                                    }
                                    // channelsize counts the values taken on this line and cannot
                                    // exceed channelcnt, because the line length was checked
                                    // above.
                                    botehandleData[channelsize] = val;
                                    cnt++;
                                    channelsize++;
                                }
                            }
                        }
                        // The last node with channels ends with the line, so its values are
                        // written here.
                        if (nposcnt < framelist.Count && cnt > 0)
                        {
                            if (framelist[nposcnt].IsRoot)
                            {
                                if (time == 0)
                                {
                                    rootMove = motionMove;
                                }
                                motionMove = motionMove - rootMove;
                            }
                            for (int k = 0; k < framelist[nposcnt].bones.Count; k++)
                            {
                                motiondatas[framelist[nposcnt].bones[k].Index].SetData(motiondatas[framelist[nposcnt].bones[k].Index].Move + motionMove + framelist[nposcnt].MoveOffset, motiondatas[framelist[nposcnt].bones[k].Index].Rote * SlimDX.Quaternion.RotationYawPitchRoll((float)(Math.PI * motionRote.Y / 180), (float)(Math.PI * motionRote.X / 180), (float)(Math.PI * motionRote.Z / 180)), framelist[nposcnt].RoteOffset);
                                motiondatas[framelist[nposcnt].bones[k].Index].Frame = framelist[nposcnt];
                            }
                        }
                    }
                    // An output frame is produced only when its time is not after the current
                    // sample. nextframe then advances while the following output frame is still
                    // not after time. At most one keyframe is written per BVH line, and output
                    // frames passed over in between get none.
                    if (currenttime <= time)
                    {
                        for (; (nextframe + 1) / SystemController.FPS <= time; nextframe++)
                        {
                        }

                        currenttime = nextframe / SystemController.FPS;
                        // rate2 is how far currenttime lies between the previous sample (time -
                        // frametime) and the current one (time). For example, frametime 0.04, time
                        // 0.08 and currenttime about 0.0667 give (−0.0133 + 0.04) / 0.04 ≈ 0.67.
                        double rate2 = ((currenttime - time) + frametime) / frametime;
                        foreach (int index in prev_motiondatas.Keys)
                        {
                            // The interpolation target is cleared before each output frame.
                            prev_motiondatas[index].SetData(SlimDX.Vector3.Zero, SlimDX.Quaternion.Identity, SlimDX.Quaternion.Identity);
                        }
                        nposcnt = 0;
                        while (nposcnt < framelist.Count)
                        {
                            for (int k = 0; k < framelist[nposcnt].bones.Count; k++)
                            {
                                // An output time that lands exactly on the sample copies it; this
                                // covers the first line, where both times are 0. Otherwise the
                                // move is interpolated linearly and the rotation with Slerp, from
                                // next_motiondatas (the previous sample) to motiondatas.
                                if (time == currenttime)
                                {
                                    prev_motiondatas[framelist[nposcnt].bones[k].Index].SetData(motiondatas[framelist[nposcnt].bones[k].Index].Move, motiondatas[framelist[nposcnt].bones[k].Index].Rote, motiondatas[framelist[nposcnt].bones[k].Index].RoteOffset);
                                }
                                else
                                {                                    
                                    int boneIndex = framelist[nposcnt].bones[k].Index;
                                    //前回取ったボーン
                                    SlimDX.Vector3 prev_motiondatas_move = next_motiondatas[boneIndex].Move;
                                    SlimDX.Quaternion prev_motiondatas_rote = next_motiondatas[boneIndex].Rote;

                                    //次回取りに行くボーン
                                    SlimDX.Quaternion now_motiondatas_rote = motiondatas[boneIndex].Rote;

                                    //ここで前回取ったやつと次回取りに行くやつの差分を取る
                                    //now_motiondatas_move - prev_motiondatas_move を可算する
                                    //クォータニオンはSlerpを掛ける
                                    now_motiondatas_rote = SlimDX.Quaternion.Slerp(prev_motiondatas_rote, now_motiondatas_rote, (float)rate2);

                                    prev_motiondatas[framelist[nposcnt].bones[k].Index].SetData(prev_motiondatas_move + (motiondatas[framelist[nposcnt].bones[k].Index].Move - prev_motiondatas_move) * (float)rate2, now_motiondatas_rote, framelist[nposcnt].RoteOffset);
                                }
                            }
                            nposcnt++;
                        }

                        // Every mapped bone is keyed with the interpolated move and with rote, the
                        // interpolated rotation times its node's RoteOffset.
                        foreach (int index in prev_motiondatas.Keys)
                        {
                            SlimDX.Quaternion rote = prev_motiondatas[index].Rote;
                            // RoteOffset is applied after the sample rotation, to turn the BVH
                            // rest-pose directions onto the model's bone directions.
                            rote = rote * prev_motiondatas[index].RoteOffset;

                            // When leg IK bones are present, hip and knee keyframes are not
                            // written and are left to the IK targets. Ankles and every other bone
                            // are always keyed.
                            if (ik)
                            {
                                // The results for hip, knee and ankle on each side are collected
                                // here for the IK pass below.
                                switch (model.Bones[index].Name)
                                {
                                    case "右足":
                                        right_foot[0] = new BvhTempMotionData(prev_motiondatas[index].Move, rote);
                                        break;
                                    case "右ひざ":
                                        right_foot[1] = new BvhTempMotionData(prev_motiondatas[index].Move, rote);
                                        break;
                                    case "右足首":
                                        right_foot[2] = new BvhTempMotionData(prev_motiondatas[index].Move, rote);
                                        break;
                                    case "左足":
                                        left_foot[0] = new BvhTempMotionData(prev_motiondatas[index].Move, rote);
                                        break;
                                    case "左ひざ":
                                        left_foot[1] = new BvhTempMotionData(prev_motiondatas[index].Move, rote);
                                        break;
                                    case "左足首":
                                        left_foot[2] = new BvhTempMotionData(prev_motiondatas[index].Move, rote);
                                        break;
                                }
                                // centerdata comes from a bone whose recorded node is the root.
                                // Because the root maps every parentless model bone, the last such
                                // bone visited sets it.
                                if (motiondatas[index].Frame != null && motiondatas[index].Frame.IsRoot)
                                {
                                    //ユーザー変更ボーンはセンターだけなので、センターの値をもとに親ボーンの値を更新する
                                    centerdata = new BvhTempMotionData(prev_motiondatas[index].Move, rote);
                                }
                                //足は除く
                                if (!ik_footright || (model.Bones[index].Name != "右足" && model.Bones[index].Name != "右ひざ" && model.Bones[index].Name != "左足" && model.Bones[index].Name != "左ひざ"))
                                {
                                    (model.CurrentSequence as MotionSequence).SetFrame(index, 0, startframe + nextframe, new MotionData(prev_motiondatas[index].Move, rote, 0f));
                                }
                            }
                            else
                            {
                                (model.CurrentSequence as MotionSequence).SetFrame(index, 0, startframe + nextframe, new MotionData(prev_motiondatas[index].Move, rote, 0f));
                            }
                        }
                       
                        // Forward kinematics for each leg uses SlimDX row-vector matrices. Each
                        // factor turns a bone about its rest position, Translation(-p) * Rotation
                        // * Translation(p), then adds its move. Parent transforms are multiplied
                        // on the right, so the chain applies the knee, then the hip, then the
                        // center.
                        if (ik && (ik_footright || ik_footleft))
                        {
                            int ikindex;
                            SlimDX.Matrix boneMatrix = SlimDX.Matrix.Identity;
                            SlimDX.Vector3 motionvec3;
                            // The center transform is included only when the センター bone has no
                            // parent in the model.
                            if (model.modelfile.FrameDic["センター"].Bone.Parent < 0)
                            {
                                motionvec3 = model.modelfile.FrameDic["センター"].Bone.Position;
                                // This product turns the center about its rest position before its
                                // move is added.
                                boneMatrix = SlimDX.Matrix.Translation(-motionvec3) * SlimDX.Matrix.RotationQuaternion(centerdata.Rote) * SlimDX.Matrix.Translation(motionvec3) * SlimDX.Matrix.Translation(centerdata.Move);
                            }

                            motionvec3 = model.modelfile.FrameDic["右足"].Bone.Position;
                            boneMatrix = SlimDX.Matrix.Translation(-motionvec3) * SlimDX.Matrix.RotationQuaternion(right_foot[0].Rote) * SlimDX.Matrix.Translation(motionvec3) * SlimDX.Matrix.Translation(right_foot[0].Move) * boneMatrix;
                                                        
                            motionvec3 = model.modelfile.FrameDic["右ひざ"].Bone.Position;
                            boneMatrix = SlimDX.Matrix.Translation(-motionvec3) * SlimDX.Matrix.RotationQuaternion(right_foot[1].Rote) * SlimDX.Matrix.Translation(motionvec3) * SlimDX.Matrix.Translation(right_foot[1].Move) * boneMatrix;

                            if (ik_footright)
                            {                                
                                // The leg IK target is the ankle's rest position carried through
                                // the chain, minus the IK bone's own rest position, so the key
                                // holds an offset from rest. Its rotation is taken from the
                                // combined matrix.
                                ikindex = model.modelfile.FrameDic["右足ＩＫ"].Bone.Index;                               
                                (model.CurrentSequence as MotionSequence).SetFrame(ikindex, 0, startframe + nextframe,new MotionData(SlimDX.Vector3.TransformCoordinate(model.modelfile.FrameDic["右足首"].Bone.Position, boneMatrix) - model.modelfile.FrameDic["右足ＩＫ"].Bone.Position,SlimDX.Quaternion.RotationMatrix(boneMatrix),0F));
                            }
                            if (ik_footleft)
                            {
                                // Toe IK uses only the ankle's own rotation and move, not the hip
                                // and knee chain, and stores an offset with no rotation.
                                motionvec3 = model.modelfile.FrameDic["右つま先ＩＫ"].Bone.Position;
                                boneMatrix = SlimDX.Matrix.RotationQuaternion(right_foot[2].Rote) * SlimDX.Matrix.Translation(right_foot[2].Move);
                                ikindex = model.modelfile.FrameDic["右つま先ＩＫ"].Bone.Index;
                                (model.CurrentSequence as MotionSequence).SetFrame(ikindex, 0, startframe + nextframe, new MotionData(SlimDX.Vector3.TransformCoordinate(motionvec3, boneMatrix) - motionvec3, SlimDX.Quaternion.Identity, 0F));
                            }

                            // The left side repeats the same steps, rebuilding the center
                            // transform first.
                            if (model.modelfile.FrameDic["センター"].Bone.Parent < 0)
                            {
                                motionvec3 = model.modelfile.FrameDic["センター"].Bone.Position;
                                boneMatrix = SlimDX.Matrix.Translation(-motionvec3) * SlimDX.Matrix.RotationQuaternion(centerdata.Rote) * SlimDX.Matrix.Translation(motionvec3) * SlimDX.Matrix.Translation(centerdata.Move);
                            }
                            motionvec3 = model.modelfile.FrameDic["左足"].Bone.Position;
                            boneMatrix = SlimDX.Matrix.Translation(-motionvec3) * SlimDX.Matrix.RotationQuaternion(left_foot[0].Rote) * SlimDX.Matrix.Translation(motionvec3) * SlimDX.Matrix.Translation(left_foot[0].Move) * boneMatrix;
                                                        
                            motionvec3 = model.modelfile.FrameDic["左ひざ"].Bone.Position;
                            boneMatrix = SlimDX.Matrix.Translation(-motionvec3) * SlimDX.Matrix.RotationQuaternion(left_foot[1].Rote) * SlimDX.Matrix.Translation(motionvec3) * SlimDX.Matrix.Translation(left_foot[1].Move) * boneMatrix;

                            if (ik_footright)
                            {
                                ikindex = model.modelfile.FrameDic["左足ＩＫ"].Bone.Index;                                
                                (model.CurrentSequence as MotionSequence).SetFrame(ikindex, 0, startframe + nextframe,new MotionData(SlimDX.Vector3.TransformCoordinate(model.modelfile.FrameDic["左足首"].Bone.Position, boneMatrix) - model.modelfile.FrameDic["左足ＩＫ"].Bone.Position, SlimDX.Quaternion.RotationMatrix(boneMatrix), 0F));
                            }
                            if (ik_footleft)
                            {                                
                                motionvec3 = model.modelfile.FrameDic["左つま先ＩＫ"].Bone.Position;
                                boneMatrix = SlimDX.Matrix.RotationQuaternion(left_foot[2].Rote) * SlimDX.Matrix.Translation(left_foot[2].Move);
                                ikindex = model.modelfile.FrameDic["左つま先ＩＫ"].Bone.Index;
                                (model.CurrentSequence as MotionSequence).SetFrame(ikindex, 0, startframe + nextframe, new MotionData(SlimDX.Vector3.TransformCoordinate(motionvec3, boneMatrix) - motionvec3, SlimDX.Quaternion.Identity, 0F));
                            }
                        }
                         
                        
                        // After one keyframe is written, the target moves to the next output
                        // frame.
                        nextframe++;
                        currenttime = nextframe / SystemController.FPS;
                    } 
                    // The current sample is copied into next_motiondatas so the next line
                    // interpolates from it.
                    nposcnt = 0;
                    while (nposcnt < framelist.Count)
                    {
                        for (int k = 0; k < framelist[nposcnt].bones.Count; k++)
                        {
                            // Each node's bones are copied even when the line was not used, so
                            // next_motiondatas always holds what the last line read left in
                            // motiondatas.
                            next_motiondatas[framelist[nposcnt].bones[k].Index].SetData(
                            motiondatas[framelist[nposcnt].bones[k].Index].Move,
                            motiondatas[framelist[nposcnt].bones[k].Index].Rote,
                            motiondatas[framelist[nposcnt].bones[k].Index].RoteOffset
                                );
                        }
                        nposcnt++;
                    }
                    nframe++;
                    // time accumulates frametime, so sample n sits at n times frametime.
                    time = time + frametime;
                }
            }
        }
    }
}
