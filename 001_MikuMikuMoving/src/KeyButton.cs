/*
 * Turns a DevExpress button into a field that records one keyboard shortcut and shows it as its
 * caption. A key press reaches OnKeyDown, which passes the key and modifiers to SetKey. SetKey
 * turns each into a display label and stores both only if the key is one it knows. It then
 * rebuilds the caption through UpdateKeyText and raises KeyAssignChanged with the assignment that
 * was replaced. Callers can also load an assignment with SetKey(KeyAssign) and read the current
 * one back with GetKey.
 */
using DevExpress.XtraEditors;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MikuMikuMoving
{
	class KeyButton : SimpleButton
	{
		/// <summary>
		/// These public fields bypass UpdateKeyText; modifiertext and keytext are filled only by
		/// SetKey, so writing the raw fields leaves the caption stale.
		/// </summary>
		public Keys modifier;
		public string modifiertext;
		public Keys key;
		public string keytext;

		/// <summary>
		/// Setting Key or Modifier redraws the caption from the stored label fields but does not
		/// change those labels and raises no KeyAssignChanged.
		/// </summary>
		public Keys Modifier { get { return modifier; } set { modifier = value; UpdateKeyText(); } }
		public Keys Key { get { return key; } set { key = value; UpdateKeyText(); } }
		private Color oldBackColor;
		/// <summary>
		/// True while KeyAssignChanged handlers run; OnKeyAssignChanged checks it so that a handler
		/// which sets a key again does not raise a nested event.
		/// </summary>
		private bool updating;

		/// <summary>
		/// Handlers receive this button and the assignment that was in place before the change, not
		/// the new one; the new one comes from GetKey.
		/// </summary>
		public event KeyAssignEventHandler KeyAssignChanged;

		public KeyButton()
		{
			// The caption stays empty until SetKey accepts its first key.
			base.Text = "";
			Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			oldBackColor = base.BackColor;
		}

		/// <summary>
		/// Goes through the same label lookup and event as a key press, so loading a stored
		/// assignment also fires KeyAssignChanged if its key is recognised.
		/// </summary>
		public void SetKey(KeyAssign keyassign)
		{
			SetKey(keyassign.Key, keyassign.Modifier);
		}

		public KeyAssign GetKey()
		{
			return new KeyAssign(key, modifier);
		}

		public void UpdateKeyText()
		{
			// A zero modifier (Keys.None) shows the key label alone, for example "F5"; Ctrl with A
			// gives "Ctrl + A".
			if (modifier > 0)
			{
				base.Text = modifiertext + " + " + keytext;
			}
			else
			{
				base.Text = keytext;
			}
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
		}

		protected override void OnKeyDown(KeyEventArgs kevent)
		{
			if (kevent.KeyCode > 0)
			{ // Modifierのみではkeycodeは入らない
				// A press of a modifier key alone, such as ControlKey, is not in SetKey's table,
				// becomes Keys.None there and leaves the assignment unchanged.
				SetKey(kevent.KeyCode, kevent.Modifiers);
			}
			base.OnKeyDown(kevent);
		}

		protected virtual void OnKeyAssignChanged(KeyButton ctrl, KeyAssign assign)
		{
			// The flag is set before the handlers run and cleared after them, so any event raised
			// in between is dropped rather than queued.
			if (!updating)
			{
				updating = true;
				if (KeyAssignChanged != null)
				{
					KeyAssignChanged(ctrl, assign);
				}
				updating = false;
			}
		}

		/// <summary>
		/// Builds both labels first and commits nothing until the key proves recognised, so an
		/// unknown key never clears an existing assignment.
		/// </summary>
		protected void SetKey(Keys _key, Keys _modifier)
		{
			var modtext = "";
			// Only exactly one of Control, Alt or Shift gets a label; a combined value such as
			// Control|Shift is kept as the modifier but its label stays empty.
			if (_modifier == Keys.Control)
			{ _modifier = Keys.Control; modtext = "Ctrl"; }
			else if (_modifier == Keys.Alt)
			{ _modifier = Keys.Alt; modtext = "Alt"; }
			else if (_modifier == Keys.Shift)
			{ _modifier = Keys.Shift; modtext = "Shift"; }

			// Only the keys listed below are accepted; any other, such as the arrow keys, falls to
			// the final branch and becomes Keys.None.
			var keytext = "";
			if (_key == Keys.A)
			{ _key = Keys.A; keytext = "A"; }
			else if (_key == Keys.B)
			{ _key = Keys.B; keytext = "B"; }
			else if (_key == Keys.C)
			{ _key = Keys.C; keytext = "C"; }
			else if (_key == Keys.D)
			{ _key = Keys.D; keytext = "D"; }
			else if (_key == Keys.E)
			{ _key = Keys.E; keytext = "E"; }
			else if (_key == Keys.F)
			{ _key = Keys.F; keytext = "F"; }
			else if (_key == Keys.G)
			{ _key = Keys.G; keytext = "G"; }
			else if (_key == Keys.H)
			{ _key = Keys.H; keytext = "H"; }
			else if (_key == Keys.I)
			{ _key = Keys.I; keytext = "I"; }
			else if (_key == Keys.J)
			{ _key = Keys.J; keytext = "J"; }
			else if (_key == Keys.K)
			{ _key = Keys.K; keytext = "K"; }
			else if (_key == Keys.L)
			{ _key = Keys.L; keytext = "L"; }
			else if (_key == Keys.M)
			{ _key = Keys.M; keytext = "M"; }
			else if (_key == Keys.N)
			{ _key = Keys.N; keytext = "N"; }
			else if (_key == Keys.O)
			{ _key = Keys.O; keytext = "O"; }
			else if (_key == Keys.P)
			{ _key = Keys.P; keytext = "P"; }
			else if (_key == Keys.Q)
			{ _key = Keys.Q; keytext = "Q"; }
			else if (_key == Keys.R)
			{ _key = Keys.R; keytext = "R"; }
			else if (_key == Keys.S)
			{ _key = Keys.S; keytext = "S"; }
			else if (_key == Keys.T)
			{ _key = Keys.T; keytext = "T"; }
			else if (_key == Keys.U)
			{ _key = Keys.U; keytext = "U"; }
			else if (_key == Keys.V)
			{ _key = Keys.V; keytext = "V"; }
			else if (_key == Keys.W)
			{ _key = Keys.W; keytext = "W"; }
			else if (_key == Keys.X)
			{ _key = Keys.X; keytext = "X"; }
			else if (_key == Keys.Y)
			{ _key = Keys.Y; keytext = "Y"; }
			else if (_key == Keys.Z)
			{ _key = Keys.Z; keytext = "Z"; }
			else if (_key == Keys.Pause)
			{ _key = Keys.Pause; keytext = "Pause"; }
			else if (_key == Keys.NumLock)
			{ _key = Keys.NumLock; keytext = "NumLock"; }
			else if (_key == Keys.Snapshot)
			{ _key = Keys.Snapshot; keytext = "Print"; }
			else if (_key == Keys.Insert)
			{ _key = Keys.Insert; keytext = "Insert"; }
			else if (_key == Keys.Home)
			{ _key = Keys.Home; keytext = "Home"; }
			else if (_key == Keys.Prior)
			{ _key = Keys.Prior; keytext = "PUp"; }
			else if (_key == Keys.Next)
			{ _key = Keys.Next; keytext = "PDown"; }
			else if (_key == Keys.Delete)
			{ _key = Keys.Delete; keytext = "Del"; }
			else if (_key == Keys.End)
			{ _key = Keys.End; keytext = "End"; }
			else if (_key == Keys.Back)
			{ _key = Keys.Back; keytext = "Back"; }
			else if (_key == Keys.Return)
			{ _key = Keys.Return; keytext = "Enter"; }
			else if (_key == Keys.F1)
			{ _key = Keys.F1; keytext = "F1"; }
			else if (_key == Keys.F2)
			{ _key = Keys.F2; keytext = "F2"; }
			else if (_key == Keys.F3)
			{ _key = Keys.F3; keytext = "F3"; }
			else if (_key == Keys.F4)
			{ _key = Keys.F4; keytext = "F4"; }
			else if (_key == Keys.F5)
			{ _key = Keys.F5; keytext = "F5"; }
			else if (_key == Keys.F6)
			{ _key = Keys.F6; keytext = "F6"; }
			else if (_key == Keys.F7)
			{ _key = Keys.F7; keytext = "F7"; }
			else if (_key == Keys.F8)
			{ _key = Keys.F8; keytext = "F8"; }
			else if (_key == Keys.F9)
			{ _key = Keys.F9; keytext = "F9"; }
			else if (_key == Keys.F10)
			{ _key = Keys.F10; keytext = "F10"; }
			else if (_key == Keys.F11)
			{ _key = Keys.F11; keytext = "F11"; }
			else if (_key == Keys.F12)
			{ _key = Keys.F12; keytext = "F12"; }
			else if (_key == Keys.D0)
			{ _key = Keys.D0; keytext = "0"; }
			else if (_key == Keys.D1)
			{ _key = Keys.D1; keytext = "1"; }
			else if (_key == Keys.D2)
			{ _key = Keys.D2; keytext = "2"; }
			else if (_key == Keys.D3)
			{ _key = Keys.D3; keytext = "3"; }
			else if (_key == Keys.D4)
			{ _key = Keys.D4; keytext = "4"; }
			else if (_key == Keys.D5)
			{ _key = Keys.D5; keytext = "5"; }
			else if (_key == Keys.D6)
			{ _key = Keys.D6; keytext = "6"; }
			else if (_key == Keys.D7)
			{ _key = Keys.D7; keytext = "7"; }
			else if (_key == Keys.D8)
			{ _key = Keys.D8; keytext = "8"; }
			else if (_key == Keys.D9)
			{ _key = Keys.D9; keytext = "9"; }
			else if (_key == Keys.NumPad0)
			{ _key = Keys.NumPad0; keytext = "NumPad0"; }
			else if (_key == Keys.NumPad1)
			{ _key = Keys.NumPad1; keytext = "NumPad1"; }
			else if (_key == Keys.NumPad2)
			{ _key = Keys.NumPad2; keytext = "NumPad2"; }
			else if (_key == Keys.NumPad3)
			{ _key = Keys.NumPad3; keytext = "NumPad3"; }
			else if (_key == Keys.NumPad4)
			{ _key = Keys.NumPad4; keytext = "NumPad4"; }
			else if (_key == Keys.NumPad5)
			{ _key = Keys.NumPad5; keytext = "NumPad5"; }
			else if (_key == Keys.NumPad6)
			{ _key = Keys.NumPad6; keytext = "NumPad6"; }
			else if (_key == Keys.NumPad7)
			{ _key = Keys.NumPad7; keytext = "NumPad7"; }
			else if (_key == Keys.NumPad8)
			{ _key = Keys.NumPad8; keytext = "NumPad8"; }
			else if (_key == Keys.NumPad9)
			{ _key = Keys.NumPad9; keytext = "NumPad9"; }
			else if (_key == Keys.Add)
			{ _key = Keys.Add; keytext = "NumPad+"; }
			else if (_key == Keys.Subtract)
			{ _key = Keys.Subtract; keytext = "NumPad-"; }
			else if (_key == Keys.Multiply)
			{ _key = Keys.Multiply; keytext = "*"; }
			else if (_key == Keys.Divide)
			{ _key = Keys.Divide; keytext = "NumPad/"; }
			else if (_key == Keys.Decimal)
			{ _key = Keys.Decimal; keytext = "NumPa."; }
			else if (_key == Keys.Separator)
			{ _key = Keys.Separator; keytext = "NumEnter"; }
			else if (_key == Keys.OemPeriod)
			{ _key = Keys.OemPeriod; keytext = "."; }
			else if (_key == Keys.Oemcomma)
			{ _key = Keys.Oemcomma; keytext = ","; }
			else if (_key == Keys.OemBackslash)
			{ _key = Keys.OemBackslash; keytext = "\\"; }
			else if (_key == Keys.OemMinus)
			{ _key = Keys.OemMinus; keytext = "-"; }
			else if (_key == Keys.Oemplus)
			{ _key = Keys.Oemplus; keytext = "+"; }
			else if (_key == Keys.OemQuestion)
			{ _key = Keys.OemQuestion; keytext = "?"; }
			else if (_key == Keys.OemSemicolon)
			{ _key = Keys.OemSemicolon; keytext = ";"; }
			else if (_key == Keys.OemQuotes)
			{ _key = Keys.OemQuotes; keytext = ":"; }
			else if (_key == Keys.OemCloseBrackets)
			{ _key = Keys.OemCloseBrackets; keytext = "]"; }
			else if (_key == Keys.OemOpenBrackets)
			{ _key = Keys.OemOpenBrackets; keytext = "["; }
			else if (_key == Keys.Oemtilde)
			{ _key = Keys.Oemtilde; keytext = "@"; }  // ^キー
			else
			{ _key = Keys.None; keytext = ""; }

			// Keys.None is zero, so this test is what rejects unrecognised keys; the modifier
			// alone never causes an assignment.
			if (_key > 0)
			{   // キーが変更されたらKeyAssignChanged
				// The old values are saved before the fields are overwritten, because they form
				// the argument passed to KeyAssignChanged.
				var oldKey = this.key;
				var oldMod = this.modifier;
				this.modifier = _modifier;
				this.modifiertext = modtext;
				this.key = _key;
				this.keytext = keytext;
				// The caption is rebuilt before the event is raised, so handlers that read Text or
				// GetKey see the new assignment.
				UpdateKeyText();
				OnKeyAssignChanged(this, new KeyAssign(oldKey, oldMod));
			}
		}
	}
}
