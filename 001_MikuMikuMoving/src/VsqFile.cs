/*
 * Parses a Standard MIDI File whose text events carry sectioned sequence data. Open walks the
 * header and each chunk, collecting tempo and time signature from meta events into shared state,
 * and joins the bytes of each track's text events into one buffer. ReadTrackText then decodes that
 * buffer as sectioned text and links each event-list entry to its ID section and handle sections.
 * The note events it finds are added to the track, and tracks without notes are dropped. ReadInt
 * and ReadVarLen decode the format's big-endian integers and variable-length quantities.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MikuMikuMoving
{
    /// <summary>
    /// VSQ (SMF). 先頭トラックにテンポと拍子、他のトラックに "DM:nnnn:" 付きテキストイベントで
    /// [Common] [EventList] [ID#nnnn] [h#nnnn] などのセクションが入っている。
    /// </summary>
    internal class VsqFile : VocaloidFile
    {
        public List<TempoData> TempoList { get; protected set; }
        public int TimeDivision { get; protected set; }
        public int Numer { get; protected set; }
        public int Denom { get; protected set; }
        public List<VocaloidTrack> Tracks { get; protected set; }

        protected VsqFile()
        {
            TempoList = new List<TempoData>();
            Tracks = new List<VocaloidTrack>();
            // The time signature stays 4/4 unless a time-signature meta event is found; the last
            // one read wins.
            Numer = 4;
            Denom = 4;
        }

        public static VsqFile Open(string filename)
        {
            VsqFile vsq = new VsqFile();
            Encoding enc = Encoding.GetEncoding("Shift_JIS");
            byte[] buf = File.ReadAllBytes(filename);
            // The file must hold at least the 14-byte header chunk and start with the 'MThd' tag.
            if (buf.Length < 14 || Encoding.ASCII.GetString(buf, 0, 4) != "MThd") throw new Exception(filename + " is NOT VSQ file");
            // Skips the header chunk: 8 bytes of tag and length, plus the length stored at offset
            // 4. The track count and the division are the 16-bit fields at offsets 10 and 12.
            int pos = 8 + ReadInt(buf, 4, 4);
            int trackCount = ReadInt(buf, 10, 2);
            vsq.TimeDivision = ReadInt(buf, 12, 2);

            // Stops early when fewer than 8 bytes remain for a chunk header.
            for (int t = 0; t < trackCount && pos + 8 <= buf.Length; t++)
            {
                int len = ReadInt(buf, pos + 4, 4);
                int start = pos + 8;
                // end is clipped to the buffer, so a length running past the end of the file reads
                // only the bytes that exist.
                int end = Math.Min(start + len, buf.Length);
                // pos moves to the next chunk before the tag check. A chunk that is not MTrk is
                // skipped whole but still counts toward trackCount.
                pos = start + len;
                if (Encoding.ASCII.GetString(buf, start - 8, 4) != "MTrk") continue;

                VsqxTrack track = new VsqxTrack();
                track.TrackNo = t;
                // Every track shares the one tempo list, so tempos read from any track are visible
                // through all of them.
                track.TempoList = vsq.TempoList;
                MemoryStream text = new MemoryStream();
                // clock accumulates delta times into absolute ticks; status holds the running
                // status.
                int p = start, clock = 0, status = 0;
                while (p < end)
                {
                    clock += ReadVarLen(buf, ref p);
                    if (p >= end) break;
                    // A byte with the high bit set is a new status. Otherwise the previous status
                    // is reused and this byte is already data.
                    if ((buf[p] & 0x80) != 0) status = buf[p++];
                    if (status == 0xFF)
                    {
                        int type = buf[p++];
                        int mlen = ReadVarLen(buf, ref p);
                        if (type == 0x51 && mlen >= 3)
                        {
                            // Set Tempo holds three big-endian bytes giving microseconds per
                            // quarter note; for example, 07 A1 20 is 500000.
                            vsq.TempoList.Add(new TempoData(clock, ReadInt(buf, p, 3)));
                        }
                        else if (type == 0x58 && mlen >= 2)
                        {
                            vsq.Numer = buf[p];
                            // The denominator is stored as a power of two, so bytes 6 and 3 give
                            // 6/8.
                            vsq.Denom = 1 << buf[p + 1];
                        }
                        else if (type == 0x03)
                        {
                            track.Name = enc.GetString(buf, p, mlen);
                        }
                        else if (type >= 0x01 && type <= 0x0F)
                        {
                            // "DM:0000:" を除いて連結する (分割位置が文字の途中でもよいようバイトで)
                            int skip = 0;
                            // For example, 'DM:0001:[Common]' keeps '[Common]': skip runs to the
                            // first colon after 'DM:', then one past it.
                            if (mlen >= 3 && buf[p] == 'D' && buf[p + 1] == 'M' && buf[p + 2] == ':')
                            {
                                skip = 3;
                                while (skip < mlen && buf[p + skip] != ':') skip++;
                                skip++;
                            }
                            if (skip < mlen) text.Write(buf, p + skip, mlen - skip);
                        }
                        p += mlen;
                        // Meta and system-exclusive events clear the running status. A data byte
                        // that follows without a status then falls through to the one-byte skip.
                        status = 0;
                    }
                    else if (status == 0xF0 || status == 0xF7)
                    {
                        // A system-exclusive event gives its length as a variable-length number,
                        // and that many bytes are skipped.
                        p += ReadVarLen(buf, ref p);
                        status = 0;
                    }
                    else if ((status & 0xF0) == 0xC0 || (status & 0xF0) == 0xD0)
                    {
                        // Program change and channel pressure have one data byte; the other
                        // channel messages have two.
                        p += 1;
                    }
                    else if (status >= 0x80)
                    {
                        p += 2;
                    }
                    else
                    {
                        // Status 0 means no status is known, so one byte is skipped.
                        p++;
                    }
                }

                if (text.Length > 0)
                {
                    ReadTrackText(enc.GetString(text.ToArray()), track);
                    // Only tracks that yield at least one note event are kept.
                    if (track.events.Count > 0)
                    {
                        vsq.Tracks.Add(track);
                    }
                }
            }

            if (vsq.TempoList.Count == 0)
            {
                // When no tempo event exists, 500000 microseconds per quarter note is added at
                // tick 0; this is the SMF default of 120 beats per minute.
                vsq.TempoList.Add(new TempoData(0, 500000));
            }
            return vsq;
        }

        private static void ReadTrackText(string text, VsqxTrack track)
        {
            List<EventData> eventList = new List<EventData>();
            Dictionary<int, EventSection> ids = new Dictionary<int, EventSection>();
            Dictionary<string, EventInfo> handles = new Dictionary<string, EventInfo>();
            StringReader sr = new StringReader(text);
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                line = line.Trim();
                // Only lines of the form [name] start a section. Rows of sections not handled
                // here, such as [Common], are read by this loop and skipped.
                if (!line.StartsWith("[") || !line.EndsWith("]")) continue;
                string name = line.Substring(1, line.Length - 2);
                if (name == "EventList")
                {
                    while (sr.Peek() >= 0 && sr.Peek() != '[')
                    {
                        string row = sr.ReadLine();
                        int eq = row.IndexOf('=');
                        if (eq <= 0) continue;
                        // Rows look like 'time=ID#0000,ID#0001', and each ID listed adds an
                        // EventData at that time. A non-numeric time or ID makes int.Parse throw.
                        int time = int.Parse(row.Substring(0, eq));
                        foreach (string id in row.Substring(eq + 1).Split(','))
                        {
                            if (id.StartsWith("ID#")) eventList.Add(new EventData(time, int.Parse(id.Substring(3))));
                        }
                    }
                }
                else if (name.StartsWith("ID#"))
                {
                    EventSection section = new EventSection();
                    // Section.Read stops at the next line starting with '[' without consuming it,
                    // so the outer ReadLine picks up that header next.
                    section.Read(sr);
                    // Sections are keyed by the number after 'ID#'; a repeated ID replaces the
                    // earlier section.
                    ids[int.Parse(name.Substring(3))] = section;
                }
                else if (name.StartsWith("h#"))
                {
                    EventInfo info = new EventInfo();
                    info.Read(sr);
                    // Handles are keyed by the full name including 'h#', so a handle reference is
                    // found only if its text matches exactly.
                    handles[name] = info;
                }
            }

            foreach (EventData ev in eventList)
            {
                EventSection section;
                // Entries whose ID has no section, or whose section type is not 'Anote', are
                // skipped; the event-list order is kept.
                if (!ids.TryGetValue(ev.id, out section) || section.Type != "Anote") continue;
                EventInfo lyric = null, vibrato = null;
                // A missing handle leaves lyric or vibrato null.
                if (section.LyricHandle != null) handles.TryGetValue(section.LyricHandle, out lyric);
                if (section.VibratoHandle != null) handles.TryGetValue(section.VibratoHandle, out vibrato);
                track.events.Add(new vsqEvent(ev.time, section, lyric, vibrato));
            }
        }

        private static int ReadInt(byte[] buf, int pos, int count)
        {
            int v = 0;
            // Big-endian: bytes 07 A1 20 read with count 3 give 500000.
            for (int i = 0; i < count; i++) v = (v << 8) | buf[pos + i];
            return v;
        }

        private static int ReadVarLen(byte[] buf, ref int pos)
        {
            int v = 0;
            byte b;
            do
            {
                b = buf[pos++];
                // Each byte carries seven bits, and a set high bit means another byte follows, so
                // 81 00 gives 128. The loop also stops at the end of the buffer.
                v = (v << 7) | (b & 0x7F);
            } while ((b & 0x80) != 0 && pos < buf.Length);
            return v;
        }
    }
}
