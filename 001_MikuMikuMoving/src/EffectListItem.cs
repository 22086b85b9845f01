/*
 * Entry of the effect list shown in the effect combo box, holding an effect ID, its position in
 * that list and a file name whose last path part is the text ToString returns.
 */
using System.IO;

namespace MikuMikuMoving
{
    class EffectListItem
    {
        public int ID { get; set; }
        public int LocalID { get; set; }
        public string DisplayText { get; protected set; }
        public bool NewItem;
        public string FileName;

        public bool Default { get; set; }

        public EffectListItem(int _id, int _localid, string _filename, bool _newitem)
        {
            this.ID = _id;
            this.LocalID = _localid;
            this.FileName = _filename;
            this.NewItem = _newitem;

            // Path.GetFileName drops directories, so dir\a.fx shows as a.fx, and a name without
            // separators, such as (Default), stays unchanged.
            DisplayText = Path.GetFileName(FileName);

            Default = false;
        }

        public override string ToString()
        {
            return DisplayText;
        }
    }
}
