/*
 * Holds the screen objects plugins add to the scene, together with the renderer-side wrappers for
 * them. ObjectList keeps every added object in order, and 2D and 3D images additionally get a
 * ScreenImage_2D or ScreenImage_3D in their own list. Render2D and Render3D draw visible images of
 * enabled plugins. OnMouseDown, OnMouseMove and OnMouseUp first raise the collection's own events,
 * then hit-test those images and route the event to the object found. MouseDownedObject ties a
 * press to the moves and release that follow it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;
using MikuMikuPlugin;

namespace MikuMikuMoving.Plugin
{
    class ScreenObjectCollection : IDisposable, MikuMikuPlugin.ScreenObjectCollection
    {
        internal SystemController Controller;
        /// <summary>
        /// Every added object in insertion order; this is what Count, the indexer and enumeration
        /// expose.
        /// </summary>
        internal List<MikuMikuPlugin.ScreenObject> ObjectList;
        internal List<ScreenImage_2D> Image2DList;
        internal List<ScreenImage_3D> Image3DList;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseMove;


        /// <summary>
        /// The object hit by the last OnMouseDown. It receives the moves and the next release, and
        /// is cleared on release.
        /// </summary>
        protected MikuMikuPlugin.ScreenObject MouseDownedObject;
        protected MikuMikuPlugin.ScreenObject MouseMovedObject;

        internal ScreenObjectCollection(SystemController _controller)
        {
            Controller = _controller;
            ObjectList = new List<MikuMikuPlugin.ScreenObject>();
            Image2DList = new List<ScreenImage_2D>();
            Image3DList = new List<ScreenImage_3D>();
        }

        /// <summary>
        /// Skips images that are hidden or whose parent plugin is disabled. While playing, it also
        /// skips images not marked VisibleWhenPlaying.
        /// </summary>
        public void Render2D(cylelorSprite sprite, RenderPanel renderpanel, bool playing)
        {
            foreach (ScreenImage_2D obj in Image2DList)
            {
                if (obj.Image.Visible && obj.Parent.Enable)
                {
                    if (playing && !obj.Image.VisibleWhenPlaying) { continue; }
                    // Draws the whole texture at texSize. The image's Transform is applied between
                    // a shift by Initial (with Y negated) and the opposite shift, so it acts about
                    // a point offset by Initial rather than about the sprite's origin.
                    sprite.Draw(obj.texture, obj.Image.Position.X, obj.Image.Position.Y, obj.texSize.Width, obj.texSize.Height,
                        new Color4(1.0f, 1.0f, 1.0f, 1.0f),
                        Matrix.Translation(obj.Initial.X, -obj.Initial.Y, 0.0f)
                        * CommonAPI.ConvertTo(obj.Image.Transform)
                        * Matrix.Translation(-obj.Initial.X, obj.Initial.Y, 0.0f)
                        );
                }
            }
        }

        public void Render3D(RenderPanel renderpanel, Device device)
        {
            // Render state is only touched when 3D images exist.
            if (Image3DList.Count > 0)
            {
                // Culling is turned off so the quads show from both sides. Afterwards, culling is
                // set back to counterclockwise and the world transform and texture stage 0 are
                // reset.
                device.SetRenderState(RenderState.CullMode, Cull.None);
                foreach (ScreenImage_3D obj in Image3DList)
                {
                    // Rotation first, then translation, so the quad turns about its own centre
                    // before moving to Position. This runs for hidden images too, so their
                    // Transform stays current.
                    obj.Transform = CommonAPI.ConvertTo(
                        DxMath.Matrix.RotationQuaternion(obj.Image.Rotation) *
                        DxMath.Matrix.Translation(obj.Image.Position));
                    if (obj.Image.Visible && obj.Parent.Enable)
                    {
                        obj.Draw(renderpanel);
                    }
                }
                device.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
                device.SetTransform(TransformState.World, Matrix.Identity);
                device.SetTexture(0, null);
            }
        }

        /// <summary>
        /// 2D and 3D images get a wrapper whose parent is PluginProxy.ProcessingProxy; that proxy's
        /// Enable flag later gates drawing and picking. Other ScreenObject types go only into
        /// ObjectList.
        /// </summary>
        public void Add(MikuMikuPlugin.ScreenObject screenobj)
        {
            ObjectList.Add(screenobj);
            if (screenobj is MikuMikuPlugin.ScreenImage_2D)
            {
                Image2DList.Add(new ScreenImage_2D(PluginProxy.ProcessingProxy, Controller.RenderPanel.Device, screenobj as MikuMikuPlugin.ScreenImage_2D));
            }
            else if (screenobj is MikuMikuPlugin.ScreenImage_3D)
            {
                Image3DList.Add(new ScreenImage_3D(PluginProxy.ProcessingProxy, Controller.RenderPanel.Device, screenobj as MikuMikuPlugin.ScreenImage_3D));
            }
        }
        /// <summary>
        /// List.Remove drops the first matching entry from ObjectList. Then every wrapper whose
        /// Image is the same reference is disposed and removed, iterating backwards so RemoveAt
        /// does not skip entries.
        /// </summary>
        public void Remove(MikuMikuPlugin.ScreenObject screenobj)
        {
            ObjectList.Remove(screenobj);
            if (screenobj is MikuMikuPlugin.ScreenImage_2D)
            {
                for (int count = Image2DList.Count - 1; count >= 0; count--)
                {
                    if (Image2DList[count].Image == screenobj)
                    {
                        Image2DList[count].Dispose();
                        Image2DList.RemoveAt(count);
                    }
                }
            }
            else if (screenobj is MikuMikuPlugin.ScreenImage_3D)
            {
                for (int count = Image3DList.Count - 1; count >= 0; count--)
                {
                    if (Image3DList[count].Image == screenobj)
                    {
                        Image3DList[count].Dispose();
                        Image3DList.RemoveAt(count);
                    }
                }
            }
        }
        /// <summary>
        /// An out-of-range index is ignored.
        /// </summary>
        public void RemoveAt(int index)
        {
            if (index >= 0 && index < Count)
            {
                MikuMikuPlugin.ScreenObject obj = ObjectList[index];
                Remove(obj);
            }
        }

        #region IEnumerable

        public IEnumerator<MikuMikuPlugin.ScreenObject> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return ObjectList[i];
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count
        {
            get { return ObjectList.Count; }
        }

        public MikuMikuPlugin.ScreenObject this[int index]
        {
            get
            {
                if (index >= 0 && index < Count)
                {
                    return ObjectList[index];
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion


        /// <summary>
        /// Among visible images of enabled plugins, keeps the hit with the smallest distance. 2D
        /// hits report distance 0, and the first hit found wins ties. For 3D images, the cursor is
        /// unprojected at the viewport's MinZ and MaxZ through view times projection, with the
        /// panel's width and height as the viewport, and the ray runs between those two points.
        /// </summary>
        private MikuMikuPlugin.ScreenObject GetMouseTargetObject(MouseEventArgs e)
        {
            float dist;
            float minDist = float.MaxValue;
            MikuMikuPlugin.ScreenObject found = null;
            foreach (ScreenImage_2D obj in Image2DList)
            {
                if (obj.Image.Visible && obj.Parent.Enable)
                {
                    if (obj.Contains(e.Location, out dist) && minDist > dist)
                    {
                        found = obj.Image;
                        minDist = dist;
                    }
                }
            }
            if (Image3DList.Count > 0)
            {
                Matrix mat = Controller.RenderPanel.camera.View * Controller.RenderPanel.camera.Projection;
                Vector3 p1 = Vector3.Unproject(new Vector3(e.Location.X, e.Location.Y, Controller.RenderPanel.Device.Viewport.MinZ), 0.0f, 0.0f, Controller.RenderPanel.Width, Controller.RenderPanel.Height, Controller.RenderPanel.Device.Viewport.MinZ, Controller.RenderPanel.Device.Viewport.MaxZ, mat);
                Vector3 p2 = Vector3.Unproject(new Vector3(e.Location.X, e.Location.Y, Controller.RenderPanel.Device.Viewport.MaxZ), 0.0f, 0.0f, Controller.RenderPanel.Width, Controller.RenderPanel.Height, Controller.RenderPanel.Device.Viewport.MinZ, Controller.RenderPanel.Device.Viewport.MaxZ, mat);
                Ray ray = new Ray(p1, Vector3.Normalize(p2 - p1));
                foreach (ScreenImage_3D obj in Image3DList)
                {
                    if (obj.Image.Visible && obj.Parent.Enable)
                    {

                        if (obj.Contains(Controller.RenderPanel, ray, out dist) && minDist > dist)
                        {
                            found = obj.Image;
                            minDist = dist;
                        }
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Disposes both the plugin objects and their wrappers; the lists themselves are left
        /// populated.
        /// </summary>
        public void Dispose()
        {
            foreach (MikuMikuPlugin.ScreenObject obj in ObjectList)
            {
                obj.Dispose();
            }
            foreach (ScreenImage_2D obj in Image2DList)
            {
                obj.Dispose();
            }
            foreach (ScreenImage_3D obj in Image3DList)
            {
                obj.Dispose();
            }
        }

        /// <summary>
        /// MouseDown subscribers are raised for every press, hit or not. The return value tells
        /// whether a screen object was hit and received the event.
        /// </summary>
        public virtual bool OnMouseDown(MouseEventArgs e)
        {
            if (MouseDown != null)
            {
                MouseDown(this, e);
            }

            MikuMikuPlugin.ScreenObject obj = GetMouseTargetObject(e);
            if (obj != null)
            {
                obj.OnMouseDown(e);
                MouseDownedObject = obj;
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// The release goes to the object that received the press, wherever the cursor is now.
        /// </summary>
        public virtual void OnMouseUp(MouseEventArgs e)
        {
            if (MouseUp != null)
            {
                MouseUp(this, e);
            }
            if (MouseDownedObject != null)
            {
                MouseDownedObject.OnMouseUp(e);
                MouseDownedObject = null;
            }
        }
        /// <summary>
        /// While a press is held, moves go to the pressed object. Otherwise OnMouseEnter is called
        /// on the hovered object on every move over it, not only on first entry. The hit test runs
        /// in both cases.
        /// </summary>
        public virtual void OnMouseMove(MouseEventArgs e)
        {
            if (MouseMove != null)
            {
                MouseMove(this, e);
            }
            MikuMikuPlugin.ScreenObject obj = GetMouseTargetObject(e);
            if (MouseDownedObject != null)
            {
                MouseDownedObject.OnMouseMove(e);
            }
            else if (obj != null)
            {
                obj.OnMouseEnter(e);
                MouseMovedObject = obj;
            }
        }
    }
}
