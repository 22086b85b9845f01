/*
 * Lists the render panel's effect objects for plugins and creates an Effect wrapper for each one.
 */
using System.Collections;
using System.Collections.Generic;
using SlimDX;
using MikuMikuPlugin;

namespace MikuMikuMoving.Plugin
{
    public class EffectCollection : MikuMikuPlugin.EffectCollection
    {
        internal SystemController Controller;

        internal EffectCollection(SystemController _controller)
        {
            Controller = _controller;
        }

        public IEnumerator<MikuMikuPlugin.Effect> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                // Unlike the other collections, the wrapper gets the effect object's ID rather
                // than its list position, and position i and the ID may differ.
                yield return new Effect(Controller, Controller.RenderPanel.effectobjlist[i].ID);
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count { get { return Controller.RenderPanel.effectobjlist.Count; } }

        /// <summary>
        /// Null outside 0..Count-1; otherwise it looks up the object at that position and passes on
        /// its ID.
        /// </summary>
        public MikuMikuPlugin.Effect this[int index] {
            get {
                if (index >= 0 && index < Count)
                {
                    return new Effect(Controller, Controller.RenderPanel.effectobjlist[index].ID);
                }
                else return null;
            }
        }
    }
}
