/*
 * Bundles a combined matrix, a rotation matrix and a scale factor into one value.
 */
using SlimDX;

namespace MikuMikuMoving
{
	internal struct RelatedMatrices
	{
		public Matrix CombinedMatrix;
		public Matrix RotateMatrix;
		public float Scale;

		public RelatedMatrices(Matrix _combined, Matrix _rotate, float _scale)
		{
			CombinedMatrix = _combined;
			RotateMatrix = _rotate;
			Scale = _scale;
		}
	}
}
