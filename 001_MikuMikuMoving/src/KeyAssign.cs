using System;
using System.Windows.Forms;

namespace MikuMikuMoving
{
	/// <summary>
	/// Shortcut key and modifier, stored as text in the form "Key Modifier".
	/// </summary>
	struct KeyAssign
	{
		public Keys Key;
		public Keys Modifier;

		public KeyAssign(Keys _key, Keys _modifier)
		{
			Key = _key;
			Modifier = _modifier;
		}

		/// <summary>
		/// Return String of this Struct
		/// </summary>
		public string GetString()
		{
			return Key.ToString() + " " + Modifier.ToString();
		}

		/// <summary>
		/// Set String Data to this Struct
		/// </summary>
		public void SetString(string str)
		{
			// Text that does not split into exactly two parts leaves both values unchanged; a part
			// that fails to parse leaves only its own value unchanged.
			var array = str.Split(new[] { ' ' }, 2);
			if(array.Length == 2)
			{
				Keys key;
				if(Enum.TryParse(array[0], out key))
				{
					Key = key;
				}
				if (Enum.TryParse(array[1], out key))
				{
					Modifier = key;
				}
			}
		}
	}
}
