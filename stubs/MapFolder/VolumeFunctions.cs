/*
 * Stand-in for the MapFolder library, which maps a folder as a drive letter. This machine has no
 * drive letters, so the stand-in only remembers, for the life of the process, which folder each
 * drive name is mapped to; nothing is mapped in the system and nothing is kept after the process
 * ends (PREFACE maps A: again at every start and unmaps it when it closes).
 */
using System;
using System.Collections.Generic;

namespace MapFolder
{
    public static class VolumeFunctions
    {
        private static readonly Dictionary<string, string> Lecteurs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static bool MapFolderToDrive(string drive, string folder)
        {
            Lecteurs[drive] = folder;
            return true;
        }

        public static void UnmapFolderFromDrive(string drive, string folder)
        {
            string dossier;
            if (Lecteurs.TryGetValue(drive, out dossier) && dossier == folder)
            {
                Lecteurs.Remove(drive);
            }
        }

        public static string DriveIsMappedTo(string drive)
        {
            string dossier;
            return Lecteurs.TryGetValue(drive, out dossier) ? dossier : string.Empty;
        }
    }
}
