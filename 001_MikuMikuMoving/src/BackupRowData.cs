/*
 * Holds one backup entry for display: an ID, a file name, and the timestamp already turned into
 * text from the current culture's short date and short time.
 */
namespace MikuMikuMoving
{
    using System;


    internal class BackupRowData
    {
        public int ID { get; set; }
        public string DateTime { get; set; }
        public string Filename { get; set; }

        public BackupRowData(int _id, DateTime _datetime, string _filename)
        {
            this.ID = _id;
            this.DateTime = _datetime.ToShortDateString() + " " + _datetime.ToShortTimeString();
            this.Filename = _filename;
        }
    }
}
