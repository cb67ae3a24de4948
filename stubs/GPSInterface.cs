// Stand-in for the GNSS receiver driver. No receiver is connected, so none has an electronic
// bubble; the receiver's positions are those of a track file (CSV East,North,Elevation a line),
// which the main window takes one at a time, once a second.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Driver.GPS
{
    /// <summary>
    /// The receivers: no receiver with an electronic bubble; positions replayed from a track file.
    /// </summary>
    public class GPSInterface
    {
        private static readonly GPSInterface s_receivers = new GPSInterface();

        private readonly TiltState m_tiltState = new TiltState();
        private List<NLLocation> m_track = new List<NLLocation>();
        private int m_iNextPosition;

        public static GPSInterface TheReceivers
        {
            get { return s_receivers; }
        }

        public TiltState TiltState
        {
            get { return m_tiltState; }
        }

        public bool DoesReceiverSupportElectronicBubble()
        {
            return false;
        }

        /// <summary>
        /// Loads the positions of a track file (CSV East,North,Elevation a line) in place of those
        /// loaded before. A line that cannot be read is skipped, and told of in the returned list.
        /// </summary>
        public List<string> LoadTrack(string fileName)
        {
            List<string> messages = new List<string>();
            List<NLLocation> track = new List<NLLocation>();
            string[] lines = File.ReadAllLines(fileName);
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length == 0)
                    continue;
                string[] fields = lines[i].Split(',');
                double east, north, elevation;
                if (fields.Length != 3
                    || !double.TryParse(fields[0], NumberStyles.Float, CultureInfo.InvariantCulture, out east)
                    || !double.TryParse(fields[1], NumberStyles.Float, CultureInfo.InvariantCulture, out north)
                    || !double.TryParse(fields[2], NumberStyles.Float, CultureInfo.InvariantCulture, out elevation))
                {
                    messages.Add(string.Format("{0}, line {1}: expected East,North,Elevation", Path.GetFileName(fileName), i + 1));
                    continue;
                }
                track.Add(new NLLocation(east, north, elevation));
            }
            m_track = track;
            m_iNextPosition = 0;
            return messages;
        }

        /// <summary>The next position of the track; null once the track has run out (or none is loaded).</summary>
        public NLLocation GetNextPosition()
        {
            if (m_iNextPosition >= m_track.Count)
                return null;
            return m_track[m_iNextPosition++];
        }
    }
}
