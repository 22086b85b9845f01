/*
 * Imports a VSQ or VSQX vocal score as mouth-shape morph keyframes on the active character,
 * exports the scene to FBX through FbxLib, and handles edits to keyframe interpolation curves. The
 * lipsync import moves each track's notes through a three-slot window. It writes a fade-in, hold
 * and fade-out envelope for the middle slot once the next note is known, then writes the last slot
 * when the track ends. Curve edits from the sequence list are bracketed by start and complete
 * handlers that record the selected frames before and after the change. The import and every
 * completed curve edit set Changed and push an undo step.
 */
using System; 
using System.Collections.Generic; 
using System.Drawing;
using System.Linq; 
using System.Windows.Forms; 
using System.IO; 
using SlimDX; 
using MikuMikuMoving.Properties; 
using FbxLib;

namespace MikuMikuMoving
{
    partial class SystemController : IDisposable
    {
        /// <summary>
        /// VSQファイルを開いてリップシンクデータを生成
        /// </summary>
        public void OpenVsqFileForLipsync(string filename)
        {
            // Nothing happens unless the active object is a Character. The whole import, the undo
            // push and the recent-folder update all sit inside this check.
            if (ActiveObject != null && ActiveObject is Character)
            {
                Character model = ActiveObject as Character;
                // Every keyframe below is written into this sequence's morphdata lists, indexed by
                // the model's morph index.
                MotionSequence motion = model.CurrentSequence as MotionSequence;

                VocaloidFile vocaloidFile;

                // Extension matching is exact and case-sensitive, so a name ending in .VSQ reaches
                // the return below and nothing changes.
                string ext = Path.GetExtension(filename);

                if (ext == ".vsq")
                {
                    // VsqFile.Open and the VsqxFile constructor both yield a VocaloidFile, so the
                    // rest of the import treats both formats alike.
                    vocaloidFile = VsqFile.Open(filename);
                }
                else if(ext == ".vsqx")
                {
                    vocaloidFile = new VsqxFile(filename);
                }
                else
                {
                    return;
                }
                
                // Sliding window of three notes. items[0] is the note before the one being
                // written, items[1] is the note whose keyframes get written, and items[2] is the
                // newest note. Keys for items[1] can only be placed once items[2] is known,
                // because its fade-out depends on the gap to the next note.
                vsqItemData[] items = new vsqItemData[3];
                // Frame counts scale with FPS, and the casts truncate any fraction. At 30 FPS
                // minIntervalFrames is 5 and sameVowelIntervalFrames is 2; at 24 FPS they are 4
                // and 1.
                int minIntervalFrames = (int)(FPS / 6d);
                int sameVowelIntervalFrames = (int)(FPS / 15d);

                // PreInterval is the gap in frames between the end of items[0] and the start of
                // items[1]. PostInterval is the gap between the end of items[1] and the start of
                // items[2]. A negative value means the notes overlap.
                long PreInterval;
                long PostInterval;

                int morphCount = 0;

                MorphFrameData frame;
                // At most two morphs are keyed per note: one for a plain vowel, or two when the
                // fallback blend is used. morphCount says how many of these slots are live.
                vsqMorphData[] morphData = new vsqMorphData[2];

                foreach (VocaloidTrack track in vocaloidFile.Tracks)
                {
                    // The window is reset for every track, so notes never blend across tracks. The
                    // reset entries have null names and zero positions, which is why the final
                    // flush checks for an empty name.
                    for (int i = 0; i < items.Length; i++)
                    {
                        items[i] = new vsqItemData(null, null, 0, 0, 0, 0, null, null);
                    }

                    foreach (vsqEvent ve in track.events)
                    {
                        // Notes without lyric text are skipped and leave the window untouched.
                        if (ve.lyric != null && !string.IsNullOrEmpty(ve.lyric.Lyric))
                        {
                            //文字列からモデル用文字と終了文字を抽出し、必要ならば音符の距離から長さを取る
                            string mmdText = null;
                            string mmdEnglishText = "";
                            // Vowel symbols map to the model's vowel morph names, with M going to
                            // the u morph. The '-' symbol marks a held note that only extends the
                            // previous one. Any other vowel leaves mmdText null, and the note is
                            // ignored.
                            switch (ve.lyric.Vowel)
                            {
                                case "a":
                                    mmdText = "あ";
                                    mmdEnglishText = "a";
                                    break;
                                case "i":
                                    mmdText = "い";
                                    mmdEnglishText = "i";
                                    break;
                                case "M":
                                    mmdText = "う";
                                    mmdEnglishText = "u";
                                    break;
                                case "e":
                                    mmdText = "え";
                                    mmdEnglishText = "e";
                                    break;
                                case "o":
                                    mmdText = "お";
                                    mmdEnglishText = "o";
                                    break;

                                case "-":
                                    mmdText = "-";
                                    mmdEnglishText = "-";
                                    break;
                            }

                            if (mmdText != null)
                            {
                                double preTime;
                                double postTime;

                                int tempoOfPost = 0;
                                int tempoOfCurrent = 0;
                                int tempoIndex = 0;

                                double globalStartTime = 0;
                                double globalEndTime = 0;

                                // Converts the note's start and end ticks into frame positions by
                                // walking the tempo list. Each tick span is divided by
                                // TimeDivision, then multiplied by tempo / 1,000,000 and by 30.
                                // Example: one tempo entry at tick 0, tempo 500000, TimeDivision
                                // 480, and a note at tick 960 lasting 480 ticks. Start is 2 × 0.5
                                // × 30 = 30 and end is 3 × 0.5 × 30 = 45.
                                do
                                {
                                    // TempoList[0] is read before any count check, so each track
                                    // needs at least one tempo entry.
                                    tempoOfCurrent += track.TempoList[tempoIndex].time;
                                    if (tempoIndex + 1 < track.TempoList.Count)
                                    {
                                        tempoOfPost += track.TempoList[tempoIndex + 1].time;
                                    }
                                    else
                                    {
                                        // On the last tempo entry the upper bound becomes
                                        // int.MaxValue. The note then falls inside this segment,
                                        // and the loop condition ends the walk.
                                        tempoOfPost = int.MaxValue;
                                    }

                                    if (ve.time >= track.TempoList[tempoIndex].time)
                                    {
                                        if (ve.time < tempoOfPost)
                                        {
                                            // The start offset is measured from tempoOfCurrent and
                                            // converted at the current segment's tempo. With a
                                            // single entry at tick 0 this is simply ve.time
                                            // converted.
                                            globalStartTime += (double)(ve.time - tempoOfCurrent) / (double)vocaloidFile.TimeDivision * (track.TempoList[tempoIndex].tempo / 1000000d) * 30;
                                        }
                                        else
                                        {
                                            // When the note starts at or past the next tempo
                                            // entry, this segment adds the next entry's tick value
                                            // converted at this segment's tempo.
                                            globalStartTime += (double)(track.TempoList[tempoIndex + 1].time) / (double)vocaloidFile.TimeDivision * (track.TempoList[tempoIndex].tempo / 1000000d) * 30;
                                        }
                                    }

                                    // The note's end tick, time plus Length, goes through the same
                                    // per-segment conversion into globalEndTime.
                                    if (ve.time + ve.info.Length >= track.TempoList[tempoIndex].time)
                                    {
                                        if (ve.time + ve.info.Length < tempoOfPost)
                                        {
                                            globalEndTime += (double)(ve.time + ve.info.Length  - tempoOfCurrent) / (double)vocaloidFile.TimeDivision * (track.TempoList[tempoIndex].tempo / 1000000d) * 30;
                                        }
                                        else
                                        {
                                            globalEndTime += (double)(track.TempoList[tempoIndex + 1].time) / (double)vocaloidFile.TimeDivision * (track.TempoList[tempoIndex].tempo / 1000000d) * 30;
                                        }
                                    }

                                    tempoIndex++;
                                }
                                while (tempoIndex < track.TempoList.Count && tempoOfPost < ve.time);


                                preTime = globalStartTime;
                                postTime = globalEndTime;

                                // Both values use banker's rounding. The example above gives
                                // position 30 and length 15; a length of 14.5 rounds to 14 and
                                // 15.5 rounds to 16. Notes spanning half a frame or less get
                                // length 0 and are dropped here.
                                int length = (int)Math.Round(postTime - preTime, MidpointRounding.ToEven);
                                int position = (int)Math.Round(preTime, MidpointRounding.ToEven);

                                if (length > 0)
                                {
                                    //前回のデータと同じ母音と子音が存在しないなら、前回のデータを1つ前(items[1])に、母音と終了子音を最新データに格納しなおして終了子音を挿入する
                                    if (items[2].vowel == ve.lyric.Vowel && ve.lyric.Consonant == null && position - (items[2].Position + items[2].Width) <= sameVowelIntervalFrames)
                                    {
                                        // Applies when the vowel matches, there is no consonant,
                                        // and the gap is at most sameVowelIntervalFrames (2 at 30
                                        // FPS). The newest entry is stretched to end where this
                                        // note ends, instead of starting a new shape. Example:
                                        // items[2] at 30 with width 15, and a new note at 46 with
                                        // length 10. The gap is 1, so the width becomes 46 + 10 -
                                        // 30 = 26.
                                        items[2].Width = position + length - items[2].Position;
                                    }
                                    else if (ve.lyric.Vowel == "-")
                                    {
                                        // A '-' note always extends the newest entry to its own
                                        // end, whatever the gap. On a fresh window
                                        // items[2].Position is 0, so the width then runs from
                                        // frame 0.
                                        items[2].Width = position + length - items[2].Position;
                                    }
                                    else
                                    {
                                        // A distinct note shifts the window down one slot and
                                        // becomes items[2]; the old items[0] drops out.
                                        for (int i = 1; i < items.Length; i++)
                                        {
                                            items[i - 1] = items[i];
                                        }

                                        // The new note takes both name forms, its raw vowel and
                                        // consonant, its position and its length. Its Start and
                                        // End are only set once it becomes items[1], or in the
                                        // final flush.
                                        items[2].Name = mmdText;
                                        items[2].EnglishName = mmdEnglishText;
                                        items[2].vowel = ve.lyric.Vowel;
                                        items[2].consonant = ve.lyric.Consonant;
                                        items[2].Position = position;
                                        items[2].Width = length;

                                        // Gaps are measured edge to edge. If items[0] ends at
                                        // frame 45 and items[1] starts at 50, PreInterval is 5.
                                        PreInterval = items[1].Position - (items[0].Position + items[0].Width);
                                        PostInterval = items[2].Position - (items[1].Position + items[1].Width);

                                        // Keys are only written when items[1] has width. For the
                                        // first distinct note after a reset, items[1] is still the
                                        // empty entry with width 0.
                                        if (items[1].Width > 0)
                                        {
                                            // Sets the fade-in length. A gap shorter than
                                            // minIntervalFrames is used as is, but never below
                                            // sameVowelIntervalFrames; longer gaps are capped at
                                            // minIntervalFrames. At 30 FPS a gap of 1 gives Start
                                            // 2, a gap of 3 gives 3, and a gap of 8 gives 5.
                                            if (PreInterval < minIntervalFrames)
                                            {
                                                items[1].Start = Math.Max(sameVowelIntervalFrames, PreInterval);
                                            }
                                            else
                                            {
                                                items[1].Start = minIntervalFrames;

                                            }

                                            // When the next note is close, the hold is shortened
                                            // and the fade-out ends exactly where items[2] begins.
                                            // Example at 30 FPS with Width 10 and PostInterval 2:
                                            // overTime = min(10 / 2, 5 - 2 + 1) = 4. Width becomes
                                            // 10 + 2 - 4 = 8 and End becomes 4. The fade-out then
                                            // reaches its end at the old end plus 2, the next
                                            // note's position. overTime is capped at half the
                                            // original width.
                                            if (PostInterval < minIntervalFrames)
                                            {
                                                long overTime = Math.Min(items[1].Width / 2, minIntervalFrames - PostInterval + 1);

                                                items[1].Width += PostInterval - overTime;
                                                items[1].End = overTime;
                                                // PostInterval is replaced by the fade-out length,
                                                // so the m/b/p rule below halves that length rather
                                                // than the original gap.
                                                PostInterval = overTime;
                                            }
                                            else
                                            {
                                                items[1].End = minIntervalFrames;
                                            }

                                            //別の子音があって数字が減ってたら特殊処理対応
                                            if (!string.IsNullOrEmpty(items[2].consonant))
                                            {
                                                // Only the first letter of the next note's consonant
                                                // is checked. For m, b or p the fade-out is halved
                                                // by integer division, so 4 becomes 2. If that gives
                                                // 0, the hold loses a frame and the fade-out becomes
                                                // 1, which keeps the final frame where it was.
                                                string s = items[2].consonant.Substring(0, 1);
                                                if (s == "m" || s == "b" || s == "p")
                                                {
                                                    items[1].End = PostInterval / 2;
                                                    if (items[1].End == 0)
                                                    {
                                                        items[1].Width--;
                                                        items[1].End = 1;
                                                    }
                                                }
                                            }

                                            //2を先に動かすために1で微調整
                                            //pなどの子音であり、かつその前の母音が違うなら−を少し揃える
                                            if (!string.IsNullOrEmpty(items[1].consonant))
                                            {
                                                // Applies the same rule to this note's own
                                                // consonant, acting on the fade-in, and overrides
                                                // the Start chosen above. Start becomes half of
                                                // PreInterval. If that is 0, the note moves one
                                                // frame later and loses a frame of width. The hold
                                                // then still ends on the same frame, with a
                                                // one-frame fade-in before it.
                                                string s = items[1].consonant.Substring(0, 1);
                                                if (s == "m" || s == "b" || s == "p")
                                                {
                                                    items[1].Start = PreInterval / 2;
                                                    if (items[1].Start == 0)
                                                    {
                                                        items[1].Width--;
                                                        items[1].Position++;
                                                        items[1].Start = 1;
                                                    }
                                                }
                                            }
                                            
                                            //え母音で顔にモーフが無ければあいで作成
                                            if (items[1].Name == "え" && !model.modelfile.MorphIndexDic.ContainsKey(items[1].Name))
                                            {
                                                // A model without an e morph gets a blend of the a
                                                // morph at 0.5 and the i morph at 0.4 instead. Each
                                                // of these is keyed only if the model has it.
                                                morphData[0] = new vsqMorphData("あ", 0.5f);
                                                morphData[1] = new vsqMorphData("い", 0.4f);
                                                morphCount = 2;
                                            }
                                            else
                                            {
                                                // Normally one morph named after the vowel is keyed
                                                // at full weight 1. The second slot is cleared and
                                                // ignored because morphCount is 1.
                                                morphData[0] = new vsqMorphData(items[1].Name, 1);
                                                morphData[1] = new vsqMorphData();
                                                morphCount = 1;
                                            }

                                            // Each morph gets up to four keys for this note. They
                                            // are weight 0 at Position - Start, its weight at
                                            // Position and at Position + Width, and a closing key
                                            // after the hold. Example: Position 50, Width 8, Start
                                            // 5 and End 4 give keys at frames 45, 50, 58 and 62.
                                            for (int order = 0; order < morphCount; order++)
                                            {
                                                // Morph names the model doesn't have are skipped
                                                // silently.
                                                if (model.modelfile.MorphIndexDic.ContainsKey(morphData[order].Name))
                                                {
                                                    int morphIndex = model.modelfile.MorphIndexDic[morphData[order].Name];

                                                    int index;

                                                    // The zero fade-in key is skipped when the previous
                                                    // note uses the same morph and its fade-out reaches
                                                    // this note's fade-in start. This way the shape
                                                    // isn't driven to zero between them.
                                                    if (!(items[0].Name == items[1].Name && items[0].Position + items[0].Width + items[0].End >= items[1].Position - items[1].Start))
                                                    {
                                                        // Each key is written as an upsert.
                                                        // GetSameFrameIndex looks for a key already on that
                                                        // frame. If one is found, it is replaced in place:
                                                        // OnRemoveFrameData is called on the old frame and
                                                        // OnAddFrameData on the new one. Otherwise a new key
                                                        // is appended and reported with OnAddFrameData. Keys
                                                        // from earlier imports or edits are overwritten
                                                        // where frames coincide.
                                                        index = Sequencer.GetSameFrameIndex(motion.morphdata[morphIndex], items[1].Position - items[1].Start);
                                                        if (index >= 0)
                                                        {
                                                            motion.OnRemoveFrameData(motion.morphdata[morphIndex][index], morphIndex, 0);
                                                            motion.morphdata[morphIndex][index] = new MorphFrameData(morphData[order].Name, items[1].Position - items[1].Start, 0);
                                                            motion.OnAddFrameData(motion.morphdata[morphIndex][index], morphIndex, 0);
                                                        }
                                                        else
                                                        {
                                                            frame = new  MorphFrameData(morphData[order].Name, items[1].Position - items[1].Start, 0);
                                                            motion.morphdata[morphIndex].Add(frame);
                                                            motion.OnAddFrameData(frame, morphIndex, 0);

                                                        }
                                                    }

                                                    // Start of the hold, with the morph's weight at the
                                                    // note's position.
                                                    index = Sequencer.GetSameFrameIndex(motion.morphdata[morphIndex], items[1].Position);
                                                    if (index >= 0)
                                                    {
                                                        motion.OnRemoveFrameData(motion.morphdata[morphIndex][index], morphIndex, 0);
                                                        motion.morphdata[morphIndex][index] = new MorphFrameData(morphData[order].Name, items[1].Position, morphData[order].Weight);
                                                        motion.OnAddFrameData(motion.morphdata[morphIndex][index], morphIndex, 0);
                                                    }
                                                    else
                                                    {
                                                        frame = new MorphFrameData(morphData[order].Name, items[1].Position, morphData[order].Weight);
                                                        motion.morphdata[morphIndex].Add(frame);
                                                        motion.OnAddFrameData(frame, morphIndex, 0);
                                                    }
                                                    // End of the hold, with the same weight, so the
                                                    // shape stays flat across Width.
                                                    index = Sequencer.GetSameFrameIndex(motion.morphdata[morphIndex], items[1].Position + items[1].Width);
                                                    if (index >= 0)
                                                    {
                                                        motion.OnRemoveFrameData(motion.morphdata[morphIndex][index], morphIndex, 0);
                                                        motion.morphdata[morphIndex][index] = new MorphFrameData(morphData[order].Name, items[1].Position + items[1].Width, morphData[order].Weight);
                                                        motion.OnAddFrameData(motion.morphdata[morphIndex][index], morphIndex, 0);
                                                    }
                                                    else
                                                    {
                                                        frame = new MorphFrameData(morphData[order].Name, items[1].Position + items[1].Width, morphData[order].Weight);
                                                        motion.morphdata[morphIndex].Add(frame);
                                                        motion.OnAddFrameData(frame, morphIndex, 0);
                                                    }

                                                    //子音が同じならば中盤にキーフレームを入れる
                                                    if (items[1].Name == items[2].Name && items[1].Position + items[1].Width + items[1].End >= items[2].Position - items[2].Start)
                                                    {
                                                        // Applies when the next note uses the same morph
                                                        // name and this fade-out reaches its fade-in. A key
                                                        // at a fixed 0.5, whatever the morph's weight, goes
                                                        // at the fade-out midpoint instead of a zero key, so
                                                        // the shape dips rather than closes. End 4 puts it 2
                                                        // frames past the hold end. The test compares names
                                                        // only.
                                                        index = Sequencer.GetSameFrameIndex(motion.morphdata[morphIndex], items[1].Position + items[1].Width + items[1].End / 2);
                                                        if (index >= 0)
                                                        {
                                                            motion.OnRemoveFrameData(motion.morphdata[morphIndex][index], morphIndex, 0);
                                                            motion.morphdata[morphIndex][index] = new MorphFrameData(morphData[order].Name, items[1].Position + items[1].Width + items[1].End / 2, 0.5f);
                                                            motion.OnAddFrameData(motion.morphdata[morphIndex][index], morphIndex, 0);
                                                        }
                                                        else
                                                        {
                                                            frame = new MorphFrameData(morphData[order].Name, items[1].Position + items[1].Width + items[1].End / 2, 0.5f);
                                                            motion.morphdata[morphIndex].Add(frame);
                                                            motion.OnAddFrameData(frame, morphIndex, 0);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Otherwise the fade-out ends at weight 0 at
                                                        // Position + Width + End.
                                                        index = Sequencer.GetSameFrameIndex(motion.morphdata[morphIndex], items[1].Position + items[1].Width + items[1].End);
                                                        if (index >= 0)
                                                        {
                                                            motion.OnRemoveFrameData(motion.morphdata[morphIndex][index], morphIndex, 0);
                                                            motion.morphdata[morphIndex][index] = new MorphFrameData(morphData[order].Name, items[1].Position + items[1].Width + items[1].End, 0);
                                                            motion.OnAddFrameData(motion.morphdata[morphIndex][index], morphIndex, 0);
                                                        }
                                                        else
                                                        {
                                                            frame = new MorphFrameData(morphData[order].Name, items[1].Position + items[1].Width + items[1].End, 0);
                                                            motion.morphdata[morphIndex].Add(frame);
                                                            motion.OnAddFrameData(frame, morphIndex, 0);
                                                        }
                                                    }

                                                    // Appended keys can land out of order, so this
                                                    // morph's key list is re-sorted by frame after its
                                                    // keys for the note are written.
                                                    motion.morphdata[morphIndex].Sort(new SequenceTrack<MorphFrameData>.FrameDataComparer_Frame());
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //最終の場合、後の子音とその最後までを処理する
                    if (items[2].Position - (items[1].Position + items[1].Width) < minIntervalFrames)
                    {
                        // After the last note of a track, items[2] still has no keys. Its fade-in
                        // is the gap to the end of items[1] if shorter than minIntervalFrames,
                        // otherwise minIntervalFrames, with no sameVowelIntervalFrames floor. Its
                        // fade-out is always minIntervalFrames, since nothing follows.
                        items[2].Start = items[2].Position - (items[1].Position + items[1].Width);
                    }
                    else
                    {
                        items[2].Start = minIntervalFrames;
                    }
                    items[2].End = minIntervalFrames;

                    //え母音で顔にモーフが無ければあいで作成
                    if (items[2].Name == "え" && !model.modelfile.MorphIndexDic.ContainsKey(items[2].Name))
                    {
                        // Same fallback blend as for items[1] when the model lacks the e morph.
                        morphData[0] = new vsqMorphData("あ", 0.5f);
                        morphData[1] = new vsqMorphData("い", 0.4f);
                        morphCount = 2;
                    }
                    else
                    {
                        morphData[0] = new vsqMorphData(items[2].Name, 1);
                        morphData[1] = new vsqMorphData();
                        morphCount = 1;
                    }

                    // A track with no usable distinct note leaves items[2] as the reset entry with
                    // no name. Setting morphCount to 0 skips the flush, so no dictionary lookup is
                    // made with that name.
                    if (string.IsNullOrEmpty(morphData[0].Name))
                    {
                        morphCount = 0;
                    }

                    for (int order = 0; order < morphCount; order++)
                    {
                        if (model.modelfile.MorphIndexDic.ContainsKey(morphData[order].Name))
                        {
                            int morphIndex = model.modelfile.MorphIndexDic[morphData[order].Name];

                            int index;

                            // Uses the same four-key envelope as above for items[2], with items[1]
                            // as the previous note for the fade-in skip test. The envelope always
                            // closes with a weight-0 key.
                            if (!(items[1].Name == items[2].Name && items[1].Position + items[1].Width + items[1].End >= items[2].Position - items[2].Start))
                            {
                                index = Sequencer.GetSameFrameIndex(motion.morphdata[morphIndex], items[2].Position - items[2].Start);
                                if (index >= 0)
                                {
                                    motion.OnRemoveFrameData(motion.morphdata[morphIndex][index], morphIndex, 0);
                                    motion.morphdata[morphIndex][index] = new MorphFrameData(morphData[order].Name, items[2].Position - items[2].Start, 0);
                                    motion.OnAddFrameData(motion.morphdata[morphIndex][index], morphIndex, 0);
                                }
                                else
                                {
                                    frame = new MorphFrameData(morphData[order].Name, items[2].Position - items[2].Start, 0);
                                    motion.morphdata[morphIndex].Add(frame);
                                    motion.OnAddFrameData(frame, morphIndex, 0);
                                }
                            }

                            index = Sequencer.GetSameFrameIndex(motion.morphdata[morphIndex], items[2].Position);
                            if (index >= 0)
                            {
                                motion.OnRemoveFrameData(motion.morphdata[morphIndex][index], morphIndex, 0);
                                motion.morphdata[morphIndex][index] = new MorphFrameData(morphData[order].Name, items[2].Position, morphData[order].Weight);
                                motion.OnAddFrameData(motion.morphdata[morphIndex][index], morphIndex, 0);
                            }
                            else
                            {
                                frame = new MorphFrameData(morphData[order].Name, items[2].Position, morphData[order].Weight);
                                motion.morphdata[morphIndex].Add(frame);
                                motion.OnAddFrameData(frame, morphIndex, 0);
                            }

                            index = Sequencer.GetSameFrameIndex(motion.morphdata[morphIndex], items[2].Position + items[2].Width);
                            if (index >= 0)
                            {
                                motion.OnRemoveFrameData(motion.morphdata[morphIndex][index], morphIndex, 0);
                                motion.morphdata[morphIndex][index] = new MorphFrameData(morphData[order].Name, items[2].Position + items[2].Width, morphData[order].Weight);
                                motion.OnAddFrameData(motion.morphdata[morphIndex][index], morphIndex, 0);
                            }
                            else
                            {
                                frame = new MorphFrameData(morphData[order].Name, items[2].Position + items[2].Width, morphData[order].Weight);
                                motion.morphdata[morphIndex].Add(frame);
                                motion.OnAddFrameData(frame, morphIndex, 0);
                            }

                            index = Sequencer.GetSameFrameIndex(motion.morphdata[morphIndex], items[2].Position + items[2].Width + items[2].End);
                            if (index >= 0)
                            {
                                motion.OnRemoveFrameData(motion.morphdata[morphIndex][index], morphIndex, 0);
                                motion.morphdata[morphIndex][index] = new MorphFrameData(morphData[order].Name, items[2].Position + items[2].Width + items[2].End, 0);
                                motion.OnAddFrameData(motion.morphdata[morphIndex][index], morphIndex, 0);
                            }
                            else
                            {
                                frame = new MorphFrameData(morphData[order].Name, items[2].Position + items[2].Width + items[2].End, 0);
                                motion.morphdata[morphIndex].Add(frame);
                                motion.OnAddFrameData(frame, morphIndex, 0);
                            }

                            // Keeps this morph's keys ordered by frame after the flush writes.
                            motion.morphdata[morphIndex].Sort(new SequenceTrack<MorphFrameData>.FrameDataComparer_Frame());
                        }
                    }
                }

                // Changed and the undo push run once for the whole import, after every track, even
                // when no keys were written.
                Changed = true;

                UndoSystem.PushUndo();

                // The folder joins a list ordered from oldest to most recent, with at most 10
                // entries. An existing entry is moved to the end. The oldest entry, at index 0, is
                // dropped when an eleventh is added.
                string folderName = Path.GetDirectoryName(filename);
                if (settings.RecentVsqFolders.Contains(folderName))
                {
                    settings.RecentVsqFolders.Remove(folderName);
                }

                settings.RecentVsqFolders.Add(folderName);
                if (settings.RecentVsqFolders.Count > 10)
                {
                    settings.RecentVsqFolders.RemoveAt(0);
                }

                // Imported keys may lie past the previous end, so the timeline width is
                // recalculated from LastFrame before redrawing.
                EntireWidth = GetEntireWidth(LastFrame);
                ActiveSequencePanel.Refresh();
            }
        }

        /// <summary>
        /// シーンを出力する
        /// </summary>
        public void ExportScene(Control parent)
        {
                // The save dialog starts from the recent export folders. The last entry becomes
                // the initial directory if it is non-empty and still exists, and every entry is
                // offered as a custom place.
                using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                {
                    saveFileDialog.Filter = Resources.ExportFileFilter;
                    saveFileDialog.OverwritePrompt = true;

                    if (settings.RecentExportFolders.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(settings.RecentExportFolders[settings.RecentExportFolders.Count - 1]) && Directory.Exists(settings.RecentExportFolders[settings.RecentExportFolders.Count - 1]))
                        {
                            saveFileDialog.InitialDirectory = settings.RecentExportFolders[settings.RecentExportFolders.Count - 1];
                        }

                        for (int i = 0; i < settings.RecentExportFolders.Count; i++)
                        {
                            saveFileDialog.CustomPlaces.Add(settings.RecentExportFolders[i]);
                        }
                    }

                    // Cancelling the dialog leaves the settings unchanged.
                    if (saveFileDialog.ShowDialog(parent) == DialogResult.OK)
                    {
                        string FileName = saveFileDialog.FileName;

                        // Only a lower-case .fbx extension triggers the export. Any other chosen
                        // name writes nothing here, but its folder is still recorded below.
                        if (Path.GetExtension(FileName) == ".fbx")
                        {
                            ExportFbx(FileName);
                        }
                        
                        string folderName = Path.GetDirectoryName(saveFileDialog.FileName);
                        if (settings.RecentExportFolders.Contains(folderName))
                        {
                            settings.RecentExportFolders.Remove(folderName);
                        }
                        // Same 10-entry list as the VSQ folders, ordered from oldest to most
                        // recent.
                        settings.RecentExportFolders.Add(folderName);
                        if (settings.RecentExportFolders.Count > 10)
                        {
                            settings.RecentExportFolders.RemoveAt(0);
                        }
                    }
                }
        }

        /// <summary>
        /// Builds an FbxLib scene from every object in ObjectList plus the render panel's camera,
        /// and writes it to filename. If the manager isn't active, the call does nothing and
        /// reports no error.
        /// </summary>
        protected void ExportFbx(string filename)
        {
            FbxLib.Manager SdkManager;

            string szFilename = filename;
            
            SdkManager = new Manager();

            if (SdkManager.IsActive())
            {
                // The exporter is later initialised with the manager's IO settings, which are set
                // from ios here, so the property changes made on ios below matter.
                IOSettings ios = new IOSettings(SdkManager, "MMM_Settings");

                SdkManager.SetIOSettings(ios);

                Scene scene = new FbxLib.Scene(SdkManager, "MMM_Scene");

                Node node = scene.GetRootNode();

                // Each object is prepared with InitializeExportFile before ExportFbx builds its
                // nodes in the scene. A null result adds nothing; otherwise the returned node goes
                // under the root.
                foreach (int key in ObjectList.Keys)
                {
                    ObjectList[key].InitializeExportFile();

                    Node boneNode = ObjectList[key].ExportFbx(scene);
                    if (boneNode != null)
                    {
                        node.AddChild(boneNode);
                    }
                }

                FbxLib.Camera camera = new FbxLib.Camera(scene, "My Camera");

                // The exported camera copies its aspect, near plane and far plane from the render
                // camera.
                camera.PixelAspectRatio = RenderPanel.camera.Aspect;
                camera.NearPlane = RenderPanel.camera.ZNear;
                camera.FarPlane = RenderPanel.camera.ZFar;
                camera.CameraFormat = ECameraFormat.eCAMERA_FORMAT_HDTV;
                // The up vector is computed from the FBX camera's position, with a zero vector as
                // the second argument. Its Z is then negated, as is every position below.
                Vector4 up = (Vector4)camera.ComputeUpVector(new Vector4((Vector3)camera.Position, 0f), new Vector4(0, 0, 0, 0));
                camera.UpVector = new Vector3(up.X, up.Y, -up.Z);

                // The camera attribute is attached to its own node under the root.
                Node cameraNode = new Node(scene, "My camera");

                cameraNode.SetNodeAttribute(camera);

                node.AddChild(cameraNode);

                // Uses the same string as the camera attribute created above.
                scene.GetGlobalSettings().SetDefaultCamera("My Camera");

                // A marker node placed at the render camera's center, with Z negated, is set as
                // the camera node's target. The camera node itself is placed at the render
                // camera's global position, also with Z negated.
                Marker marker = new Marker(scene, "My Marker");
                Node markerNode = new Node(scene, "My Marker");
                markerNode.SetNodeAttribute(marker);
                markerNode.LclTranslation = new Vector3(RenderPanel.camera.Center.X, RenderPanel.camera.Center.Y, -RenderPanel.camera.Center.Z);
                cameraNode.SetTarget(markerNode);

                cameraNode.LclTranslation = new Vector3(RenderPanel.camera.GlobalPosition.X, RenderPanel.camera.GlobalPosition.Y, -RenderPanel.camera.GlobalPosition.Z);

                Exporter e = new Exporter(SdkManager, "Exporter");
                // lFileMajor is both the writer format index passed to Initialize and the
                // threshold here. The IO properties are only set when the registry has more than
                // one writer format. When set, materials, textures, shapes and gobos are exported,
                // embedding is off and animation is off.
                int lFileMajor = 1;

                if (lFileMajor < SdkManager.GetIOPluginRegistory().GetWriterFormatCount())
                {
                    ios.SetBoolProp(Literals.MEXP_FBX_MATERIAL, true);
                    ios.SetBoolProp(Literals.MEXP_FBX_TEXTURE, true);
                    ios.SetBoolProp(Literals.MEXP_FBX_EMBEDDED, false);
                    ios.SetBoolProp(Literals.MEXP_FBX_SHAPE, true);
                    ios.SetBoolProp(Literals.MEXP_FBX_GOBO, true);
                    ios.SetBoolProp(Literals.MEXP_FBX_ANIMATION, false);
                    ios.SetBoolProp(Literals.MEXP_FBX_GLOBAL_SETTINGS, true);
                }

                // The scene is written only if Initialize succeeds, and the exporter is disposed
                // on that path. The scene and the manager are disposed afterwards in either case.
                if (e.Initialize(szFilename, lFileMajor, SdkManager.GetIOSettings()))
                {
                    e.Export(scene, false);
                    e.Dispose();
                }

                scene.Dispose();

                SdkManager.Dispose();
            }
        }

        #region コントロール
        /// <summary>
        /// Runs when a box in the interpolation list starts being edited. The keyframe for that box
        /// is selected in the active sequence panel, the selection UI is refreshed, and then the
        /// selected frames are recorded as about to be removed. Both sequence kinds make the same
        /// selection call. Other kinds skip the selection but still reach the recording step.
        /// </summary>
        private void interopSequencePanelList_StartValueChange(InteropSequenceBox box)
        {
            if (ActiveSequencePanel != null && ActiveObject != null)
            {
                if (ActiveObject.CurrentSequence is MotionSequence)
                {
                    ActiveSequencePanel.SetSelectedKeyFrame(ActiveObject.ID, interopSequencePanel.BoneIndex, interopSequencePanel.StageID, box.Index, true);
                }
                else if (ActiveObject.CurrentSequence is CameraSequence)
                {
                    ActiveSequencePanel.SetSelectedKeyFrame(ActiveObject.ID, interopSequencePanel.BoneIndex, interopSequencePanel.StageID, box.Index, true);
                }
                KeyFrameSelected(ActiveSequencePanel);
                ActiveSequencePanel.Refresh();
            }

            // This runs even with no active object or panel, because StartInteropValueChange
            // checks ActiveObject itself.
            StartInteropValueChange(box, new ControlEventArgs(box));
        }

        private void interopSequencePanelList_CompleteValueChange(InteropSequenceBox box)
        {
            // Ends the edit begun above. The selected frames are recorded as added and an undo
            // step is pushed, so the two handlers bracket the change.
            CompleteInteropValueChange(box, new ControlEventArgs(box));
        }

        /// <summary>
        /// Applies a box's new A and B control points to its keyframe at
        /// motiondata[BoneIndex][StageID][box.Index], choosing the curve by the panel's Type. The
        /// same points are then mirrored into the matching curve editor. A Type that doesn't match
        /// the current sequence kind changes nothing except the marker update at the end.
        /// </summary>
        private void interopSequencePanelList_ChangeValue(InteropSequenceBox box)
        {
            if (ActiveObject != null)
            {
                if (ActiveObject.CurrentSequence is MotionSequence)
                {
                    MotionSequence sequence = ActiveObject.CurrentSequence as MotionSequence;

                    switch (interopSequencePanel.Type)
                    {
                        case InteropType.Rotate:
                            sequence.motiondata[interopSequencePanel.BoneIndex][interopSequencePanel.StageID][box.Index].interpolRA = box.InteropA;
                            sequence.motiondata[interopSequencePanel.BoneIndex][interopSequencePanel.StageID][box.Index].interpolRB = box.InteropB;
                            rInterop.SetInteropAwithoutEvent(box.InteropA);
                            rInterop.SetInteropBwithoutEvent(box.InteropB);
                            rInterop.Refresh();
                            break;

                        case InteropType.MoveX:
                            sequence.motiondata[interopSequencePanel.BoneIndex][interopSequencePanel.StageID][box.Index].interpolXA = box.InteropA;
                            sequence.motiondata[interopSequencePanel.BoneIndex][interopSequencePanel.StageID][box.Index].interpolXB = box.InteropB;
                            xInterop.SetInteropAwithoutEvent(box.InteropA);
                            xInterop.SetInteropBwithoutEvent(box.InteropB);
                            xInterop.Refresh();
                            break;

                        case InteropType.MoveY:
                            sequence.motiondata[interopSequencePanel.BoneIndex][interopSequencePanel.StageID][box.Index].interpolYA = box.InteropA;
                            sequence.motiondata[interopSequencePanel.BoneIndex][interopSequencePanel.StageID][box.Index].interpolYB = box.InteropB;
                            yInterop.SetInteropAwithoutEvent(box.InteropA);
                            yInterop.SetInteropBwithoutEvent(box.InteropB);
                            yInterop.Refresh();
                            break;

                        case InteropType.MoveZ:
                            sequence.motiondata[interopSequencePanel.BoneIndex][interopSequencePanel.StageID][box.Index].interpolZA = box.InteropA;
                            sequence.motiondata[interopSequencePanel.BoneIndex][interopSequencePanel.StageID][box.Index].interpolZB = box.InteropB;
                            zInterop.SetInteropAwithoutEvent(box.InteropA);
                            zInterop.SetInteropBwithoutEvent(box.InteropB);
                            zInterop.Refresh();
                            break;
                    }
                }
                else if (ActiveObject.CurrentSequence is CameraSequence)
                {
                    CameraSequence sequence = ActiveObject.CurrentSequence as CameraSequence;

                    switch (interopSequencePanel.Type)
                    {
                        // For cameras the editors are reused in a different order. Rotation goes
                        // to xInterop, move to rInterop, distance to yInterop and field of view to
                        // zInterop.
                        case InteropType.CameraRotate:
                            sequence.motiondata[interopSequencePanel.BoneIndex][interopSequencePanel.StageID][box.Index].interopRoteA = box.InteropA;
                            sequence.motiondata[interopSequencePanel.BoneIndex][interopSequencePanel.StageID][box.Index].interopRoteB = box.InteropB;
                            xInterop.SetInteropAwithoutEvent(box.InteropA);
                            xInterop.SetInteropBwithoutEvent(box.InteropB);
                            xInterop.Refresh();
                            break;

                        case InteropType.CameraMove:
                            sequence.motiondata[interopSequencePanel.BoneIndex][interopSequencePanel.StageID][box.Index].interopMoveA = box.InteropA;
                            sequence.motiondata[interopSequencePanel.BoneIndex][interopSequencePanel.StageID][box.Index].interopMoveB = box.InteropB;
                            rInterop.SetInteropAwithoutEvent(box.InteropA);
                            rInterop.SetInteropBwithoutEvent(box.InteropB);
                            rInterop.Refresh();
                            break;

                        case InteropType.CameraDist:
                            sequence.motiondata[interopSequencePanel.BoneIndex][interopSequencePanel.StageID][box.Index].interopDistA = box.InteropA;
                            sequence.motiondata[interopSequencePanel.BoneIndex][interopSequencePanel.StageID][box.Index].interopDistB = box.InteropB;
                            yInterop.SetInteropAwithoutEvent(box.InteropA);
                            yInterop.SetInteropBwithoutEvent(box.InteropB);
                            yInterop.Refresh();
                            break;

                        case InteropType.CameraFov:
                            sequence.motiondata[interopSequencePanel.BoneIndex][interopSequencePanel.StageID][box.Index].interopFovA = box.InteropA;
                            sequence.motiondata[interopSequencePanel.BoneIndex][interopSequencePanel.StageID][box.Index].interopFovB = box.InteropB;
                            zInterop.SetInteropAwithoutEvent(box.InteropA);
                            zInterop.SetInteropBwithoutEvent(box.InteropB);
                            zInterop.Refresh();
                            break;
                    }
                }

                // UpdateMarker(false) runs for any active object, whichever Type matched.
                UpdateMarker(false);
            }
        }


        /// <summary>
        /// Records the active object's selected frames as removed data before an edit. It pairs
        /// with CompleteInteropValueChange, which records them as added and pushes undo.
        /// </summary>
        private void StartInteropValueChange(object sender, ControlEventArgs e)
        {
            if (ActiveObject != null)
            {
                ActiveObject.AddSelectedToRemoveFrameData();
            }
        }

        private void CompleteInteropValueChange(object sender, ControlEventArgs e)
        {
            if (ActiveObject != null)
            {
                ActiveObject.AddSelectedToAddFrameData();
            }

            // Changed and the undo push happen even when there is no active object.
            Changed = true;
            UndoSystem.PushUndo();
        }

        /// <summary>
        /// Camera curve edits use the same start and complete steps as bone curve edits.
        /// </summary>
        private void StartCameraInteropValueChange(object sender, ControlEventArgs e)
        {
            if (ActiveObject != null)
            {
                ActiveObject.AddSelectedToRemoveFrameData();
            }
        }

        private void CompleteCameraInteropValueChange(object sender, ControlEventArgs e)
        {
            if (ActiveObject != null)
            {
                ActiveObject.AddSelectedToAddFrameData();
            }

            Changed = true;
            UndoSystem.PushUndo();
        }

        /// <summary>
        /// Builds a template frame from the rInterop editor and passes it to
        /// SetInteropSelectedKeyFrames on the active sequence panel. The template carries real
        /// rotation A and B points. The X, Y and Z curves get (-1, -1) in their A point and are
        /// passed that way.
        /// </summary>
        private void rInterop_ChangeValue(object sender, ControlEventArgs e)
        {
            MotionFrameData current = new MotionFrameData();

            current.interpolRA = rInterop.InteropA;
            current.interpolRB = rInterop.InteropB;
            current.interpolXA = new Point(-1, -1);
            current.interpolYA = new Point(-1, -1);
            current.interpolZA = new Point(-1, -1);

            // Only ActiveObject is checked, so ActiveSequencePanel must be non-null whenever
            // ActiveObject is set.
            if (ActiveObject != null)
            {
                ActiveSequencePanel.SetInteropSelectedKeyFrames(current);
                // RestrictSound is forced on only for UpdateMarker and then restored to its
                // previous value, so the flag is unchanged afterwards.
                bool restrict = RestrictSound;
                RestrictSound = true;
                UpdateMarker(false);
                RestrictSound = restrict;
                UpdateInterpolSequence(ActiveSequencePanel);
                KeyFrameSelected(ActiveSequencePanel);
                // The object is re-seeked to the marker and its motion rebuilt, so the pose
                // reflects the new curve. Temporary motions are then cleared and the render
                // panel's temp-motion flag is reset.
                ActiveObject.Seek(markerPanel.MarkerPosition);
                ActiveObject.UpdateMotion();
                ActiveObject.ClearTempMotions();
                RenderPanel.TempMotionStarted = false;
            }
        }

        /// <summary>
        /// Same steps as the rotation handler, with the X move curve taken from xInterop. The R, Y
        /// and Z A points are set to (-1, -1).
        /// </summary>
        private void xInterop_ChangeValue(object sender, ControlEventArgs e)
        {
            MotionFrameData current = new MotionFrameData();

            current.interpolXA = xInterop.InteropA;
            current.interpolXB = xInterop.InteropB;
            current.interpolRA = new Point(-1, -1);
            current.interpolYA = new Point(-1, -1);
            current.interpolZA = new Point(-1, -1);

            if (ActiveObject != null)
            {
                ActiveSequencePanel.SetInteropSelectedKeyFrames(current);
                bool restrict = RestrictSound;
                RestrictSound = true;
                UpdateMarker(false);
                RestrictSound = restrict;
                UpdateInterpolSequence(ActiveSequencePanel);
                KeyFrameSelected(ActiveSequencePanel);
                ActiveObject.Seek(markerPanel.MarkerPosition);
                ActiveObject.UpdateMotion();
                ActiveObject.ClearTempMotions();
                RenderPanel.TempMotionStarted = false;
            }
        }

        /// <summary>
        /// Same steps as the rotation handler, with the Y move curve taken from yInterop. The R, X
        /// and Z A points are set to (-1, -1).
        /// </summary>
        private void yInterop_ChangeValue(object sender, ControlEventArgs e)
        {
            MotionFrameData current = new MotionFrameData();

            current.interpolYA = yInterop.InteropA;
            current.interpolYB = yInterop.InteropB;
            current.interpolRA = new Point(-1, -1);
            current.interpolXA = new Point(-1, -1);
            current.interpolZA = new Point(-1, -1);

            if (ActiveObject != null)
            {
                ActiveSequencePanel.SetInteropSelectedKeyFrames(current);
                bool restrict = RestrictSound;
                RestrictSound = true;
                UpdateMarker(false);
                RestrictSound = restrict;
                UpdateInterpolSequence(ActiveSequencePanel);
                KeyFrameSelected(ActiveSequencePanel);
                ActiveObject.Seek(markerPanel.MarkerPosition);
                ActiveObject.UpdateMotion();
                ActiveObject.ClearTempMotions();
                RenderPanel.TempMotionStarted = false;
            }
        }

        /// <summary>
        /// Same steps as the rotation handler, with the Z move curve taken from zInterop. The R, X
        /// and Y A points are set to (-1, -1).
        /// </summary>
        private void zInterop_ChangeValue(object sender, ControlEventArgs e)
        {
            MotionFrameData current = new MotionFrameData();

            current.interpolZA = zInterop.InteropA;
            current.interpolZB = zInterop.InteropB;
            current.interpolRA = new Point(-1, -1);
            current.interpolXA = new Point(-1, -1);
            current.interpolYA = new Point(-1, -1);

            if (ActiveObject != null)
            {
                ActiveSequencePanel.SetInteropSelectedKeyFrames(current);
                bool restrict = RestrictSound;
                RestrictSound = true;
                UpdateMarker(false);
                RestrictSound = restrict;
                UpdateInterpolSequence(ActiveSequencePanel);
                KeyFrameSelected(ActiveSequencePanel);
                ActiveObject.Seek(markerPanel.MarkerPosition);
                ActiveObject.UpdateMotion();
                ActiveObject.ClearTempMotions();
                RenderPanel.TempMotionStarted = false;
            }
        }
        #endregion
    }
}
