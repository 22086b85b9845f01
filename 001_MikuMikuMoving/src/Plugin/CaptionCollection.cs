/*
 * Gives plugins access to the controller's caption list. The bulk getters convert each caption
 * together with its list index, while the indexer and enumerators hand out CCaption handles that
 * keep only the index. Adds and replacements convert plugin captions through CommonAPI.ConvertTo
 * and pass them to Controller.AddCaption; removals go to the CaptionManager.
 */
using System.Collections;
using System.Collections.Generic;
using SlimDX;
using MikuMikuPlugin;

namespace MikuMikuMoving.Plugin
{
    public class CaptionCollection : MikuMikuPlugin.CaptionCollection
    {
        internal SystemController Controller;

        internal CaptionCollection(SystemController _controller)
        {
            Controller = _controller;
        }

        public List<MikuMikuPlugin.Caption> GetCaptions()
        {
            List<MikuMikuPlugin.Caption> ret = new List<MikuMikuPlugin.Caption>();
            for (int i = 0; i < Controller.CaptionManager.CaptionList.Count; i++)
            {
                // Each caption is converted together with its list position i.
                ret.Add(CommonAPI.ConvertTo(i, Controller.CaptionManager.CaptionList[i]));
            }
            return ret;
        }

        public List<MikuMikuPlugin.Caption> GetSelectedCaptions()
        {
            List<MikuMikuPlugin.Caption> ret = new List<MikuMikuPlugin.Caption>();
            for (int i = 0; i < Controller.CaptionManager.CaptionList.Count; i++)
            {
                if (Controller.CaptionManager.CaptionList[i].Selected)
                {
                    ret.Add(CommonAPI.ConvertTo(i, Controller.CaptionManager.CaptionList[i]));
                }
            }
            return ret;
        }

        /// <summary>
        /// The result is Count-1 taken after the add: with 4 captions before, a caption appended at
        /// the end gives 4.
        /// </summary>
        public int AddCaption(MikuMikuPlugin.Caption caption)
        {
            Controller.AddCaption(CommonAPI.ConvertTo(Controller, caption));
            return Controller.CaptionManager.CaptionList.Count - 1;
        }

        /// <summary>
        /// Out-of-range indices return without effect.
        /// </summary>
        public void RemoveCaption(int index)
        {
            if (index < 0 || index >= Count) return;
            Controller.CaptionManager.RemoveCaption(index);
        }

        /// <summary>
        /// Removes every existing caption first, then adds the given ones in list order, so an
        /// empty list leaves no captions. Unlike ReplaceAllKeyFrames, this list is not sorted.
        /// </summary>
        public void ReplaceAllCaptions(List<MikuMikuPlugin.Caption> captionlist)
        {
            Controller.CaptionManager.RemoveAllCaptions();
            MikuMikuMoving.CaptionData mdata;
            foreach (MikuMikuPlugin.Caption caption in captionlist)
            {
                mdata = CommonAPI.ConvertTo(Controller, caption);
                Controller.AddCaption(mdata);
            }
        }

        public IEnumerator<ICaption> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return new CCaption(Controller, i);
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count
        {
            get { return Controller.CaptionManager.CaptionList.Count; }
        }

        public ICaption this[int index]
        {
            get
            {
                if (index >= 0 && index < Count)
                {
                    return new CCaption(Controller, index);
                }
                else return null;
            }
        }
    }

    public class SelectedCaptionCollection : MikuMikuPlugin.SelectedCaptionCollection
    {
        internal SystemController Controller;

        internal SelectedCaptionCollection(SystemController _controller)
        {
            Controller = _controller;
        }

        /// <summary>
        /// Yields each selected caption's index in the full list, so these handles address the same
        /// entries as the main indexer.
        /// </summary>
        public IEnumerator<ICaption> GetEnumerator()
        {
            for (int i = 0; i < Controller.CaptionManager.CaptionList.Count; i++)
            {
                if (Controller.CaptionManager.CaptionList[i].Selected)
                {
                    yield return new CCaption(Controller, i);
                }
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
