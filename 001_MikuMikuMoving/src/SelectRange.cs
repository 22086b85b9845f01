using System.Windows.Forms;

namespace MikuMikuMoving
{
	/// <summary>
	/// Integer span stored as a start and width plus left and right ends; the constructor does not
	/// check that they agree.
	/// </summary>
	internal struct SelectRange
	{
		public SelectRange(int _x, int _width, int _left, int _right)
		{
			X = _x;
			Width = _width;
			Left = _left;
			Right = _right;
		}

		public int X;

		/// <summary>
		/// 矩形の長さ
		/// </summary>
		public int Width;

		/// <summary>
		/// 矩形左側の終わり
		/// </summary>
		public int Left;

		/// <summary>
		/// 矩形右側の終わり
		/// </summary>
		public int Right;
	}
}
