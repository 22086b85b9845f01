/*
 * Serializes the animation keys of scene objects into a binary motion-vector stream, and merges
 * such streams back into live objects. Each object record holds two length-prefixed names, a key
 * frame rate, and a name-list section that maps integer ids to clip, bone, stage, morph, IK and
 * parameter names. Typed sections follow, each opening with an id byte and a minor-type byte, and
 * an EOF section closes the record. Writers hand out section ids in the same order the name-list
 * writers assign names, and readers resolve ids through the dictionary built from the name list,
 * so both sides must change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using SlimDX;

namespace MikuMikuMoving
{
    /// <summary>
    /// All members are static and keep no state between calls. During one call, the save and load
    /// paths share only the stream position: writers move it back and forth to patch counts, and
    /// readers advance it section by section. Save and load also share the section id constants and
    /// the fixed byte layout of each section, so a layout change must be made in the writer and its
    /// matching Get method together.
    /// </summary>
    class MvdFile
    {
        /// <summary>
        /// Written into a 30-byte field at the start of the stream. Both public loaders decode the
        /// first 30 bytes with DataFile.GetString and return false unless the result equals this
        /// text.
        /// </summary>
        public static string Header = "Motion Vector Data file";

        #region ID(byte)定義
        /// <summary>
        /// Each data section begins with one of these bytes, followed by a minor-type byte, and
        /// LoadMvdFile dispatches on it. Some writers emit the same values as literals (0x10, 0x20,
        /// 0x60, 0x70, 0xFF), so a change here must be mirrored there.
        /// </summary>
        public const byte NAMELIST_ID = 0x00;
        public const byte BONE_ID = 0x10;
        public const byte MORPH_ID = 0x20;
        public const byte MOTIONCLIP_ID = 0x28;
        public const byte MOTIONBLEND_ID = 0x30;
        public const byte MODELPROPERTY_ID = 0x40;
        public const byte ACCESSORYPROPERTY_ID = 0x50;
        public const byte EFFECTPROPERTY_ID = 0x58;
        public const byte CAMERA_ID = 0x60;
        public const byte CAMERAPROPERTY_ID = 0x68;
        public const byte LIGHT_ID = 0x70;
        public const byte PROJECT_ID = 0x80;
        public const byte FILTER_ID = 0x88;
        public const byte EOF_ID = 0xFF;
        #endregion

        

        #region セーブ系

        /// <summary>
        /// Writes the file header, then one record per object in objlist, with no object count;
        /// readers stop when fewer than four bytes remain. Only the keys of bones and morphs are
        /// consulted, as sets of bone and morph indices to include. Keys outside
        /// startframe..endframe, both ends inclusive, are dropped, and the rest are stored relative
        /// to startframe: with startframe 100, a key at frame 130 is saved as 30. The stream must
        /// support Seek and Position, because section counts are patched after their entries are
        /// written.
        /// </summary>
        public static void SaveMvdFile(Stream stream, List<ModelObject> objlist, Dictionary<int, bool> bones, Dictionary<int, bool> morphs, long startframe, long endframe)
        {
            byte[] fileheader = new byte[30];
            DataFile.GetStringByte(fileheader, Header, 30);
            stream.Write(fileheader, 0, 30);

            // The loaders read these four bytes and throw them away. The rate used to rescale
            // frames on load is the per-object value written in each record.
            float keyfps = 1.0f; //キーフレームのfps
            stream.Write(BitConverter.GetBytes(keyfps), 0, 4);

            byte minortype = 1;
            // BitConverter.GetBytes yields bytes in machine order, so writing only the first byte
            // of an Int16 stores its low byte on little-endian machines; the same pattern writes
            // every single-byte field below. The loaders read this byte as the text encoding
            // selector: 0 means UTF-16 and any other value UTF-8.
            stream.Write(BitConverter.GetBytes((Int16)minortype), 0, 1);

            // Must agree with the selector byte 1 written above, since the loader decodes every
            // name in the stream with the encoding that byte selects.
            Encoding encoding = Encoding.UTF8;

            for (int i = 0; i < objlist.Count; i++)
            {
                // Records are appended back to back, and each nested call finishes with its own
                // EOF section.
                SaveMvdFile(stream, encoding, objlist[i], bones, morphs, startframe, endframe);
            }
        }

        /// <summary>
        /// Emits one object record in this order: display name and English name as length-prefixed
        /// strings, the key frame rate, an empty extra block, the name-list section, the data
        /// sections for the object's type, and an EOF section. The top-level loader matches the
        /// first name against its dictionary; the inner loader reads the second name and discards
        /// it.
        /// </summary>
        protected static void SaveMvdFile(Stream stream, Encoding encoding, ModelObject obj, Dictionary<int, bool> bones, Dictionary<int, bool> morphs, long startframe, long endframe)
        {
            byte[] tmp = new byte[30];
            tmp = encoding.GetBytes(obj.DisplayName);
            // The prefix is the encoded byte length, not the character count. A two-character
            // Japanese name takes six UTF-8 bytes, so it is stored as 6 followed by those bytes.
            stream.Write(BitConverter.GetBytes(tmp.Length), 0, 4);
            stream.Write(tmp, 0, tmp.Length);

            tmp = encoding.GetBytes(obj.EnglishName);
            stream.Write(BitConverter.GetBytes(tmp.Length), 0, 4);
            stream.Write(tmp, 0, tmp.Length);

            // Stored as the record's key frame rate. The loader divides the running FPS by it, so
            // a record saved and reopened at the same FPS loads with rate 1, and one reopened at
            // half the FPS loads with rate 0.5.
            stream.Write(BitConverter.GetBytes((float)SystemController.FPS), 0, 4);

            // Length of an extra block, here empty. The inner loader reads it and skips that many
            // bytes only when it is positive.
            stream.Write(BitConverter.GetBytes((int)0), 0, 4);

            // These two bytes are the NAMELIST_ID section byte and minor type 0, the first section
            // the loader's loop meets in the record.
            stream.Write(BitConverter.GetBytes((Int16)0), 0, 1);
            stream.Write(BitConverter.GetBytes((Int16)0), 0, 1);

            // Two header ints that GetNameList reads and discards before the name count.
            stream.Write(BitConverter.GetBytes((int)0), 0, 4);
            stream.Write(BitConverter.GetBytes((int)0), 0, 4);

            // The name count is only known after all names are written, so its position is
            // remembered and a four-byte placeholder goes out now. The placeholder is overwritten
            // once the branches below finish.
            long pos_namelistsize = stream.Position;
            stream.Write(BitConverter.GetBytes((Int64)0), 0, 4);
            stream.Write(BitConverter.GetBytes((int)0), 0, 4);

            // namelistcount carries the next free id, and each WriteNameList returns the id after
            // the last one it used; count is the number of entries written. The two differ because
            // stage names get negative ids and use no id. For example, a clip name at id 0 plus
            // one selected bone with three stages writes four entries (0, 1, -1001, -1002), while
            // the next id is only 2.
            int namelistcount = 0;
            int count;
            int totalcount = 0;
            // ProjectObject and FilterObject have no branch here, so their records carry a name
            // list with zero entries.
            if (obj is Character)
            {
                namelistcount = WriteNameList(stream, encoding, obj as Character, namelistcount, bones, morphs, out count);
                totalcount += count;
            }
            else if (obj is Accessory)
            {
                namelistcount = WriteNameList(stream, encoding, obj as Accessory, namelistcount, out count);
                totalcount += count;

            }
            else if (obj is CameraObject)
            {
                namelistcount = WriteNameList(stream, encoding, obj as CameraObject, namelistcount, out count);
                totalcount += count;
            }
            else if (obj is LightObject)
            {
                namelistcount = WriteNameList(stream, encoding, obj as LightObject, namelistcount, out count);
                totalcount += count;
            }
            else if (obj is EffectObject)
            {
                namelistcount = WriteNameList(stream, encoding, obj as EffectObject, namelistcount, out count);
                totalcount += count;
            }

            // Patches the placeholder with the real entry count, then returns to the end so later
            // sections are appended after the names.
            stream.Seek(pos_namelistsize, SeekOrigin.Begin);
            stream.Write(BitConverter.GetBytes((Int64)totalcount), 0, 4);
            stream.Seek(0, SeekOrigin.End);

            // Restarted at 0 so the data sections receive the same ids, in the same order, as the
            // names just written. GetBoneData and GetMorphData look their names up by these ids,
            // so each branch below must advance the id exactly as its WriteNameList counterpart
            // did.
            namelistcount = 0;
            if (obj is Character)
            {
                Character character = obj as Character;

                MotionSequence motion = character.CurrentSequence as MotionSequence;


                // Filled by WriteMotionClip with the id given to each clip, so that
                // WriteMotionBlendLink can refer to clips by id.
                Dictionary<MotionSequence, int> seqdic = new Dictionary<MotionSequence, int>();
                // Writes the root clip with parent id -1, then every section below it. The
                // returned id is the first one after the whole clip tree. That is where the IK
                // names begin in the name list, and WriteCharacterProperty writes its IK ids
                // starting there.
                namelistcount = WriteMotionClip(stream, character, motion, namelistcount, -1, bones, morphs, seqdic, startframe, endframe);
                namelistcount = WriteCharacterProperty(stream, character, namelistcount, startframe, endframe);
            }
            else if (obj is Accessory)
            {
                Accessory acc = obj as Accessory;
                for (int i = 0; i < acc.Bones.Length; i++)
                {
                    // Parent id -1 travels in the block and is read back as clip id -1, which
                    // makes GetBoneData apply the keys to the object's current sequence.
                    WriteBones(stream, obj, obj.CurrentSequence as MotionSequence, namelistcount, -1, i, startframe, endframe);
                    namelistcount++;
                }
                // The property section takes the id after the bones, the same id WriteNameList
                // gave the fixed accessory property entry.
                WriteAccessoryProperty(stream, acc, namelistcount, startframe, endframe);
                namelistcount++;
            }
            else if (obj is EffectObject)
            {
                EffectObject effect = obj as EffectObject;
                for (int i = 0; i < effect.Bones.Length; i++)
                {
                    WriteBones(stream, obj, obj.CurrentSequence as MotionSequence, namelistcount, -1, i, startframe, endframe);
                    namelistcount++;
                }
                WriteEffectProperty(stream, effect, namelistcount, startframe, endframe);
                namelistcount += (effect.propSequence.UIParameters.Count + 1);
                
            }
            else if (obj is CameraObject)
            {
                // The camera motion section gets id 0, the id of the camera name entry that its
                // stage names hang off. The property section gets id 1, which
                // GetCameraPropertyData reads but does not use.
                WriteCamera(stream, obj as CameraObject, namelistcount, 0, startframe, endframe);
                namelistcount++;
                WriteCameraProperty(stream, obj as CameraObject, namelistcount, 0, startframe, endframe);
                namelistcount++;
            }
            else if (obj is LightObject)
            {
                // A single light section at id 0; GetLightData reads the id but does not look it
                // up.
                WriteLight(stream, obj as LightObject, namelistcount, 0, startframe, endframe);
                namelistcount++;
            }
            else if (obj is ProjectObject)
            {
                // Project and filter objects each write one section at id 0, which their readers
                // read but do not look up.
                WriteProject(stream, (obj as ProjectObject), namelistcount, startframe, endframe);
                namelistcount++;
            }
            else if (obj is FilterObject)
            {
                WriteFilterProperty(stream, obj as FilterObject, namelistcount, startframe, endframe);
                namelistcount++;
            }



            // Closes the record; LoadMvdFile's section loop stops on it.
            WriteEOF(stream);

        }

        /// <summary>
        /// Writes the names of the whole clip tree of the character's sequence, then one entry per
        /// IK holding the name of its bone. The IK entries take the ids that follow the clip tree.
        /// WriteCharacterProperty later writes the same run of ids into its block, so the loader
        /// can match IK flags by bone name.
        /// </summary>
        protected static int WriteNameList(Stream stream, Encoding encoding, Character model, int startid, Dictionary<int, bool> bones, Dictionary<int, bool> morphs, out int count)
        {
            byte[] name;
            int index = startid;
            count = 0;

            MotionSequence main = model.sequence as MotionSequence;
            int c;
            index = WriteNameList(stream, encoding, model, bones, morphs, main, index, out c);
            count += c;

            //IK
            for (int i = 0; i < model.modelfile.IKList.Count; i++)
            {
                // Each entry is the id, the byte length of the name, then the name bytes, the
                // layout GetNameList reads.
                stream.Write(BitConverter.GetBytes((int)index), 0, 4);

                name = encoding.GetBytes(model.modelfile.IKList[i].Frame.Bone.Name);
                stream.Write(BitConverter.GetBytes(name.Length), 0, 4);
                stream.Write(name, 0, name.Length);

                index++;
                count++;
            }


            return index;
        }

        /// <summary>
        /// Names one clip and, recursively, its children, in the same order WriteMotionClip writes
        /// their sections: the clip name, each selected bone with its named stages, each selected
        /// morph, each child clip, and one reserved id per blend link. Returns the next free id;
        /// count also gathers the entries written by the child calls.
        /// </summary>
        protected static int WriteNameList(Stream stream, Encoding encoding, Character model, Dictionary<int, bool> bones, Dictionary<int, bool> morphs, MotionSequence seq, int startid, out int count)
        {
            byte[] name;
            int index = startid;
            count = 0;

            //clipname
            stream.Write(BitConverter.GetBytes((int)index), 0, 4);
            name = encoding.GetBytes(seq.ClipName);
            stream.Write(BitConverter.GetBytes(name.Length), 0, 4);
            stream.Write(name, 0, name.Length);
            index++;
            count++;

            //Bone
            for (int i = 0; i < model.Bones.Length; i++)
            {
                // Only indices present as keys in bones are named. This matches the filter in
                // WriteMotionClip, so the ids stay aligned.
                if (bones.ContainsKey(i))
                {
                    stream.Write(BitConverter.GetBytes((int)index), 0, 4);
                    name = encoding.GetBytes(model.Bones[i].Name);
                    stream.Write(BitConverter.GetBytes(name.Length), 0, 4);
                    stream.Write(name, 0, name.Length);
                    count++;

                    //Stage
                    for (int j = 1; j < seq.StageCount[i]; j++)
                    {
                        stream.Write(BitConverter.GetBytes((int)(-index * 1000 - j)), 0, 4);
                        name = encoding.GetBytes(seq.stageNames[i][j]);
                        stream.Write(BitConverter.GetBytes(name.Length), 0, 4);
                        stream.Write(name, 0, name.Length);
                        count++;
                    }

                    // Only the bone itself uses an id; its stage entries do not.
                    index++;
                }
            }

            //Morph
            for (int i = 0; i < model.modelfile.Morphs.Length; i++)
            {
                // Same membership test as WriteMotionClip's morph loop, so each named morph gets
                // the id its morph section will carry.
                if (morphs.ContainsKey(i))
                {
                    stream.Write(BitConverter.GetBytes((int)index), 0, 4);
                    name = encoding.GetBytes(model.modelfile.Morphs[i].Name);
                    stream.Write(BitConverter.GetBytes(name.Length), 0, 4);
                    stream.Write(name, 0, name.Length);
                    index++;
                    count++;
                }
            }

            int c;
            //child
            for (int i = 0; i < seq.motionClips.Count; i++)
            {
                // Each child continues from the id the previous one returned, mirroring the
                // recursive calls in WriteMotionClip.
                index = WriteNameList(stream, encoding, model, bones, morphs, seq.motionClips[i], index, out c);
                count += c;
            }

            //blend
            for (int i = 0; i < seq.motionBlendList.Count; i++)
            {
                index++;
            }

            return index;
        }
        /// <summary>
        /// Names every bone of the accessory with consecutive ids, followed by one fixed entry for
        /// the accessory property section. This mirrors the accessory branch of the per-object
        /// writer.
        /// </summary>
        protected static int WriteNameList(Stream stream, Encoding encoding, Accessory acc, int startid, out int count)
        {
            byte[] name;
            int index = startid;
            count = 0;
            //Bone
            for (int i = 0; i < acc.Bones.Length; i++)
            {
                stream.Write(BitConverter.GetBytes((int)index), 0, 4);
                name = encoding.GetBytes(acc.Bones[i].Name);
                stream.Write(BitConverter.GetBytes(name.Length), 0, 4);
                stream.Write(name, 0, name.Length);
                index++;
                count++;
            }

            //AccessoryProperty
            stream.Write(BitConverter.GetBytes((int)index), 0, 4);
            name = encoding.GetBytes("AccessoryProperty");
            stream.Write(BitConverter.GetBytes(name.Length), 0, 4);
            stream.Write(name, 0, name.Length);
            index++;
            count++;

            return index;
        }

        /// <summary>
        /// Names every bone, then the effect property section, then each UI parameter that
        /// WriteEffectProperty lists in its block. Parameter ids follow the property id in order,
        /// so the loop here and the one in WriteEffectProperty must skip the same value types.
        /// </summary>
        protected static int WriteNameList(Stream stream, Encoding encoding, EffectObject effect, int startid, out int count)
        {
            byte[] name;
            int index = startid;
            count = 0;
            //Bone
            for (int i = 0; i < effect.Bones.Length; i++)
            {
                stream.Write(BitConverter.GetBytes((int)index), 0, 4);
                name = encoding.GetBytes(effect.Bones[i].Name);
                stream.Write(BitConverter.GetBytes(name.Length), 0, 4);
                stream.Write(name, 0, name.Length);
                index++;
                count++;
            }

            //EffectProperty
            stream.Write(BitConverter.GetBytes((int)index), 0, 4);
            name = encoding.GetBytes("EffectProperty");
            stream.Write(BitConverter.GetBytes(name.Length), 0, 4);
            stream.Write(name, 0, name.Length);
            index++;
            count++;

            //EffectProperty UIParametor 
            for (int i = 0; i < effect.propSequence.UIParameters.Count; i++)
            {
                if (effect.propSequence.UIParameters[i].ValueType == ParamValueType.None ||
                    effect.propSequence.UIParameters[i].ValueType == ParamValueType.String)
                {
                    continue;   //文字列と型なし(行列・テクスチャ)は除く(ヘッダで数え各キーに書く真偽値・整数・実数と揃える)
                }
                stream.Write(BitConverter.GetBytes((int)index), 0, 4);
                name = encoding.GetBytes(effect.propSequence.UIParameters[i].Name);
                stream.Write(BitConverter.GetBytes(name.Length), 0, 4);
                stream.Write(name, 0, name.Length);
                index++;
                count++;
            }
            return index;
        }


        /// <summary>
        /// Writes one name for the camera and one entry per extra stage. SaveMvdFile passes 0 both
        /// here and to WriteCamera, so stage j gets the key -0*1000 - j = -j, which is exactly what
        /// GetCameraData looks up.
        /// </summary>
        protected static int WriteNameList(Stream stream, Encoding encoding, CameraObject camera, int startid, out int count)
        {
            byte[] name;
            int index = startid;
            count = 0;

            stream.Write(BitConverter.GetBytes((int)index), 0, 4);
            name = encoding.GetBytes(camera.DisplayName);
            stream.Write(BitConverter.GetBytes(name.Length), 0, 4);
            stream.Write(name, 0, name.Length);
            count++;
            //Stage
            for (int j = 1; j < camera.sequence.StageCount[0]; j++)
            {
                stream.Write(BitConverter.GetBytes((int)(-index * 1000 - j)), 0, 4);
                name = encoding.GetBytes((camera.sequence as CameraSequence).stageNames[0][j]);
                stream.Write(BitConverter.GetBytes(name.Length), 0, 4);
                stream.Write(name, 0, name.Length);
                count++;
            }
            index++;
            return index;
        }

        /// <summary>
        /// One entry holding the light's name, at the id the light section is written with.
        /// </summary>
        protected static int WriteNameList(Stream stream, Encoding encoding, LightObject light, int startid, out int count)
        {
            byte[] name;
            int index = startid;
            count = 0;

            stream.Write(BitConverter.GetBytes((int)index), 0, 4);
            name = encoding.GetBytes(light.Name);
            stream.Write(BitConverter.GetBytes(name.Length), 0, 4);
            stream.Write(name, 0, name.Length);
            index++;
            count++;

            return index;
        }

        /// <summary>
        /// Writes one bone section: BONE_ID, minor type 3, the section id, an entry size of 60, a
        /// patched entry count, and an eight-byte block. The block holds the stage count and
        /// parentID, which GetBoneData reads as the clip id. Entries go out stage by stage, each
        /// stage's keys in list order, skipping keys outside the frame range.
        /// </summary>
        protected static void WriteBones(Stream stream, ModelObject model, MotionSequence seq, int id, int parentID, int boneindex, long startframe, long endframe)
        {
            stream.Write(BitConverter.GetBytes((Int16)0x10), 0, 1); //bones
            stream.Write(BitConverter.GetBytes((Int16)0x03), 0, 1); //minor type

            stream.Write(BitConverter.GetBytes((int)id), 0, 4);

            // One entry is 4 stage + 8 frame + 12 position + 16 quaternion + 16 interpolation + 4
            // flag bytes = 60. For minor types 1 to 3, GetBoneData skips anything declared past
            // 60.
            stream.Write(BitConverter.GetBytes((int)60), 0, 4); //parameter size

            // Placeholder for the key count, which is only known after filtering by frame range.
            long pos_count = stream.Position;
            stream.Write(BitConverter.GetBytes((int)0), 0, 4);

            stream.Write(BitConverter.GetBytes((int)8), 0, 4);

            MotionFrameData frame;

            int count = 0;

            // Number of stage lists for this bone. The loader adds stages 1 up to this count minus
            // one before reading keys.
            stream.Write(BitConverter.GetBytes(seq.motiondata[boneindex].Count), 0, 4);
            stream.Write(BitConverter.GetBytes(parentID), 0, 4);

            for (int i = 0; i < seq.motiondata[boneindex].Count; i++)
            {
                for(int j=0;j<seq.motiondata[boneindex][i].Count;j++)
                {
                    frame = seq.motiondata[boneindex][i][j];
                    if (frame.frameNumber < startframe || frame.frameNumber > endframe) continue;

                    // The stage index is stored with each key. GetBoneData adds stages until the
                    // list is long enough and files the key there.
                    stream.Write(BitConverter.GetBytes(i), 0, 4);
                    // Stored relative to startframe as a full eight-byte value; the loader
                    // multiplies it by its rate and adds its own base frame.
                    stream.Write(BitConverter.GetBytes((long)(frame.frameNumber - startframe)), 0, 8);
                    stream.Write(BitConverter.GetBytes(frame.position.X), 0, 4);
                    stream.Write(BitConverter.GetBytes(frame.position.Y), 0, 4);
                    stream.Write(BitConverter.GetBytes(frame.position.Z), 0, 4);
                    stream.Write(BitConverter.GetBytes(frame.quaternion.X), 0, 4);
                    stream.Write(BitConverter.GetBytes(frame.quaternion.Y), 0, 4);
                    stream.Write(BitConverter.GetBytes(frame.quaternion.Z), 0, 4);
                    stream.Write(BitConverter.GetBytes(frame.quaternion.W), 0, 4);
                    // Casting to byte keeps the low eight bits, so each control point coordinate
                    // is stored in 0..255; a value of 300 would become 44. For minor types below
                    // 4, the loader reads these bytes back one per value.
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interpolXA.X), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interpolXA.Y), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interpolXB.X), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interpolXB.Y), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interpolYA.X), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interpolYA.Y), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interpolYB.X), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interpolYB.Y), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interpolZA.X), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interpolZA.Y), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interpolZB.X), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interpolZB.Y), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interpolRA.X), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interpolRA.Y), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interpolRB.X), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interpolRB.Y), 0, 1);
                    // bSpline, physics and two zero bytes form the four-byte group GetBoneData
                    // reads at once. It takes byte 0 and, for minor type 3 and up, byte 1.
                    stream.Write(BitConverter.GetBytes(frame.bSpline), 0, 1);
                    stream.Write(BitConverter.GetBytes(frame.physics), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(0)), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(0)), 0, 1);
                    count++;
                }
            }

            // Seeks back to the placeholder, writes the number of keys actually written, and
            // returns to the end of the stream.
            stream.Seek(pos_count, SeekOrigin.Begin);
            stream.Write(BitConverter.GetBytes((int)count), 0, 4);
            stream.Seek(0, SeekOrigin.End);

        }

        /// <summary>
        /// Writes one model property section. Its block lists the IK count, the ids of the IK name
        /// entries and the related-list count. Each entry holds the frame, five flags, edge width,
        /// edge colour and scale, then one flag per IK and twelve bytes per related entry. Returns
        /// id advanced by the number of IKs, so the caller continues after the IK names.
        /// </summary>
        protected static int WriteCharacterProperty(Stream stream, Character character, int id, long startframe, long endframe)
        {
            CharacterPropertySequence propSequence = (character as Character).propSequence;

            stream.Write(BitConverter.GetBytes((Int16)MODELPROPERTY_ID), 0, 1); //ModelProperty
            stream.Write(BitConverter.GetBytes((Int16)0x03), 0, 1); //minor type

            stream.Write(BitConverter.GetBytes((int)id), 0, 4);

            // This figure (4*6, plus one byte per IK, plus 12 per related entry) equals what
            // GetCharacterPropertyData subtracts for minor type 3. So no trailing bytes are
            // skipped when the section is read back.
            stream.Write(BitConverter.GetBytes((int)(4 * 6 + character.modelfile.IKList.Count + character.modelfile.RelatedList.Count * 12)), 0, 4); //parameter size

            long pos_count = stream.Position;
            stream.Write(BitConverter.GetBytes((int)0), 0, 4);

            // Block length: four bytes per IK id, plus the IK count and related count fields. With
            // two IKs the block is 16 bytes.
            stream.Write(BitConverter.GetBytes((int)(character.modelfile.IKList.Count * 4 + 1 * 4 + 1 * 4)), 0, 4); //1f
            stream.Write(BitConverter.GetBytes((int)character.modelfile.IKList.Count), 0, 4);	//IK

            for (int i = 0; i < character.modelfile.IKList.Count; i++)
            {
                // The section's own id and the first IK id are the same value. This run of ids
                // matches the IK entries WriteNameList appended after the clip tree.
                stream.Write(BitConverter.GetBytes((int)id), 0, 4);
                id++;
            }

            stream.Write(BitConverter.GetBytes((int)character.modelfile.RelatedList.Count), 0, 4);

            int count = 0;
            for (int i = 0; i < propSequence.propdatalist.Count; i++)
            {
                if (propSequence.propdatalist[i].FrameNumber < startframe || propSequence.propdatalist[i].FrameNumber > endframe) continue;

                stream.Write(BitConverter.GetBytes((long)(propSequence.propdatalist[i].FrameNumber - startframe)), 0, 8);
                // Five flag bytes then three zero bytes make eight bytes. GetCharacterPropertyData
                // reads the first five for minor type 1 and up and discards the rest.
                stream.Write(BitConverter.GetBytes((Int16)(propSequence.propdatalist[i].visible ? 1 : 0)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(propSequence.propdatalist[i].shadow ? 1 : 0)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(propSequence.propdatalist[i].addBlending ? 1 : 0)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(propSequence.propdatalist[i].physics ? 1 : 0)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(propSequence.propdatalist[i].physicsStillMode ? 1 : 0)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(0)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(0)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(0)), 0, 1);
                stream.Write(BitConverter.GetBytes((float)(propSequence.propdatalist[i].edgeWidth)), 0, 4);
                // Each channel is scaled to 0..255 and written as Alpha, Red, Green, Blue. The
                // loader divides the four bytes by 255 and passes them to Color4 in the same
                // order.
                stream.Write(BitConverter.GetBytes((Int16)(byte)(propSequence.propdatalist[i].edgeColor.Alpha * 255)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(byte)(propSequence.propdatalist[i].edgeColor.Red * 255)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(byte)(propSequence.propdatalist[i].edgeColor.Green * 255)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(byte)(propSequence.propdatalist[i].edgeColor.Blue * 255)), 0, 1);
                stream.Write(BitConverter.GetBytes((float)(propSequence.propdatalist[i].scale)), 0, 4);

                // One flag byte per IK, in IKList order. The loader maps them to its own IKs
                // through the names listed in the block.
                for (int j = 0; j < character.modelfile.IKList.Count; j++)
                {
                    stream.Write(BitConverter.GetBytes((Int16)(propSequence.propdatalist[i].ikEnableList[j] ? 1 : 0)), 0, 1);
                }
                // Each related entry is twelve bytes: the interpolation flag, three zero bytes,
                // the model id and the bone id.
                for (int j = 0; j < character.modelfile.RelatedList.Count; j++)
                {
                    stream.Write(BitConverter.GetBytes((Int16)(propSequence.propdatalist[i].relatedList[j].Interpol ? 1 : 0)), 0, 1);
                    stream.Write(BitConverter.GetBytes((int)(0)), 0, 3);
                    stream.Write(BitConverter.GetBytes((int)propSequence.propdatalist[i].relatedList[j].RelatedModelID), 0, 4);
                    stream.Write(BitConverter.GetBytes((int)propSequence.propdatalist[i].relatedList[j].RelatedBoneID), 0, 4);
                }

                count++;
            }

            stream.Seek(pos_count, SeekOrigin.Begin);
            stream.Write(BitConverter.GetBytes((int)count), 0, 4);
            stream.Seek(0, SeekOrigin.End);

            return id;
        }

        /// <summary>
        /// Writes one morph section: MORPH_ID, minor type 1, and 16 bytes per key (frame, weight,
        /// four interpolation bytes). A four-byte block holds parentID, which GetMorphData reads as
        /// the clip id for minor type 1 and up.
        /// </summary>
        protected static void WriteMorph(Stream stream, Character model, MotionSequence seq, int id, int parentID, int morphindex, long startframe, long endframe)
        {
            stream.Write(BitConverter.GetBytes((Int16)0x20), 0, 1); //morph
            stream.Write(BitConverter.GetBytes((Int16)0x01), 0, 1); //minor type

            stream.Write(BitConverter.GetBytes((int)id), 0, 4);

            stream.Write(BitConverter.GetBytes((int)16), 0, 4); //parameter size

            long pos_count = stream.Position;
            stream.Write(BitConverter.GetBytes((int)0), 0, 4);

            stream.Write(BitConverter.GetBytes((int)4), 0, 4);
            stream.Write(BitConverter.GetBytes((int)parentID), 0, 4);

            MorphFrameData frame;

            int count = 0;

            for (int i = 0; i < seq.morphdata[morphindex].Count; i++)
            {
                frame = seq.morphdata[morphindex][i];

                if (frame.frameNumber < startframe || frame.frameNumber > endframe) continue;

                stream.Write(BitConverter.GetBytes((long)(frame.FrameNumber - startframe)), 0, 8);
                stream.Write(BitConverter.GetBytes(frame.weight), 0, 4);
                stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interpolA.X), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interpolA.Y), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interpolB.X), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interpolB.Y), 0, 1);
                count++;
            }

            stream.Seek(pos_count, SeekOrigin.Begin);
            stream.Write(BitConverter.GetBytes((int)count), 0, 4);
            stream.Seek(0, SeekOrigin.End);

        }

        /// <summary>
        /// Writes the section for one clip, then, with this clip's id as parent: a bone section per
        /// selected bone, a morph section per selected morph, each child clip recursively, and each
        /// blend link. Every section takes the next id, in the same order the MotionSequence
        /// overload of WriteNameList names them. Returns the next free id.
        /// </summary>
        protected static int WriteMotionClip(Stream stream, Character model, MotionSequence seq, int id, int parentID, Dictionary<int, bool> bones, Dictionary<int, bool> morphs, Dictionary<MotionSequence, int> seqdic, long startframe, long endframe)
        {
            stream.Write(BitConverter.GetBytes((Int16)MOTIONCLIP_ID), 0, 1); //motionclip
            stream.Write(BitConverter.GetBytes((Int16)0x01), 0, 1); //minor type

            stream.Write(BitConverter.GetBytes((int)id), 0, 4);

            // The declared size is not used by GetMotionClipData, which reads the record field by
            // field.
            stream.Write(BitConverter.GetBytes((int)(36 + 8 * seq.TimeWarpPointList.Count)), 0, 4); //parameter size

            // Entry count: a clip section holds one record.
            stream.Write(BitConverter.GetBytes((Int32)(1)), 0, 4);

            // Block of eight bytes: the parent id, then the Mute byte and three zero bytes.
            // GetMotionClipData reads the byte at offset 4 and passes it to AddMotionClip as the
            // visible argument.
            stream.Write(BitConverter.GetBytes((int)8), 0, 4);

            stream.Write(BitConverter.GetBytes((int)parentID), 0, 4);

            stream.Write(BitConverter.GetBytes(seq.Mute), 0, 1);
            stream.Write(BitConverter.GetBytes((Int16)0), 0, 1);
            stream.Write(BitConverter.GetBytes((Int16)0), 0, 1);
            stream.Write(BitConverter.GetBytes((Int16)0), 0, 1);

            // Record fields, in the exact order GetMotionClipData reads them.
            stream.Write(BitConverter.GetBytes(seq.TrackIndex), 0, 4);
            stream.Write(BitConverter.GetBytes(seq.StartClipFrame), 0, 4);
            stream.Write(BitConverter.GetBytes(seq.ClipFrameLength), 0, 4);
            stream.Write(BitConverter.GetBytes(seq.Repeat), 0, 4);
            stream.Write(BitConverter.GetBytes(seq.MotionWeight), 0, 4);
            stream.Write(BitConverter.GetBytes(seq.Scale), 0, 4);
            stream.Write(BitConverter.GetBytes((int)seq.TimeWarpSplineType), 0, 4);
            stream.Write(BitConverter.GetBytes(seq.TimeWarpPointList.Count), 0, 4);

            for (int i = 0; i < seq.TimeWarpPointList.Count; i++)
            {
                stream.Write(BitConverter.GetBytes(seq.TimeWarpPointList[i].X), 0, 4);
                stream.Write(BitConverter.GetBytes(seq.TimeWarpPointList[i].Y), 0, 4);
            }

            // From here on this clip is the parent of everything written under it. It is
            // registered in seqdic before its children are written, so blend links, which come
            // last, can find both it and its children.
            parentID = id;
            seqdic.Add(seq, id);

            id++;
            for (int i = 0; i < model.Bones.Length; i++)
            {
                if (bones.ContainsKey(i))
                {
                    WriteBones(stream, model, seq, id, parentID, i, startframe, endframe);
                    id++;
                }
            }

            for (int i = 0; i < model.modelfile.Morphs.Length; i++)
            {
                if (morphs.ContainsKey(i))
                {
                    WriteMorph(stream, model, seq, id, parentID, i, startframe, endframe);
                    id++;
                }

            }

            for (int i = 0; i < seq.motionClips.Count; i++)
            {
                // Only the root clip is trimmed and shifted. Child clips are written with range 0
                // to long.MaxValue, so all their keys are kept at their own frame numbers.
                id = WriteMotionClip(stream, model, seq.motionClips[i], id, parentID, bones, morphs, seqdic, 0, long.MaxValue);
            }

            for (int i = 0; i < seq.motionBlendList.Count; i++)
            {
                // Blend links are written after all children, so seqdic already holds the ids of
                // clips written earlier in the record.
                id = WriteMotionBlendLink(stream, seq.motionBlendList[i], id, parentID, seqdic);
            }

            return id;
        }

        /// <summary>
        /// Writes one blend link section with a four-byte block holding parentID. The record
        /// follows: the ids of the two linked clips, the spline type, the point count and the
        /// points. Returns id plus one.
        /// </summary>
        protected static int WriteMotionBlendLink(Stream stream, MotionBlendLink link, int id, int parentID, Dictionary<MotionSequence, int> seqdic)
        {
            stream.Write(BitConverter.GetBytes((Int16)MOTIONBLEND_ID), 0, 1); //motionblend
            stream.Write(BitConverter.GetBytes((Int16)0x01), 0, 1); //minor type

            stream.Write(BitConverter.GetBytes((int)id), 0, 4);

            stream.Write(BitConverter.GetBytes((int)(16 + 8 * link.pointlist.Length)), 0, 4); //parameter size

            stream.Write(BitConverter.GetBytes((Int32)(1)), 0, 4);

            stream.Write(BitConverter.GetBytes((int)4), 0, 4);

            stream.Write(BitConverter.GetBytes((int)parentID), 0, 4);

            int id_A;
            int id_B;
            // Both clips must have been written earlier in this record to have an id in seqdic.
            if (seqdic.TryGetValue(link.SequenceA, out id_A) && seqdic.TryGetValue(link.SequenceB, out id_B))
            {
                stream.Write(BitConverter.GetBytes((int)id_A), 0, 4);
                stream.Write(BitConverter.GetBytes((int)id_B), 0, 4);

                stream.Write(BitConverter.GetBytes((int)link.SplineType), 0, 4);
                stream.Write(BitConverter.GetBytes(link.pointlist.Length), 0, 4);

                for (int i = 0; i < link.pointlist.Length; i++)
                {
                    stream.Write(BitConverter.GetBytes((float)link.pointlist[i].X), 0, 4);
                    stream.Write(BitConverter.GetBytes((float)link.pointlist[i].Y), 0, 4);
                }
            }
            else
            {
                stream.Write(BitConverter.GetBytes((int)-1), 0, 4);
                stream.Write(BitConverter.GetBytes((int)-1), 0, 4);
                stream.Write(BitConverter.GetBytes((int)-1), 0, 4);
                for (int i = 0; i < link.pointlist.Length; i++)
                {
                    stream.Write(BitConverter.GetBytes((float)0), 0, 4);
                    stream.Write(BitConverter.GetBytes((float)0), 0, 4);
                }
            }

            id++;
            return id;
        }

        /// <summary>
        /// Writes the accessory property section: minor type 0, no block, and 28 bytes per key.
        /// Each key holds the frame, four flag bytes, scale, alpha, and the first related entry's
        /// model id and bone id. Only relatedList[0] is stored.
        /// </summary>
        protected static void WriteAccessoryProperty(Stream stream, Accessory acc, int id, long startframe, long endframe)
        {
            stream.Write(BitConverter.GetBytes((Int16)ACCESSORYPROPERTY_ID), 0, 1); //1f
            stream.Write(BitConverter.GetBytes((Int16)0x00), 0, 1); //1f
            stream.Write(BitConverter.GetBytes((int)id), 0, 4);
            stream.Write(BitConverter.GetBytes((int)28), 0, 4);

            long pos_count = stream.Position;
            stream.Write(BitConverter.GetBytes((int)0), 0, 4);

            stream.Write(BitConverter.GetBytes((int)0), 0, 4);

            AccessoryPropertySequence propSequence = acc.propSequence;

            int count = 0;
            AccessoryPropertyData frame;
            
            for (int i = 0; i < propSequence.propdatalist.Count; i++)
            {
                frame = propSequence.propdatalist[i];
                if (frame.FrameNumber < startframe || frame.FrameNumber > endframe) continue;

                stream.Write(BitConverter.GetBytes((long)(frame.FrameNumber - startframe)), 0, 8);
                stream.Write(BitConverter.GetBytes((Int16)(frame.visible ? 1 : 0)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(frame.shadow ? 1 : 0)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(frame.addBlending ? 1 : 0)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(frame.relatedList[0].Interpol ? 1 : 0)), 0, 1);
                stream.Write(BitConverter.GetBytes((float)frame.scale), 0, 4);
                stream.Write(BitConverter.GetBytes((float)frame.alpha), 0, 4);
                stream.Write(BitConverter.GetBytes((int)frame.relatedList[0].RelatedModelID), 0, 4);
                stream.Write(BitConverter.GetBytes((int)frame.relatedList[0].RelatedBoneID), 0, 4);

                count++;
            }

            stream.Seek(pos_count, SeekOrigin.Begin);
            stream.Write(BitConverter.GetBytes((int)count), 0, 4);
            stream.Seek(0, SeekOrigin.End);
        }

        /// <summary>
        /// Writes the camera motion section for stage list boneindex: minor type 3, a four-byte
        /// block holding the stage count, and 64 bytes per key. Keys are filed by stage as in
        /// WriteBones.
        /// </summary>
        protected static void WriteCamera(Stream stream, CameraObject camera, int id, int boneindex, long startframe, long endframe)
        {
            CameraSequence seq = camera.sequence as CameraSequence;
            

            stream.Write(BitConverter.GetBytes((Int16)0x60), 0, 1); //Camera
            stream.Write(BitConverter.GetBytes((Int16)0x03), 0, 1); //minor type

            stream.Write(BitConverter.GetBytes((int)id), 0, 4);

            // 4 stage + 8 frame + 4 radius + 12 position + 12 rotation + 4 fov + 1 spline + 3
            // padding + 16 interpolation = 64. This is the size GetCameraData expects for minor
            // types up to 3.
            stream.Write(BitConverter.GetBytes((int)0x40), 0, 4); //parameter size

            long pos_count = stream.Position;
            stream.Write(BitConverter.GetBytes((int)0), 0, 4);

            stream.Write(BitConverter.GetBytes((int)0x04), 0, 4);

            stream.Write(BitConverter.GetBytes(seq.motiondata[boneindex].Count), 0, 4);

            int count = 0;

            for (int i = 0; i < seq.motiondata[boneindex].Count; i++)
            {
                for (int j = 0; j < seq.motiondata[boneindex][i].Count; j++)
                {
                    CameraFrameData frame = seq.motiondata[boneindex][i][j];

                    if (frame.frameNumber < startframe || frame.frameNumber > endframe) continue;

                    stream.Write(BitConverter.GetBytes(i), 0, 4);
                    stream.Write(BitConverter.GetBytes((long)(frame.FrameNumber - startframe)), 0, 8);
                    stream.Write(BitConverter.GetBytes(frame.radius), 0, 4);
                    stream.Write(BitConverter.GetBytes(frame.position.X), 0, 4);
                    stream.Write(BitConverter.GetBytes(frame.position.Y), 0, 4);
                    stream.Write(BitConverter.GetBytes(frame.position.Z), 0, 4);
                    stream.Write(BitConverter.GetBytes(frame.rotate.X), 0, 4);
                    stream.Write(BitConverter.GetBytes(frame.rotate.Y), 0, 4);
                    stream.Write(BitConverter.GetBytes(frame.rotate.Z), 0, 4);
                    stream.Write(BitConverter.GetBytes(frame.fov), 0, 4);
                    // The spline flag and three zero bytes are read back only for minor type 3 and
                    // above.
                    stream.Write(BitConverter.GetBytes(frame.spline), 0, 1);
                    stream.Write(BitConverter.GetBytes((int)(0)), 0, 3);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interopMoveA.X), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interopMoveA.Y), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interopMoveB.X), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interopMoveB.Y), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interopRoteA.X), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interopRoteA.Y), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interopRoteB.X), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interopRoteB.Y), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interopDistA.X), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interopDistA.Y), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interopDistB.X), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interopDistB.Y), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interopFovA.X), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interopFovA.Y), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interopFovB.X), 0, 1);
                    stream.Write(BitConverter.GetBytes((Int16)(byte)frame.interopFovB.Y), 0, 1);

                    count++;
                }
            }

            stream.Seek(pos_count, SeekOrigin.Begin);
            stream.Write(BitConverter.GetBytes((int)count), 0, 4);
            stream.Seek(0, SeekOrigin.End);

        }

        /// <summary>
        /// Writes the camera property section: minor type 2, no block, and 32 bytes per key. Each
        /// key holds the frame, enable, perspective, alpha, effect flag, dynamic FOV flag, rate and
        /// coefficient, then the related model and bone ids. GetCameraPropertyData reads the two
        /// ids only for minor type 2.
        /// </summary>
        protected static void WriteCameraProperty(Stream stream, CameraObject camera, int id, int boneindex, long startframe, long endframe)
        {
            CameraPropertySequence seq = camera.propSequence;

            stream.Write(BitConverter.GetBytes((Int16)CAMERAPROPERTY_ID), 0, 1); //CameraProperty
            stream.Write(BitConverter.GetBytes((Int16)0x02), 0, 1); //minor type

            stream.Write(BitConverter.GetBytes((int)id), 0, 4);

            stream.Write(BitConverter.GetBytes((int)32), 0, 4); //parameter size

            long pos_count = stream.Position;
            stream.Write(BitConverter.GetBytes((int)0), 0, 4);

            stream.Write(BitConverter.GetBytes((int)0), 0, 4);

            int count = 0;

            for (int i = 0; i < seq.propdatalist.Count; i++)
            {
                if (seq.propdatalist[i].FrameNumber < startframe || seq.propdatalist[i].FrameNumber > endframe) continue;

                stream.Write(BitConverter.GetBytes((long)(seq.propdatalist[i].FrameNumber - startframe)), 0, 8);
                stream.Write(BitConverter.GetBytes((Int16)(seq.propdatalist[i].Enable ? 1 : 0)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(seq.propdatalist[i].Perspective ? 1 : 0)), 0, 1);
                stream.Write(BitConverter.GetBytes((float)(seq.propdatalist[i].Alpha)), 0, 4);
                stream.Write(BitConverter.GetBytes((Int16)(seq.propdatalist[i].EnableEffect ? 1 : 0)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(seq.propdatalist[i].DynamicFov ? 1 : 0)), 0, 1);
                stream.Write(BitConverter.GetBytes((float)(seq.propdatalist[i].DynamicFovRate)), 0, 4);
                stream.Write(BitConverter.GetBytes((float)(seq.propdatalist[i].DynamicFovCoefficient)), 0, 4);

                stream.Write(BitConverter.GetBytes((int)(seq.propdatalist[i].RelatedModelID)), 0, 4);
                stream.Write(BitConverter.GetBytes((int)(seq.propdatalist[i].RelatedBoneID)), 0, 4);

                count++;
            }

            stream.Seek(pos_count, SeekOrigin.Begin);
            stream.Write(BitConverter.GetBytes((int)count), 0, 4);
            stream.Seek(0, SeekOrigin.End);
        }

        /// <summary>
        /// Writes the light section with minor type 1 and no block. Each light key goes out with
        /// its position, RGB as floats, and an enable flag taken from the property key at or near
        /// the same frame. Light motion and light properties therefore travel as one entry.
        /// </summary>
        protected static void WriteLight(Stream stream, LightObject light, int id, int boneindex, long startframe, long endframe)
        {
            LightSequence seq = light.CurrentSequence as LightSequence;
            LightPropertyData propdata;
            LightPropertySequence propseq = light.propSequence;

            stream.Write(BitConverter.GetBytes((Int16)0x70), 0, 1); //LightProperty
            stream.Write(BitConverter.GetBytes((Int16)0x01), 0, 1); //minor type

            stream.Write(BitConverter.GetBytes((int)id), 0, 4);

            stream.Write(BitConverter.GetBytes((int)24), 0, 4); //parameter size

            long pos_count = stream.Position;
            stream.Write(BitConverter.GetBytes((int)0), 0, 4);

            stream.Write(BitConverter.GetBytes((int)0), 0, 4);

            int count = 0;

            int j;

            for (int i = 0; i < seq.motiondata[boneindex][0].Count; i++)
            {
                LightFrameData frame = seq.motiondata[boneindex][0][i];

                if (frame.frameNumber < startframe || frame.frameNumber > endframe) continue;

                // If the index found holds a property key at the same frame, that key is used.
                // Otherwise a new property is built for this frame, carrying that key's Enable
                // value. A negative index gives an enabled property.
                j = Sequencer.GetFrameNumber(propseq.propdatalist, frame.FrameNumber);

                if (j >= 0)
                {
                    if (propseq.propdatalist[j].FrameNumber == frame.FrameNumber)
                    {
                        propdata = propseq.propdatalist[j];
                    }
                    else
                    {
                        propdata = new LightPropertyData(frame.ModelID, frame.FrameNumber, propseq.propdatalist[j].Enable);
                    }
                }
                else
                {
                    propdata = new LightPropertyData(frame.ModelID, frame.FrameNumber, true);
                }

                stream.Write(BitConverter.GetBytes((long)(frame.FrameNumber - startframe)), 0, 8);
                stream.Write(BitConverter.GetBytes((float)(frame.position.X)), 0, 4);
                stream.Write(BitConverter.GetBytes((float)(frame.position.Y)), 0, 4);
                stream.Write(BitConverter.GetBytes((float)(frame.position.Z)), 0, 4);
                stream.Write(BitConverter.GetBytes((float)(frame.color.Red)), 0, 4);
                stream.Write(BitConverter.GetBytes((float)(frame.color.Green)), 0, 4);
                stream.Write(BitConverter.GetBytes((float)(frame.color.Blue)), 0, 4);
                // Enable byte plus three zero bytes, read back by GetLightData for minor type 1
                // and up.
                stream.Write(BitConverter.GetBytes((Int16)(propdata.Enable ? 1 : 0)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(0)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(0)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(0)), 0, 1);
                
                count++;
            }

            stream.Seek(pos_count, SeekOrigin.Begin);
            stream.Write(BitConverter.GetBytes((int)count), 0, 4);
            stream.Seek(0, SeekOrigin.End);

        }

        /// <summary>
        /// Writes the effect property section. The block lists the id and value type of each
        /// storable UI parameter. Each key holds the 28 base bytes, followed by the parameter
        /// values in UIParameters order.
        /// </summary>
        protected static void WriteEffectProperty(Stream stream, EffectObject effect, int id, long startframe, long endframe)
        {
            int param_datasize = 0;
            int avr_param_count = 0;
            int i;
            // First pass sizes the per-key data and counts storable parameters. Types not in the
            // switch add nothing, which keeps the count equal to the number of parameters listed
            // below. Example: Float, String and Float3 give 4 + 0 + 12 = 16 bytes and a count of
            // 2.
            for (i = 0; i < effect.propSequence.UIParameters.Count; i++)
            {
                switch (effect.propSequence.UIParameters[i].ValueType)
                {
                    case ParamValueType.Boolean:
                        param_datasize += 1;
                        avr_param_count++;
                        break;
                    case ParamValueType.Int:
                        param_datasize += 4;
                        avr_param_count++;
                        break;
                    case ParamValueType.Float:
                        param_datasize += 4;
                        avr_param_count++;
                        break;
                    case ParamValueType.Float2:
                        param_datasize += 8;
                        avr_param_count++;
                        break;
                    case ParamValueType.Float3:
                        param_datasize += 12;
                        avr_param_count++;
                        break;
                    case ParamValueType.Float4:
                        param_datasize += 16;
                        avr_param_count++;
                        break;
                }
            }


            EffectPropertySequence seq = effect.propSequence;

            stream.Write(BitConverter.GetBytes((Int16)EFFECTPROPERTY_ID), 0, 1); //エフェクト
            stream.Write(BitConverter.GetBytes((Int16)0x00), 0, 1); //minor type

            stream.Write(BitConverter.GetBytes((int)id), 0, 4);

            // 28 base bytes plus the parameter data; with the example above, 44.
            stream.Write(BitConverter.GetBytes((int)(4 + 4 + 4 + 4 + 4 + 4 + 4 + param_datasize)), 0, 4); //parameter size

            long pos_count = stream.Position;
            stream.Write(BitConverter.GetBytes((int)0), 0, 4);

            // Block: the parameter count plus an id and a type per parameter, so 4 + 2*8 = 20
            // bytes for two parameters.
            stream.Write(BitConverter.GetBytes((int)(4 + avr_param_count * 8)), 0, 4);

            stream.Write(BitConverter.GetBytes((int)(avr_param_count)), 0, 4);

            // Parameter ids start right after the section's own id. This matches WriteNameList,
            // which gives the effect property name and then each parameter name in that order.
            id++;
            for (i = 0; i < effect.propSequence.UIParameters.Count; i++)
            {
                if (effect.propSequence.UIParameters[i].ValueType == ParamValueType.None ||
                    effect.propSequence.UIParameters[i].ValueType == ParamValueType.String)
                {
                    continue;   //文字列と型なし(行列・テクスチャ)は除く(ヘッダで数え各キーに書く真偽値・整数・実数と揃える)
                }
                stream.Write(BitConverter.GetBytes((int)id), 0, 4);
                stream.Write(BitConverter.GetBytes((int)effect.propSequence.UIParameters[i].ValueType), 0, 4);
                id++;
            }

            EffectPropertyData frame;

            int count = 0;

            for (i = 0; i < seq.propdatalist.Count; i++)
            {
                frame = seq.propdatalist[i];
                if (frame.frameNumber < startframe || frame.frameNumber > endframe) continue;

                stream.Write(BitConverter.GetBytes((long)(frame.FrameNumber - startframe)), 0, 8);
                stream.Write(BitConverter.GetBytes((Int16)(frame.visible ? 1 : 0)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(frame.addBlending ? 1 : 0)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(frame.shadow ? 1 : 0)), 0, 1);
                stream.Write(BitConverter.GetBytes((Int16)(frame.relatedList[0].Interpol ? 1 : 0)), 0, 1);
                stream.Write(BitConverter.GetBytes((float)frame.scale), 0, 4);
                stream.Write(BitConverter.GetBytes((float)frame.alpha), 0, 4);
                stream.Write(BitConverter.GetBytes((int)frame.relatedList[0].RelatedModelID), 0, 4);
                stream.Write(BitConverter.GetBytes((int)frame.relatedList[0].RelatedBoneID), 0, 4);

                // Values follow UIParameters order, and String or None parameters write nothing.
                // So each key's value bytes line up with the types listed in the block, and
                // GetEffectData reads them in that order.
                for (int j = 0; j < effect.propSequence.UIParameters.Count; j++)
                {
                    switch (effect.propSequence.UIParameters[j].ValueType)
                    {
                        case ParamValueType.Boolean:
                            // Booleans take one byte; every other type takes four bytes per
                            // component.
                            stream.Write(BitConverter.GetBytes((Int16)(frame.parameters[j].GetValue<bool>() ? 1 : 0)), 0, 1);
                            break;
                        case ParamValueType.Int:
                            stream.Write(BitConverter.GetBytes((int)(frame.parameters[j].GetValue<int>())), 0, 4);
                            break;
                        case ParamValueType.Float:
                            stream.Write(BitConverter.GetBytes((float)(frame.parameters[j].GetValue<float>())), 0, 4);
                            break;
                        case ParamValueType.Float2:
                            stream.Write(BitConverter.GetBytes((float)(frame.parameters[j].GetValue<Vector2>().X)), 0, 4);
                            stream.Write(BitConverter.GetBytes((float)(frame.parameters[j].GetValue<Vector2>().Y)), 0, 4);
                            break;
                        case ParamValueType.Float3:
                            stream.Write(BitConverter.GetBytes((float)(frame.parameters[j].GetValue<Vector3>().X)), 0, 4);
                            stream.Write(BitConverter.GetBytes((float)(frame.parameters[j].GetValue<Vector3>().Y)), 0, 4);
                            stream.Write(BitConverter.GetBytes((float)(frame.parameters[j].GetValue<Vector3>().Z)), 0, 4);
                            break;
                        case ParamValueType.Float4:
                            stream.Write(BitConverter.GetBytes((float)(frame.parameters[j].GetValue<Vector4>().X)), 0, 4);
                            stream.Write(BitConverter.GetBytes((float)(frame.parameters[j].GetValue<Vector4>().Y)), 0, 4);
                            stream.Write(BitConverter.GetBytes((float)(frame.parameters[j].GetValue<Vector4>().Z)), 0, 4);
                            stream.Write(BitConverter.GetBytes((float)(frame.parameters[j].GetValue<Vector4>().W)), 0, 4);
                            break;
                    }
                }

                count++;
            }

            stream.Seek(pos_count, SeekOrigin.Begin);
            stream.Write(BitConverter.GetBytes((int)count), 0, 4);
            stream.Seek(0, SeekOrigin.End);

        }

        /// <summary>
        /// Writes the project section with minor type 1, no block, and 37 bytes per key. Each key
        /// holds the frame, gravity, gravity vector, self-shadow mode, distance, depth and one
        /// noise byte.
        /// </summary>
        protected static void WriteProject(Stream stream, ProjectObject obj, int id, long startframe, long endframe)
        {
            ProjectPropertySequence propSequence = obj.propSequence as ProjectPropertySequence;

            stream.Write(BitConverter.GetBytes((Int16)PROJECT_ID), 0, 1); //1f
            stream.Write(BitConverter.GetBytes((Int16)0x01), 0, 1);
            stream.Write(BitConverter.GetBytes((int)id), 0, 4);
            stream.Write(BitConverter.GetBytes((int)(1 + 8 * 1 + 4 * 7)), 0, 4); //parameter size

            long pos_count = stream.Position;
            stream.Write(BitConverter.GetBytes((int)0), 0, 4);

            stream.Write(BitConverter.GetBytes((int)0), 0, 4);

            int count = 0;

            for (int i = 0; i < propSequence.propdatalist.Count; i++)
            {
                ProjectPropertyData frame = propSequence.propdatalist[i];

                if (frame.frameNumber < startframe || frame.frameNumber > endframe) continue;


                stream.Write(BitConverter.GetBytes((long)(frame.FrameNumber - startframe)), 0, 8);
                stream.Write(BitConverter.GetBytes(frame.Gravity), 0, 4);
                stream.Write(BitConverter.GetBytes(frame.GravityVector.X), 0, 4);
                stream.Write(BitConverter.GetBytes(frame.GravityVector.Y), 0, 4);
                stream.Write(BitConverter.GetBytes(frame.GravityVector.Z), 0, 4);
                stream.Write(BitConverter.GetBytes((int)frame.SelfShadowMode), 0, 4);
                stream.Write(BitConverter.GetBytes(frame.SelfShadowDistance), 0, 4);
                stream.Write(BitConverter.GetBytes(frame.SelfShadowDeep), 0, 4);
                // GetProjectData sets Noise only when this byte is exactly 1.
                if (frame.Noise == true)
                {
                    stream.Write(BitConverter.GetBytes((Int16)1), 0, 1);
                }
                else
                {
                    stream.Write(BitConverter.GetBytes((Int16)0), 0, 1);
                }

                count++;
            }

            stream.Seek(pos_count, SeekOrigin.Begin);
            stream.Write(BitConverter.GetBytes((int)count), 0, 4);
            stream.Seek(0, SeekOrigin.End);
        }

        /// <summary>
        /// Writes the filter section. Every key is written with the same number of tone-curve point
        /// slots, the largest point count found in the sequence, so entries keep a fixed size. The
        /// real count goes into each entry, and unused slots are padded with zeros.
        /// </summary>
        protected static void WriteFilterProperty(Stream stream, FilterObject obj, int id, long startframe, long endframe)
        {
            FilterPropertySequence propSequence = obj.propSequence as FilterPropertySequence;

            int pointcount = 0;
            int i;
            // The maximum covers every key, including those outside the frame range.
            for (i = 0; i < propSequence.propdatalist.Count; i++)
            {
                if (pointcount < propSequence.propdatalist[i].ToneCurveControlPoints.Count)
                {
                    pointcount = propSequence.propdatalist[i].ToneCurveControlPoints.Count;
                }
            }

            stream.Write(BitConverter.GetBytes((Int16)FILTER_ID), 0, 1); //1f
            stream.Write(BitConverter.GetBytes((Int16)0x00), 0, 1);
            stream.Write(BitConverter.GetBytes((int)id), 0, 4);
            // 8 frame bytes, plus 40 bytes for type, interpolation flag, fade colour, fade value,
            // HSV and point count, plus 8 per point slot. With 5 slots this is 88.
            stream.Write(BitConverter.GetBytes((int)(1 * 8 + 10 * 4 + 8 * pointcount)), 0, 4);

            long pos_count = stream.Position;
            stream.Write(BitConverter.GetBytes((int)0), 0, 4);


            // Block holds the slot count, which GetFilterPropertyData reads back as chunk.
            stream.Write(BitConverter.GetBytes((int)(4)), 0, 4);

            stream.Write(BitConverter.GetBytes((int)pointcount), 0, 4);

            int count = 0;
            for (i = 0; i < propSequence.propdatalist.Count; i++)
            {
                FilterPropertyData frame = propSequence.propdatalist[i];

                if (frame.frameNumber < startframe || frame.frameNumber > endframe) continue;

                stream.Write(BitConverter.GetBytes((long)(frame.FrameNumber - startframe)), 0, 8);
                stream.Write(BitConverter.GetBytes((int)frame.FilterType), 0, 4);
                stream.Write(BitConverter.GetBytes((Int32)(frame.Interpolation ? 1 : 0)), 0, 4);

                stream.Write(BitConverter.GetBytes((float)frame.FadeColor.Red), 0, 4);
                stream.Write(BitConverter.GetBytes((float)frame.FadeColor.Green), 0, 4);
                stream.Write(BitConverter.GetBytes((float)frame.FadeColor.Blue), 0, 4);
                stream.Write(BitConverter.GetBytes((float)frame.FadeValue), 0, 4);

                stream.Write(BitConverter.GetBytes((float)frame.HValue), 0, 4);
                stream.Write(BitConverter.GetBytes((float)frame.SValue), 0, 4);
                stream.Write(BitConverter.GetBytes((float)frame.VValue), 0, 4);

                

                // Example: with 5 slots, a key with 3 points writes 3, then its 3 points, then 2
                // pairs of zeros. The loader keeps only the first 3.
                stream.Write(BitConverter.GetBytes((int)frame.ToneCurveControlPoints.Count), 0, 4);

                for (int j = 0; j < pointcount; j++)
                {
                    if (j < frame.ToneCurveControlPoints.Count)
                    {
                        stream.Write(BitConverter.GetBytes((float)frame.ToneCurveControlPoints[j].X), 0, 4);
                        stream.Write(BitConverter.GetBytes((float)frame.ToneCurveControlPoints[j].Y), 0, 4);
                    }
                    else
                    {
                        stream.Write(BitConverter.GetBytes((float)0), 0, 4);
                        stream.Write(BitConverter.GetBytes((float)0), 0, 4);
                    }
                }

                count++;
            }

            stream.Seek(pos_count, SeekOrigin.Begin);
            stream.Write(BitConverter.GetBytes((int)count), 0, 4);
            stream.Seek(0, SeekOrigin.End);
        }


        /// <summary>
        /// EOF_ID and a zero minor-type byte. The section loop reads them as an ordinary two-byte
        /// section header.
        /// </summary>
        protected static void WriteEOF(Stream stream)
        {
            stream.Write(BitConverter.GetBytes((Int16)0xff), 0, 1); //EOF
            stream.Write(BitConverter.GetBytes((Int16)0x00), 0, 1); //none
        }
        #endregion セーブ系


        #region ロード系
        /// <summary>
        /// Loads a multi-object stream. It checks the header, skips the file-level rate and picks
        /// the text encoding. Then, for each record, it reads the record's name and loads the
        /// record into the dictionary entry with that name, or into a new DummyObject when no entry
        /// matches. Per-record results are not checked. Returns true once fewer than four bytes
        /// remain, and keyfps holds whatever the last record's load left in it.
        /// </summary>
        public static bool LoadMvdFile(Stream stream, Dictionary<string, ModelObject> objlist, long startframe, bool ismpjfile, out float keyfps)
        {
            keyfps = 30.0f;
            byte[] tmp = new byte[30];
            if (stream.Read(tmp, 0, 30) != 30) return false;
            if (DataFile.GetString(tmp, 0, 30) != Header) return false;

            // File-level key rate; SaveMvdFile writes 1.0 here and it is not used.
            if (stream.Read(tmp, 0, 4) != 4) return false;

            if (stream.Read(tmp, 0, 1) != 1) return false;

            Encoding encoding;

            // 0 selects UTF-16 (Encoding.Unicode, little-endian). Any other value, including the 1
            // SaveMvdFile writes, selects UTF-8.
            switch (tmp[0])
            {
                case 0x00:
                    encoding = Encoding.Unicode;
                    break;
                case 0x01:
                    encoding = Encoding.UTF8;
                    break;
                default:
                    encoding = Encoding.UTF8;
                    break;
            }

            int blocklen;
            string str;
            // The loop ends when fewer than four bytes remain for the next record's name length. A
            // partial name or a failed IsReadable returns false at once.
            while (stream.Read(tmp, 0, 4) == 4)
            {
                blocklen = BitConverter.ToInt32(tmp, 0);
                // IsReadable rejects negative lengths and lengths beyond the stream's end before
                // any buffer is allocated.
                if (!IsReadable(stream, blocklen)) return false;
                byte[] namebyte = new byte[blocklen];
                if (stream.Read(namebyte, 0, blocklen) != blocklen) return false;

                str = encoding.GetString(namebyte);

                if (objlist.ContainsKey(str))
                {
                    LoadMvdFile(stream, encoding, objlist[str], startframe, ismpjfile, out keyfps);
                }
                else
                {
                    // Records whose names are not in objlist are parsed against a new DummyObject
                    // instead.
                    LoadMvdFile(stream, encoding, new DummyObject(), startframe, ismpjfile, out keyfps);

                }

            }

            return true;
        }

        /// <summary>
        /// Loads a stream holding one record into obj, whatever its stored name, and returns that
        /// name in modelname (null if reading stops before the name). Returns false on a header
        /// mismatch or short read; otherwise returns the inner loader's result.
        /// </summary>
        public static bool LoadMvdFile(Stream stream, ModelObject obj, long startframe, bool ismpjfile, out string modelname, out float keyfps)
        {
            modelname = null;
            keyfps = 30.0f;
            byte[] tmp = new byte[30];
            if (stream.Read(tmp, 0, 30) != 30) return false;
            if (DataFile.GetString(tmp, 0, 30) != Header) return false;

            if (stream.Read(tmp, 0, 4) != 4) return false;

            if (stream.Read(tmp, 0, 1) != 1) return false;

            Encoding encoding;

            switch (tmp[0])
            {
                case 0x00:
                    encoding = Encoding.Unicode;
                    break;
                case 0x01:
                    encoding = Encoding.UTF8;
                    break;
                default:
                    encoding = Encoding.UTF8;
                    break;
            }

            // Length of the record's first name, which becomes modelname.
            if (stream.Read(tmp, 0, 4) != 4) return false;
            int blocklen = BitConverter.ToInt32(tmp, 0);
            if (!IsReadable(stream, blocklen)) return false;
            tmp = new byte[blocklen];
            if (stream.Read(tmp, 0, blocklen) != blocklen) return false;

            modelname = encoding.GetString(tmp);

            return LoadMvdFile(stream, encoding, obj, startframe, ismpjfile, out keyfps);
        }

        /// <summary>
        /// Reads one object record after its first name: the second name, the key frame rate, an
        /// optional extra block, then sections until EOF_ID or the end of the stream. namelist and
        /// clipdic live for the whole record. So the name list must come before any section that
        /// looks up names, and a clip section must come before the bone, morph and blend sections
        /// that refer to its id.
        /// </summary>
        protected static bool LoadMvdFile(Stream stream, Encoding encoding, ModelObject obj, long startframe, bool ismpjfile, out float keyfps)
        {
            keyfps = 30.0f;
            int blocklen;
            byte[] tmp = new byte[30];
            Dictionary<int, string> namelist = new Dictionary<int, string>();
            Dictionary<int, MotionSequence> clipdic = new Dictionary<int, MotionSequence>();
            
            // Length and bytes of the record's second name, which the reader only moves past.
            if (stream.Read(tmp, 0, 4) != 4) return false;
            blocklen = BitConverter.ToInt32(tmp, 0);
            if (!IsReadable(stream, blocklen)) return false;
            tmp = new byte[blocklen];
            if (stream.Read(tmp, 0, blocklen) != blocklen) return false;
            encoding.GetString(tmp);

            tmp = new byte[8];

            if (stream.Read(tmp, 0, 4) != 4) return false;
            // Per-record key frame rate, written by SaveMvdFile as the FPS at save time.
            keyfps = BitConverter.ToSingle(tmp, 0);

            if (stream.Read(tmp, 0, 4) != 4) return false;
            // Optional extra block; skipped when its length is positive.
            blocklen = BitConverter.ToInt32(tmp, 0);

            if (blocklen > 0)
            {
                if (!IsReadable(stream, blocklen)) return false;
                tmp = new byte[blocklen];
                if (stream.Read(tmp, 0, blocklen) != blocklen) return false;
            }

            byte id;
            byte type;

            bool isend = false;

            // Rescales stored frame numbers to the running rate. FPS 60 and keyfps 30 give 2.0, so
            // a stored frame 15 lands 30 frames after the start.
            float fpsrate = (float)(SystemController.FPS / keyfps);
            
            // Rejected before any section is read, since every reader bases its frame numbers on
            // MotionStartFrame_tmp.
            if (obj.CurrentSequence == null) return false;
            // Every reader adds this base to stored frame numbers, which places the loaded keys
            // starting at startframe.
            obj.CurrentSequence.MotionStartFrame_tmp = startframe;
            do
            {
                if (stream.Read(tmp, 0, 1) != 1) return false;
                id = tmp[0];
                if (stream.Read(tmp, 0, 1) != 1) return false;
                type = tmp[0];

                switch (id)
                {
                    // A later name-list section replaces the dictionary instead of extending it.
                    case NAMELIST_ID:
                        namelist = GetNameList(stream, encoding);
                        break;
                    case BONE_ID:
                        if (obj is Character || obj is Accessory || obj is EffectObject)
                        {
                            // Bone sections are only read once a name list has arrived.
                            if (namelist.Count > 0)
                            {
                                GetBoneData(stream, obj, namelist, clipdic, fpsrate, type, ismpjfile);
                            }
                        }
                        break;
                    case MORPH_ID:
                        if(obj is Character)
                        {
                            GetMorphData(stream, obj, namelist, clipdic, fpsrate, type, ismpjfile);
                        }
                        break;
                    case MODELPROPERTY_ID:
                        if (obj is Character)
                        {
                            GetCharacterPropertyData(stream, obj as Character, namelist, fpsrate, type, ismpjfile);
                        }
                        break;
                    case MOTIONCLIP_ID:
                        if (obj is Character)
                        {
                            GetMotionClipData(stream, ((obj as Character).CurrentSequence as MotionSequence), namelist, clipdic, fpsrate, type);
                        }
                        break;
                    case MOTIONBLEND_ID:
                        if (obj is Character)
                        {
                            GetMotionBlendLinkData(stream, ((obj as Character).CurrentSequence as MotionSequence), namelist, clipdic, fpsrate, type);
                        }
                        break;
                    case ACCESSORYPROPERTY_ID:
                        if (obj is Accessory)
                        {
                            GetAccessoryPropertyData(stream, obj as Accessory, fpsrate, type, ismpjfile);
                        }
                        break;
                    case CAMERA_ID:
                        if (obj is CameraObject)
                        {
                            GetCameraData(stream, obj as CameraObject, namelist, fpsrate, type, ismpjfile);
                        }
                        break;
                    case CAMERAPROPERTY_ID:
                        if (obj is CameraObject)
                        {
                            GetCameraPropertyData(stream, obj as CameraObject, namelist, fpsrate, type, ismpjfile);
                        }
                        break;
                    case LIGHT_ID:
                        if (obj is LightObject)
                        {
                            GetLightData(stream, obj as LightObject, fpsrate, type, ismpjfile);
                        }
                        break;
                    case EFFECTPROPERTY_ID:
                        if (obj is EffectObject)
                        {
                            GetEffectData(stream, obj as EffectObject, namelist, fpsrate, type, ismpjfile);
                        }
                        break;
                    case PROJECT_ID:
                        if (obj is ProjectObject)
                        {
                            GetProjectData(stream, obj as ProjectObject, fpsrate, type, ismpjfile);
                        }
                        break;
                    case FILTER_ID:
                        if (obj is FilterObject)
                        {
                            GetFilterPropertyData(stream, obj as FilterObject, fpsrate, type, ismpjfile);
                        }
                        break;
                    case EOF_ID:
                        isend = true;
                        break;
                }

            } while (stream.Position < stream.Length && !isend);
            
            return true;
        }

        /// <summary>
        /// Reads the body of a name-list section: two ignored ints, the entry count, an optional
        /// block that is skipped, then an id, a byte length and the name bytes for each entry.
        /// Returns null on a short read or an unreadable length.
        /// </summary>
        protected static Dictionary<int, string> GetNameList(Stream stream, Encoding encoding)
        {
            Dictionary<int, string> namelist = new Dictionary<int, string>();
            int blocklen;
            byte[] tmp = new byte[4];
            int namelen;
            string name;
            int totalnamecount;


            if (stream.Read(tmp, 0, 4) != 4) return null;
            if (stream.Read(tmp, 0, 4) != 4) return null;

            if (stream.Read(tmp, 0, 4) != 4) return null; 
            totalnamecount = BitConverter.ToInt32(tmp, 0);

            if (stream.Read(tmp, 0, 4) != 4) return null;  
            blocklen = BitConverter.ToInt32(tmp, 0);
            if (blocklen > 0)
            {
                if (!IsReadable(stream, blocklen)) return null;
                tmp = new byte[blocklen];
                if (stream.Read(tmp, 0, blocklen) != blocklen) return null;
            }

            tmp = new byte[4];
            int namelistid;
            byte[] namebyte;

            for (int i = 0; i < totalnamecount; i++)
            {
                if (stream.Read(tmp, 0, 4) != 4) return null;
                namelistid = BitConverter.ToInt32(tmp, 0);
                if (stream.Read(tmp, 0, 4) != 4) return null;
                namelen = BitConverter.ToInt32(tmp, 0);
                if (!IsReadable(stream, namelen)) return null;
                namebyte = new byte[namelen];
                if (stream.Read(namebyte, 0, namelen) != namelen) return null;

                name = encoding.GetString(namebyte);
                // Dictionary.Add throws when the same id appears twice in one name list.
                namelist.Add(namelistid, name);
            }

            return namelist;
        }

        /// <summary>
        /// Reads one bone section into the clip named by the block's clip id, or into the current
        /// sequence. Returns false on a short read, a negative stage id, a clip id not seen yet, or
        /// an unreadable length. Bones the model lacks are skipped as entry size times entry count.
        /// </summary>
        protected static bool GetBoneData(Stream stream, ModelObject obj, Dictionary<int, string> namelist, Dictionary<int, MotionSequence> clipdic, float rate, byte minortype, bool ismpjfile)
        {
            int stageid;

            int clipid = -1;
            int boneid;
            int blocklen;
            int paramsize;
            int stagecount = 1;
            byte[] convdata = new byte[4];
            if (stream.Read(convdata, 0, 4) != 4) return false;
            boneid = BitConverter.ToInt32(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            paramsize = BitConverter.ToInt32(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            int entrycount = BitConverter.ToInt32(convdata, 0);     //エンドリ数

            if (stream.Read(convdata, 0, 4) != 4) return false;
            blocklen = BitConverter.ToInt32(convdata, 0);      //パラメータブロック

            if (blocklen > 0)
            {
                // At least four bytes are needed for the stage count.
                if (blocklen < 4 || !IsReadable(stream, blocklen)) return false;
                convdata = new byte[blocklen];

                if (stream.Read(convdata, 0, blocklen) != blocklen) return false;

                stagecount = BitConverter.ToInt32(convdata, 0);

                // Clip ids exist from minor type 2 with an eight-byte block; older sections always
                // target the current sequence.
                if (minortype >= 2 && blocklen >= 8)
                {
                    clipid = BitConverter.ToInt32(convdata, 4);
                }
            }


            MotionSequence seq;
            // Clip id -1 means the object's current sequence. Any other id must have been
            // registered by an earlier motion clip section.
            if (clipid < 0)
            {
                seq = obj.CurrentSequence as MotionSequence;
            }
            else if (clipdic.ContainsKey(clipid))
            {
                seq = clipdic[clipid];
            }
            else
            {
                return false;
            }

            if (obj.modelfile.FrameIndexDic.ContainsKey(namelist[boneid]) || seq == null)
            {
                // Makes the chosen clip the object's current sequence. A later section that falls
                // back to CurrentSequence, such as another bone section with clip id -1, then
                // targets this clip.
                obj.CurrentSequence = seq;

                int index = obj.modelfile.FrameIndexDic[namelist[boneid]];

                // Creates stages 1 to stagecount-1 on the bone, and renames each one that has an
                // entry under -boneid*1000 - j, the key WriteNameList builds.
                for (int j = 1; j < stagecount; j++)
                {
                    obj.AddStage(index, j);

                    if (namelist.ContainsKey(-boneid * 1000 - j))
                    {
                        seq.RenameStage(index, j, namelist[-boneid * 1000 - j]);
                    }
                }

                MotionFrameData frame;

                convdata = new byte[16 * 4];

                int pos;

                for (int i = 0; i < entrycount; i++)
                {
                    frame = new MotionFrameData();
                    frame.ModelID = obj.ID;
                    frame.Selected = !ismpjfile;

                    if (stream.Read(convdata, 0, 4) != 4) return false;
                    stageid = BitConverter.ToInt32(convdata, 0);
                    // A negative stage is rejected. A stage beyond the existing ones makes the
                    // list grow until that stage exists.
                    if (stageid < 0) return false;

                    while (stageid >= seq.motiondata[index].Count) seq.AddStage(index);

                    frame.StageID = stageid;


                    if (stream.Read(convdata, 0, 8) != 8) return false;
                    // The stored relative frame times rate, truncated, plus the base: base 100,
                    // stored 15 and rate 2 give 130.
                    frame.frameNumber = seq.MotionStartFrame_tmp + (long)(BitConverter.ToInt64(convdata, 0) * rate);



                    if (stream.Read(convdata, 0, 12) != 12) return false;
                    frame.position = new SlimDX.Vector3(BitConverter.ToSingle(convdata, 0), BitConverter.ToSingle(convdata, 4), BitConverter.ToSingle(convdata, 8));

                    if (stream.Read(convdata, 0, 16) != 16) return false;
                    frame.quaternion = new SlimDX.Quaternion(BitConverter.ToSingle(convdata, 0), BitConverter.ToSingle(convdata, 4), BitConverter.ToSingle(convdata, 8), BitConverter.ToSingle(convdata, 12));


                    // Minor types below 4 keep each interpolation coordinate in one byte (16 bytes
                    // in all); 4 and up use four-byte ints (64 bytes).
                    if (minortype < 4)
                    {
                        if (stream.Read(convdata, 0, 16) != 16) return false;

                        frame.interpolXA = new System.Drawing.Point((int)convdata[0], (int)convdata[1]);
                        frame.interpolXB = new System.Drawing.Point((int)convdata[2], (int)convdata[3]);

                        frame.interpolYA = new System.Drawing.Point((int)convdata[4], (int)convdata[5]);
                        frame.interpolYB = new System.Drawing.Point((int)convdata[6], (int)convdata[7]);

                        frame.interpolZA = new System.Drawing.Point((int)convdata[8], (int)convdata[9]);
                        frame.interpolZB = new System.Drawing.Point((int)convdata[10], (int)convdata[11]);

                        frame.interpolRA = new System.Drawing.Point((int)convdata[12], (int)convdata[13]);
                        frame.interpolRB = new System.Drawing.Point((int)convdata[14], (int)convdata[15]);
                    }
                    else
                    {
                        if (stream.Read(convdata, 0, 16 * 4) != 16 * 4) return false;

                        frame.interpolXA = new System.Drawing.Point(BitConverter.ToInt32(convdata, 0), BitConverter.ToInt32(convdata, 4));
                        frame.interpolXB = new System.Drawing.Point(BitConverter.ToInt32(convdata, 8), BitConverter.ToInt32(convdata, 12));

                        frame.interpolYA = new System.Drawing.Point(BitConverter.ToInt32(convdata, 16), BitConverter.ToInt32(convdata, 20));
                        frame.interpolYB = new System.Drawing.Point(BitConverter.ToInt32(convdata, 24), BitConverter.ToInt32(convdata, 28));

                        frame.interpolZA = new System.Drawing.Point(BitConverter.ToInt32(convdata, 32), BitConverter.ToInt32(convdata, 36));
                        frame.interpolZB = new System.Drawing.Point(BitConverter.ToInt32(convdata, 40), BitConverter.ToInt32(convdata, 44));

                        frame.interpolRA = new System.Drawing.Point(BitConverter.ToInt32(convdata, 48), BitConverter.ToInt32(convdata, 52));
                        frame.interpolRB = new System.Drawing.Point(BitConverter.ToInt32(convdata, 56), BitConverter.ToInt32(convdata, 60));
                    }


                    // Minor type 0 entries end after 56 bytes, with no flag group; anything the
                    // size field declares beyond that is skipped.
                    if (minortype == 0x00)
                    {
                        if ((paramsize - 56) > 0)
                        {
                            if (!SkipBytes(stream, paramsize - 56)) return false;
                        }
                    }
                    else if (minortype >= 0x01)
                    {
                        // The four-byte flag group: byte 0 is the B-spline flag and, from minor
                        // type 3, byte 1 is physics. Earlier minor types default physics to true.
                        if (stream.Read(convdata, 0, 4) != 4) return false;
                        frame.bSpline = BitConverter.ToBoolean(convdata, 0);
                        if (minortype >= 3)
                        {
                            frame.physics = BitConverter.ToBoolean(convdata, 1);
                        }
                        else
                        {
                            frame.physics = true;
                        }

                        // The base entry size is 60 with byte interpolation and 108 with int
                        // interpolation (60 - 16 + 64). Larger declared sizes are skipped over.
                        if (minortype < 4)
                        {
                            if ((paramsize - 60) > 0)
                            {
                                if (!SkipBytes(stream, paramsize - 60)) return false;
                            }
                        }
                        else
                        {
                            if ((paramsize - 108) > 0)
                            {
                                if (!SkipBytes(stream, paramsize - 108)) return false;
                            }
                        }
                    }

                    // A key at an existing frame number replaces the old key, with remove then add
                    // notifications. Otherwise the key is inserted right after position pos.
                    pos = Sequencer.GetFrameNumber(seq.motiondata[index][stageid], frame.frameNumber);

                    if (seq.motiondata[index][stageid][pos].FrameNumber == frame.frameNumber)
                    {
                        seq.OnRemoveFrameData(seq.motiondata[index][stageid][pos],index, stageid);

                        seq.motiondata[index][stageid][pos] = frame;
                        seq.OnAddFrameData(frame, index, stageid);
                    }
                    else
                    {
                        seq.motiondata[index][stageid].Insert(pos + 1, frame);
                        seq.OnAddFrameData(frame, index, stageid);
                    }
                }
            }
            else
            {
                // For bone names the model does not have, the entries are skipped without being
                // parsed.
                if (!SkipBytes(stream, (long)paramsize * entrycount)) return false;
            }
            return true;
        }

        /// <summary>
        /// Reads one morph section the way GetBoneData reads bones. A clip id comes from the block
        /// for minor type 1 and up. Then 16-byte keys holding frame, weight and four interpolation
        /// bytes are merged into the morph's single key list. Morphs the model lacks are skipped.
        /// </summary>
        protected static bool GetMorphData(Stream stream, ModelObject obj, Dictionary<int, string> namelist, Dictionary<int, MotionSequence> clipdic, float rate, byte minortype, bool ismpjfile)
        {
            int namelistid;

            int clipid = -1;
            int blocklen;
            int paramsize;
            byte[] convdata = new byte[4];
            if (stream.Read(convdata, 0, 4) != 4) return false;
            namelistid = BitConverter.ToInt32(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            paramsize = BitConverter.ToInt32(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            int entrycount = BitConverter.ToInt32(convdata, 0);     //エンドリ数

            if (stream.Read(convdata, 0, 4) != 4) return false;
            blocklen = BitConverter.ToInt32(convdata, 0);      //パラメータブロック

            if (blocklen > 0)
            {
                if (!IsReadable(stream, blocklen)) return false;
                convdata = new byte[blocklen];

                if (stream.Read(convdata, 0, blocklen) != blocklen) return false;

                if (minortype >= 1 && blocklen >= 4)
                {
                    clipid = BitConverter.ToInt32(convdata, 0);
                }
            }


            MotionSequence seq;
            if (clipid < 0)
            {
                seq = obj.sequence as MotionSequence;
            }
            else if (clipdic.ContainsKey(clipid))
            {
                seq = clipdic[clipid];
            }
            else
            {
                return false;
            }

            if (obj.modelfile.MorphIndexDic.ContainsKey(namelist[namelistid]) || seq == null)
            {
                int index = obj.modelfile.MorphIndexDic[namelist[namelistid]];

                convdata = new byte[8];

                for (int i = 0; i < entrycount; i++)
                {
                    MorphFrameData frame = new MorphFrameData();
                    frame.ModelID = obj.ID;
                    frame.Selected = !ismpjfile;

                    if (stream.Read(convdata, 0, 8) != 8) return false;
                    frame.frameNumber = seq.MotionStartFrame_tmp + (long)(BitConverter.ToInt64(convdata, 0) * rate);

                    if (stream.Read(convdata, 0, 4) != 4) return false;
                    frame.weight = BitConverter.ToSingle(convdata, 0);

                    if (stream.Read(convdata, 0, 4) != 4) return false;
                    frame.interpolA = new System.Drawing.Point(convdata[0], convdata[1]);
                    frame.interpolB = new System.Drawing.Point(convdata[2], convdata[3]);

                    // Anything past the 16 known bytes of an entry is skipped.
                    if ((paramsize - 16) > 0)
                    {
                        if (!SkipBytes(stream, paramsize - 16)) return false;
                    }

                    int pos = Sequencer.GetFrameNumber(seq.morphdata[index], frame.frameNumber);

                    if (seq.morphdata[index][pos].FrameNumber == frame.FrameNumber)
                    {
                        seq.OnRemoveFrameData(seq.morphdata[index][pos], index, 0);
                        seq.morphdata[index][pos] = frame;
                        seq.OnAddFrameData(frame, index, 0);
                    }
                    else
                    {
                        seq.morphdata[index].Insert(pos + 1, frame);
                        seq.OnAddFrameData(frame, index, 0);
                    }

                }
            }
            else
            {
                if (!SkipBytes(stream, (long)paramsize * entrycount)) return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the model property section. The block lists IK name ids and, from minor type 3,
        /// the related-entry count. IK flags are matched to the model's IKs by bone name, and
        /// related entries are kept only when loading a project. Keys are merged into the property
        /// list by frame number.
        /// </summary>
        protected static bool GetCharacterPropertyData(Stream stream, Character model, Dictionary<int, string> namelist, float rate, byte minortype, bool ismpjfile)
        {
            int blocklen;
            int paramsize;
            int ikcount = 0;
            int bodysize = 0;
            byte[] convdata = new byte[4];
            int[] ids = null;

            if (stream.Read(convdata, 0, 4) != 4) return false;
            int namelistid = BitConverter.ToInt32(convdata, 0);     //dumy

            if (stream.Read(convdata, 0, 4) != 4) return false;
            paramsize = BitConverter.ToInt32(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            int entrycount = BitConverter.ToInt32(convdata, 0);     //エンドリ数

            if (stream.Read(convdata, 0, 4) != 4) return false;
            blocklen = BitConverter.ToInt32(convdata, 0);      //パラメータブロック

            if (blocklen > 0)
            {
                if (blocklen < 4 || !IsReadable(stream, blocklen)) return false;
                convdata = new byte[blocklen];

                if (stream.Read(convdata, 0, blocklen) != blocklen) return false;

                ikcount = BitConverter.ToInt32(convdata, 0);
                // The count must fit in the block alongside its own field: a 16-byte block allows
                // at most 3 ids.
                if (ikcount < 0 || ikcount > blocklen / 4 - 1) return false;

                ids = new int[ikcount];

                for (int i = 0; i < ikcount; i++)
                {
                    ids[i] = BitConverter.ToInt32(convdata, (i + 1) * 4);
                }

                if (minortype >= 3)
                {
                    int offsetpos = (ikcount + 1) * 4;
                    // The related count sits right after the ids, so with 2 IKs it is read at
                    // offset 12.
                    if (offsetpos + 4 > blocklen) return false;
                    bodysize = BitConverter.ToInt32(convdata, offsetpos);
                }
            }

            Dictionary<int, int> ikmatches = new Dictionary<int, int>();

            //IKの関連付けtable作成
            if (ikcount > 0 && ids != null)
            {
                for (int i = 0; i < ikcount; i++)
                {
                    for (int j = 0; j < model.modelfile.IKList.Count; j++)
                    {
                        if (namelist[ids[i]] == model.modelfile.IKList[j].Frame.Bone.Name)
                        {
                            ikmatches.Add(i, j);
                            break;
                        }
                    }
                }
            }


            CharacterPropertySequence propdata = model.propSequence;
            CharacterPropertyData frame;

            convdata = new byte[4 * 3];

            for (int i = 0; i < entrycount; i++)
            {
                // Sized for the model's own IK and related lists. Related entries in the file
                // beyond the model's count are read and dropped.
                frame = new CharacterPropertyData(model.modelfile.IKList.Count, model.modelfile.RelatedList.Count);
                frame.ModelID = model.ID;
                frame.Selected = !ismpjfile;

                if (stream.Read(convdata, 0, 8) != 8) return false;
                frame.frameNumber = model.CurrentSequence.MotionStartFrame_tmp + (long)(BitConverter.ToInt64(convdata, 0) * rate);

                if (stream.Read(convdata, 0, 1) != 1) return false;
                frame.visible = BitConverter.ToBoolean(convdata, 0);

                if (stream.Read(convdata, 0, 1) != 1) return false;
                frame.shadow = BitConverter.ToBoolean(convdata, 0);

                if (stream.Read(convdata, 0, 1) != 1) return false;
                frame.addBlending = BitConverter.ToBoolean(convdata, 0);

                if (stream.Read(convdata, 0, 1) != 1) return false;
                frame.physics = BitConverter.ToBoolean(convdata, 0);

                // Minor type 1 and up add a byte for the still-mode flag and three padding bytes.
                if (minortype >= 1)
                {
                    if (stream.Read(convdata, 0, 1) != 1) return false;
                    frame.physicsStillMode = BitConverter.ToBoolean(convdata, 0);

                    if (stream.Read(convdata, 0, 1) != 1) return false;

                    if (stream.Read(convdata, 0, 1) != 1) return false;

                    if (stream.Read(convdata, 0, 1) != 1) return false;
                }

                if (stream.Read(convdata, 0, 4) != 4) return false;
                frame.edgeWidth = BitConverter.ToSingle(convdata, 0);

                if (stream.Read(convdata, 0, 4) != 4) return false;
                // The four bytes are divided by 255 back into 0..1, in the order the writer
                // emitted them.
                frame.edgeColor = new SlimDX.Color4(convdata[0] / 255.0f, convdata[1] / 255.0f, convdata[2] / 255.0f, convdata[3] / 255.0f);

                // Scale exists from minor type 2.
                if (minortype >= 2)
                {
                    if (stream.Read(convdata, 0, 4) != 4) return false;
                    frame.scale = BitConverter.ToSingle(convdata, 0);
                }

                for (int j = 0; j < ikcount; j++)
                {
                    if (stream.Read(convdata, 0, 1) != 1) return false;

                    if (ikmatches.ContainsKey(j))
                    {
                        frame.ikEnableList[ikmatches[j]] = BitConverter.ToBoolean(convdata, 0);
                    }
                }

                if (minortype >= 3)
                {
                    for (int j = 0; j < bodysize; j++)
                    {
                        if (stream.Read(convdata, 0, 12) != 12) return false;
                        if (j < frame.relatedList.Length)
                        {
                            // Related model and bone links are restored only from project files. A
                            // standalone motion load clears them to -1, with interpolation off.
                            if (ismpjfile)
                            {
                                frame.relatedList[j].ExternalParentKey = -1;
                                frame.relatedList[j].Interpol = BitConverter.ToBoolean(convdata, 0);
                                frame.relatedList[j].RelatedModelID = BitConverter.ToInt32(convdata, 4);
                                frame.relatedList[j].RelatedBoneID = BitConverter.ToInt32(convdata, 4 + 4);
                            }
                            else
                            {
                                frame.relatedList[j].ExternalParentKey = -1;
                                frame.relatedList[j].Interpol = false;
                                frame.relatedList[j].RelatedModelID = -1;
                                frame.relatedList[j].RelatedBoneID = -1;
                            }
                        }
                    }
                }

                // offset is the known part of an entry as counted for each minor type. Together
                // with one byte per IK, it is subtracted from the declared size, and any positive
                // remainder is skipped.
                int offset = 0;

                if (minortype == 0x01)
                {
                    offset = 4 * 5;
                }
                else if (minortype == 0x02)
                {
                    offset = 4 * 6;
                }
                else if (minortype >= 0x03)
                {
                    offset = 4 * 6 + bodysize * 4 * 3;
                }

                if ((paramsize - (offset + ikcount)) > 0)
                {
                    blocklen = paramsize - (offset + ikcount);
                    if (!SkipBytes(stream, blocklen)) return false;
                }

                // Same merge rule as for bone keys: replace the key at an equal frame, else insert
                // after pos.
                int pos = Sequencer.GetFrameNumber(propdata.propdatalist, frame.frameNumber);

                if (propdata.propdatalist[pos].FrameNumber == frame.FrameNumber)
                {
                    propdata.OnRemoveFrameData(propdata.propdatalist[pos], 0, 0);
                    propdata.propdatalist[pos] = frame;
                    propdata.OnAddFrameData(frame,0, 0);
                }
                else
                {
                    propdata.propdatalist.Insert(pos + 1, frame);
                    propdata.OnAddFrameData(frame, 0, 0);
                }
            }
            return true;
        }

        /// <summary>
        /// Reads a motion clip section: the parent id and visible flag from the block, then one
        /// record of clip properties and time-warp points. A clip without a parent is the existing
        /// sequence itself. A clip with a parent is created under that parent with AddMotionClip.
        /// Either way, the clip is registered in clipdic under the section id.
        /// </summary>
        protected static bool GetMotionClipData(Stream stream, MotionSequence seq, Dictionary<int, string> namelist, Dictionary<int, MotionSequence> clipdic, float rate, byte minortype)
        {
            bool visible = false;
            int namelistid;
            int paramsize;
            int blocklen;
            int parentid = -1;
            byte[] convdata = new byte[4];
            if (stream.Read(convdata, 0, 4) != 4) return false;
            namelistid = BitConverter.ToInt32(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            paramsize = BitConverter.ToInt32(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;

            if (stream.Read(convdata, 0, 4) != 4) return false;
            blocklen = BitConverter.ToInt32(convdata, 0);      //パラメータブロック

            if (blocklen > 0)
            {
                if (blocklen < 4 || !IsReadable(stream, blocklen)) return false;
                convdata = new byte[blocklen];

                if (stream.Read(convdata, 0, blocklen) != blocklen) return false;

                parentid = BitConverter.ToInt32(convdata, 0);
                // The visible flag exists from minor type 1, when the block is longer than four
                // bytes.
                if (minortype >= 0x01 && blocklen > 4)
                {
                    visible = BitConverter.ToBoolean(convdata, 4);
                }
            }

            MotionSequenceProperties prop = new MotionSequenceProperties();

            convdata = new byte[4];

            if (stream.Read(convdata, 0, 4) != 4) return false;
            prop.TrackIndex = BitConverter.ToInt32(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            prop.StartClipFrame = BitConverter.ToSingle(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            prop.ClipFrameLength = BitConverter.ToSingle(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            prop.Repeat = BitConverter.ToInt32(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            prop.MotionWeight = BitConverter.ToSingle(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            prop.Scale = BitConverter.ToSingle(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            prop.TimeWarpSplineType = (SplineType)BitConverter.ToInt32(convdata, 0);

            int warpcount = 0;
            if (stream.Read(convdata, 0, 4) != 4) return false;
            warpcount = BitConverter.ToInt32(convdata, 0);
            // Each point is eight bytes. The long multiplication keeps a huge count from
            // overflowing int, and a negative count fails IsReadable.
            if (!IsReadable(stream, (long)warpcount * 8)) return false;
            prop.TimeWarpPointList = new List<System.Drawing.PointF>(warpcount);

            float x;
            float y;
            for (int i = 0; i < warpcount; i++)
            {
                if (stream.Read(convdata, 0, 4) != 4) return false;
                x = BitConverter.ToSingle(convdata, 0);
                if (stream.Read(convdata, 0, 4) != 4) return false;
                y = BitConverter.ToSingle(convdata, 0);
                prop.TimeWarpPointList.Add(new System.Drawing.PointF(x, y));
            }   

            string str;
            if(namelist.ContainsKey(namelistid))
            {
                str = namelist[namelistid];
            }
            else
            {
                // Name used when the section id has no entry in the name list.
                str = "clip";
            }

            MotionSequence c;

            //親が設定されていない
            if (parentid < 0)
            {
                c = seq;
                clipdic.Add(namelistid, seq);
            }
            //親が設定されている、設定済み
            else if (clipdic.ContainsKey(parentid))
            {
                c = clipdic[parentid];
                // The child's start is shifted by the parent's base frame. The child's own base is
                // then set to 0, so keys later loaded into it are not offset again.
                prop.StartClipFrame = prop.StartClipFrame + c.MotionStartFrame_tmp;
                MotionSequence seqclip = c.AddMotionClip(str, prop, visible);

                seqclip.MotionStartFrame_tmp = 0;
                clipdic.Add(namelistid, seqclip);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads a blend link section: the parent id from the block, then the two clip ids, the
        /// spline type and the points. A link is attached only when its parent and both clips are
        /// already in clipdic. A link with no parent is read and dropped, and an unknown parent
        /// returns false.
        /// </summary>
        protected static bool GetMotionBlendLinkData(Stream stream, MotionSequence seq, Dictionary<int, string> namelist, Dictionary<int, MotionSequence> clipdic, float rate, byte minortype)
        {
            int blocklen;
            int parentid = -1;
            byte[] convdata = new byte[4];

            if (stream.Read(convdata, 0, 4) != 4) return false;

            if (stream.Read(convdata, 0, 4) != 4) return false;

            if (stream.Read(convdata, 0, 4) != 4) return false;

            if (stream.Read(convdata, 0, 4) != 4) return false;
            blocklen = BitConverter.ToInt32(convdata, 0);      //パラメータブロック

            if (blocklen > 0)
            {
                if (blocklen < 4 || !IsReadable(stream, blocklen)) return false;
                convdata = new byte[blocklen];

                if (stream.Read(convdata, 0, blocklen) != blocklen) return false;

                parentid = BitConverter.ToInt32(convdata, 0);

            }


            convdata = new byte[4];

            int motiona;

            if (stream.Read(convdata, 0, 4) != 4) return false;
            motiona = BitConverter.ToInt32(convdata, 0);

            int motionb;
            if (stream.Read(convdata, 0, 4) != 4) return false;
            motionb = BitConverter.ToInt32(convdata, 0);

            SplineType type;
            if (stream.Read(convdata, 0, 4) != 4) return false;
            type = (SplineType)BitConverter.ToInt32(convdata, 0);


            if (stream.Read(convdata, 0, 4) != 4) return false;
            int count = BitConverter.ToInt32(convdata, 0);
            // Same eight-bytes-per-point guard as for time-warp points.
            if (!IsReadable(stream, (long)count * 8)) return false;


            float x;
            float y;
            System.Drawing.PointF[] pointlist = new System.Drawing.PointF[count];

            for (int i = 0; i < count; i++)
            {
                if (stream.Read(convdata, 0, 4) != 4) return false;
                x = BitConverter.ToSingle(convdata, 0);
                if (stream.Read(convdata, 0, 4) != 4) return false;
                y = BitConverter.ToSingle(convdata, 0);
                pointlist[i] = new System.Drawing.PointF(x, y);
            }



            MotionSequence c;
            MotionSequence cdata_a;
            MotionSequence cdata_b;

            if (parentid < 0)
            {
                c = seq;
            }
            else if (clipdic.ContainsKey(parentid))
            {
                c = clipdic[parentid];

                if (clipdic.TryGetValue(motiona, out cdata_a) && clipdic.TryGetValue(motionb, out cdata_b))
                {
                    MotionBlendLink ml = new MotionBlendLink(cdata_a, cdata_b);
                    ml.SplineType = type;
                    ml.pointlist = pointlist;
                    c.AddMotionBlendLink(ml);
                }


            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the accessory property section. The block is skipped; then each 28-byte entry
        /// fills a key whose first related entry carries the interpolation flag and the model and
        /// bone ids. Each key is merged by frame number.
        /// </summary>
        protected static bool GetAccessoryPropertyData(Stream stream, Accessory acc, float rate, byte minortype, bool ismpjfile)
        {
            int paramsize;
            int blocklen;
            byte[] convdata = new byte[4];
            if (stream.Read(convdata, 0, 4) != 4) return false;
            int namelistid = BitConverter.ToInt32(convdata, 0);     //dumy

            if (stream.Read(convdata, 0, 4) != 4) return false;
            paramsize = BitConverter.ToInt32(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            int entrycount = BitConverter.ToInt32(convdata, 0);     //エンドリ数

            if (stream.Read(convdata, 0, 4) != 4) return false;
            blocklen = BitConverter.ToInt32(convdata, 0);      //パラメータブロック

            if (blocklen > 0)
            {
                if (!SkipBytes(stream, blocklen)) return false;
            }


            AccessoryPropertySequence propdata = acc.propSequence;

            convdata = new byte[8];

            AccessoryPropertyData frame;

            int pos;

            for (int i = 0; i < entrycount; i++)
            {
                frame = new AccessoryPropertyData();
                frame.ModelID = acc.ID;
                frame.Selected = !ismpjfile;

                if (stream.Read(convdata, 0, 8) != 8) return false;
                frame.frameNumber = acc.CurrentSequence.MotionStartFrame_tmp + (long)(BitConverter.ToInt64(convdata, 0) * rate);

                if (stream.Read(convdata, 0, 1) != 1) return false;
                frame.visible = BitConverter.ToBoolean(convdata, 0);

                if (stream.Read(convdata, 0, 1) != 1) return false;
                frame.shadow = BitConverter.ToBoolean(convdata, 0);

                if (stream.Read(convdata, 0, 1) != 1) return false;
                frame.addBlending = BitConverter.ToBoolean(convdata, 0);

                if (stream.Read(convdata, 0, 1) != 1) return false;
                frame.relatedList[0].Interpol= BitConverter.ToBoolean(convdata, 0);

                

                if (stream.Read(convdata, 0, 4) != 4) return false;
                frame.scale = BitConverter.ToSingle(convdata, 0);

                if (stream.Read(convdata, 0, 4) != 4) return false;
                frame.alpha = BitConverter.ToSingle(convdata, 0);

                if (stream.Read(convdata, 0, 4) != 4) return false;
                frame.relatedList[0].RelatedModelID = BitConverter.ToInt32(convdata, 0);
                if (stream.Read(convdata, 0, 4) != 4) return false;
                frame.relatedList[0].RelatedBoneID = BitConverter.ToInt32(convdata, 0);

                if ((paramsize - 28) > 0)
                {
                    if (!SkipBytes(stream, paramsize - 28)) return false;
                }

                pos = Sequencer.GetFrameNumber(propdata.propdatalist, frame.frameNumber);

                if (propdata.propdatalist[pos].FrameNumber == frame.FrameNumber)
                {
                    propdata.OnRemoveFrameData(propdata.propdatalist[pos], 0, 0);
                    propdata.propdatalist[pos] = frame;
                    propdata.OnAddFrameData(frame, 0,0);
                }
                else
                {
                    propdata.propdatalist.Insert(pos + 1, frame);
                    propdata.OnAddFrameData(frame, 0, 0);
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the camera motion section into stage list 0. The camera is renamed from the name
        /// list, and stages are added and named as in GetBoneData. Each key is read in the layout
        /// its minor type uses; for minor types 0 and 1, each entry also yields a property key.
        /// </summary>
        protected static bool GetCameraData(Stream stream, CameraObject obj, Dictionary<int, string> namelist, float rate, byte minortype, bool ismpjfile)
        {
            int stageid;
            int blocklen;
            int stagecount = 0;
            int paramsize;
            byte[] convdata = new byte[4];
            if (stream.Read(convdata, 0, 4) != 4) return false;
            int namelistid = BitConverter.ToInt32(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            paramsize = BitConverter.ToInt32(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            int entrycount = BitConverter.ToInt32(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            blocklen = BitConverter.ToInt32(convdata, 0);      //パラメータブロック

            if (blocklen > 0)
            {
                if (blocklen < 4 || !IsReadable(stream, blocklen)) return false;
                convdata = new byte[blocklen];
                if (stream.Read(convdata, 0, blocklen) != blocklen) return false;

                stagecount = BitConverter.ToInt32(convdata, 0);

            }

            CameraSequence seq = obj.sequence as CameraSequence;

            CameraFrameData frame;

            CameraPropertyData propframe = null;

            // A name equal to the current Name passes null to SetName; a different name is passed
            // as is.
            if (namelist[namelistid] != obj.Name)
            {
                obj.SetName(namelist[namelistid]);
            }
            else
            {
                obj.SetName(null);
            }

            for (int j = 1; j < stagecount; j++)
            {
                obj.AddStage(0,j);

                // Same stage key as the CameraObject overload of WriteNameList builds. The camera
                // section has id 0, so stage j is looked up as -j.
                if (namelist.ContainsKey(-namelistid * 1000 - j))
                {
                    obj.sequence.RenameStage(0, j, namelist[-namelistid * 1000 - j]);
                }
            }

            convdata = new byte[16 * 4];

            for (int i = 0; i < entrycount; i++)
            {
                frame = new CameraFrameData();
                frame.ModelID = obj.ID;
                frame.Selected = !ismpjfile;

                if (stream.Read(convdata, 0, 4) != 4) return false;
                stageid = BitConverter.ToInt32(convdata, 0);
                if (stageid < 0) return false;
                while (stageid >= seq.motiondata[0].Count) seq.AddStage(0);
                frame.StageID = stageid;


                if (stream.Read(convdata, 0, 8) != 8) return false;
                frame.frameNumber = seq.MotionStartFrame_tmp + (long)(BitConverter.ToInt64(convdata, 0) * rate);

                if (stream.Read(convdata, 0, 4) != 4) return false;
                frame.radius = BitConverter.ToSingle(convdata, 0);

                if (stream.Read(convdata, 0, 12) != 12) return false;
                frame.position = new SlimDX.Vector3(BitConverter.ToSingle(convdata, 0), BitConverter.ToSingle(convdata, 4), BitConverter.ToSingle(convdata, 8));

                if (stream.Read(convdata, 0, 12) != 12) return false;
                frame.rotate = new SlimDX.Vector3(BitConverter.ToSingle(convdata, 0), BitConverter.ToSingle(convdata, 4), BitConverter.ToSingle(convdata, 8));

                if (stream.Read(convdata, 0, 4) != 4) return false;
                frame.fov = BitConverter.ToSingle(convdata, 0);

                // Minor type 0 stores one flag byte here, passed to the property constructor.
                // Minor type 1 stores enable, perspective, alpha and effect flags, set on a
                // property built with the defaults shown. Minor type 3 and up store the spline
                // flag and three padding bytes.
                if (minortype == 0x00)
                {
                    if (stream.Read(convdata, 0, 1) != 1) return false;
                    propframe = new CameraPropertyData(obj.ID, frame.frameNumber, true, BitConverter.ToBoolean(convdata, 0), 1.0f, true, false, 0.1f, 1.0f, -1, -1);
                }
                else if (minortype == 0x01)
                {
                    propframe = new CameraPropertyData(obj.ID, frame.frameNumber, true, true, 1.0f, true, false, 0.1f, 1.0f, -1, -1);
                    if (stream.Read(convdata, 0, 1) != 1) return false;
                    propframe.Enable = BitConverter.ToBoolean(convdata, 0);
                    if (stream.Read(convdata, 0, 1) != 1) return false;
                    propframe.Perspective = BitConverter.ToBoolean(convdata, 0);
                    if (stream.Read(convdata, 0, 4) != 4) return false;
                    propframe.Alpha = BitConverter.ToSingle(convdata, 0);
                    if (stream.Read(convdata, 0, 1) != 1) return false; 
                    propframe.EnableEffect = BitConverter.ToBoolean(convdata, 0);
                }
                else if (minortype >= 0x02)
                {
                    if (minortype >= 0x03)
                    {
                        if (stream.Read(convdata, 0, 1) != 1) return false;
                        frame.spline = BitConverter.ToBoolean(convdata, 0);

                        if (stream.Read(convdata, 0, 3) != 3) return false;
                    }
                }

                if (minortype < 4)
                {
                    if (stream.Read(convdata, 0, 16) != 16) return false;

                    frame.interopMoveA = new System.Drawing.Point((int)convdata[0], (int)convdata[1]);
                    frame.interopMoveB = new System.Drawing.Point((int)convdata[2], (int)convdata[3]);
                    frame.interopRoteA = new System.Drawing.Point((int)convdata[4], (int)convdata[5]);
                    frame.interopRoteB = new System.Drawing.Point((int)convdata[6], (int)convdata[7]);
                    frame.interopDistA = new System.Drawing.Point((int)convdata[8], (int)convdata[9]);
                    frame.interopDistB = new System.Drawing.Point((int)convdata[10], (int)convdata[11]);
                    frame.interopFovA = new System.Drawing.Point((int)convdata[12], (int)convdata[13]);
                    frame.interopFovB = new System.Drawing.Point((int)convdata[14], (int)convdata[15]);
                }
                else
                {
                    if (stream.Read(convdata, 0, 16 * 4) != 16 * 4) return false;

                    frame.interopMoveA = new System.Drawing.Point(BitConverter.ToInt32(convdata, 0), BitConverter.ToInt32(convdata, 4));
                    frame.interopMoveB = new System.Drawing.Point(BitConverter.ToInt32(convdata, 8), BitConverter.ToInt32(convdata, 12));
                    frame.interopRoteA = new System.Drawing.Point(BitConverter.ToInt32(convdata, 16), BitConverter.ToInt32(convdata, 20));
                    frame.interopRoteB = new System.Drawing.Point(BitConverter.ToInt32(convdata, 24), BitConverter.ToInt32(convdata, 28));
                    frame.interopDistA = new System.Drawing.Point(BitConverter.ToInt32(convdata, 32), BitConverter.ToInt32(convdata, 36));
                    frame.interopDistB = new System.Drawing.Point(BitConverter.ToInt32(convdata, 40), BitConverter.ToInt32(convdata, 44));
                    frame.interopFovA = new System.Drawing.Point(BitConverter.ToInt32(convdata, 48), BitConverter.ToInt32(convdata, 52));
                    frame.interopFovB = new System.Drawing.Point(BitConverter.ToInt32(convdata, 56), BitConverter.ToInt32(convdata, 60));
                }

                // Up to minor type 3 the known part is 64 bytes; from 4 on it is 112 (64 - 16 +
                // 64). Extra declared bytes are skipped.
                if (minortype <= 0x03)
                {
                    if ((paramsize - 16 * 4) > 0)
                    {
                        if (!SkipBytes(stream, paramsize - 16 * 4)) return false;
                    }
                }
                else
                {
                    if ((paramsize - 16 * 7) > 0)
                    {
                        if (!SkipBytes(stream, paramsize - 16 * 7)) return false;
                    }
                }
                

                int pos;

                // For minor types 0 and 1, the motion key and its property key share index pos in
                // their lists, so both are replaced or appended together. From minor type 2,
                // properties come from their own section.
                if (minortype <= 1)
                {
                    pos = Sequencer.GetFrameNumber(seq.motiondata[0][stageid], frame.frameNumber);

                    if (seq.motiondata[0][stageid][pos].FrameNumber == frame.FrameNumber)
                    {
                        seq.OnRemoveFrameData(seq.motiondata[0][stageid][pos],0, stageid);
                        obj.propSequence.OnRemoveFrameData(obj.propSequence.propdatalist[pos], 0, 0);

                        seq.motiondata[0][stageid][pos] = frame;
                        obj.propSequence.propdatalist[pos] = propframe;

                        seq.OnAddFrameData(frame, 0, stageid);
                        obj.propSequence.OnAddFrameData(propframe, 0, 0);
                    }
                    else
                    {
                        seq.motiondata[0][stageid].Add(frame);
                        obj.propSequence.propdatalist.Add(propframe);

                        seq.OnAddFrameData(frame, 0, stageid);
                        obj.propSequence.OnAddFrameData(propframe, 0, 0);
                    }
                }
                else
                {

                    pos = Sequencer.GetFrameNumber(seq.motiondata[0][stageid], frame.frameNumber);

                    if (seq.motiondata[0][stageid][pos].FrameNumber == frame.FrameNumber)
                    {
                        seq.OnRemoveFrameData(seq.motiondata[0][stageid][pos], 0, stageid);
                        seq.motiondata[0][stageid][pos] = frame;
                        seq.OnAddFrameData(frame, 0, stageid);
                    }
                    else
                    {
                        seq.motiondata[0][stageid].Add(frame);
                        seq.OnAddFrameData(frame, 0, stageid);
                    }
                }


            }



            return true;
        }

        /// <summary>
        /// Reads the camera property section. The block is skipped; then each entry fills enable,
        /// perspective, alpha and the effect flag. Minor type 1 and up add the dynamic FOV fields,
        /// and minor type 2 adds the related model and bone ids. Keys are merged by frame number.
        /// </summary>
        protected static bool GetCameraPropertyData(Stream stream, CameraObject obj, Dictionary<int, string> namelist, float rate, byte minortype, bool ismpjfile)
        {


            int blocklen;
            int paramsize;

            byte[] convdata = new byte[8];
            if (stream.Read(convdata, 0, 4) != 4) return false;
            int namelistid = BitConverter.ToInt32(convdata, 0);     //dumy

            if (stream.Read(convdata, 0, 4) != 4) return false;
            paramsize = BitConverter.ToInt32(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            int entrycount = BitConverter.ToInt32(convdata, 0);     //エンドリ数

            if (stream.Read(convdata, 0, 4) != 4) return false;
            blocklen = BitConverter.ToInt32(convdata, 0);      //パラメータブロック

            if (blocklen > 0)
            {
                if (!SkipBytes(stream, blocklen)) return false;
            }

            CameraPropertyData frame;

            for (int i = 0; i < entrycount; i++)
            {
                // Fields not stored for the section's minor type keep the constructor defaults
                // given here.
                frame = new CameraPropertyData(obj.ID, 0, true, true, 1.0f, true, false, 0.1f, 1.0f, -1, -1);
                frame.Selected = !ismpjfile;

                if (stream.Read(convdata, 0, 8) != 8) return false;
                frame.frameNumber = obj.CurrentSequence.MotionStartFrame_tmp + (long)(BitConverter.ToInt64(convdata, 0) * rate);

                if (stream.Read(convdata, 0, 1) != 1) return false;
                frame.Enable = BitConverter.ToBoolean(convdata, 0);

                if (stream.Read(convdata, 0, 1) != 1) return false;
                frame.Perspective = BitConverter.ToBoolean(convdata, 0);

                if (stream.Read(convdata, 0, 4) != 4) return false;
                frame.Alpha = BitConverter.ToSingle(convdata, 0);

                if (stream.Read(convdata, 0, 1) != 1) return false;
                frame.EnableEffect = BitConverter.ToBoolean(convdata, 0);

                // offset counts the bytes known for the minor type: 16 for type 0, 24 for type 1
                // and 32 for type 2.
                int offset = 16;
                if (minortype == 0)
                {
                    if (stream.Read(convdata, 0, 1) != 1) return false;
                    offset = (16);
                }
                else if (minortype >= 1)
                {
                    if (stream.Read(convdata, 0, 1) != 1) return false;
                    frame.DynamicFov = BitConverter.ToBoolean(convdata, 0);

                    if (stream.Read(convdata, 0, 4) != 4) return false;
                    frame.DynamicFovRate = BitConverter.ToSingle(convdata, 0);

                    if (stream.Read(convdata, 0, 4) != 4) return false;
                    frame.DynamicFovCoefficient = BitConverter.ToSingle(convdata, 0);

                    if (minortype == 1)
                    {
                        offset = (4 * 6);
                    }
                    else if (minortype == 2)
                    {
                        if (stream.Read(convdata, 0, 4) != 4) return false;
                        frame.RelatedModelID = BitConverter.ToInt32(convdata, 0);

                        if (stream.Read(convdata, 0, 4) != 4) return false;
                        frame.RelatedBoneID = BitConverter.ToInt32(convdata, 0);

                        offset = (4 * 8);
                    }
                }

                if ((paramsize - offset) > 0)
                {
                    if (!SkipBytes(stream, paramsize - 16)) return false;
                }

                int pos = Sequencer.GetFrameNumber(obj.propSequence.propdatalist, frame.frameNumber);

                if (obj.propSequence.propdatalist[pos].FrameNumber == frame.FrameNumber)
                {
                    obj.propSequence.OnRemoveFrameData(obj.propSequence.propdatalist[pos], 0, 0);
                    obj.propSequence.propdatalist[pos] = frame;
                    obj.propSequence.OnAddFrameData(frame,0, 0);
                }
                else
                {
                    obj.propSequence.propdatalist.Add(frame);
                    obj.propSequence.OnAddFrameData(frame, 0, 0);

                }
            }
            return true;
        }

        /// <summary>
        /// Reads the light section into stage list 0 of the light's sequence. Minor type 0 stores
        /// colour as three bytes plus an enable byte; later types store three floats, the enable
        /// byte and three padding bytes. Each entry yields a light key and a property key, kept at
        /// the same index in their lists.
        /// </summary>
        protected static bool GetLightData(Stream stream, LightObject obj, float rate, byte minortype, bool ismpjfile)
        {
            int blocklen;
            int paramsize;

            byte[] convdata = new byte[8];

            if (stream.Read(convdata, 0, 4) != 4) return false;
            int namelistid = BitConverter.ToInt32(convdata, 0);     //dumy

            if (stream.Read(convdata, 0, 4) != 4) return false;
            paramsize = BitConverter.ToInt32(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            int entrycount = BitConverter.ToInt32(convdata, 0);     //エンドリ数

            if (stream.Read(convdata, 0, 4) != 4) return false;
            blocklen = BitConverter.ToInt32(convdata, 0);      //パラメータブロック

            if (blocklen > 0)
            {
                if (!SkipBytes(stream, blocklen)) return false;
            }

            LightSequence seq = obj.sequence as LightSequence;

            convdata = new byte[16];

            LightFrameData frame;
            LightPropertyData propframe;

            for (int i = 0; i < entrycount; i++)
            {
                frame = new LightFrameData();
                frame.ModelID = obj.ID;
                frame.Selected = !ismpjfile;

                if (stream.Read(convdata, 0, 8) != 8) return false;
                frame.frameNumber = obj.CurrentSequence.MotionStartFrame_tmp + (long)(BitConverter.ToInt64(convdata, 0) * rate);

                if (stream.Read(convdata, 0, 12) != 12) return false;
                frame.position = new SlimDX.Vector3(BitConverter.ToSingle(convdata, 0), BitConverter.ToSingle(convdata, 4), BitConverter.ToSingle(convdata, 8));

                if (minortype == 0)
                {
                    if (stream.Read(convdata, 0, 3) != 3) return false;
                    // Byte channels are divided by 255 back into 0..1.
                    frame.color = new SlimDX.Color3(convdata[0] / 255.0f, convdata[1] / 255.0f, convdata[2] / 255.0f);
                    if (stream.Read(convdata, 0, 1) != 1) return false;
                    propframe = new LightPropertyData(obj.ID, frame.frameNumber, BitConverter.ToBoolean(convdata, 0));
                }
                else
                {
                    if (stream.Read(convdata, 0, 12) != 12) return false;
                    frame.color = new SlimDX.Color3(BitConverter.ToSingle(convdata, 0), BitConverter.ToSingle(convdata, 4), BitConverter.ToSingle(convdata, 8));
                    if (stream.Read(convdata, 0, 1) != 1) return false;
                    propframe = new LightPropertyData(obj.ID, frame.frameNumber, BitConverter.ToBoolean(convdata, 0));
                    if (stream.Read(convdata, 0, 3) != 3) return false;
                }

                if ((paramsize - 16 * 2 - 1 * 4) > 0)
                {
                    if (!SkipBytes(stream, paramsize - (16 * 2 + 1 * 4))) return false;
                }

                // The motion key and the property key share index pos, so both lists are replaced
                // at it or appended to together.
                int pos = Sequencer.GetFrameNumber(seq.motiondata[0][0], frame.frameNumber);

                if (seq.motiondata[0][0][pos].FrameNumber == frame.FrameNumber)
                {
                    seq.OnRemoveFrameData(seq.motiondata[0][0][pos], 0, 0);
                    obj.propSequence.OnRemoveFrameData(obj.propSequence.propdatalist[pos], 0, 0);

                    seq.motiondata[0][0][pos] = frame;
                    obj.propSequence.propdatalist[pos] = propframe;

                    seq.OnAddFrameData(frame, 0, 0);
                    obj.propSequence.OnAddFrameData(propframe, 0, 0);
                }
                else
                {
                    seq.motiondata[0][0].Add(frame);
                    obj.propSequence.propdatalist.Add(propframe);

                    seq.OnAddFrameData(frame, 0, 0);
                    obj.propSequence.OnAddFrameData(propframe, 0, 0);
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the effect property section. The block lists each stored parameter's name id and
        /// value type. Parameters are matched to the effect's current UI parameters by name and
        /// type, values of unmatched ones are read and discarded, and each key is merged by frame
        /// number.
        /// </summary>
        protected static bool GetEffectData(Stream stream, EffectObject obj, Dictionary<int, string> namelist, float rate, byte minortype, bool ismpjfile)
        {
            EffectPropertyData frame;
            int blocklen;
            int paramsize;


            byte[] convdata = new byte[4];

            if (stream.Read(convdata, 0, 4) != 4) return false;
            int namelistid = BitConverter.ToInt32(convdata, 0);     //dumy

            if (stream.Read(convdata, 0, 4) != 4) return false;
            paramsize = BitConverter.ToInt32(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            int entrycount = BitConverter.ToInt32(convdata, 0);     //エンドリ数

            if (stream.Read(convdata, 0, 4) != 4) return false;
            blocklen = BitConverter.ToInt32(convdata, 0);      //パラメータブロック

            int uicount = 0;
            int param_id;
            int index;
            ParamValueType pvtype;
            List<EffectParameter> uitypes = new List<EffectParameter>();
            Dictionary<int, int> uiparammatches = new Dictionary<int, int>();

            EffectPropertySequence propdata = obj.propSequence;

            if (blocklen > 0)
            {
                if (stream.Read(convdata, 0, 4) != 4) return false;
                uicount = BitConverter.ToInt32(convdata, 0);
                // blocklen tracks the bytes of the block still unread, so anything after the
                // listed parameters is skipped.
                blocklen -= (4);

                for(int i=0;i<uicount;i++)
                {
                    if (stream.Read(convdata, 0, 4) != 4) return false;
                    param_id = BitConverter.ToInt32(convdata, 0);
                    if (stream.Read(convdata, 0, 4) != 4) return false;
                    pvtype = (ParamValueType)BitConverter.ToInt32(convdata, 0);

                    uitypes.Add(new EffectParameter(namelist[param_id], pvtype));

                    // A stored parameter is applied only if the effect has a parameter with the
                    // same name and the same value type. uiparammatches maps the stored position
                    // to that parameter's index.
                    index = propdata.UIParameters.FindIndex(pui => { return pui.Name == namelist[param_id]; });
                    if (index >= 0 && propdata.UIParameters[index].ValueType == pvtype && !uiparammatches.ContainsKey(i))
                    {
                        uiparammatches.Add(i, index);
                    }

                    blocklen -= (4 + 4);
                }

                if (blocklen > 0)
                {
                    if (!SkipBytes(stream, blocklen)) return false;
                }
            }


            convdata = new byte[16];

            for (int i = 0; i < entrycount; i++)
            {
                // Each key starts from the effect's own parameter list; only matched parameters
                // are set below.
                frame = new EffectPropertyData(obj.ID, 0, true, false, false, 1.0f, 1.0f, obj.UIParameters);
                frame.Selected = !ismpjfile;

                if (stream.Read(convdata, 0, 8) != 8) return false;
                frame.frameNumber = obj.CurrentSequence.MotionStartFrame_tmp + (long)(BitConverter.ToInt64(convdata, 0) * rate);

                if (stream.Read(convdata, 0, 1) != 1) return false;
                frame.visible = BitConverter.ToBoolean(convdata, 0);

                

                if (stream.Read(convdata, 0, 1) != 1) return false;
                frame.addBlending = BitConverter.ToBoolean(convdata, 0);

                if (stream.Read(convdata, 0, 1) != 1) return false;
                frame.shadow = BitConverter.ToBoolean(convdata, 0);

                if (stream.Read(convdata, 0, 1) != 1) return false;
                frame.relatedList[0].Interpol = BitConverter.ToBoolean(convdata, 0);

                if (stream.Read(convdata, 0, 4) != 4) return false;
                frame.scale = BitConverter.ToSingle(convdata, 0);

                if (stream.Read(convdata, 0, 4) != 4) return false;
                frame.alpha = BitConverter.ToSingle(convdata, 0);

                if (stream.Read(convdata, 0, 4) != 4) return false;
                frame.relatedList[0].RelatedModelID = BitConverter.ToInt32(convdata, 0);

                if (stream.Read(convdata, 0, 4) != 4) return false;
                frame.relatedList[0].RelatedBoneID = BitConverter.ToInt32(convdata, 0);

                int size = 28;

                // Entries of exactly 28 bytes carry no parameter values.
                if (paramsize > 28)
                {
                    // Each value's size comes from the type listed in the block, not from the
                    // effect, so reading stays in step with the entry even for unmatched
                    // parameters. Types outside the switch read nothing.
                    for (int j = 0; j < uicount; j++)
                    {
                        switch (uitypes[j].ValueType)
                        {
                            case ParamValueType.Boolean:
                                if (stream.Read(convdata, 0, 1) != 1) return false;
                                if (uiparammatches.ContainsKey(j))
                                {
                                    frame.parameters[uiparammatches[j]].SetValue<bool>(BitConverter.ToBoolean(convdata, 0));
                                }
                                size += 1;
                                break;

                            case ParamValueType.Int:
                                if (stream.Read(convdata, 0, 4) != 4) return false;
                                if (uiparammatches.ContainsKey(j))
                                {
                                    frame.parameters[uiparammatches[j]].SetValue<int>(BitConverter.ToInt32(convdata, 0));
                                }
                                size += 4;
                                break;

                            case ParamValueType.Float:
                                if (stream.Read(convdata, 0, 4) != 4) return false;
                                if (uiparammatches.ContainsKey(j))
                                {
                                    frame.parameters[uiparammatches[j]].SetValue<float>(BitConverter.ToSingle(convdata, 0));
                                }
                                size += 4;
                                break;

                            case ParamValueType.Float2:
                                if (stream.Read(convdata, 0, 4 * 2) != 4 * 2) return false;
                                if (uiparammatches.ContainsKey(j))
                                {
                                    SlimDX.Vector2 v = new SlimDX.Vector2(BitConverter.ToSingle(convdata, 0), BitConverter.ToSingle(convdata, 4));

                                    frame.parameters[uiparammatches[j]].SetValue<SlimDX.Vector2>(v);
                                }
                                size += 4 * 2;
                                break;

                            case ParamValueType.Float3:
                                if (stream.Read(convdata, 0, 4 * 3) != 4 * 3) return false;
                                if (uiparammatches.ContainsKey(j))
                                {
                                    SlimDX.Vector3 v = new SlimDX.Vector3(BitConverter.ToSingle(convdata, 0), BitConverter.ToSingle(convdata, 4), BitConverter.ToSingle(convdata, 8));

                                    frame.parameters[uiparammatches[j]].SetValue<SlimDX.Vector3>(v);
                                }
                                size += 4 * 3;
                                break;
                            case ParamValueType.Float4:
                                if (stream.Read(convdata, 0, 4 * 4) != 4 * 4) return false;
                                if (uiparammatches.ContainsKey(j))
                                {
                                    SlimDX.Vector4 v = new SlimDX.Vector4(BitConverter.ToSingle(convdata, 0), BitConverter.ToSingle(convdata, 4), BitConverter.ToSingle(convdata, 8), BitConverter.ToSingle(convdata, 12));

                                    frame.parameters[uiparammatches[j]].SetValue<SlimDX.Vector4>(v);
                                }
                                size += 4 * 4;
                                break;
                        }
                    }

                    // size counts the bytes this entry has read so far; the rest of the declared
                    // size is skipped.
                    if ((paramsize - size) > 0)
                    {
                        if (!SkipBytes(stream, paramsize - size)) return false;
                    }
                }

                int pos = Sequencer.GetFrameNumber(propdata.propdatalist, frame.frameNumber);

                if (propdata.propdatalist[pos].FrameNumber == frame.FrameNumber)
                {
                    propdata.OnRemoveFrameData(propdata.propdatalist[pos], 0, 0);
                    propdata.propdatalist[pos] = frame;
                    propdata.OnAddFrameData(frame, 0, 0);
                }
                else
                {
                    propdata.propdatalist.Insert(pos + 1, frame);
                    propdata.OnAddFrameData(frame, 0, 0);
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the project section. Minor type 0 stores the self-shadow mode, the distance and,
        /// when entries exceed 16 bytes, the depth. Later types store gravity, the gravity vector
        /// and the shadow fields, plus the noise byte when entries are 37 bytes or more. Keys are
        /// merged by frame number.
        /// </summary>
        protected static bool GetProjectData(Stream stream, ProjectObject obj, float rate, byte minortype, bool ismpjfile)
        {
            int blocklen;
            int paramsize;

            byte[] convdata = new byte[4];

            if (stream.Read(convdata, 0, 4) != 4) return false;
            int namelistid = BitConverter.ToInt32(convdata, 0);     //dumy

            if (stream.Read(convdata, 0, 4) != 4) return false;
            paramsize = BitConverter.ToInt32(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            int entrycount = BitConverter.ToInt32(convdata, 0);     //エンドリ数

            if (stream.Read(convdata, 0, 4) != 4) return false;
            blocklen = BitConverter.ToInt32(convdata, 0);      //パラメータブロック

            if (blocklen > 0)
            {
                if (!SkipBytes(stream, blocklen)) return false;
            }

            ProjectPropertySequence propdata = obj.propSequence as ProjectPropertySequence;


            convdata = new byte[1 * 8 + 7 * 4];

            for (int i = 0; i < entrycount; i++)
            {
                ProjectPropertyData frame = new ProjectPropertyData();
                frame.ModelID = obj.ID;
                frame.Selected = !ismpjfile;

                if (stream.Read(convdata, 0, 8) != 8) return false;
                frame.frameNumber = obj.CurrentSequence.MotionStartFrame_tmp + (long)(BitConverter.ToInt64(convdata, 0) * rate);

                if (minortype == 0)
                {
                    if (stream.Read(convdata, 0, 4) != 4) return false;
                    frame.SelfShadowMode = (SelfShadowMode)BitConverter.ToInt32(convdata, 0);

                    if (stream.Read(convdata, 0, 4) != 4) return false;
                    frame.SelfShadowDistance = BitConverter.ToSingle(convdata, 0);

                    if (paramsize > 4 * 4)
                    {
                        if (stream.Read(convdata, 0, 4) != 4) return false;
                        frame.SelfShadowDeep = BitConverter.ToSingle(convdata, 0);

                        if ((paramsize - (4 * 5)) > 0)
                        {
                            if (!SkipBytes(stream, paramsize - (4 * 5))) return false;
                        }
                    }

                }
                else
                {
                    if (stream.Read(convdata, 0, 4) != 4) return false;
                    frame.Gravity = BitConverter.ToSingle(convdata, 0);

                    if (stream.Read(convdata, 0, 4) != 4) return false;
                    frame.GravityVector.X = BitConverter.ToSingle(convdata, 0);

                    if (stream.Read(convdata, 0, 4) != 4) return false;
                    frame.GravityVector.Y = BitConverter.ToSingle(convdata, 0);

                    if (stream.Read(convdata, 0, 4) != 4) return false;
                    frame.GravityVector.Z = BitConverter.ToSingle(convdata, 0);

                    if (stream.Read(convdata, 0, 4) != 4) return false;
                    frame.SelfShadowMode = (SelfShadowMode)BitConverter.ToInt32(convdata, 0);

                    if (stream.Read(convdata, 0, 4) != 4) return false;
                    frame.SelfShadowDistance = BitConverter.ToSingle(convdata, 0);

                    if (stream.Read(convdata, 0, 4) != 4) return false;
                    frame.SelfShadowDeep = BitConverter.ToSingle(convdata, 0);

                    if (paramsize >= 37)
                    {
                        if (stream.Read(convdata, 0, 1) != 1) return false;
                        // Only the exact byte 1 sets Noise.
                        if (convdata[0] == 0x01)
                        {
                            frame.Noise = true;
                        }
                        else
                        {
                            frame.Noise = false;
                        }

                        // 8 + 7*4 + 1 = 37 known bytes; anything more is skipped.
                        if ((paramsize - (1 * 8 + 4 * 7 + 1 * 1)) > 0)
                        {
                            if (!SkipBytes(stream, paramsize - (1 * 8 + 4 * 7 + 1 * 1))) return false;
                        }
                    }
                    else
                    {
                        if ((paramsize - (1 * 8 + 4 * 7)) > 0)
                        {
                            if (!SkipBytes(stream, paramsize - (1 * 8 + 4 * 7))) return false;
                        }
                    }
                }

                int pos = Sequencer.GetFrameNumber(propdata.propdatalist, frame.frameNumber);

                if (propdata.propdatalist[pos].FrameNumber == frame.FrameNumber)
                {
                    propdata.OnRemoveFrameData(propdata.propdatalist[pos], 0, 0);
                    propdata.propdatalist[pos] = frame;
                    propdata.OnAddFrameData(frame, 0 ,0);
                }
                else
                {
                    propdata.propdatalist.Insert(pos + 1, frame);
                    propdata.OnAddFrameData(frame, 0, 0);
                }

            }

            return true;
        }

        /// <summary>
        /// Reads the filter section. chunk, the number of point slots per entry, comes from the
        /// block. Each entry stores its real point count, then chunk pairs, of which only the first
        /// pointcount are kept. The tone curve values are rebuilt from the points, and keys are
        /// merged by frame number.
        /// </summary>
        protected static bool GetFilterPropertyData(Stream stream, FilterObject obj, float rate, byte minortype, bool ismpjfile)
        {
            int blocklen;
            int paramsize;
            int chunk = 0;
            int pointcount;
            byte[] convdata = new byte[4];

            if (stream.Read(convdata, 0, 4) != 4) return false;
            int namelistid = BitConverter.ToInt32(convdata, 0);     //dumy

            if (stream.Read(convdata, 0, 4) != 4) return false;
            paramsize = BitConverter.ToInt32(convdata, 0);

            if (stream.Read(convdata, 0, 4) != 4) return false;
            int entrycount = BitConverter.ToInt32(convdata, 0);     //エンドリ数

            if (stream.Read(convdata, 0, 4) != 4) return false;
            blocklen = BitConverter.ToInt32(convdata, 0);      //パラメータブロック

            if (blocklen > 0)
            {
                if (blocklen < 4 || !IsReadable(stream, blocklen)) return false;
                convdata = new byte[blocklen];
                if (stream.Read(convdata, 0, blocklen) != blocklen) return false;
                chunk = BitConverter.ToInt32(convdata, 0);
            }

            FilterPropertySequence propdata = obj.propSequence as FilterPropertySequence;

            convdata = new byte[3 * 4];

            for (int i = 0; i < entrycount; i++)
            {
                FilterPropertyData frame = new FilterPropertyData();
                frame.ModelID = obj.ID;
                frame.Selected = !ismpjfile;

                if (stream.Read(convdata, 0, 8) != 8) return false;
                frame.frameNumber = obj.CurrentSequence.MotionStartFrame_tmp + (long)(BitConverter.ToInt64(convdata, 0) * rate);

                if (stream.Read(convdata, 0, 4) != 4) return false;
                frame.FilterType = (FilterType)BitConverter.ToInt32(convdata, 0);
                if (stream.Read(convdata, 0, 4) != 4) return false;
                // The four-byte flag is true when its first byte is nonzero.
                frame.Interpolation = BitConverter.ToBoolean(convdata, 0);
                if (stream.Read(convdata, 0, 3 * 4) != 3 * 4) return false;
                frame.FadeColor.Red = (float)BitConverter.ToSingle(convdata, 0);
                frame.FadeColor.Green = (float)BitConverter.ToSingle(convdata, 4);
                frame.FadeColor.Blue = (float)BitConverter.ToSingle(convdata, 8);

                if (stream.Read(convdata, 0, 4) != 4) return false;
                frame.FadeValue = (float)BitConverter.ToSingle(convdata, 0);

                if (stream.Read(convdata, 0, 3 * 4) != 3 * 4) return false;
                frame.HValue = (float)BitConverter.ToSingle(convdata, 0);
                frame.SValue = (float)BitConverter.ToSingle(convdata, 4);
                frame.VValue = (float)BitConverter.ToSingle(convdata, 8);

                if (stream.Read(convdata, 0, 4) != 4) return false;
                pointcount = BitConverter.ToInt32(convdata, 0);

                frame.ToneCurveControlPoints.Clear();
                // All chunk pairs are read, even when the entry uses fewer points, so the next
                // field starts at the right byte.
                for (int j = 0; j < chunk; j++)
                {
                    if (stream.Read(convdata, 0, 2 * 4) != 2 * 4) return false;
                    if (j < pointcount)
                    {
                        frame.ToneCurveControlPoints.Add(new System.Drawing.PointF((float)BitConverter.ToSingle(convdata, 0), (float)BitConverter.ToSingle(convdata, 4)));
                    }

                }
                // The curve values are not stored; FilterObject.CreateCurve derives them from the
                // loaded control points.
                frame.ToneCurveValues = FilterObject.CreateCurve(frame.ToneCurveControlPoints);

                // The known size is 8 + 40 + 8 per slot, the same figure WriteFilterProperty
                // declares.
                if ((paramsize - (1 * 8 + 4 * 10 + 4 * 2 * chunk)) > 0)
                {
                    if (!SkipBytes(stream, paramsize - (1 * 8 + 4 * 10 + 4 * 2 * chunk))) return false;
                }

                int pos = Sequencer.GetFrameNumber(propdata.propdatalist, frame.frameNumber);

                if (propdata.propdatalist[pos].FrameNumber == frame.FrameNumber)
                {
                    propdata.OnRemoveFrameData(propdata.propdatalist[pos], 0, 0);
                    propdata.propdatalist[pos] = frame;
                    propdata.OnAddFrameData(frame, 0, 0);
                }
                else
                {
                    propdata.propdatalist.Insert(pos + 1, frame);
                    propdata.OnAddFrameData(frame, 0, 0);
                }

            }

            return true;
        }

        /// <summary>
        /// True when length is non-negative and no more than the bytes left: with Length 100 and
        /// Position 90, lengths 0 to 10 pass.
        /// </summary>
        private static bool IsReadable(Stream stream, long length)
        {
            return length >= 0 && length <= stream.Length - stream.Position;
        }

        /// <summary>
        /// Moves the position forward by length, or returns false without moving when IsReadable
        /// rejects the length.
        /// </summary>
        private static bool SkipBytes(Stream stream, long length)
        {
            if (!IsReadable(stream, length)) return false;
            stream.Seek(length, SeekOrigin.Current);
            return true;
        }
        #endregion
    }
}
