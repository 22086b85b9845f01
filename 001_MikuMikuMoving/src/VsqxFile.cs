/*
 * Loads a vsqx XML file into tempo, time-signature and per-track note data. The constructor
 * creates the lists and immediately calls ReadVsqx, which picks the tag-name set for a vsq3 or
 * vsq4 root and passes it to ReadRoot. ReadRoot stores master-track settings in properties and
 * TempoList, and it builds one VsqxTrack per track node, calling ReadPart on each part to turn
 * notes into events. TempoList is a single list shared by reference with every track, so tempo
 * entries read at any point are visible to all of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using MikuMikuMoving.Properties;

namespace MikuMikuMoving
{
    internal class VsqxFile : VocaloidFile
    {
        /// <summary>
        /// Holds tempo changes in document order; each track holds this same list instance rather
        /// than its own.
        /// </summary>
        public List<TempoData> TempoList;

        public string FileName { get; protected set; }
        public string Vender { get; protected set; }
        public string Version { get; protected set; }
        public int TimeDivision { get; protected set; }
        public int Numer { get; protected set; }
        public int Denom { get; protected set; }
        public List<VocaloidTrack> Tracks { get; protected set; }

        public VsqxFile(string filename)
        {
            // Both lists must exist before ReadVsqx runs, because it appends to them.
            TempoList = new List<TempoData>();
            Tracks = new List<VocaloidTrack>();
            ReadVsqx(filename);
        }

        public void ReadVsqx(string filename)
        {
            // A missing file returns without an error, leaving every property at its default and
            // both lists empty.
            if (!File.Exists(filename))
            {
                return;
            }
            try
            {
                XmlDocument document = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                document.XmlResolver = null;
                document.Load(filename);

                // Only top-level elements named vsq3 or vsq4 are read. Each format names the same
                // data with different tags, so the matching tag names are passed down.
                foreach (XmlNode root in document.ChildNodes)
                {
                    if (root.Name == "vsq3")
                    {
                        ReadRoot(root, "posTick", "bpm", "vsTrackNo", "trackName", "musicalPart", "posTick", "durTick", "lyric", "phnms");
                    }
                    else if (root.Name == "vsq4")
                    {
                        ReadRoot(root, "t", "v", "tNo", "name", "vsPart", "t", "dur", "y", "p");
                    }
                }
            }
            catch (XmlException ex)
            {
                // Only malformed XML is reported here, as a dialog. Load throws before any node is
                // read, so the lists stay empty. Other exception types are not caught and reach
                // the caller.
                MessageBox.Show(Resources.LoadFileErrorMessage + Environment.NewLine + ex.Message, Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Walks the root's children once. When a tag repeats, the property keeps the last value
        /// seen, and numbers that fail TryParse are skipped instead of raising errors.
        /// </summary>
        private void ReadRoot(XmlNode root, string tempoTimeTag, string tempoValueTag, string trackNoTag, string trackNameTag, string partTag, string timeTag, string durationTag, string lyricTag, string phoneticTag)
        {
            int value;
            foreach (XmlNode node in root.ChildNodes)
            {
                switch (node.Name)
                {
                    case "vender":
                        Vender = node.InnerText;
                        break;
                    case "version":
                        Version = node.InnerText;
                        break;
                    case "masterTrack":
                        foreach (XmlNode master in node.ChildNodes)
                        {
                            if (master.Name == "resolution")
                            {
                                if (int.TryParse(master.InnerText, out value))
                                {
                                    TimeDivision = value;
                                }
                            }
                            else if (master.Name == "timeSig")
                            {
                                foreach (XmlNode sig in master.ChildNodes)
                                {
                                    // The long and short time-signature tag names are both
                                    // accepted, whichever root format is being read.
                                    if (sig.Name == "nume" || sig.Name == "nu")
                                    {
                                        if (int.TryParse(sig.InnerText, out value))
                                        {
                                            Numer = value;
                                        }
                                    }
                                    else if (sig.Name == "denomi" || sig.Name == "de")
                                    {
                                        if (int.TryParse(sig.InnerText, out value))
                                        {
                                            Denom = value;
                                        }
                                    }
                                }
                            }
                            else if (master.Name == "tempo")
                            {
                                // -1 marks fields that have not been found yet. An entry without a
                                // parsable time tag is dropped below, while one missing its value
                                // keeps tempo -1.
                                TempoData tempo = new TempoData(-1, -1);
                                foreach (XmlNode item in master.ChildNodes)
                                {
                                    if (item.Name == tempoTimeTag)
                                    {
                                        if (int.TryParse(item.InnerText, out value))
                                        {
                                            tempo.time = value;
                                        }
                                    }
                                    else if (item.Name == tempoValueTag)
                                    {
                                        if (int.TryParse(item.InnerText, out value))
                                        {
                                            // Stores 6000000000 divided by the file's integer
                                            // value, truncated to int; for example, 12000 gives
                                            // 500000.
                                            tempo.tempo = (int)(6000000000L / value);
                                        }
                                    }
                                }
                                if (tempo.time >= 0)
                                {
                                    TempoList.Add(tempo);
                                }
                            }
                        }
                        break;
                    case "vsTrack":
                        {
                            VsqxTrack track = new VsqxTrack();
                            // Assigns the file's list itself, so the track also sees tempo entries
                            // added after it was created.
                            track.TempoList = TempoList;
                            foreach (XmlNode item in node.ChildNodes)
                            {
                                if (item.Name == trackNoTag)
                                {
                                    if (int.TryParse(item.InnerText, out value))
                                    {
                                        track.TrackNo = value;
                                    }
                                }
                                else if (item.Name == trackNameTag)
                                {
                                    track.Name = item.InnerText;
                                }
                                else if (item.Name == "comment")
                                {
                                    track.Comment = item.InnerText;
                                }
                                else if (item.Name == partTag)
                                {
                                    // A track can have several parts, and each one appends its
                                    // notes to the same event list.
                                    ReadPart(item, track, timeTag, durationTag, lyricTag, phoneticTag);
                                }
                            }
                            // A track with no complete note is discarded.
                            if (track.events.Count > 0)
                            {
                                Tracks.Add(track);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Converts each note of one part into an event with a tick position and a length.
        /// </summary>
        private void ReadPart(XmlNode part, VsqxTrack track, string timeTag, string durationTag, string lyricTag, string phoneticTag)
        {
            int value;
            // partTime only affects notes that come after the part's own time tag in document
            // order; notes before that tag use 0.
            int partTime = 0;
            foreach (XmlNode item in part.ChildNodes)
            {
                if (item.Name == timeTag)
                {
                    if (int.TryParse(item.InnerText, out value))
                    {
                        partTime = value;
                    }
                }
                else if (item.Name == "note")
                {
                    EventInfo info = new EventInfo();
                    // lastTime restarts at 0 for every note, so a single time tag gives time =
                    // partTime + value. For example, a part at 1920 and a note at 480 give 2400. A
                    // second time tag in the same note yields the difference from the first one
                    // instead.
                    int lastTime = 0;
                    int time = -1;
                    int duration = -1;
                    foreach (XmlNode noteItem in item.ChildNodes)
                    {
                        if (noteItem.Name == timeTag)
                        {
                            if (int.TryParse(noteItem.InnerText, out value))
                            {
                                time = partTime + value - lastTime;
                                lastTime = partTime + value;
                            }
                        }
                        else if (noteItem.Name == durationTag)
                        {
                            if (int.TryParse(noteItem.InnerText, out value))
                            {
                                duration = value;
                            }
                        }
                        else if (noteItem.Name == lyricTag)
                        {
                            info.Lyric = noteItem.InnerText;
                        }
                        else if (noteItem.Name == phoneticTag)
                        {
                            info.Phonetic = noteItem.InnerText;
                            string[] phonemes = info.Phonetic.Split(' ');
                            // With three or more phonemes, the last two become consonant and
                            // vowel; for example, "s t a" gives Consonant "t" and Vowel "a".
                            if (phonemes.Length > 2)
                            {
                                info.Vowel = phonemes[phonemes.Length - 1];
                                info.Consonant = phonemes[phonemes.Length - 2];
                            }
                            if (phonemes.Length == 2)
                            {
                                info.Vowel = phonemes[1];
                                info.Consonant = phonemes[0];
                            }
                            else if (phonemes.Length == 1)
                            {
                                info.Vowel = phonemes[0];
                            }
                            // Split on a non-null string returns at least one element, so Vowel is
                            // set by this point. A trailing "_0" on a vowel longer than two
                            // characters is removed and marks the note voiceless, so "a_0" becomes
                            // "a".
                            if (info.Vowel.Length > 2 && info.Vowel.Substring(info.Vowel.Length - 2, 2) == "_0")
                            {
                                info.Vowel = info.Vowel.Substring(0, info.Vowel.Length - 2);
                                info.Voiceless = true;
                            }
                        }
                    }
                    // A note missing a parsable time or duration is skipped. Lyric and phonetic
                    // are optional and stay null if absent.
                    if (time >= 0 && duration >= 0)
                    {
                        EventSection section = new EventSection();
                        // Only the length is set on the section.
                        section.Length = duration;
                        track.events.Add(new vsqEvent(time, section, info, null));
                    }
                }
            }
        }
    }
}
