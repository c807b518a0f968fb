/*
 * Builds a key=value text file from a checked archive name and two signatures, plus any further
 * lines added one by one. The constructor checks its inputs and stores the archive signature, the
 * second signature and the archive name under keys taken from GetInfoPMSI.enumValeurCle.
 * AjouterLigne adds more pairs and refuses any key already present. Generer writes every pair to
 * disk. Any number of AjouterLigne calls may come before Generer, and Generer can be called again
 * to rewrite the file with the current pairs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Quatevia.Common.ePmsiInfo
{
    public class FichierVer
    {
        #region VARIABLES
        private string strSignArchive;
        private string strSignCnam;
        private string strNomFichierVer;
        /// <summary>
        /// Holds every line of the file as key and value; keys are unique, so each key appears once
        /// in the output.
        /// </summary>
        private Dictionary<string, string> listeElemMsg;
        #endregion VARIABLES


        #region CONSTRUCTEUR
        public FichierVer(string signatureArchive, string signatureCNAM, string nomArchive)
        {
            // A null argument fails here with NullReferenceException, before any validation
            // message is produced.
            this.strSignArchive = signatureArchive.Trim();
            this.strSignCnam = signatureCNAM.Trim();
            this.strNomFichierVer = nomArchive.Trim();
            this.listeElemMsg = new Dictionary<string, string>();
            try
            {
                // Only a signature of exactly 32 characters after trimming is accepted.
                if (string.IsNullOrEmpty(this.strSignArchive) || this.strSignArchive.Length != 32)
                {
                    throw new Exception("La signature de l'archive n'a pas été renseignée.");
                }
                this.listeElemMsg.Add(GetInfoPMSI.enumValeurCle.SIGN_ARCHIVE.ToString(), strSignArchive);
                // The second signature is stored as given, even when it is empty.
                this.listeElemMsg.Add(GetInfoPMSI.enumValeurCle.SIGN_CNAM.ToString(), strSignCnam);

                string messageerreur = "Le nom de l'archive n'a pas été renseigné ou est incorrect";
                if (string.IsNullOrEmpty(this.strNomFichierVer))
                {
                    throw new Exception(messageerreur);
                }
                // The name must have four dot-separated parts of lengths 9, 4, at most 2 and 14;
                // for example 123456789.1234.3.12345678901234 passes, while
                // 123456789.1234.13.12345678901234 fails the period check.
                string[] nomDecompose = this.strNomFichierVer.Split('.');
                if (nomDecompose.Length != 4)
                {
                    throw new Exception(messageerreur);
                }
                if (nomDecompose[0].Length != 9)
                {
                    throw new Exception(messageerreur);
                }
                if (nomDecompose[1].Length != 4)
                {
                    throw new Exception(messageerreur);
                }

                if (nomDecompose[2].Length > 2)
                {
                    throw new Exception(messageerreur);
                }
                int periode = -1;
                // A non-numeric or empty period makes TryParse set periode to 0, so it passes;
                // only values above 12 are refused, and a two-character value such as -1 also
                // passes.
                int.TryParse(nomDecompose[2], out periode);
                if (periode > 12)
                {
                    throw new Exception(messageerreur);
                }
                if (nomDecompose[3].Length != 14)
                {
                    throw new Exception(messageerreur);
                }
                // The name key is added only after every check has passed.
                this.listeElemMsg.Add(GetInfoPMSI.enumValeurCle.NOM_ARCHIVE.ToString(), this.strNomFichierVer);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion CONSTRUCTEUR

        #region METHODE PUBLIC
        public void AjouterLigne(GetInfoPMSI.enumValeurCle cle, string valeur)
        {
            // Same as the string overload, with the enum member's name as the key.
            AjouterLigne(cle.ToString(), valeur);
        }
        /// <summary>
        /// Ajout d'une ligne dans le fichier VER
        /// </summary>
        /// <param name="cle"></param>
        /// <param name="valeur"></param>
        public void AjouterLigne(string cle, string valeur)
        {
            // The emptiness test runs before trimming, so a key made only of spaces is accepted
            // and stored as the empty string; a null valeur throws NullReferenceException on Trim.
            if (string.IsNullOrEmpty(cle))
            {
                throw new Exception("Le champ de la balise VER n'a pas été renseigné.");
            }
            cle = cle.Trim();
            valeur = valeur.Trim();
            // SIGN_ARCHIVE, SIGN_CNAM, NOM_ARCHIVE or any key already added throws here, and the
            // message shows the value already stored.
            if (this.listeElemMsg.ContainsKey(cle))
            {
                throw new Exception("La dernière signature calculée est : " + cle + " Valeur = " + listeElemMsg[cle]);
            }
            this.listeElemMsg.Add(cle, valeur);
        }
        /// <summary>
        /// Générer le fichier ver
        /// </summary>
        public void Generer(FileInfo nomFichierVer)
        {
            // The target folder is created when missing, so the file can be written into a new
            // directory.
            if (!Directory.Exists(nomFichierVer.DirectoryName))
            {
                Directory.CreateDirectory(nomFichierVer.DirectoryName);
            }
            // Overwrites any existing file, since append is false, and writes with the platform
            // default encoding.
            StreamWriter fw = new StreamWriter(nomFichierVer.FullName, false, Encoding.Default);
            try
            {
                foreach (string key in listeElemMsg.Keys)
                {
                    fw.WriteLine(key + "=" + listeElemMsg[key]);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // The writer is closed even when a write fails, which releases the file handle.
                if (fw != null) fw.Close();
            }
        }
        #endregion METHODE PUBLIC
    }
}
