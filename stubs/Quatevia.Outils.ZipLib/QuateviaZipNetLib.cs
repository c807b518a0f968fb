/*
 * Stand-in for the Quatevia.Outils.ZipLib library: zips and unzips folders through
 * System.IO.Compression. ZipFolder/Unzip work flat (the files of FolderToZip under their bare
 * names; every entry extracted into OutputFolder under its bare name). ZipFolderWithPath keeps
 * each file's path relative to BaseDir in the archive (every file below FolderToZip) and
 * UnzipWithPath restores those paths below OutputFolder. Existing files are overwritten.
 * No passwords, no progress events, nothing else of the original library.
 */
using System.IO;
using System.IO.Compression;

namespace Quatevia.Outils.ZipLib
{
    public class QuateviaZipNetLib
    {
        public string ZipFileName { get; set; }
        public string BaseDir { get; set; }
        public string FolderToZip { get; set; }
        public string OutputFolder { get; set; }

        public void ZipFolder()
        {
            using (ZipArchive zip = new ZipArchive(new FileStream(ZipFileName, FileMode.Create), ZipArchiveMode.Create))
            {
                foreach (string fichier in Directory.GetFiles(FolderToZip))
                {
                    zip.CreateEntryFromFile(fichier, Path.GetFileName(fichier));
                }
            }
        }

        public void Unzip()
        {
            using (ZipArchive zip = ZipFile.OpenRead(ZipFileName))
            {
                foreach (ZipArchiveEntry entree in zip.Entries)
                {
                    if (entree.Name != string.Empty)
                    {
                        entree.ExtractToFile(Path.Combine(OutputFolder, entree.Name), true);
                    }
                }
            }
        }

        public void ZipFolderWithPath()
        {
            using (ZipArchive zip = new ZipArchive(new FileStream(ZipFileName, FileMode.Create), ZipArchiveMode.Create))
            {
                // The listed names start with FolderToZip as given, which lies below BaseDir: the
                // rest is the relative path, stored with '/' whichever separator the caller used.
                foreach (string fichier in Directory.GetFiles(FolderToZip, "*", SearchOption.AllDirectories))
                {
                    string relatif = fichier.Substring(BaseDir.Length).Replace('\\', '/').TrimStart('/');
                    zip.CreateEntryFromFile(fichier, relatif);
                }
            }
        }

        public void UnzipWithPath()
        {
            using (ZipArchive zip = ZipFile.OpenRead(ZipFileName))
            {
                foreach (ZipArchiveEntry entree in zip.Entries)
                {
                    string destination = Path.Combine(OutputFolder, entree.FullName.Replace('/', Path.DirectorySeparatorChar));
                    Directory.CreateDirectory(Path.GetDirectoryName(destination));
                    if (entree.Name != string.Empty)
                    {
                        entree.ExtractToFile(destination, true);
                    }
                }
            }
        }
    }
}
