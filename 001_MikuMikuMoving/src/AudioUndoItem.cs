/*
 * Records the audio tracks' media lists before and after an edit, and on undo or redo swaps the
 * whole audio sequence back to one of those states. SetBefore and SetAfter each store a per-track
 * list built from each media file's Clone result. The UndoRedo manager's PushUndo checks Count to
 * decide whether the item is kept.
 */
using System.Collections.Generic;

namespace MikuMikuMoving
{
    class AudioUndoItem : UndoItem
    {
        /// <summary>
        /// Holds one inner list per track, in the order of the tracks passed to SetBefore; after
        /// mirrors this for SetAfter.
        /// </summary>
        public List<List < MediaFile >> before;
        public List<List<MediaFile >> after;

        public AudioUndoItem()
        {
            before = new List<List<MediaFile>>();
            after = new List<List<MediaFile>>();
        }

        /// <summary>
        /// Each call appends one list per track, so a second call on the same item adds a second
        /// set of track lists.
        /// </summary>
        public void SetBefore(List<AudioSequenceTrack> _tracks)
        {
            {
                List<MediaFile> tracklist;
                foreach (AudioSequenceTrack track in _tracks)
                {
                    tracklist = new List<MediaFile>();
                    before.Add(tracklist);

                    foreach (MediaFile audio in track.mediaList)
                    {
                        tracklist.Add(audio.Clone());
                    }
                }
            }
        }

        public void SetAfter(List<AudioSequenceTrack> _tracks)
        {
            {
                List<MediaFile> tracklist;
                foreach (AudioSequenceTrack track in _tracks)
                {
                    tracklist = new List<MediaFile>();
                    after.Add(tracklist);

                    foreach (MediaFile audio in track.mediaList)
                    {
                        tracklist.Add(audio.Clone());
                    }
                }
            }
        }

        public override void Undo(SystemController controller)
        {
            controller.AudioSequence.ReplaceAudioSequence(before);
            controller.OnTabChanged(TabType.Audio);
            controller.AudioSequence.Refresh();
        }

        public override void Redo(SystemController controller)
        {
            controller.AudioSequence.ReplaceAudioSequence(after);
            controller.OnTabChanged(TabType.Audio);
            controller.AudioSequence.Refresh();
        }


        /// <summary>
        /// This is zero only while neither snapshot holds any track, and PushUndo then drops the
        /// item.
        /// </summary>
        public int Count
        {
            get
            {
                return before.Count + after.Count;
            }
        }
    }
}
