/*
 * Stores a MotionSequence's clip settings so they can be serialized as an UndoEntity and written
 * back with SetProperties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace MikuMikuMoving
{
	[Serializable]
	class MotionSequenceProperties : UndoEntity
	{
		public int ModelID { get; set; }
		public int modelid;
		/// <summary>
		/// It is not serialized, so after deserialization it is null.
		/// </summary>
		[NonSerialized]
		public MotionSequence sequence;
		public int TrackIndex;
		public float StartClipFrame;
		public float ClipFrameLength;
		public int Repeat;
		public float Scale;
		public float MotionWeight;
		public SplineType TimeWarpSplineType;
		public List<PointF> TimeWarpPointList;

		public MotionSequenceProperties()
		{
			ModelID = 0;
			TrackIndex = 0;
			StartClipFrame = 0;
			// The default is -1, while Repeat, Scale and MotionWeight default to 1.
			ClipFrameLength = -1;
			Repeat = 1;
			Scale = 1.0f;
			MotionWeight = 1.0f;
			TimeWarpSplineType = SplineType.Bezier;
			TimeWarpPointList = null;
		}

		public MotionSequenceProperties(MotionSequence seq)
		{
			sequence = seq;
			ModelID = seq.ModelID;
			TrackIndex = seq.TrackIndex;
			StartClipFrame = seq.StartClipFrame;
			ClipFrameLength = seq.ClipFrameLength;
			Repeat = seq.Repeat;
			Scale = seq.Scale;
			MotionWeight = seq.MotionWeight;
			TimeWarpSplineType = seq.TimeWarpSplineType;
			// The points go into a new list, so later changes to the sequence's list leave this
			// copy unchanged.
			TimeWarpPointList = new List<PointF>(seq.TimeWarpPointList.Count);
			for(int i = 0; i < seq.TimeWarpPointList.Count; i++)
			{
				TimeWarpPointList.Add(seq.TimeWarpPointList[i]);
			}
		}

		/// <summary>
		/// Writes back every setting except ModelID, replacing the sequence's point list with a new
		/// copy. It needs TimeWarpPointList to be non-null, but the parameterless constructor
		/// leaves it null.
		/// </summary>
		public void SetProperties(MotionSequence seq)
		{
			seq.TrackIndex = TrackIndex;
			seq.StartClipFrame = StartClipFrame;
			seq.ClipFrameLength = ClipFrameLength;
			seq.Repeat = Repeat;
			seq.Scale = Scale;
			seq.MotionWeight = MotionWeight;
			seq.TimeWarpSplineType = TimeWarpSplineType;
			seq.TimeWarpPointList = new List<PointF>();
			for(int i = 0; i < TimeWarpPointList.Count; i++)
			{
				seq.TimeWarpPointList.Add(TimeWarpPointList[i]);
			}
		}
	}
}
