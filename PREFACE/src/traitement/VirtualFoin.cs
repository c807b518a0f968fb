/*
 * Writes an image taken from the assembly's embedded resources into a folder under the user's
 * application data, and maps that folder to drive A:. The constructor prepares the folder and
 * writes the image. MountDiskFoin rewrites the image and maps the folder through VolumeFunctions.
 * UnMountDiskFoin unmaps the folder and deletes the image file.
 */
#region using

using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using MapFolder;

#endregion

namespace traitement
{
    /// <summary>
    /// Classe de montage d'un disque virtuel 
    /// </summary>
    public class VirtualFoin
    {
        #region Propriété module

        string fichierimage;
        string repfoin;
        #endregion
       
        /// <summary>
        /// Constructeur
        /// </summary>
        public VirtualFoin()
        {
            try
            {
                // The folder is created if it is missing, along with any missing parent folders.
                // The image file inside it is then written at once.
                repfoin = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\QUATEVIA\PREFACE\foin";
                if (!Directory.Exists(repfoin))
                    Directory.CreateDirectory(repfoin);
                fichierimage = repfoin + @"\IMAGE";
                CopyImageFoin();
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Permet de lire une ressource dans le dossier racine d'une assembly
        /// </summary>
        /// <param name="resourceName">nom d'une ressource</param>
        /// <returns></returns>
        public static byte[] GetResource(string resourceName)
        {
            Assembly asmb = Assembly.GetExecutingAssembly();
            BinaryReader reader=null;
            // ReadBytes returns at most 5000 bytes: a longer resource is cut at that size, and a
            // shorter one comes back whole. A resource name that is not found gives a null stream,
            // which BinaryReader rejects with an exception.
            int sizeRessource=5000;
            try
            {
                reader = new BinaryReader(asmb.GetManifestResourceStream(resourceName), System.Text.Encoding.Default);
                return reader.ReadBytes(sizeRessource);                
            }
            catch
            {
                throw;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }

        }

        /// <summary>
        /// Recopie l'image FAT1.2 dans le disque principal FOIN
        /// </summary>
        private void CopyImageFoin()
        {
            FileStream fs =null;
            BinaryWriter bw =null;
            try
            {
                // FileMode.Create overwrites an existing image, so each call replaces the file
                // with the resource content.
                fs = new FileStream(fichierimage, FileMode.Create);
                bw = new BinaryWriter(fs, System.Text.Encoding.Default);
                bw.Write(GetResource(@"preface2008.ressources.Image"));
            }
            catch
            {
                throw;
            }
            finally
            {
                if (fs != null)
                    fs.Close();

                if (bw != null)
                    bw.Close();
            }

        }

        #region MONTAGE DISK
        /// <summary>
        /// Monte le fichier image Foin comme disque virtuel
        /// </summary>
        public bool MountDiskFoin()
        {
            try
            {
                //integrité du fichier
                CopyImageFoin();
                // The image is rewritten before mapping, and the result is the boolean that
                // MapFolderToDrive returns.
                return VolumeFunctions.MapFolderToDrive("A:", repfoin);
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Démontage du disque virtuel 
        /// </summary>
        public void UnMountDiskFoin()
        {
            // The image file is deleted in finally, so it is removed even when unmapping throws.
            try
            {
                VolumeFunctions.UnmapFolderFromDrive("A:", repfoin);
            }
            catch
            {
                throw;
            }
            finally
            {
                //liberer le fichier
                File.Delete(fichierimage);
            }

        }    
        #endregion
    }
}
