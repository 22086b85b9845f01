// Stand-in for the Neuron motion-capture receiver: a plain device stand-in. It opens no connection; while "open" it
// presents the model it was given standing still (every bone at rest: no offset, identity rotation).
using System;

namespace Neuron
{
	public class NeuronBone
	{
		public int Index { get; }
		public string Name { get; }
		public float PositionX { get; }
		public float PositionY { get; }
		public float PositionZ { get; }
		public float ConvertedPositionX { get; set; }
		public float ConvertedPositionY { get; set; }
		public float ConvertedPositionZ { get; set; }
		public float ConvertedQuaternionX { get; set; }
		public float ConvertedQuaternionY { get; set; }
		public float ConvertedQuaternionZ { get; set; }
		public float ConvertedQuaternionW { get; set; } = 1f;

		public NeuronBone(int index, string name, float x, float y, float z)
		{
			Index = index;
			Name = name;
			PositionX = x;
			PositionY = y;
			PositionZ = z;
		}
	}

	public class NeuronModel
	{
		public string Name { get; }
		public NeuronBone[] Bones { get; private set; } = new NeuronBone[0];
		public bool IsUpperBodyParentLower { get; set; }
		public NeuronBone CenterBone { get; private set; }
		public NeuronBone RightLegIK { get; private set; }
		public NeuronBone LeftLegIK { get; private set; }

		public NeuronModel(string name) { Name = name; }

		public void AddBone(NeuronBone bone)
		{
			NeuronBone[] b = Bones;
			Array.Resize(ref b, b.Length + 1);
			b[b.Length - 1] = bone;
			Bones = b;
		}

		// Finds the center and leg IK bones by their model names; a model without a center gets a rest bone.
		public void Construct()
		{
			foreach (NeuronBone b in Bones)
			{
				if (b == null) continue;
				if (b.Name == "センター") CenterBone = b;
				else if (b.Name == "右足ＩＫ") RightLegIK = b;
				else if (b.Name == "左足ＩＫ") LeftLegIK = b;
			}
			if (CenterBone == null) CenterBone = new NeuronBone(-1, "センター", 0, 0, 0);
		}
	}

	public static class NeuronReceiver
	{
		public static NeuronModel Model { get; set; }
		public static bool TCPOpened { get; private set; }

		public static bool OpenTCP(string ip, int dataPort, int calcPort)
		{
			TCPOpened = true;
			return true;
		}

		public static void CloseTCP() { TCPOpened = false; }
	}
}
