/*
 * Exposes the render panel's characters to plugins as Model wrappers. ModelCollection walks
 * characterlist by position but builds each Model from the character's ID. Model then uses that ID
 * as the key into Controller.ObjectList for names and column edits. It also passes the ID to each
 * bone, morph, property frame, material and display frame collection it creates. Every property
 * builds a new wrapper or reads ObjectList again, so nothing is cached.
 */
using MikuMikuPlugin;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MikuMikuMoving.Plugin
{
    public class ModelCollection : MikuMikuPlugin.ModelCollection, IEnumerable<MikuMikuPlugin.Model>, System.Collections.IEnumerable
    {
        internal SystemController Controller;

        internal ModelCollection(SystemController _controller)
        {
            this.Controller = _controller;
        }

        public IEnumerator<MikuMikuPlugin.Model> GetEnumerator()
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Passes the character's ID rather than the loop position i, so Model.ID is an
                // ObjectList key that can differ from the character's position in the list.
                yield return new Model(this.Controller, this.Controller.RenderPanel.characterlist[i].ID);
            }
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public int Count
        {
            get { return this.Controller.RenderPanel.characterlist.Count; }
        }

        /// <summary>
        /// The index is a position in characterlist; the Model returned carries that character's
        /// ID. Out-of-range positions return null.
        /// </summary>
        public MikuMikuPlugin.Model this[int index]
        {
            get
            {
                if (index >= 0 && index < this.Count)
                {
                    return new Model(this.Controller, this.Controller.RenderPanel.characterlist[index].ID);
                }
                return null;
            }
        }
    }

    public class Model : MikuMikuPlugin.Model
    {
        internal SystemController Controller;
        /// <summary>
        /// Read live from ObjectList on each access.
        /// </summary>
        public Guid GUID { get { return this.Controller.ObjectList[ID].GUID; } }
        /// <summary>
        /// Key into Controller.ObjectList that every member uses; the collections created here
        /// receive the same value.
        /// </summary>
        public int ID { get; protected set; }

        internal Model(SystemController _controller, int _id)
        {
            Controller = _controller;
            ID = _id;
        }

        /// <summary>
        /// Each read builds a new collection bound to this model's ID.
        /// </summary>
        public MikuMikuPlugin.BoneCollection Bones
        {
            get
            {
                return new BoneCollection(this.Controller, this.ID);
            }
        }

        public MikuMikuPlugin.MorphCollection Morphs
        {
            get
            {
                return new MorphCollection(this.Controller, this.ID);
            }
        }

        public MikuMikuPlugin.ModelPropertyFrameCollection PropertyFrames
        {
            get
            {
                return new ModelPropertyFrameCollection(this.Controller, this.ID);
            }
        }

        public MikuMikuPlugin.SelectedModelPropertyFrameCollection SelectedPropertyFrames
        {
            get
            {
                return new SelectedModelPropertyFrameCollection(this.Controller, this.ID);
            }
        }

        public MikuMikuPlugin.MaterialCollection Materials
        {
            get
            {
                return new MaterialCollection(this.Controller, this.ID);
            }
        }

        public MikuMikuPlugin.DisplayFrameCollection DisplayFrame
        {
            get
            {
                return new DisplayFrameCollection(this.Controller, this.ID);
            }
        }

        public string Name
        {
            get { return this.Controller.ObjectList[ID].Name; }
        }
        public string EnglishName
        {
            get { return this.Controller.ObjectList[ID].EnglishName; }
        }

        /// <summary>
        /// Taken from the object itself, unlike CMaterial, which picks the name by language.
        /// </summary>
        public string DisplayName
        {
            get { return Controller.ObjectList[ID].DisplayName; }
        }

        public void InsertColumn(long frameposition, MikuMikuPlugin.EditColumnType columnType)
        {
            // The enum cast works by numeric value, so plugin and internal EditColumnType must
            // keep matching values.
            this.Controller.InsertColumn(this.Controller.ObjectList[ID], frameposition, (EditColumnType)columnType);
        }

        public void RemoveColumn(long frameposition, MikuMikuPlugin.EditColumnType columnType)
        {
            this.Controller.RemoveColumn(this.Controller.ObjectList[ID], frameposition, (EditColumnType)columnType);
        }
    }


}
