/*
 * Works out, creates and fills the folders and files the application uses. It separates the
 * read-only install folder next to the executable from a per-user working folder chosen in the
 * shared directory settings. Each path property rebuilds its path on every read, creates missing
 * working folders, and copies install content into the working copies. The private fields only
 * keep the last value a getter computed. The constructor must run first: it reads the product name
 * that every path is built from, then deletes the working copies of tables and formats so they are
 * copied fresh during the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Quatevia.Commun.ParametrageRepertoire;

namespace configuration
{
    public class OConfig
    {
        private string DirDoc = string.Empty;			// chemin du manuel
        private string DirApp = string.Empty;
        private string PathApp = string.Empty;
        private string DirSauv = string.Empty;
        private string DirSvgPREFACE = string.Empty;
        private string DirExp = string.Empty;
        private string DirWks = string.Empty;			// sous dossier work
        private string DirCtl = string.Empty;			// sous dossier work\ctl
        private string DirMnf = string.Empty;			// sous dossier work\mnf
        private string FicDoc = string.Empty;
        private string FicBd = string.Empty;			// base de données
        private string FicIni = string.Empty;
        private string DirSys = string.Empty;
        private string DirFmt = string.Empty;
        private string DirTmpFmt = string.Empty;
        private string DirTab = string.Empty;
        private string DirTmpTab = string.Empty;
        private string DirRef = string.Empty;
        private string DirTmpRef = string.Empty;
        private string DirBd = string.Empty;
        private string DirTmpBd = string.Empty;
        private string DirLog = string.Empty;
        private string DirLogCopy = string.Empty;
                                                        // version de l'outil
        private string _NumVersion = string.Empty;										
        /// <summary>
        /// Reads the product name and version first, because ClearDossCopy goes through sDirApp,
        /// which builds its fallback path from _NomAppli.
        /// </summary>
        public OConfig(string sExecutable)
        {
            try
            {
                RecupAssemblyInfo();
                FileInfo oFileInfo = new FileInfo(sExecutable);
                // Install folder: the directory holding the executable passed in, used as the root
                // of the sys, tables and doc folders.
                PathApp = oFileInfo.DirectoryName;
                
                DirectoryInfo oApplicationData = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                // The parent of the roaming ApplicationData folder plus "Local
                // Settings\Application Data"; it is created only on the Win32Windows platform
                // family and only when it is missing.
                string sDirLocalAppData = oApplicationData.Parent.FullName + "\\Local Settings\\Application Data";
                if ((Environment.OSVersion.Platform == PlatformID.Win32Windows) && (!Directory.Exists(sDirLocalAppData)))
                    Directory.CreateDirectory(sDirLocalAppData);

                //Nettoyage des dossiers temporaire à chaque démarrage pour s'assurer que les fichiers soient toujours à jour.
                //Les fichiers ne sont jamais modifiés.
                ClearDossCopy();
            }
            catch (Exception oExcept) { throw oExcept; }
        }

        public string sDirApp
        {
            // Reads the working-folder setting again on each call, so a value saved by the setter
            // shows up on the next read. A configured folder that no longer exists falls back to
            // an ApplicationData subfolder named after the upper-cased product name. The folder is
            // created if missing.
            get
            {
                DirApp = Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail;

                if(!Directory.Exists(DirApp))
                {
                    DirApp = Environment.GetFolderPath(
                        Environment.SpecialFolder.ApplicationData) + "\\Contoso\\" + _NomAppli.ToUpper();
                }

                if(! Directory.Exists(DirApp))
                {
                    Directory.CreateDirectory(DirApp);
                }
                
                return DirApp;
            }
            set
            {
                // The folder is accepted only when ParamRepertoire.VerifAuthorisationRep returns
                // true. The new working folder is then saved together with the current save folder
                // read through sDirSauv.
                if(Quatevia.Commun.ParametrageRepertoire.ParamRepertoire.VerifAuthorisationRep(value))
                {
                    DirApp = value;
                    ParamRepertoire.SaveParamRepertoire(DirApp, sDirSauv, null);
                }
                else
                    throw new commun.OException("Dossier non valide, vous n'avez pas les droits d'écriture sur ce dossier");
            }
        }

        public string sPathApp
        {
            // Returns the executable's folder from the constructor and creates it if it is
            // missing.
            get
            {
                if(!Directory.Exists(PathApp))
                    Directory.CreateDirectory(PathApp);
                return PathApp;
            }
        }

        public string sDirSauv
        {
            // Uses the save-folder setting when it is set and exists. Otherwise it falls back to
            // "sauvegarde" under the working folder and creates it. A "sauvegarde" folder in the
            // install directory is copied into the result on every read.
            get 
            {
                DirSauv = Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireSauvegarde;

                if(DirSauv == null || DirSauv == String.Empty)
                {
                    DirSauv = sDirApp + "\\sauvegarde";
                }
                else if( !Directory.Exists(DirSauv) )
                {
                    DirSauv = sDirApp + "\\sauvegarde";
                }

                if(  ! Directory.Exists(  DirSauv))
                {
                    Directory.CreateDirectory( DirSauv );
                }
                if (Directory.Exists(PathApp + "\\sauvegarde"))
                    ParamRepertoire.CopierVersRepertoire(PathApp + "\\sauvegarde", DirSauv);
                return DirSauv;
            }
            set 
            {
                if(ParamRepertoire.VerifAuthorisationRep(value))
                {
                    // Existing backups are copied from the current save folder, read through the
                    // getter, before the field is switched. The order matters: assigning first
                    // would copy the new folder onto itself.
                    ParamRepertoire.CopierVersRepertoire(sDirSauv, value);
                    DirSauv = value;
                    ParamRepertoire.SaveParamRepertoire(DirApp, DirSauv, null); 
                }
                else
                    throw new commun.OException("Dossier non valide: vous n'avez pas les droits ou problème lors de la copie des anciennes sauvegardes");
            }
        }

        public string sDirSvgPREFACE
        {
            // Folder under the working folder, created on demand; RefreshDossiers empties its
            // top-level files.
            get
            {
                DirSvgPREFACE = sDirApp + "\\SvgPREFACE";
                if( !Directory.Exists( DirSvgPREFACE ) )
                {
                    Directory.CreateDirectory( DirSvgPREFACE ) ;
                }
                return DirSvgPREFACE;
            }
        }

        public string sDirExp
        {
            get
            {
                DirExp = sDirApp + "\\export";
                if( !Directory.Exists( DirExp ) )
                {
                    Directory.CreateDirectory( DirExp ) ;
                }
                return DirExp;
            }
        }

        /// <summary>
        /// Scratch root under the working folder that holds sauvin, sauvout, ctl and mnf.
        /// </summary>
        public string sDirWks
        {
            get
            {
                DirWks = sDirApp + "\\wks";
                if(  ! Directory.Exists( DirWks ) )
                {
                    Directory.CreateDirectory( DirWks ) ;
                }
                return DirWks;
            }
        }
        public string sDirSauvIn
        {
            // Each call reads sDirWks three times, so the path and the wks folder are rebuilt each
            // time.
            get
            {
                if(!Directory.Exists(sDirWks + "\\sauvin"))
                {
                    Directory.CreateDirectory(sDirWks + "\\sauvin") ;
                }
                return sDirWks + "\\sauvin";
            }
        }

        public string sDirSauvOut
        {
            get
            {
                if(!Directory.Exists(sDirWks + "\\sauvout"))
                {
                    Directory.CreateDirectory(sDirWks + "\\sauvout") ;
                }
                return sDirWks + "\\sauvout";
            }
        }

        public string sDirCtl
        {
            get
            {
                DirCtl = sDirWks + "\\ctl";
                if(  ! Directory.Exists( DirCtl ) )
                {
                    Directory.CreateDirectory( DirCtl ) ;
                }
                return DirCtl;
            }
        }

        public string sDirMnf
        {
            get
            {
                DirMnf = sDirWks + "\\mnf";
                if(  ! Directory.Exists( DirMnf ) )
                {
                    Directory.CreateDirectory( DirMnf ) ;
                }
                return DirMnf;
            }			
        }

        public string sFicDoc
        {
            // Manual path: install doc folder plus the lower-cased product name with ".pdf". It
            // throws OException when the file is absent rather than returning a path that does not
            // exist.
            get
            {
                FicDoc = sPathApp + "\\doc\\" + _NomAppli.ToLower() + ".pdf";
                if(  ! File.Exists( FicDoc ) )
                    throw new commun.OException("Manuel de documentation absent");
                else
                    return FicDoc;
            }
        }

        public string sFicBd
        {
            // Going through sDirBd first copies any missing database files from the install sys\bd
            // folder, so a new working folder gets its database before the existence check.
            get
            {
                FicBd = sDirBd + "\\" + _NomAppli.ToLower() + ".mdb";
                if(  ! File.Exists( FicBd ) )
                    throw new commun.OException("Base de donnée absente : " + FicBd);
                else
                    return FicBd;
            }
        }

        public string sFicIni
        {
            // Only builds the path (lower-cased product name + ".ini" in the working folder);
            // unlike sFicDoc and sFicBd it does not check that the file exists.
            get
            {
                 FicIni = sDirApp + "\\" + _NomAppli.ToLower() + ".ini";
                return FicIni;
            }
        }

        public string sDirSys
        {
            // Required install folder. Its OException also stops sDirFmt, sDirRef and sDirBd,
            // which are built on it.
            get
            {
                DirSys = sPathApp + "\\sys";
                if(  ! Directory.Exists( DirSys ) )
                    throw new commun.OException("INSTALLATION INCOMPLETE: dossier SYS manquant");
                else
                    return DirSys;
            }
        }

        public string sDirFmt
        {
            // Returns the working copy under the working folder's sys\fmt, not the install folder.
            // Every read overwrites that copy with the install's .xsl, .css and .fmt files; other
            // extensions are not copied.
            get
            {
                DirFmt = sDirSys + "\\fmt";
                if(  ! Directory.Exists( DirFmt) )
                    throw new commun.OException("INSTALLATION INCOMPLETE: dossier FMT manquant");
                else
                {
                    DirTmpFmt = sDirApp + "\\sys\\fmt";

                    if (!Directory.Exists(DirTmpFmt))
                    {
                        Directory.CreateDirectory(DirTmpFmt);
                        
                    }
                    //Remplacement des fichiers a chaque démarrage
                    List<string> ListeFichier = new List<string>();

                    ListeFichier.AddRange(Directory.GetFiles(DirFmt, "*.xsl"));
                    ListeFichier.AddRange(Directory.GetFiles(DirFmt, "*.css"));
                    ListeFichier.AddRange(Directory.GetFiles(DirFmt, "*.fmt"));

                    foreach (String filename in ListeFichier.ToArray())
                    {
                        FileInfo info = new FileInfo(filename);
                        File.Copy(info.FullName, DirTmpFmt + "\\" + info.Name, true);
                    }


                    return DirTmpFmt;
                }
            }
        }

        public string sDirTab
        {
            // Unlike fmt and ref, *.tab files are copied only when the working tables folder is
            // created. Since the constructor deletes that folder, the copy happens on the first
            // read of each run, and later reads return the existing copy.
            get
            {
                DirTab =  sPathApp + "\\tables";
                if(  ! Directory.Exists( DirTab ) )
                    throw new commun.OException("INSTALLATION INCOMPLETE: dossier TABLES manquant");
                else
                {
                    DirTmpTab = sDirApp + "\\tables";

                    if (!Directory.Exists(DirTmpTab))
                    {

                        Directory.CreateDirectory(DirTmpTab);

                        foreach (String filename in Directory.GetFiles(DirTab, "*.tab"))
                        {
                            FileInfo info = new FileInfo(filename);
                            File.Copy(info.FullName, DirTmpTab + "\\" + info.Name, true);
                        }
                        
                    }
                    
                    
                    return DirTmpTab;
                }
            }
        }

        public string sDirRef
        {
            // Every read overwrites the working sys\ref copy with the install's *.ref files.
            // ClearDossCopy does not delete this folder, so files removed from the install stay in
            // the copy.
            get
            {
                DirRef =  (sDirSys + "\\ref");
                if(! Directory.Exists( DirRef ) )
                    throw new commun.OException("INSTALLATION INCOMPLETE: dossier REF manquant");
                else
                {
                    DirTmpRef = sDirApp + "\\sys\\ref";

                    if (!Directory.Exists(DirTmpRef))
                    {
                        Directory.CreateDirectory(DirTmpRef);
                    }
                    List<string> ListeFichier = new List<string>();

                    ListeFichier.AddRange(Directory.GetFiles(DirRef, "*.ref"));

                    foreach (String filename in ListeFichier.ToArray())
                    {
                        FileInfo info = new FileInfo(filename);
                        File.Copy(info.FullName, DirTmpRef + "\\" + info.Name, true);
                    }
                    


                    return DirTmpRef;


                }
            }
        }

        public string sDirBd
        {
            get
            {
                DirBd = sDirSys + "\\bd";
                if(  ! Directory.Exists( DirBd ) )
                    throw new commun.OException("INSTALLATION INCOMPLETE: dossier BD manquant");
                else
                {
                    DirTmpBd = sDirApp + "\\bd";

                    if (!Directory.Exists(DirTmpBd))
                    {
                        Directory.CreateDirectory(DirTmpBd);
                    }
                    List<string> ListeFichier = new List<string>();

                    ListeFichier.AddRange(Directory.GetFiles(DirBd, "*.*"));

                    foreach (string filename in ListeFichier.ToArray())
                    {
                        FileInfo info = new FileInfo(filename);
                        // the installed copy is taken only once: the working database keeps the user's data
                        if (!File.Exists(DirTmpBd + "\\" + info.Name))
                            File.Copy(info.FullName, DirTmpBd + "\\" + info.Name);
                    }
                    
                    return DirTmpBd;
                }
            }
        }

        public string sDirLog
        {
            // The working folder's log subfolder, created on demand. sDirLogCopy falls back to the
            // same path.
            get
            {
                DirLog = sDirApp + "\\log";
                if( !Directory.Exists(DirLog))
                {
                    Directory.CreateDirectory(DirLog);
                }
                
                return DirLog;
            }
        }

        public string sDirLogCopy
        {
            get
            {
                // Log copy folder from the settings. When the setting is empty, the working log
                // folder is returned as is. When a configured folder is missing, it is created and
                // the current logs are copied into it. A configured folder that already exists is
                // returned without copying.
                DirLogCopy = Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireLog;

                if (DirLogCopy == null || DirLogCopy == String.Empty)
                {
                    DirLogCopy = sDirApp + "\\log";
                }
                else if (!Directory.Exists(DirLogCopy))
                {
                    Directory.CreateDirectory(DirLogCopy);
                    ParamRepertoire.CopierVersRepertoire(sDirLog, DirLogCopy);
                }
                
                
                return DirLogCopy;
            }
            set
            {
                // Saves only the log folder; null is passed for the working and save folders.
                if(ParamRepertoire.VerifAuthorisationRep(value))
                {
                    DirLogCopy = value;
                    ParamRepertoire.SaveParamRepertoire(null, null, DirLogCopy);
                }
                else
                    throw new commun.OException("Dossier non valide: vous n'avez pas les droits ou problème lors de la copie des anciens rapports");
            }
        }

        public string sVersion
        {
            get
            {
                // Set once in the constructor from Application.ProductVersion.
                return _NumVersion;
            }
        }

        private string _NomAppli = string.Empty;
        /// <summary>
        /// The product name; every file name and the fallback working folder are derived from it.
        /// </summary>
        public string sAppli
        {
            get
            {
                return _NomAppli;
            }
        }
        public string TypeArchiveExporte
        {
            get;
            set;
        }

        #region fonction public
        /// <summary>
        /// Deletes the top-level files of the log, export and SvgPREFACE folders, then removes
        /// sauvin and sauvout with their contents. Reading each property creates the folder first,
        /// so both Delete calls find a folder, and the Exists check on sauvout always passes.
        /// </summary>
        public void RefreshDossiers()
        {
            SupprDir(sDirLog, "*.*");
            SupprDir(sDirExp, "*.*");
            SupprDir(sDirSvgPREFACE, "*.*");
            Directory.Delete( sDirSauvIn, true ) ;
            if(Directory.Exists(sDirSauvOut))
                Directory.Delete( sDirSauvOut, true );
        }
        /// <summary>
        /// Clears the top-level files of the export, sauvin and sauvout folders but keeps the
        /// folders themselves.
        /// </summary>
        public void RefreshDossiersSauvegarde()
        {
            SupprDir(sDirExp, "*.*");
            SupprDir( sDirSauvIn, "*.*" );
            SupprDir( sDirSauvOut, "*.*" );
        }
        // Suppression des dossiers temporaires pour pouvoir les re-créer
        private void ClearDossCopy()
        {
            // Goes through sDirApp, so it needs _NomAppli, which the constructor has already
            // loaded. Deleting these two copies makes sDirTab and sDirFmt rebuild them from the
            // install.
            if (Directory.Exists(sDirApp + "\\tables"))
            {
                Directory.Delete(sDirApp + "\\tables", true);
            }

            if (Directory.Exists(sDirApp + "\\sys\\fmt"))
            {
                Directory.Delete(sDirApp + "\\sys\\fmt", true);
            }
        }
        /// <summary>
        /// SupprDir on wks removes only its top-level files, which is why ctl and mnf are cleared
        /// separately. sauvout is then deleted as a whole tree.
        /// </summary>
        public void DeleteDossiers()
        {
            SupprDir( sDirCtl, "*.*");
            SupprDir( sDirWks, "*.*");
            SupprDir( sDirMnf, "*.*");
            Directory.Delete(sDirSauvOut, true);
        }

        public void VerifDossiers()
        {
            // The DirectoryInfo objects are thrown away. Only the getters matter: they throw
            // OException when an install folder is missing, and they refresh the working copies of
            // fmt, tables and ref.
            new DirectoryInfo( sDirSys );
            new DirectoryInfo( sDirFmt);
            new DirectoryInfo( sDirTab);
            new DirectoryInfo( sDirRef);
        }

        #endregion
        #region fonctions privees
        /// <summary>
        /// Deletes only the files directly in sDir that match the pattern; subfolders stay.
        /// GetFiles runs outside the try, so a missing folder throws to the caller. A failed delete
        /// stops the loop, leaves the remaining files in place and shows a single warning box.
        /// </summary>
        private void SupprDir( string sDir, string sPattern )
        {
            DirectoryInfo oDir = new DirectoryInfo( sDir );
            FileInfo[] arrFiles = oDir.GetFiles( sPattern );
            try
            {
                foreach( FileInfo oFile in arrFiles )
                    oFile.Delete();
            }
            catch
            {
                MessageBox.Show("Erreur dans la suppression des fichiers du dossier " + oDir.Name, "Avertissement", MessageBoxButtons.OK , MessageBoxIcon.Warning );
            }
        }
        /// <summary>
        /// Same as the other overload, but a file is kept when its name ends with
        /// sExtensionNonSuppr. For example, ".mdb" keeps "base.mdb" and deletes "base.ldb".
        /// </summary>
        private void SupprDir( string sDir, string sPattern, string sExtensionNonSuppr )
        {
            DirectoryInfo oDir = new DirectoryInfo( sDir );
            FileInfo[] arrFiles = oDir.GetFiles( sPattern );
            try
            {
                foreach( FileInfo oFile in arrFiles )
                    if(! oFile.Name.EndsWith(sExtensionNonSuppr))
                        oFile.Delete();
            }
            catch
            {
                MessageBox.Show("Erreur dans la suppression des fichiers du dossier " + oDir.Name, "Avertissement", MessageBoxButtons.OK , MessageBoxIcon.Warning );
            }
        }
        //Valeurs stockées dans AssemblyInfo.cs
        private void RecupAssemblyInfo()
        {
            try
            {
                // Both values come from the entry assembly's attributes; any failure becomes an
                // OException that carries the stack trace in its message.
                _NomAppli = Application.ProductName;
                _NumVersion = Application.ProductVersion;
            }
            catch(Exception oExcept) { throw new commun.OException("Problème dans la récupération des données de l'assembly  (" + oExcept.StackTrace + ")"); }
        }
        #endregion

        /// <summary>
        /// Clears the cached path strings. PathApp, _NomAppli and _NumVersion are kept, so the
        /// getters can still rebuild every path afterwards.
        /// </summary>
        public void Dispose()
        {
            DirApp = null;
            DirSys = null;
            DirWks = null;
            DirMnf = null;
            DirDoc = null;
            FicDoc = null;
            DirLog = null;
            DirLogCopy = null;
            DirExp = null;
            DirSauv = null;
            DirCtl = null;
            DirBd = null;
            DirFmt = null;
            DirRef = null;
            DirTab = null;
            FicBd = null;
            FicIni = null;
        }
    }
}
