/*
 * Holds one effect error message with its row, column, text and EffectErrorType.
 */
namespace MikuMikuMoving
{
	struct EffectErrorMessage
	{
		public int Row;
		public int Column;
		public string Message;
		public EffectErrorType ErrorType;

		public EffectErrorMessage(int _row, int _column, string _message, EffectErrorType _errtype)
		{
			Row = _row;
			Column = _column;
			Message = _message;
			ErrorType = _errtype;
		}
	}
}
