using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SlimDX;
using MikuMikuPlugin;

namespace MikuMikuMoving.Plugin
{
    /// <summary>
    /// Keeps the marker panel's bookmark list in ascending frame order, with one bookmark per
    /// frame.
    /// </summary>
    class BookmarkCollection : MikuMikuPlugin.BookmarkCollection
    {
        internal SystemController Controller;

        internal BookmarkCollection(SystemController _controller)
        {
            Controller = _controller;
        }

        public void AddBookmark(MikuMikuPlugin.Bookmark bookmark)
        {
            int index = 0;
            // Moves past every bookmark before the new frame, so index lands on the first entry
            // at or after it, or on the end of the list.
            while (index < Controller.markerPanel.bookmarks.Count
                && Controller.markerPanel.bookmarks[index].position < bookmark.FrameNumber)
            {
                index++;
            }
            if (index >= Controller.markerPanel.bookmarks.Count)
            {
                Controller.markerPanel.bookmarks.Add(CommonAPI.ConvertTo(bookmark));
                return;
            }

            // The element at index is the first one at or after the frame, so this check matches
            // when a bookmark already exists at that frame.
            if (Controller.markerPanel.bookmarks[index].position == bookmark.FrameNumber)
            {
                Controller.markerPanel.bookmarks[index] = CommonAPI.ConvertTo(bookmark);
            }
            else
            {
                Controller.markerPanel.bookmarks.Insert(index, CommonAPI.ConvertTo(bookmark));
            }
        }

        public void RemoveBookmark(long framenumber)
        {
            // Walks backwards so that RemoveAt does not shift elements not yet visited.
            for (int i = Controller.markerPanel.bookmarks.Count - 1; i >= 0; i--)
            {
                if (Controller.markerPanel.bookmarks[i].position == framenumber)
                    Controller.markerPanel.bookmarks.RemoveAt(i);
            }
        }

        public IEnumerator<IBookmark> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return new CBookmark(Controller, i);
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        public int Count
        {
            get { return Controller.markerPanel.bookmarks.Count; }
        }

        public IBookmark this[int index]
        {
            get
            {
                if (index >= 0 && index < Count)
                {
                    return new CBookmark(Controller, index);
                }
                else return null;
            }
        }
    }

    /// <summary>
    /// Refers to a bookmark by list position, so it points at a different entry once the list is
    /// inserted into or removed from.
    /// </summary>
    public class CBookmark : IBookmark
    {
        internal SystemController Controller;
        internal int Index;

        internal CBookmark(SystemController _controller, int _index)
        {
            Controller = _controller;
            Index = _index;
        }

        public long FrameNumber
        {
            get { return Controller.markerPanel.bookmarks[Index].position; }
            set
            {
                // Negative frames are ignored; changing the frame does not re-sort the list.
                if (value < 0) return;
                Controller.markerPanel.bookmarks[Index].position = value;
            }
        }

        public string Memo
        {
            get { return Controller.markerPanel.bookmarks[Index].Memo; }
            set { Controller.markerPanel.bookmarks[Index].Memo = value; }
        }
    }
}
