/*
 * Holds a snapshot of copied key frames: a nested dictionary of FrameData lists, a count and a
 * position, marked Serializable. The parameterless constructor leaves data null and Count zero.
 * The two-argument constructor sets Position to Vector3.Zero.
 */
using System;
using System.Collections.Generic;
using SlimDX;

namespace MikuMikuMoving
{
	[Serializable]
	class CopiedData
	{
		/// <summary>
		/// Keyed in turn by an int, a FrameItemType, a string and another int, ending in a list of
		/// FrameData.
		/// </summary>
		public Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> data;
		public int Count { get; set; }
		public Vector3 Position { get; set; }

		public CopiedData()
		{
			this.data = null;
			Count = 0;
		}

		public CopiedData(Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> _data, int _count)
		{
			this.data = _data;
			this.Position = Vector3.Zero;
			Count = _count;
		}

		public CopiedData(Dictionary<int, Dictionary<FrameItemType, Dictionary<string, Dictionary<int, List<FrameData>>>>> _data, Vector3 _position, int _count)
		{
			this.data = _data;
			this.Position = _position;
			Count = _count;
		}
	}
}
