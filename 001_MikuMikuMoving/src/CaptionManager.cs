/*
 * Keeps the list of on-screen captions and turns mouse input on the render panel into selecting,
 * dragging, editing and removing them, reporting each change through events. Captions are seeked
 * and drawn in list order, while hit tests walk the list from the end, so the last-added caption
 * wins where captions overlap. A press (MouseDown) fills DraggingCaptions and stores the press
 * point. MouseMove shifts those captions by the mouse offset from that point, and MouseUp clears
 * the drag lists and closes the drag. Editing is raised when text editing opens and lowered by
 * each caption's EndEdit handler.
 */
using MikuMikuMoving.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SlimDX.Direct3D9;

namespace MikuMikuMoving
{
	internal class CaptionManager
	{
		public CaptionManager()
		{
			this.Editing = false;
			this.Visible = true;
			this.Dragging = false;
			this.DragStarted = false;
			this.CaptionList = new List<Caption>();
			this.DraggingCaptions = new List<Caption>();
			this.SelectedCaptions = new List<Caption>();
		}

		/// <summary>
		/// Set by a non-right press that hits a caption; cleared in MouseUp.
		/// </summary>
		public bool Dragging { get; protected set; }

		/// <summary>
		/// True from the first MouseMove that moves captions until MouseUp, so SetBefore fires once
		/// per drag and SetAfter only when something moved.
		/// </summary>
		public bool DragStarted { get; protected set; }

		public bool Editing { get; protected set; }

		public bool Visible { get; set; }

		/// <summary>
		/// The bool argument is the withoutUndo flag passed through OnAddCaptionItem.
		/// </summary>
		public event CaptionBoolEventHandler AddCaptionItem;

		public event CaptionEventHandler RemoveCaptionItem;

		public event CaptionEventHandler SelectCaptionItem;

		public event EventHandler ClearAllSelectCaptionItem;

		public event EventHandler UpdateCaptionSelection;

		public event EventHandler UpdateGUI;

		public event CaptionEventHandler UpdateLocation;

		public event EventHandler UpdateSelectedItemCount;

		public event EventHandler SetBefore;

		public event EventHandler SetAfter;

		/// <summary>
		/// Raised by the "add" context menu item, which appears only when a right press leaves
		/// DraggingCaptions empty.
		/// </summary>
		public event EventHandler AddCaptionItemFromContexMenu;

		public void Seek(float frame)
		{
			foreach (Caption caption in this.CaptionList)
			{
				caption.Seek(frame);
			}
		}

		public void Render(cylelorSprite sprite, RenderPanel renderpanel)
		{
			// Alpha blending is enabled before drawing; captions whose Visible is false are
			// skipped but still seeked.
			renderpanel.Device.SetRenderState(RenderState.AlphaBlendEnable, true);
			foreach (Caption caption in this.CaptionList)
			{
				if (caption.Visible)
				{
					caption.Render(sprite, renderpanel);
				}
			}
		}

		/// <summary>
		/// Only this overload hooks Control_EndEdit, so a caption created here is removed again if
		/// editing ends with empty text.
		/// </summary>
		public Caption AddCaption(SlimDX.Direct3D9.Device device, RenderPanel renderpanel, float x, float y, float z, float width, float height
		, Size screenSize)
		{
			var caption = new Caption(device, renderpanel, x, y, z, width, height, screenSize, true);
			caption.Control.editText();
			caption.StartFrame = -1;
			this.Editing = true;
			// Double-clicking the caption's control reopens text editing.
			caption.Control.MouseDoubleClick += delegate (object o, MouseEventArgs e)
			{
				this.Editing = true;
				caption.Control.editText();
			};
			caption.Control.EndEdit += this.Control_EndEdit;
			caption.Control.EndEdit += delegate (Caption o)
			{
				this.Editing = false;
			};
			this.CaptionList.Add(caption);
			this.OnAddCaptionItem(caption, false);
			return caption;
		}

		/// <summary>
		/// Takes an already built caption; withoutevent suppresses AddCaptionItem entirely. Empty
		/// text after editing leaves this caption in the list.
		/// </summary>
		public Caption AddCaption(Caption caption, bool withoutevent)
		{
			this.CaptionList.Add(caption);
			caption.Control.editText();
			this.Editing = true;
			caption.Control.MouseDoubleClick += delegate (object o, MouseEventArgs e)
			{
				this.Editing = true;
				caption.Control.editText();
			};
			caption.Control.EndEdit += delegate (Caption o)
			{
				this.Editing = false;
			};
			if (!withoutevent)
			{
				this.OnAddCaptionItem(caption, false);
			}
			return caption;
		}

		/// <summary>
		/// Rebuilds a caption from saved data. X and Y are scaled by screen height and offset from
		/// the screen centre, e.g. 1280x720 with RelatedLocation (0.5, -0.25) gives x = 360 + 640 =
		/// 1000 and y = -180 + 360 = 180. The halving is integer division, so an odd width 1281
		/// still adds 640.
		/// </summary>
		public Caption AddCaption(SlimDX.Direct3D9.Device device, RenderPanel renderpanel, CaptionData data, Size screenSize, Point addlocation, bool withoutUndo, bool endeditevent)
		{
			float x = data.RelatedLocation.X * (float)screenSize.Height + (float)(screenSize.Width / 2);
			float y = data.RelatedLocation.Y * (float)screenSize.Height + (float)(screenSize.Height / 2);
			float z = data.RelatedLocation.Z;

			var caption = new Caption(device, renderpanel, x, y, z, 100f, 10f, screenSize, endeditevent);
			caption.SetData(data);
			// The offset applies only when both components are nonzero, so (10, 0) is ignored.
			// Math.Min keeps the control's right and bottom edges on screen: width 1280, control
			// width 200, X 1000 + 100 gives min(1100, 1080) = 1080.
			if (addlocation.X != 0 && addlocation.Y != 0)
			{
				caption.Location = new SlimDX.Vector3((float)Math.Min(caption.Location.X + (float)addlocation.X, screenSize.Width - caption.Control.Width), (float)Math.Min(caption.Location.Y + (float)addlocation.Y, screenSize.Height - caption.Control.Height), caption.Location.Z);
			}

			this.CaptionList.Add(caption);
			caption.Control.MouseDoubleClick += delegate (object o, MouseEventArgs e)
			{
				this.Editing = true;
				caption.Control.editText();
			};
			caption.Control.EndEdit += delegate (Caption o)
			{
				this.Editing = false;
			};

			this.OnAddCaptionItem(caption, withoutUndo);
			return caption;
		}

		/// <summary>
		/// Same construction as the data overload, but the new caption takes the old one's slot,
		/// keeping list order, and no add or remove event is raised. An index outside the list
		/// makes the List indexer throw.
		/// </summary>
		public Caption ReplaceCaption(SlimDX.Direct3D9.Device device, RenderPanel renderpanel, int index, CaptionData data, Size screenSize, Point addlocation, bool withoutUndo, bool endeditevent)
		{
			float x = data.RelatedLocation.X * (float)screenSize.Height + (float)(screenSize.Width / 2);
			float y = data.RelatedLocation.Y * (float)screenSize.Height + (float)(screenSize.Height / 2);
			float z = data.RelatedLocation.Z;

			var caption = new Caption(device, renderpanel, x, y, z, 100f, 10f, screenSize, endeditevent);
			caption.SetData(data);
			if (addlocation.X != 0 && addlocation.Y != 0)
			{
				caption.Location = new SlimDX.Vector3((float)Math.Min(caption.Location.X + (float)addlocation.X, screenSize.Width - caption.Control.Width), (float)Math.Min(caption.Location.Y + (float)addlocation.Y, screenSize.Height - caption.Control.Height), caption.Location.Z);
			}
			this.CaptionList[index].Dispose();
			this.CaptionList[index] = caption;
			caption.Control.MouseDoubleClick += delegate (object o, MouseEventArgs e)
			{
				this.Editing = true;
				caption.Control.editText();
			};
			caption.Control.EndEdit += delegate (Caption o)
			{
				this.Editing = false;
			};

			return caption;
		}

		/// <summary>
		/// Hooked by the first AddCaption overload; null or empty text removes the caption and
		/// raises RemoveCaptionItem.
		/// </summary>
		private void Control_EndEdit(Caption caption)
		{
			if (string.IsNullOrEmpty(caption.Text))
			{
				this.RemoveCaption(caption, false);
			}
		}

		/// <summary>
		/// Forwards the double-click to the topmost visible caption under the cursor and returns
		/// true if one was hit.
		/// </summary>
		public bool DoubleClick(MouseEventArgs e)
		{
			for (int i = this.CaptionList.Count - 1; i >= 0; i--)
			{
				if (this.CaptionList[i].Visible && this.CaptionList[i].Control.Contains(e.Location, null))
				{
					this.CaptionList[i].Control.OnMouseDoubleClick(e);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Always returns false; a middle press is ignored before any state changes.
		/// </summary>
		public bool MouseDown(Control parent, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Middle)
			{
				return false;
			}
			this.MouseDownPos = e.Location;
			this.lastSelectedCaption = null;
			int hitCount = 0;
			// Every selected caption joins the drag, with its current position stored so MouseMove
			// can offset from it.
			for (int i = this.CaptionList.Count - 1; i >= 0; i--)
			{
				if (this.CaptionList[i].Selected)
				{
					this.DraggingCaptions.Add(this.CaptionList[i]);
					this.CaptionList[i].Control.Moving = true;
					this.CaptionList[i].Control.oldPositon = this.CaptionList[i].Control.Location;
				}
			}
			// With Shift or Ctrl held, the current selection is also kept in SelectedCaptions so
			// RangeSelect does not drop it.
			if ((Control.ModifierKeys & (Keys.Shift | Keys.Control)) != Keys.None)
			{
				for (int i = this.CaptionList.Count - 1; i >= 0; i--)
				{
					if (this.CaptionList[i].Selected)
					{
						this.SelectedCaptions.Add(this.CaptionList[i]);
					}
				}
			}
			bool hitSelected = false;
			// Only the topmost visible caption under the cursor counts; it is selected and joins
			// the drag unless it was already selected.
			for (int i = this.CaptionList.Count - 1; i >= 0; i--)
			{
				if (this.CaptionList[i].Visible && this.CaptionList[i].Control.Contains(e.Location, null))
				{
					if (this.CaptionList[i].Selected)
					{
						hitSelected = true;
					}
					else
					{
						this.DraggingCaptions.Add(this.CaptionList[i]);
					}
					this.CaptionList[i].Control.Moving = true;
					this.CaptionList[i].Control.oldPositon = this.CaptionList[i].Control.Location;
					this.CaptionList[i].Control.UpdateImage();
					this.CaptionList[i].Selected = true;
					this.lastSelectedCaption = this.CaptionList[i];
					hitCount++;
					break;
				}
			}
			// Without modifiers, clicking an unselected caption keeps just that one selected,
			// while clicking a selected caption keeps the whole group. Clicking empty space leaves
			// lastSelectedCaption null, so every selection is dropped.
			if ((Control.ModifierKeys & (Keys.Shift | Keys.Control)) == Keys.None && !hitSelected)
			{
				for (int i = this.CaptionList.Count - 1; i >= 0; i--)
				{
					if (this.CaptionList[i] != this.lastSelectedCaption && this.CaptionList[i].Selected)
					{
						this.CaptionList[i].Control.Moving = false;
						this.CaptionList[i].Selected = false;
						this.DraggingCaptions.Remove(this.CaptionList[i]);
					}
				}
			}
			// A right press shows the menu and never starts a drag.
			if (e.Button == MouseButtons.Right)
			{
				var contextMenuStrip = new ContextMenuStrip();
				if (this.DraggingCaptions.Count == 0)
				{
					contextMenuStrip.Items.Add(Resources.CaptionContext_Add, Resources.AddCaption_s, this.AddCaption);
				}
				else
				{
					contextMenuStrip.Items.Add(Resources.CaptionContext_Edit, Resources.EditCaption_s, this.EditCaption);
					contextMenuStrip.Items.Add(Resources.CaptionContext_Remove, Resources.Delete, this.RemoveCaption);
				}
				contextMenuStrip.Show(parent, e.Location);
			}
			else
			{
				this.Dragging = (hitCount > 0);
			}
			// One dragged caption refreshes the GUI for it; any other count, including zero, is
			// reported as a number.
			if (this.DraggingCaptions.Count == 1)
			{
				this.OnUpdateGUI();
			}
			else
			{
				this.OnUpdateSelectedItemCount(this.DraggingCaptions.Count);
			}
			this.OnUpdateCaptionSelection();
			return false;
		}

		/// <summary>
		/// Captions inside the rectangle are added to the selection. Captions outside it are
		/// deselected only if they joined the drag and were not held in SelectedCaptions at the
		/// press. Listeners are notified only when something changed.
		/// </summary>
		public void RangeSelect(RectangleF rect)
		{
			bool changed = false;
			for (int i = 0; i < this.CaptionList.Count; i++)
			{
				if (this.CaptionList[i].Visible && this.CaptionList[i].Control.Contains(rect))
				{
					if (!this.CaptionList[i].Selected)
					{
						this.DraggingCaptions.Add(this.CaptionList[i]);
						this.CaptionList[i].Control.Moving = true;
						this.CaptionList[i].Control.oldPositon = this.CaptionList[i].Control.Location;
						this.CaptionList[i].Selected = true;
						changed = true;
					}
					this.lastSelectedCaption = this.CaptionList[i];
				}
				else if (!this.SelectedCaptions.Contains(this.CaptionList[i]) && this.DraggingCaptions.Contains(this.CaptionList[i]))
				{
					this.DraggingCaptions.Remove(this.CaptionList[i]);
					this.CaptionList[i].Control.Moving = false;
					this.CaptionList[i].Selected = false;
					changed = true;
				}
			}
			if (changed)
			{
				if (this.DraggingCaptions.Count == 1)
				{
					this.OnUpdateGUI();
				}
				else
				{
					this.OnUpdateSelectedItemCount(this.DraggingCaptions.Count);
				}
			}
		}

		public void ClearAllSelections()
		{
			for (int i = this.CaptionList.Count - 1; i >= 0; i--)
			{
				this.CaptionList[i].Control.Moving = false;
				this.CaptionList[i].Selected = false;
			}
			this.OnClearAllSelectCaptionItem();
			this.DraggingCaptions.Clear();
		}

		/// <summary>
		/// Context menu "remove" handler: deletes every selected caption, then empties the drag
		/// list.
		/// </summary>
		private void RemoveCaption(object obj, EventArgs args)
		{
			this.RemoveSelectedCaption();
			this.OnClearAllSelectCaptionItem();
			this.DraggingCaptions.Clear();
		}

		private void AddCaption(object obj, EventArgs args)
		{
			if (this.AddCaptionItemFromContexMenu != null)
			{
				this.AddCaptionItemFromContexMenu(obj, args);
			}
		}

		/// <summary>
		/// Opens editing on the caption hit by the last press.
		/// </summary>
		private void EditCaption(object obj, EventArgs args)
		{
			if (this.lastSelectedCaption != null)
			{
				this.lastSelectedCaption.Control.editText();
				this.Editing = true;
			}
		}

		public void MouseMove(MouseEventArgs e)
		{
			if (this.Dragging)
			{
				if (this.DraggingCaptions == null)
				{
					bool found = false;
					for (int i = this.CaptionList.Count - 1; i >= 0; i--)
					{
						if (this.CaptionList[i].Visible && this.CaptionList[i].Control.Contains(e.Location, null) && !found)
						{
							this.CaptionList[i].Control.Moving = true;
							found = true;
						}
						else
						{
							this.CaptionList[i].Control.Moving = false;
						}
					}
					return;
				}
				if (this.DraggingCaptions.Count > 0)
				{
					if (!this.DragStarted)
					{
						this.OnSetBefore();
						this.DragStarted = true;
					}
					// Positions come from the stored start position plus the total mouse offset,
					// so they do not drift. Start (100,50), press at (10,10), mouse at (25,5)
					// gives (115,45); Z is kept.
					foreach (Caption caption in this.DraggingCaptions)
					{
						caption.Control.Location = new SlimDX.Vector3(caption.Control.oldPositon.X + (float)(e.Location.X - this.MouseDownPos.X), caption.Control.oldPositon.Y + (float)(e.Location.Y - this.MouseDownPos.Y), caption.Control.Location.Z);
					}
				}
			}
		}

		/// <summary>
		/// UpdateLocation reports only lastSelectedCaption, even when several captions moved.
		/// </summary>
		public void MouseUp(MouseEventArgs e)
		{
			for (int i = this.CaptionList.Count - 1; i >= 0; i--)
			{
				this.CaptionList[i].Control.Moving = false;
			}
			if (this.Dragging)
			{
				this.OnUpdateLocation(this.lastSelectedCaption);
			}
			this.DraggingCaptions.Clear();
			this.SelectedCaptions.Clear();
			if (this.DragStarted)
			{
				this.OnSetAfter();
			}
			this.Dragging = false;
			this.DragStarted = false;
		}

		public void ScreenSizeChanged(Size screensize)
		{
			for (int i = this.CaptionList.Count - 1; i >= 0; i--)
			{
				this.CaptionList[i].Control.ScreenSizeChanged(screensize);
			}
		}

		/// <summary>
		/// An out-of-range index is ignored; the caption is disposed and removed before the event
		/// fires.
		/// </summary>
		public void RemoveCaption(int index)
		{
			if (index >= 0 && index < this.CaptionList.Count)
			{
				Caption caption = this.CaptionList[index];
				caption.Dispose();
				this.CaptionList.RemoveAt(index);
				this.OnRemoveCaptionItem(caption);
			}
		}

		/// <summary>
		/// Unlike the index overload, the event fires before the caption leaves the list.
		/// </summary>
		public void RemoveCaption(Caption caption, bool withoutevent)
		{
			if (this.CaptionList.Contains(caption))
			{
				caption.Dispose();
				if (!withoutevent)
				{
					this.OnRemoveCaptionItem(caption);
				}
				this.CaptionList.Remove(caption);
			}
		}

		public void RemoveSelectedCaption()
		{
			// Walking backwards lets Remove drop the current element without skipping the next
			// one.
			for (int i = this.CaptionList.Count - 1; i >= 0; i--)
			{
				if (this.CaptionList[i].Selected)
				{
					this.CaptionList[i].Dispose();
					this.OnRemoveCaptionItem(this.CaptionList[i]);
					this.CaptionList.Remove(this.CaptionList[i]);
				}
			}
		}

		/// <summary>
		/// Each On method raises its event only when it has subscribers.
		/// </summary>
		public virtual void OnRemoveCaptionItem(Caption caption)
		{
			if (this.RemoveCaptionItem != null)
			{
				this.RemoveCaptionItem(caption);
			}
		}

		public virtual void OnAddCaptionItem(Caption caption, bool withoutUndo)
		{
			if (this.AddCaptionItem != null)
			{
				this.AddCaptionItem(caption, withoutUndo);
			}
		}

		public virtual void OnSelectCaptionItem(Caption caption)
		{
			if (this.SelectCaptionItem != null)
			{
				this.SelectCaptionItem(caption);
			}
		}

		public virtual void OnClearAllSelectCaptionItem()
		{
			if (this.ClearAllSelectCaptionItem != null)
			{
				this.ClearAllSelectCaptionItem(this, new EventArgs());
			}
		}

		public virtual void OnUpdateCaptionSelection()
		{
			if (this.UpdateCaptionSelection != null)
			{
				this.UpdateCaptionSelection(this, new EventArgs());
			}
		}

		public virtual void OnUpdateGUI()
		{
			if (this.UpdateGUI != null)
			{
				this.UpdateGUI(this, new EventArgs());
			}
		}

		public virtual void OnUpdateLocation(Caption caption)
		{
			if (this.UpdateLocation != null)
			{
				this.UpdateLocation(caption);
			}
		}

		public virtual void OnUpdateSelectedItemCount(int count)
		{
			if (this.UpdateSelectedItemCount != null)
			{
				// The count is passed in the sender position of the handler.
				this.UpdateSelectedItemCount(count, new EventArgs());
			}
		}

		public virtual void OnSetBefore()
		{
			if (this.SetBefore != null)
			{
				this.SetBefore(this, new EventArgs());
			}
		}

		public virtual void OnSetAfter()
		{
			if (this.SetAfter != null)
			{
				this.SetAfter(this, new EventArgs());
			}
		}

		/// <summary>
		/// The list is cleared after the loop because removing inside foreach would throw.
		/// </summary>
		public void RemoveAllCaptions()
		{
			foreach (Caption caption in this.CaptionList)
			{
				caption.Dispose();
				this.OnRemoveCaptionItem(caption);
			}
			this.CaptionList.Clear();
		}

		/// <summary>
		/// Order sets draw order and hit priority; later entries are on top.
		/// </summary>
		public List<Caption> CaptionList;

		/// <summary>
		/// Captions that move with the mouse; MouseDown and RangeSelect also treat it as the
		/// current selection.
		/// </summary>
		public List<Caption> DraggingCaptions;

		/// <summary>
		/// Selection held with Shift or Ctrl at the press; cleared in MouseUp.
		/// </summary>
		public List<Caption> SelectedCaptions;

		public Point MouseDownPos;

		/// <summary>
		/// Caption hit by the last press or last covered by RangeSelect; target of EditCaption and
		/// UpdateLocation.
		/// </summary>
		private Caption lastSelectedCaption;
	}
}
