/*
 * Copies a motion clip's selected key frames and, for a MotionSequence, its properties, clip name,
 * per-bone layer names and nested clips. Nested clips are copied by recursion. Before each nested
 * clip is copied, the model's CurrentSequence is pointed at that clip, and it is restored
 * afterwards. For any other kind of sequencer, only the key frames and Count are set, and the
 * other fields stay null.
 */
using System;
using System.Collections.Generic;

namespace MikuMikuMoving
{
	[Serializable]
	class MotionClipCopiedData
	{
		public MotionSequenceProperties properties;
		public CopiedData motiondata;
		public List<MotionClipCopiedData> motionClipData;
		public string ClipName { get; set; }
		public Dictionary<string, List<string>> layerNameList;
		public int Count { get; set; }

		/// <summary>
		/// Copy Motion Clip
		/// </summary>
		/// <param name="model">Model Object</param>
		/// <param name="seq">Motion Clip Sequencer</param>
		/// <param name="top">top sequence</param>
		public MotionClipCopiedData(ModelObject model, Sequencer seq, bool top)
		{
			// The top call passes false and the recursive calls pass true, so nested clips fetch
			// their key frames differently.
			motiondata = seq.SequencePanel.GetSelectedKeyFrames(!top);
			Count = motiondata.Count;

			if (seq is MotionSequence)
			{
				properties = new MotionSequenceProperties(seq as MotionSequence);
				ClipName = (seq as MotionSequence).ClipName;
				Sequencer current = model.CurrentSequence;
				motionClipData = new List<MotionClipCopiedData>();
				layerNameList = new Dictionary<string, List<string>>();
				// Only indexes with a nonzero StageCount are kept. Each keeps its first StageCount
				// names under model.Bones[i].Name, and if a bone name repeats, the first entry
				// wins.
				for(int i = 0; i < seq.stageNames.Length; i++)
				{
					if (seq.StageCount[i] > 0)
					{
						List<string> StageName = new List<string>();
						for (int j = 0; j < seq.StageCount[i]; j++)
						{
							StageName.Add(seq.stageNames[i][j]);
						}
						if (!layerNameList.ContainsKey(model.Bones[i].Name))
						{
							layerNameList.Add(model.Bones[i].Name, StageName);
						}
					}
				}
				if (seq.SequencePanel.MotionClipTrack != null)
				{
					MotionClipSequenceTrack mclp = seq.SequencePanel.MotionClipTrack;
					for (int i = 0; i < mclp.motionClipList.Count; i++)
					{
						// The top call copies only the selected clips, while nested calls copy
						// every clip. Each added clip raises Count by one, on top of the key-frame
						// count.
						if (!top || mclp.motionClipList[i].Selected)
						{
							model.CurrentSequence = mclp.motionClipList[i].Sequence;
							var clip = new MotionClipCopiedData(model, mclp.motionClipList[i].Sequence, false);
							motionClipData.Add(clip);
							Count++;
						}
					}
				}
				// Restores the sequence that was current before the recursion changed it.
				model.CurrentSequence = current;
			}
		}

		public void Dispose()
		{
			if (motiondata.data != null)
				motiondata.data.Clear();
			motiondata = null;
			if (motionClipData != null)
				motionClipData.Clear();
			motionClipData = null;
		}
	}
}
