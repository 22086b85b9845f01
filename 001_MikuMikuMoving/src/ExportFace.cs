/*
 * Pairs a face index with the index of its material.
 */
namespace MikuMikuMoving
{
	struct ExportFace
	{
		public int Index;
		public int MaterialIndex;

		public ExportFace(int _index, int _materialIndex)
		{
			Index = _index;
			MaterialIndex = _materialIndex;
		}
	}
}
