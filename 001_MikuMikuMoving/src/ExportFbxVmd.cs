/*
 * Reads and writes VMD motion files, which hold bone, morph, camera, light, self-shadow and
 * IK/visibility keys in that fixed section order. OpenVmdFile parses every section into a VmdData,
 * and SaveVmdFile writes the same order from flat lists, storing each frame relative to a start
 * frame. Both methods apply mirrored conversions so that a save followed by a load gives back the
 * same values: camera distance and X rotation are negated, camera Y rotation is offset by π, light
 * position is negated and scaled by 100, and the field of view moves between degrees and radians.
 * Loaded keys come back sorted by frame. Saving sorts the caller's lists in place first, and the
 * camera perspective pass depends on that order. MultiplyTimeline rescales the frame numbers of a
 * sorted key list and merges keys that land on the same frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MikuMikuMoving {
    /// <summary>
    /// Holds only static members and the Header constant, so nothing carries over from one call to
    /// the next.
    /// </summary>
    class VmdFile {
        /// <summary>
        /// Loading compares the first 25 ASCII bytes of the file against this value. Saving writes
        /// it into a 30-byte field.
        /// </summary>
        static string Header = "Vocaloid Motion Data 0002";

        /// <summary>
        /// VMDファイルを開いて読み込む
        /// </summary>
        /// <param name="fname">ファイル名</param>
        /// <returns></returns>
        internal static VmdData OpenVmdFile(string fname) {
            // Filled only after the stream is closed. Every early return yields null and never a
            // partly filled result.
            VmdData ret = new VmdData();
            // A missing file returns null quietly. Only an IOException raised while reading shows
            // a message box.
            if (!System.IO.File.Exists(fname)) { return null; }
            // Highest frame number seen in any section. It starts at 0, so a file with no keys
            // reports 0.
            long maxframenumber = 0;
            // One list per bone name. Each list collects that bone's keys in file order and is
            // sorted after reading.
            Dictionary<string, List<MotionFrameData>> motiondata = new Dictionary<string, List<MotionFrameData>>();
            Dictionary<string, List<MorphFrameData>> morphdata = new Dictionary<string, List<MorphFrameData>>();
            List<CameraFrameData> cameradata = new List<CameraFrameData>();
            List<CameraPropertyData> camerapropdata = new List<CameraPropertyData>();
            List<LightFrameData> lightdata = new List<LightFrameData>();
            List<IKProperty> iklist = new List<IKProperty>();
            // Only IOException is caught. Exceptions of any other type reach the caller.
            try {
                using (System.IO.FileStream fs = new System.IO.FileStream(fname, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
                    // 111 bytes is the size of a bone record, the largest fixed-size record.
                    // Smaller records reuse the front of the same buffer.
                    byte[] buf = new byte[111];
                    // The 54-byte header is a 30-byte signature field, a 20-byte model name at
                    // offset 30 and a 4-byte bone key count at offset 50.
                    if (fs.Read(buf, 0, 54) < 54) { return null; }
                    string vmdHeader = Encoding.ASCII.GetString(buf, 0, 25);
                    // The signature must match all 25 characters and be followed by a zero byte.
                    // Any other header returns null.
                    if (vmdHeader != VmdFile.Header || buf[25] != 0) { return null; }
                    ret.ModelName = DataFile.GetString(buf, 30, 20);
                    uint n = BitConverter.ToUInt32(buf, 50);
                    for (uint i = 0; i < n; i++) {
                        // A bone record is a 15-byte name, a 4-byte frame, 12 bytes of position,
                        // 16 bytes of quaternion and 64 interpolation bytes from offset 47. A
                        // short record returns null and discards everything read so far.
                        if (fs.Read(buf, 0, 111) < 111) { return null; }
                        MotionFrameData d = new MotionFrameData();
                        string s = DataFile.GetString(buf, 0, 15);
                        d.frameNumber = BitConverter.ToUInt32(buf, 15);
                        maxframenumber = Math.Max(maxframenumber, d.frameNumber);
                        d.position.X = BitConverter.ToSingle(buf, 19);
                        d.position.Y = BitConverter.ToSingle(buf, 23);
                        d.position.Z = BitConverter.ToSingle(buf, 27);
                        d.quaternion.X = BitConverter.ToSingle(buf, 31);
                        d.quaternion.Y = BitConverter.ToSingle(buf, 35);
                        d.quaternion.Z = BitConverter.ToSingle(buf, 39);
                        d.quaternion.W = BitConverter.ToSingle(buf, 43);
                        // The X and Y curve bytes come from the first 16-byte row (offsets 47 to
                        // 62) and the Z and rotation bytes from the second row (63 to 78).
                        // SaveVmdFile writes each value at these same offsets, so a saved key
                        // loads back unchanged.
                        d.interpolXA.X = buf[47];
                        d.interpolYA.X = buf[48];
                        d.interpolXA.Y = buf[51];
                        d.interpolYA.Y = buf[52];
                        d.interpolXB.X = buf[55];
                        d.interpolYB.X = buf[56];
                        d.interpolXB.Y = buf[59];
                        d.interpolYB.Y = buf[60];
                        d.interpolZA.X = buf[64];
                        d.interpolRA.X = buf[65];
                        d.interpolZA.Y = buf[68];
                        d.interpolRA.Y = buf[69];
                        d.interpolZB.X = buf[72];
                        d.interpolRB.X = buf[73];
                        d.interpolZB.Y = buf[76];
                        d.interpolRB.Y = buf[77];
                        // Bytes 49 and 50 act as a flag. Exactly 3939 means physics off, and any
                        // other value means on. SaveVmdFile writes 0 or 3939 to match.
                        d.physics = BitConverter.ToInt16(buf, 49) != 3939;
                        List<MotionFrameData> l;
                        // The first key for a name creates its list. Keys with duplicate frames
                        // are all kept.
                        if (!motiondata.TryGetValue(s, out l)) {
                            l = new List<MotionFrameData>();
                            motiondata.Add(s, l);
                        }
                        // Every loaded key starts out selected.
                        d.Selected = true;
                        l.Add(d);
                    }

                    // If no bytes remain, the section counts as absent and stays empty, so a file
                    // that ends after the bone section still loads. The later sections use the
                    // same check.
                    if (fs.Read(buf, 0, 4) > 0) {
                        n = BitConverter.ToUInt32(buf, 0);
                        for (uint i = 0; i < n; i++) {
                            // A morph record is 23 bytes: a 15-byte name, a 4-byte frame and a
                            // 4-byte weight. A short record returns null.
                            if (fs.Read(buf, 0, 23) < 23) { return null; }
                            string skinname = DataFile.GetString(buf, 0, 15);
                            MorphFrameData m = new MorphFrameData(skinname, BitConverter.ToUInt32(buf, 15), BitConverter.ToSingle(buf, 19));
                            m.Selected = true;
                            maxframenumber = Math.Max(maxframenumber, m.frameNumber);
                            List<MorphFrameData> l;
                            if (morphdata.TryGetValue(skinname, out l)) {
                                l.Add(m);
                            } else {
                                l = new List<MorphFrameData>();
                                l.Add(m);
                                morphdata.Add(skinname, l);
                            }
                        }
                    }

                    // Camera section. Each record is 61 bytes and produces one camera key and one
                    // camera property key at the same frame.
                    if (fs.Read(buf, 0, 4) > 0) {
                        n = BitConverter.ToUInt32(buf, 0);
                        for (uint i = 0; i < n; i++) {
                            // A truncated camera record does not fail the load. All camera and
                            // camera property keys read so far are dropped and the loop stops. The
                            // later sections then find no bytes at the end of the file and stay
                            // empty.
                            if (fs.Read(buf, 0, 61) < 61) { cameradata.Clear(); camerapropdata.Clear(); break; }
                            CameraFrameData c = new CameraFrameData();
                            c.frameNumber = BitConverter.ToUInt32(buf, 0);
                            maxframenumber = Math.Max(maxframenumber, c.frameNumber);
                            // The stored distance is negated, X rotation is negated and Y rotation
                            // is shifted by π. For example, a stored Y of 0 loads as about
                            // 3.14159. SaveVmdFile undoes each step.
                            c.radius = -BitConverter.ToSingle(buf, 4);
                            c.position.X = BitConverter.ToSingle(buf, 8);
                            c.position.Y = BitConverter.ToSingle(buf, 12);
                            c.position.Z = BitConverter.ToSingle(buf, 16);
                            c.rotate.X = -BitConverter.ToSingle(buf, 20);
                            c.rotate.Y = (float)(BitConverter.ToSingle(buf, 24) + Math.PI);
                            c.rotate.Z = BitConverter.ToSingle(buf, 28);
                            {
                                long maxsqlength, sqlength;
                                System.Drawing.Point p, k;
                                p = new System.Drawing.Point();
                                k = new System.Drawing.Point();
                                c.interopMoveA.X = buf[32];
                                c.interopMoveB.X = buf[33];
                                c.interopMoveA.Y = buf[34];
                                c.interopMoveB.Y = buf[35];
                                // The first group seeds both maxima, so it is kept unless a later
                                // group lies strictly farther away.
                                maxsqlength = (c.interopMoveA.X - 20) * (c.interopMoveA.X - 20) + (c.interopMoveA.Y - 20) * (c.interopMoveA.Y - 20);
                                sqlength = (c.interopMoveB.X - 107) * (c.interopMoveB.X - 107) + (c.interopMoveB.Y - 107) * (c.interopMoveB.Y - 107);
                                p.X = buf[36];
                                k.X = buf[37];
                                p.Y = buf[38];
                                k.Y = buf[39];
                                // The points come from bytes, so each squared distance is at most
                                // 2 × 235², far within long range.
                                long tmpsqlength = (p.X - 20) * (p.X - 20) + (p.Y - 20) * (p.Y - 20);
                                if (tmpsqlength > maxsqlength) { c.interopMoveA.X = p.X; c.interopMoveA.Y = p.Y; maxsqlength = tmpsqlength; }
                                tmpsqlength = (k.X - 107) * (k.X - 107) + (k.Y - 107) * (k.Y - 107);
                                if (tmpsqlength > sqlength) { c.interopMoveB.X = k.X; c.interopMoveB.Y = k.Y; sqlength = tmpsqlength; }
                                p.X = buf[40];
                                k.X = buf[41];
                                p.Y = buf[42];
                                k.Y = buf[43];
                                tmpsqlength = (p.X - 20) * (p.X - 20) + (p.Y - 20) * (p.Y - 20);
                                if (tmpsqlength > maxsqlength) { c.interopMoveA.X = p.X; c.interopMoveA.Y = p.Y; maxsqlength = tmpsqlength; }
                                tmpsqlength = (k.X - 107) * (k.X - 107) + (k.Y - 107) * (k.Y - 107);
                                if (tmpsqlength > sqlength) { c.interopMoveB.X = k.X; c.interopMoveB.Y = k.Y; sqlength = tmpsqlength; };
                            };
                            // The rotation, distance and FOV curves are each read once, from
                            // offsets 44 to 55, in the same AX, BX, AY, BY interleave.
                            c.interopRoteA.X = buf[44];
                            c.interopRoteB.X = buf[45];
                            c.interopRoteA.Y = buf[46];
                            c.interopRoteB.Y = buf[47];
                            c.interopDistA.X = buf[48];
                            c.interopDistB.X = buf[49];
                            c.interopDistA.Y = buf[50];
                            c.interopDistB.Y = buf[51];
                            c.interopFovA.X = buf[52];
                            c.interopFovB.X = buf[53];
                            c.interopFovA.Y = buf[54];
                            c.interopFovB.Y = buf[55];
                            // FOV is stored as whole degrees in an int. For example, 30 loads as
                            // about 0.5236 radians.
                            c.fov = (float)(BitConverter.ToInt32(buf, 56) * Math.PI / 180);
                            // A zero at byte 60 means perspective is on. The other constructor
                            // arguments are the same fixed values for every key.
                            CameraPropertyData p_data = new CameraPropertyData(-1, c.frameNumber, true, buf[60] == 0, 1, true, false, 0.1f, 1.0f, -1, -1);

                            cameradata.Add(c);
                            camerapropdata.Add(p_data);
                        }
                    }

                    // Light section. Each record is 28 bytes: a frame, three color floats and
                    // three position floats.
                    if (fs.Read(buf, 0, 4) > 0) {
                        n = BitConverter.ToUInt32(buf, 0);
                        for (uint i = 0; i < n; i++) {
                            // A truncated light record drops all light keys read so far and stops,
                            // but the load still succeeds.
                            if (fs.Read(buf, 0, 28) < 28) { lightdata.Clear(); break; }
                            LightFrameData l = new LightFrameData();
                            l.frameNumber = BitConverter.ToUInt32(buf, 0);
                            maxframenumber = Math.Max(maxframenumber, l.frameNumber);
                            l.color.Red = BitConverter.ToSingle(buf, 4);
                            l.color.Green = BitConverter.ToSingle(buf, 8);
                            l.color.Blue = BitConverter.ToSingle(buf, 12);
                            // Position is negated and scaled by 100. For example, a stored 0.5
                            // loads as -50. SaveVmdFile reverses this with -x/100.
                            l.position.X = -BitConverter.ToSingle(buf, 16) * 100;
                            l.position.Y = -BitConverter.ToSingle(buf, 20) * 100;
                            l.position.Z = -BitConverter.ToSingle(buf, 24) * 100;
                            lightdata.Add(l);
                        }
                    }

                    // The self-shadow records (9 bytes each: frame, mode, distance) are skipped
                    // after their 4-byte count. SaveVmdFile always writes 0 in this place.
                    if (fs.Read(buf, 0, 4) > 0) { fs.Seek(BitConverter.ToUInt32(buf, 0) * 9L, System.IO.SeekOrigin.Current); }

                    // IK records vary in length, so they are read field by field rather than into
                    // one fixed block.
                    if (fs.Read(buf, 0, 4) > 0) {
                        n = BitConverter.ToUInt32(buf, 0);
                        for (uint i = 0; i < n; i++) {
                            IKProperty k = new IKProperty();
                            // Any short read in this section returns null, discarding the whole
                            // file.
                            if (fs.Read(buf, 0, 4) != 4) { return null; }
                            k.frameNumber = BitConverter.ToUInt32(buf, 0);
                            maxframenumber = Math.Max(maxframenumber, k.frameNumber);
                            if (fs.Read(buf, 0, 1) != 1) { return null; }
                            // The display flag is one byte. Any nonzero value reads as true.
                            k.display = BitConverter.ToBoolean(buf, 0);
                            if (fs.Read(buf, 0, 4) != 4) { return null; }
                            // Number of IK entries in this key. A zero or negative value reads no
                            // entries.
                            int ninknum = BitConverter.ToInt32(buf, 0);
                            for (int j = 0; j < ninknum; j++) {
                                if (fs.Read(buf, 0, 20) != 20) { return null; }
                                // Each IK entry is a 20-byte name followed by a one-byte enabled
                                // flag.
                                string name = DataFile.GetString(buf, 0, 20);
                                if (fs.Read(buf, 0, 1) != 1) { return null; }
                                bool IKEnabled = BitConverter.ToBoolean(buf, 0);
                                k.iklist.Add(name, IKEnabled);
                            }
                            iklist.Add(k);
                        }
                    }
                }
            } catch (System.IO.IOException e) {
                //ファイルアクセスエラー以外はスルーする
                System.Windows.Forms.MessageBox.Show(null, e.Message, Properties.Resources.ErrorCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                // After the warning dialog, the result is null, the same as on the other failure
                // paths.
                return null;
            }

            // IkList is not assigned here and stays null.
            ret.MaxFrameNumber = maxframenumber;
            ret.MotionData = motiondata;
            ret.MorphData = morphdata;
            ret.CameraData = cameradata;
            ret.CameraPropertyData = camerapropdata;
            ret.LightData = lightdata;
            ret.PropertyData = iklist;
            // Sorting happens in place. The dictionaries and lists stored in ret are the same
            // objects built above, so ret sees the sorted order.
            foreach (string k in ret.MotionData.Keys) {
                ret.MotionData[k].Sort(new SequenceTrack<MotionFrameData>.FrameDataComparer_Frame());
            }
            foreach (string k in ret.MorphData.Keys) {
                ret.MorphData[k].Sort(new SequenceTrack<MorphFrameData>.FrameDataComparer_Frame());
            }
            cameradata.Sort(new SequenceTrack<CameraFrameData>.FrameDataComparer_Frame());
            camerapropdata.Sort(new SequenceTrack<CameraPropertyData>.FrameDataComparer_Frame());
            lightdata.Sort(new SequenceTrack<LightFrameData>.FrameDataComparer_Frame());
            // IK keys are ordered by comparing frameNumber directly.
            iklist.Sort((a, b) => a.frameNumber.CompareTo(b.frameNumber));

            return ret;
        }



        /// <summary>
        /// VMDファイルを保存する
        /// </summary>
        /// <param name="fname">ファイル名</param>
        /// <param name="modelname">ヘッダーに記録しておくモデル名</param>
        /// <param name="startframe">開始フレーム</param>
        /// <param name="endframe">終了フレーム</param>
        /// <param name="motiondata">モーション</param>
        /// <param name="morphdata">表情</param>
        /// <param name="cameradata">カメラ</param>
        /// <param name="camerapropdata">パースペクティブ</param>
        /// <param name="lightdata">照明</param>
        /// <param name="propdata">プロパティ(IKList)</param>
        /// <param name="iklist">PMXのIK情報</param>
        internal static void SaveVmdFile(
            string fname,
            string modelname,
            long startframe,
            long endframe,
            List<MotionFrameData> motiondata,
            List<MorphFrameData> morphdata,
            List<CameraFrameData> cameradata,
            List<CameraPropertyData> camerapropdata,
            List<LightFrameData> lightdata,
            List<CharacterPropertyData> propdata, List<PmxIkRootFrame> iklist
            ) {
            // Each non-null list is sorted in place, so the caller's lists stay reordered after
            // the call. The camera perspective walk below relies on both camera lists being in
            // frame order.
            if (motiondata != null) {
                motiondata.Sort(new SequenceTrack<MotionFrameData>.FrameDataComparer_Frame());
            }
            if (morphdata != null) {
                morphdata.Sort(new SequenceTrack<MorphFrameData>.FrameDataComparer_Frame());
            }
            if (cameradata != null) {
                cameradata.Sort(new SequenceTrack<CameraFrameData>.FrameDataComparer_Frame());
            }
            if (camerapropdata != null) {
                camerapropdata.Sort(new SequenceTrack<CameraPropertyData>.FrameDataComparer_Frame());
            }
            if (lightdata != null) {
                lightdata.Sort(new SequenceTrack<LightFrameData>.FrameDataComparer_Frame());
            }
            if (propdata != null) {
                propdata.Sort(new SequenceTrack<CharacterPropertyData>.FrameDataComparer_Frame());
            }
            // FileMode.Create replaces any existing file. Exceptions from the stream are not
            // caught here.
            using (System.IO.FileStream fs = new System.IO.FileStream(fname, System.IO.FileMode.Create)) {
                byte[] buf = new byte[111];
                // The 30-byte signature field and the 20-byte model name match the offsets the
                // reader expects.
                DataFile.GetStringByte(buf, Header, 30);
                fs.Write(buf, 0, 30);
                DataFile.GetStringByte(buf, modelname, 20);
                fs.Write(buf, 0, 20);
                // A key is written when its frame is at or after startframe and its shifted frame
                // fits the format; each section's count is of these keys.
                bool Written(long frame) => frame - startframe <= int.MaxValue && frame >= startframe;
                if (motiondata != null) {
                    // The count uses the same predicate as the loop, so the count in the header
                    // matches the number of records that follow.
                    fs.Write(BitConverter.GetBytes((UInt32)(motiondata.Count(d => Written(d.frameNumber)))), 0, 4);
                    motiondata.ForEach(d => {
                        if (Written(d.frameNumber)) {
                            DataFile.GetStringByte(buf, d.boneName, 15);
                            fs.Write(buf, 0, 15);
                            // The subtraction cannot be negative or overflow, because Written
                            // admits only frames in that range.
                            fs.Write(BitConverter.GetBytes((uint)(d.frameNumber - startframe)), 0, 4);
                            fs.Write(BitConverter.GetBytes(d.position.X), 0, 4);
                            fs.Write(BitConverter.GetBytes(d.position.Y), 0, 4);
                            fs.Write(BitConverter.GetBytes(d.position.Z), 0, 4);
                            fs.Write(BitConverter.GetBytes(d.quaternion.X), 0, 4);
                            fs.Write(BitConverter.GetBytes(d.quaternion.Y), 0, 4);
                            fs.Write(BitConverter.GetBytes(d.quaternion.Z), 0, 4);
                            fs.Write(BitConverter.GetBytes(d.quaternion.W), 0, 4);
                            // Each byte is written as the first byte of an Int16. On a
                            // little-endian machine that byte is the value itself.
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolXA.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolYA.X)), 0, 1);
                            // Two bytes follow, holding 0 when physics is on and 3939 when it is
                            // off.
                            if (d.physics) {
                                fs.Write(BitConverter.GetBytes((Int16)0), 0, 2);
                            } else {
                                fs.Write(BitConverter.GetBytes((Int16)3939), 0, 2);
                            }
                            // The rest of the 64-byte block repeats the curve values across four
                            // 16-byte rows, each shifted one place, with constant 1 and 0 bytes
                            // filling the gaps. The record totals 111 bytes, and the reader looks
                            // only at the first two rows.
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolXA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolYA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolZA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolRA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolXB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolYB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolZB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolRB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolXB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolYB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolZB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolRB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolYA.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolZA.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolRA.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolXA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolYA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolZA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolRA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolXB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolYB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolZB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolRB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolXB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolYB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolZB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolRB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)1), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolZA.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolRA.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolXA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolYA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolZA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolRA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolXB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolYB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolZB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolRB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolXB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolYB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolZB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolRB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)1), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)0), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolRA.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolXA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolYA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolZA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolRA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolXB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolYB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolZB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolRB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolXB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolYB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolZB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interpolRB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)1), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)0), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)0), 0, 1);
                        }
                    });
                } else {
                    // A null list still writes a zero count, because the reader expects each
                    // section's count in order.
                    fs.Write(BitConverter.GetBytes(0), 0, 4);
                }
                if (morphdata != null) {
                    // A morph record is the 15-byte name taken from boneName, the shifted frame
                    // and the weight, 23 bytes in all.
                    fs.Write(BitConverter.GetBytes((int)morphdata.Count(d => Written(d.frameNumber))), 0, 4);
                    morphdata.ForEach(d => {
                        if (Written(d.frameNumber)) {
                            DataFile.GetStringByte(buf, d.boneName, 15);
                            fs.Write(buf, 0, 15);
                            fs.Write(BitConverter.GetBytes((uint)(d.frameNumber - startframe)), 0, 4);
                            fs.Write(BitConverter.GetBytes(d.weight), 0, 4);
                        }
                    });
                } else {
                    fs.Write(BitConverter.GetBytes(0), 0, 4);
                }
                // Both variables are captured by the lambda and carry across camera keys.
                // perspective holds the flag of the last matched property key, and propcount is a
                // cursor into the sorted camerapropdata.
                bool perspective = false;
                int propcount = 0;
                if (cameradata != null) {
                    fs.Write(BitConverter.GetBytes(cameradata.Count(d => Written(d.frameNumber))), 0, 4);
                    cameradata.ForEach(d => {
                        if (Written(d.frameNumber)) {
                            // The negations and the π offset reverse the conversions OpenVmdFile
                            // applies.
                            fs.Write(BitConverter.GetBytes((uint)(d.frameNumber - startframe)), 0, 4);
                            fs.Write(BitConverter.GetBytes(-d.radius), 0, 4);
                            fs.Write(BitConverter.GetBytes(d.position.X), 0, 4);
                            fs.Write(BitConverter.GetBytes(d.position.Y), 0, 4);
                            fs.Write(BitConverter.GetBytes(d.position.Z), 0, 4);
                            fs.Write(BitConverter.GetBytes(-d.rotate.X), 0, 4);
                            fs.Write(BitConverter.GetBytes((float)(d.rotate.Y - Math.PI)), 0, 4);
                            fs.Write(BitConverter.GetBytes(d.rotate.Z), 0, 4);
                            // The same move curve is written into all three 4-byte groups. The
                            // reader picks the farthest candidate, and identical copies tie, so
                            // the values load back as written.
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopMoveA.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopMoveB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopMoveA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopMoveB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopMoveA.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopMoveB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopMoveA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopMoveB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopMoveA.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopMoveB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopMoveA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopMoveB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopRoteA.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopRoteB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopRoteA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopRoteB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopDistA.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopDistB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopDistA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopDistB.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopFovA.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopFovB.X)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopFovA.Y)), 0, 1);
                            fs.Write(BitConverter.GetBytes((Int16)((byte)d.interopFovB.Y)), 0, 1);
                            // Radians become degrees and are truncated by the int cast. A value
                            // that lands just below a whole number of degrees loses one degree.
                            fs.Write(BitConverter.GetBytes((int)(d.fov * 180 / Math.PI)), 0, 4);
                            if (camerapropdata != null) {
                                // Property keys earlier than this camera key are skipped. A key at
                                // the same frame sets perspective and is consumed. With no match
                                // the previous flag carries over, and it is false before any
                                // match. Example: properties at frames 0 (perspective) and 50
                                // (not), cameras at 0, 20 and 50, give true, true and false.
                                while (propcount < camerapropdata.Count && camerapropdata[propcount].frameNumber < d.frameNumber) { propcount++; }
                                if (propcount < camerapropdata.Count && camerapropdata[propcount].frameNumber == d.frameNumber) {
                                    perspective = camerapropdata[propcount].Perspective;
                                    propcount++;
                                }
                            }
                            // Perspective is written as 0 and orthographic as 1, matching the
                            // reader's check of byte 60.
                            if (perspective) { fs.Write(BitConverter.GetBytes((Int16)0), 0, 1); } else { fs.Write(BitConverter.GetBytes((Int16)1), 0, 1); }
                        }
                    });
                } else {
                    fs.Write(BitConverter.GetBytes(0), 0, 4);
                }
                if (lightdata != null) {
                    fs.Write(BitConverter.GetBytes((uint)lightdata.Count(d => Written(d.frameNumber))), 0, 4);
                    lightdata.ForEach(d => {
                        if (Written(d.frameNumber)) {
                            fs.Write(BitConverter.GetBytes((uint)(d.frameNumber - startframe)), 0, 4);
                            fs.Write(BitConverter.GetBytes(d.color.Red), 0, 4);
                            fs.Write(BitConverter.GetBytes(d.color.Green), 0, 4);
                            fs.Write(BitConverter.GetBytes(d.color.Blue), 0, 4);
                            // Dividing by 100 and negating reverses the light conversion in
                            // OpenVmdFile.
                            fs.Write(BitConverter.GetBytes(-d.position.X / 100), 0, 4);
                            fs.Write(BitConverter.GetBytes(-d.position.Y / 100), 0, 4);
                            fs.Write(BitConverter.GetBytes(-d.position.Z / 100), 0, 4);
                        }
                    });
                } else {
                    fs.Write(BitConverter.GetBytes(0), 0, 4);
                }
                // Count of self-shadow records. No records follow, so the reader's skip moves 0
                // bytes.
                fs.Write(BitConverter.GetBytes(0), 0, 4);
                // When propdata is null, no count is written and the file ends here. The reader
                // then finds no bytes and leaves the IK section empty.
                if (propdata != null) {
                    fs.Write(BitConverter.GetBytes((int)propdata.Count(d => Written(d.frameNumber))), 0, 4);
                    propdata.ForEach(d => {
                        if (Written(d.frameNumber)) {
                            fs.Write(BitConverter.GetBytes((uint)(d.frameNumber - startframe)), 0, 4);
                            // GetBytes on a bool gives a single byte, which is the visible flag.
                            fs.Write(BitConverter.GetBytes(d.visible), 0, 1);
                            fs.Write(BitConverter.GetBytes((int)d.ikEnableList.Length), 0, 4);
                            for (int i = 0; i < d.ikEnableList.Length; i++) {
                                // ikEnableList[i] is paired with iklist[i] by index. iklist must
                                // be at least as long as each ikEnableList, or the List indexer
                                // throws.
                                DataFile.GetStringByte(buf, iklist[i].Frame.Bone.Name, 20);
                                fs.Write(buf, 0, 20);
                                fs.Write(BitConverter.GetBytes(d.ikEnableList[i]), 0, 1);
                            }
                        }
                    });
                }
                fs.Close();
            }
        }

        /// <summary>
        /// The list must be sorted by frame. Each key is replaced by its FrameDataClone result with
        /// the frame multiplied by rate and rounded to even, and consecutive keys that round to the
        /// same frame collapse into one slot, with the later key winning. Example: frames 0, 1, 2
        /// and 3 at rate 0.5 become 0, 0, 1 and 2, leaving three keys whose frame 0 comes from the
        /// original frame 1.
        /// </summary>
        protected static void MultiplyTimeline<Type>(List<Type> framedata, float rate) where Type : FrameData {
            // k is the index of the last kept slot, and -1 before any key is kept.
            int j = 0, k = j - 1;
            long lastframe = -1;
            for (; j < framedata.Count; j++) {
                Type dat = framedata[j].FrameDataClone() as Type;
                // MidpointRounding.ToEven rounds 2.5 to 2 and 3.5 to 4.
                dat.FrameNumber = (int)Math.Round(dat.FrameNumber * rate, MidpointRounding.ToEven);
                // Only adjacent keys are compared, so merging works only because the input is
                // sorted.
                if (lastframe != dat.FrameNumber) {
                    k++;
                }
                // Writing at k never overtakes j, because k is always at most j, so no unread key
                // is overwritten.
                framedata[k] = dat;
                lastframe = dat.FrameNumber;
            }
            // The leftover tail past k is removed. For an empty list k stays -1 and this call
            // removes nothing.
            framedata.RemoveRange(k + 1, framedata.Count - (k + 1));
        }
    }

    /// <summary>
    /// Result of OpenVmdFile. Each list and each per-name list is sorted by frame.
    /// </summary>
    class VmdData {
        public string ModelName;
        /// <summary>
        /// Highest frame found in any loaded section, before any sorting or shifting.
        /// </summary>
        public long MaxFrameNumber;
        /// <summary>
        /// Bone keys grouped by the bone name read from each record.
        /// </summary>
        public Dictionary<string, List<MotionFrameData>> MotionData;
        public Dictionary<string, List<MorphFrameData>> MorphData;
        public List<CameraFrameData> CameraData;
        public List<CameraPropertyData> CameraPropertyData;
        public List<LightFrameData> LightData;
        /// <summary>
        /// IK and visibility keys, one per record in the file's IK section.
        /// </summary>
        public List<IKProperty> PropertyData;
        /// <summary>
        /// OpenVmdFile leaves this null.
        /// </summary>
        public List<PmxIkRootFrame> IkList;
    }

    /// <summary>
    /// The motion and morph lists start empty. The camera, camera property and light lists stay
    /// null until assigned.
    /// </summary>
    class SaveVmdData {
        public string ModelName;
        public List<MotionFrameData> MotionData = new List<MotionFrameData>();
        public List<MorphFrameData> MorphData = new List<MorphFrameData>();
        public List<CameraFrameData> CameraData;
        public List<CameraPropertyData> CameraPropertyData;
        public List<LightFrameData> LightData;
    }
}
