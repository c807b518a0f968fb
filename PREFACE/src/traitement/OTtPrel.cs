/*
 * Runs a preliminary check over a fixed-width RSF-ACE input file in up to three stages that pass
 * data to each other through temporary files under sDir\wks. ControlPrel2014 drives the stages.
 * ControlPreliminaire validates each line and writes error and log reports.
 * ControlPreliminaire_TriReindex runs only when the INI parameter FIDES is "1" and groups lines by
 * entry number through a temporary SQLite database. ControlPreliminaire_DelaiTra renumbers entries
 * and writes the final file, a correspondence file and a delay file. MajParam, OCnfCurr, sFiness,
 * OlstFiness and sFicUtil must be set first. The stages share the header line, bTtOk, ArretTt and
 * dicNumSeqNumEntree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quatevia.ControlFiness;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Globalization;
using configuration;
using System.Data.SQLite;
using commun;
using commun.facture;

namespace traitement
{
    /// <summary>
    /// Classe permettant d'effectuer le traitement préliminaire
    /// </summary>
    public class OTtPrel
    {
        /// <summary>
        /// Configuration whose sFicIni path names the INI file that every stage reads from or
        /// writes its timings into.
        /// </summary>
        private OConfig CnfCurr;
        /// <summary>
        /// Set by the first stage: true when at least one line was written to the temporary output,
        /// false when none was.
        /// </summary>
        private bool TtOk;
        /// <summary>
        /// Holds a path fragment beginning with a backslash, built by the sFicLog setter; callers
        /// prepend the directory and "\\log" to get the full path.
        /// </summary>
        private string FicLog = string.Empty;
        private string FicErr = string.Empty;
        private string FicGen = string.Empty;
        private string FicDelai = string.Empty;
        private string FicUtil = string.Empty;
        // Ligne d'entête du fichier d'entrée
        private string EnTeteFichierEntree = string.Empty.PadLeft(ORSF.ENTETE);
        private string _sFicCorr;
        private string _sFiness;
        /// <summary>
        /// Affiliated establishments; each line's geographic FINESS must match the NoFinessEta of
        /// one entry, and the numbers also feed the B005 error message.
        /// </summary>
        private List<CtrlFiness> _lstFINESS;
        /// <summary>
        /// Set true by the first stage when any line failed the FINESS (B004) or geographic FINESS
        /// (B005) check; other error codes leave it false.
        /// </summary>
        private bool _ArretTt;

        public OTtPrel()
        {
        }

        /// <summary>
        /// Objet qui contient les paramètres du programme
        /// </summary>
        public OConfig OCnfCurr
        {
            get { return CnfCurr; }
            set { CnfCurr = value; }
        }

        /// <summary>
        /// Fichier de sortie (traces)
        /// </summary>
        public string sFicLog
        {
            get { return FicLog; }
            // The setter wraps the value instead of storing it, so reading back does not return
            // what was set: "ABC" is read back as "\ABC.rsf.log.txt".
            set { FicLog = ("\\" + value + ".rsf.log.txt"); }
        }

        /// <summary>
        /// Fichier de sortie (erreurs)
        /// </summary>
        public string sFicErr
        {
            get { return FicErr; }
            // Same wrapping as sFicLog: "ABC" becomes "\ABC.rsf.err.txt", later used as sDir +
            // "\\log" + this value.
            set { FicErr = "\\" + value + ".rsf.err.txt"; }
        }

        /// <summary>
        /// Fichier de sortie
        /// </summary>
        public string sFicGen
        {
            get { return FicGen; }
            // "ABC" becomes "\ABC.rsf.txt"; the final output is sDir\wks plus this value, and the
            // temporary files add ".tmp.txt" or ".srt.txt" to it.
            set { FicGen = "\\" + value + ".rsf.txt"; }
        }

        public string sFicDelai
        {
            get { return FicDelai; }
            // "ABC" becomes "\ABC.delai.txt", the file in sDir\wks that receives one age or delay
            // line per renumbered line.
            set { FicDelai = "\\" + value + ".delai.txt"; }
        }
        /// <summary>
        /// Fichier en entrée en provenance de l'utilisateur
        /// </summary>
        public string sFicUtil
        {
            get { return FicUtil; }
            // Stored unchanged; it is the full path of the input file that the first stage reads.
            set { FicUtil = value; }
        }

        /// <summary>
        /// Booléen indiquant si au moins un enregistrement est exploitable (faux : tous sont en erreur)
        /// </summary>
        public bool bTtOk
        {
            get { return TtOk; }
            set { TtOk = value; }
        }

        /// <summary>
        /// Nom du fichier de correspondance (ancien N° IPP. Nouveau N° entrée)
        /// et associé à l'impossibilité de tracer les patients DAP
        /// </summary>
        public string sFicCorr
        {
            get { return _sFicCorr; }
            // "ABC" becomes "\ABC.corresp.txt", written under sDir\log with one "original;new"
            // entry-number pair per 'A' line.
            set { _sFicCorr = ("\\" + value + ".corresp.txt"); }
        }

        public string sFiness
        {
            get { return _sFiness; }
            // Expected FINESS; the field at iPosFiness of every checked line must equal it
            // exactly, or the line fails with B004.
            set { _sFiness = value; }
        }
        public List<CtrlFiness> OlstFiness
        {
            get { return _lstFINESS; }
            set { _lstFINESS = value; }
        }
        public bool ArretTt
        {
            get { return _ArretTt; }
            set { _ArretTt = value; }
        }

        /// <summary>
        /// Filled by ControlPreliminaire_DelaiTra. The key is the new entry number without its
        /// first character; the value is the original entry number read from the 'A' line.
        /// </summary>
        public Dictionary<string, string> dicNumSeqNumEntree
        {
            get;
            set;
        }

        /// <summary>
        /// Derives every output name from one base name, so it must run before ControlPrel2014. For
        /// "ABC" it yields "\ABC.rsf.txt", "\ABC.rsf.log.txt", "\ABC.rsf.err.txt",
        /// "\ABC.corresp.txt" and "\ABC.delai.txt".
        /// </summary>
        public void MajParam(string sParametres)
        {
            sFicGen = sParametres;
            sFicLog = sParametres;
            sFicErr = sParametres;
            sFicCorr = sParametres;
            sFicDelai = sParametres;
        }

        public void ControlPrel2014(string sDir)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            try
            {
                string FichierEntree = string.Empty;
                string FichierSortie = string.Empty;

                //1ère étape : controle(s), recodage
                FichierEntree = sFicUtil;
                // With sDir "C:\w" and sFicGen "\ABC.rsf.txt", the first stage writes
                // "C:\w\wks\ABC.rsf.txt.tmp.txt", which becomes the next stage's input.
                FichierSortie = sDir + "\\wks" + sFicGen + ".tmp.txt";
                ControlPreliminaire(sDir, FichierEntree, FichierSortie);
                //2ème étape : Calcul delai,trajectoire, reindex, recodage sexe, age
                FichierEntree = FichierSortie;
                IniFile oini = new IniFile(OCnfCurr.sFicIni);                
                // The sort and reindex stage runs only when the value is exactly "1". Otherwise
                // the delay stage reads the .tmp file directly.
                if (oini.IniReadValue("Param", "FIDES") == "1")
                {
                    FichierSortie = sDir + "\\wks" + sFicGen + ".srt.txt";
                    ControlPreliminaire_TriReindex(sDir, FichierEntree, FichierSortie);
                    FichierEntree = FichierSortie;
                }
                // The final output is sFicGen under wks with no extra suffix; the delay stage
                // deletes any existing file there before writing.
                FichierSortie = sDir + "\\wks" + sFicGen;
                ControlPreliminaire_DelaiTra(sDir, FichierEntree, FichierSortie);
                // Total seconds since the start, across all stages, are stored in the INI file;
                // this is written only when every stage succeeded.
                oini.IniWriteValue("Param", "tempTtPreliminaireTotal", sw.Elapsed.TotalSeconds.ToString());
            }
            catch
            {
                // The exception is rethrown unchanged; the finally block still removes the
                // intermediate files.
                throw;
            }
            finally
            {
                // Both intermediates are removed whether or not the run succeeded; File.Delete
                // does not throw for a missing file, so the .srt delete also works when the sort
                // stage was skipped.
                System.IO.File.Delete(sDir + "\\wks" + sFicGen + ".tmp.txt");
                System.IO.File.Delete(sDir + "\\wks" + sFicGen + ".srt.txt");
            }
        }

        /// <summary>
        /// Procède aux contrôles préliminaires du domaine RSF
        /// </summary>
        private void ControlPreliminaire(string sDir, string FicTmpRsfAceEntree, string FicTmpRsfAceSortie)
        {
            // Reads the input line by line and types each non-blank line by its first character.
            // Checks run in a fixed order, and the first failure writes one error line and
            // increments one counter. For 'A' lines, zLigTmpEGErr records whether the line passed.
            // Every following non-'A' line is then accepted or rejected as part of that 'A' line's
            // group.
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // One typing object is reused for all lines; after each Typage call its format,
            // lengths and field positions describe the current line.
            ORSFType2017 OEnrgt = new ORSFType2017();
            // Deleting first means a failure before the writer opens leaves no output from an
            // earlier run.
            System.IO.File.Delete(FicTmpRsfAceSortie);
            System.IO.StreamReader sr = null;
            System.IO.StreamWriter sw_cr = null, sw_log = null, sw_err = null;
            string sNumRsfAce = string.Empty;
            int cptLigLue = 0;
            int cptLignesInconnues = 0;
            int cptLigneErrEG = 0;
            int cptLigneNonExploitRSf = 0;
            int cptLignesFIness = 0;
            int cptLignesFIness_geo = 0;
            int iNbLgIlli = 0;
            int cptLignesEcrites = 0;
            // True only while the last 'A' line was written. It starts false, so non-'A' lines
            // before any 'A' line fail as B003 with an empty insured number.
            bool zLigTmpEGErr = false;
            System.Text.StringBuilder strb = new System.Text.StringBuilder(255);
            string sListFinessAutorises = string.Empty;
            try
            {
                sr = new System.IO.StreamReader(FicTmpRsfAceEntree, Encoding.Default);
                sw_cr = new System.IO.StreamWriter(FicTmpRsfAceSortie, false, Encoding.Default);
                sw_log = new System.IO.StreamWriter(sDir + "\\log" + sFicLog, false, Encoding.Default);
                sw_err = new System.IO.StreamWriter(sDir + "\\log" + sFicErr, false, Encoding.Default);
                // Builds "111 |222 |" for two entries; removing the last character gives "111 |222
                // ", a list used only in B005 messages.
                foreach (CtrlFiness f in OlstFiness)
                {
                    sListFinessAutorises += f.NoFinessEta + " |";
                }
                sListFinessAutorises = sListFinessAutorises.Remove(sListFinessAutorises.Length - 1, 1);
                string sLig = null;
                // The error file is semicolon-separated; each row holds the line number, error
                // code, record type and details.
                sw_err.WriteLine("[N°LIGNE];[CODE ERREUR];[TYPE RSF-ACE];[INFORMATIONS]");
                while ((sLig = sr.ReadLine()) != null)
                {
                    cptLigLue++;
                    // Blank lines raise cptLigLue but no error counter, so they are included in
                    // the logged count of usable records.
                    if (sLig.Trim() != string.Empty)
                    {
                        // Lines of 39 characters or fewer are not typed and fall through to the
                        // "too short" B001 error.
                        if (sLig.Length > 39)
                        {
                            OEnrgt.Typage(sLig.Substring(0, 1));
                            // A line of exactly the header length is taken as the header whatever
                            // its first character. It is neither checked nor written, and a later
                            // such line replaces an earlier one.
                            if (sLig.Length == ORSF.ENTETE)
                            {
                                EnTeteFichierEntree = sLig;
                            }
                            else if (OEnrgt.sFmt == "A")
                            {
                                // An 'A' line is accepted at either of two lengths, but the
                                // message below quotes only iLong.
                                if (OEnrgt.iLong != sLig.Length && OEnrgt.iLongSus != sLig.Length)
                                {
                                    sw_err.WriteLine("{0};B001;RSF-ACE {1};{2} caractères trouvés, {3} attendus", new object[] { cptLigLue.ToString("########0"), OEnrgt.sFmt, sLig.Length, OEnrgt.iLong });
                                    cptLignesInconnues++;
                                    // Each rejected 'A' branch keeps that line's insured number
                                    // for the B003 messages of its following lines and clears
                                    // zLigTmpEGErr.
                                    sNumRsfAce = sLig.Substring(OEnrgt.iPosNumAss, OFmtRSF_A2008.LG_NUM_SECU);
                                    zLigTmpEGErr = false;
                                }
                                else if (sLig.Substring(OEnrgt.iPosFiness, ORSF.TAILLE_FINESS) != sFiness)
                                {
                                    sw_err.WriteLine("{0};B004;RSF-ACE {1};{2} : FINESS fourni, {3} : FINESS attendu", new object[] { cptLigLue.ToString("########0"), OEnrgt.sFmt, sLig.Substring(OEnrgt.iPosFiness, ORSF.TAILLE_FINESS), sFiness });
                                    cptLignesFIness++;
                                    sNumRsfAce = sLig.Substring(OEnrgt.iPosNumAss, OFmtRSF_A2008.LG_NUM_SECU);
                                    zLigTmpEGErr = false;
                                }
                                //Contrôle de la présence de caractères illicites
                                else if (Regex.Match(sLig, "[^0-9a-zA-Z+ -]").Success == true)
                                {
                                    string sCaractere = string.Empty;
                                    // The index is zero-based and points at the first disallowed
                                    // character: a line "A12é…" reports position 3.
                                    int IdxFirst = Regex.Match(sLig, "[^0-9a-zA-Z+ -]").Captures[0].Index;
                                    // A semicolon is spelled out so it does not split the
                                    // semicolon-separated error row.
                                    sCaractere = (sLig.Substring(IdxFirst, 1) == ";" ? "Point Virgule" : sLig.Substring(IdxFirst, 1));
                                    sw_err.WriteLine("{0};B006;RSF-ACE {1}; Caractère illicite trouvé : {2}, Position : {3}", new object[] { cptLigLue.ToString("########0"), OEnrgt.sFmt, sCaractere, IdxFirst });
                                    iNbLgIlli++;
                                    sNumRsfAce = sLig.Substring(OEnrgt.iPosNumAss, OFmtRSF_A2008.LG_NUM_SECU);
                                    zLigTmpEGErr = false;
                                }
                                //Contrôle existence du FINESS géographique 
                                else if (OlstFiness.Find(h => h.NoFinessEta == sLig.Substring(OEnrgt.iPosFinessGeo, ORSF.TAILLE_FINESS)) == null)
                                {
                                    sw_err.WriteLine("{0};B005;RSF-ACE {1};{2} : FINESS fourni, {3} : FINESS géographiques affiliés", new object[] { cptLigLue.ToString("########0"), OEnrgt.sFmt, sLig.Substring(OEnrgt.iPosFinessGeo, ORSF.TAILLE_FINESS), sListFinessAutorises });
                                    cptLignesFIness_geo++;
                                    sNumRsfAce = sLig.Substring(OEnrgt.iPosNumAss, OFmtRSF_A2008.LG_NUM_SECU);
                                    zLigTmpEGErr = false;
                                }
                                else
                                {
                                    // Only 'A' lines have their sex field recoded before being
                                    // written.
                                    sLig = RecodSex(sLig);
                                    // Ecriture de la ligne dans le fichier temporaire RSF-ACE
                                    sw_cr.WriteLine(sLig);
                                    cptLignesEcrites++;
                                    // Marks the group as valid so the following non-'A' lines go
                                    // through their own checks instead of B003.
                                    zLigTmpEGErr = true;
                                }
                            }
                            else if (zLigTmpEGErr == false)
                            {
                                sw_err.WriteLine("{0};B003;RSF-ACE {1};N° assuré {2}", cptLigLue.ToString("########0"), OEnrgt.sFmt, sNumRsfAce);
                                cptLigneNonExploitRSf++;
                            }
                            else if (OEnrgt.sFmt == "X")
                            {
                                sw_err.WriteLine("{0};B002;RSF-ACE {1};RSF-ACE {2}", new object[] { cptLigLue.ToString("########0"), OEnrgt.sFmt, sLig.Substring(0, 1) });
                                cptLigneErrEG++;
                            }
                            // Vérification de la longueur de l'enregistrement
                            else if (OEnrgt.iLong != sLig.Length && OEnrgt.iLongSus != sLig.Length)
                            {
                                sw_err.WriteLine("{0};B001;RSF-ACE {1};{2} caractères trouvés, {3} ou {4} attendus", new object[] { cptLigLue.ToString("########0"), OEnrgt.sFmt, sLig.Length, OEnrgt.iLong, OEnrgt.iLongSus });
                                cptLignesInconnues++;
                            }
                            //Contrôle du FINESS
                            else if (sLig.Substring(OEnrgt.iPosFiness, ORSF.TAILLE_FINESS) != sFiness)
                            {
                                sw_err.WriteLine("{0};B004;RSF-ACE {1};{2} : FINESS fourni, {3} : FINESS attendu", new object[] { cptLigLue.ToString("########0"), OEnrgt.sFmt, sLig.Substring(OEnrgt.iPosFiness, ORSF.TAILLE_FINESS), sFiness });
                                cptLignesFIness++;
                            }
                            //Contrôle de la présence de caractères illicites
                            else if (Regex.Match(sLig, "[^0-9a-zA-Z+ -]").Success == true)
                            {
                                string sCaractere = string.Empty;
                                int IdxFirst = Regex.Match(sLig, "[^0-9a-zA-Z+ -]").Captures[0].Index;
                                sCaractere = (sLig.Substring(IdxFirst, 1) == ";" ? "Point Virgule" : sLig.Substring(IdxFirst, 1));
                                sw_err.WriteLine("{0};B006;RSF-ACE {1}; Caractère illicite trouvé : {2}, Position : {3}", new object[] { cptLigLue.ToString("########0"), OEnrgt.sFmt, sCaractere, IdxFirst });
                                iNbLgIlli++;
                            }
                            else
                            {
                                //Contrôle de l'intégrité du FINESS géo
                                if (OlstFiness.Find(h => h.NoFinessEta == sLig.Substring(OEnrgt.iPosFinessGeo, ORSF.TAILLE_FINESS)) == null)
                                {
                                    sw_err.WriteLine("{0};B005;RSF-ACE {1};{2} : FINESS géographique fourni, {3} : FINESS géographiques affiliés", new object[] { cptLigLue.ToString("########0"), OEnrgt.sFmt, sLig.Substring(OEnrgt.iPosFinessGeo, ORSF.TAILLE_FINESS), sListFinessAutorises });
                                    cptLignesFIness_geo++;
                                }
                                // Ecriture de la ligne dans le fichier temporaire RSF-ACE
                                sw_cr.WriteLine(sLig);
                                cptLignesEcrites++;
                            }
                        }
                        else
                        {
                            // The type shown is the raw first character, because short lines are
                            // never typed.
                            sw_err.WriteLine("{0};B001;RSF-ACE {1};{2} caractères trouvés, enregistrement trop court", new object[] { cptLigLue.ToString("########0"), sLig.Substring(0, 1), sLig.Length });
                            cptLignesInconnues++;
                        }
                    }
                }
                sw_log.WriteLine("NB ENREGISTREMENTS LUS           :{0}", cptLigLue.ToString("########0"));
                // Usable equals read minus errors, so blank and header lines count as usable: 10
                // lines read, 1 header, 1 blank and 2 errors give 8.
                sw_log.WriteLine("NB ENREGISTREMENTS EXPLOITABLES  :{0}", (cptLigLue - (cptLignesInconnues) - (cptLigneErrEG) - (cptLigneNonExploitRSf) - (cptLignesFIness) - (cptLignesFIness_geo) - (iNbLgIlli)).ToString("########0"));
                sw_log.WriteLine();
                sw_log.WriteLine("NB ENREGISTREMENTS EN ERREUR     :{0}", ((cptLignesInconnues) + (cptLigneErrEG) + (cptLigneNonExploitRSf) + (cptLignesFIness) + (cptLignesFIness_geo) + (iNbLgIlli)).ToString("########0"));
                sw_log.WriteLine("DONT : ");
                sw_log.WriteLine("   - [B001 - Longueur incorrecte]                        :{0}", (cptLignesInconnues).ToString("########0"));
                sw_log.WriteLine("   - [B002 - Type inconnu]                               :{0}", (cptLigneErrEG).ToString("########0"));
                sw_log.WriteLine("   - [B003 - RSF-ACE A en erreur]                        :{0}", (cptLigneNonExploitRSf).ToString("########0"));
                sw_log.WriteLine("   - [B004 - Erreur FINESS]                              :{0}", (cptLignesFIness).ToString("########0"));
                sw_log.WriteLine("   - [B005 - FINESS géographique incohérent]             :{0}", (cptLignesFIness_geo).ToString("########0"));
                sw_log.WriteLine("   - [B006 - Caractère illicite]                         :{0}", (iNbLgIlli).ToString("########0"));
                // aucun enregistrement écrit dans le fichier temporaire : rien d'exploitable
                if (cptLignesEcrites == 0)
                { bTtOk = false; }
                else
                {
                    bTtOk = true;
                }
                // Only FINESS-related errors (B004, B005) set ArretTt; length, type, B003 and
                // character errors do not.
                if ((cptLignesFIness + cptLignesFIness_geo) > 0)
                {
                    ArretTt = true;
                }
                else
                {
                    ArretTt = false;
                }

                //Calcul du delai de controle préliminaire
                IniFile oinicurr = new IniFile(OCnfCurr.sFicIni);
                // Seconds spent in this stage, stored under their own key.
                oinicurr.IniWriteValue("Param", "tempttPrelimFIDES", sw.Elapsed.TotalSeconds.ToString());
            }
            catch (Exception e)
            {
                // Only the original message is kept in the OException; the original exception is
                // not attached.
                throw new OException("Problème au niveau du contrôle préliminaire (CONTROLE)" + Environment.NewLine + e.Message);
            }
            finally
            {
                // Closing in finally flushes what was written, including the partial error and log
                // files after a failure.
                if (sw_cr != null) sw_cr.Close();
                if (sr != null) sr.Close();
                if (sw_log != null) sw_log.Close();
                if (sw_err != null) sw_err.Close();
            }
        }

        /// <summary>
        /// Calcul du délai d'envoi, recodage de la date du décret, recodage sexe, age et récupération du code postal
        /// </summary>
        public void ControlPreliminaire_DelaiTra(string sDir, string FicTmpRsfAceEntree, string FicTmpRsfAceSortie)
        {
            // Rewrites entry numbers and produces three files. Each 'A' line receives the next
            // sequential number, and the following lines receive the same number, so a group
            // shares one number. The correspondence file maps original to new numbers. The delay
            // file receives one line per input line: an age for 'A' lines, day counts from the 'A'
            // entry date for the others.
            Stopwatch sw = new Stopwatch();
            sw.Start();
            IniFile _iniTemp = new IniFile(OCnfCurr.sFicIni);
            try
            {
                if (System.IO.File.Exists(FicTmpRsfAceSortie))
                {
                    System.IO.File.Delete(FicTmpRsfAceSortie);
                }
                string sLigne = string.Empty;
                StringBuilder sbNumEntreeOrig = new StringBuilder();
                StringBuilder sbNumEntreeNew = new StringBuilder();
                // Reset on every run so numbers from a previous run cannot collide with the new
                // keys.
                if (dicNumSeqNumEntree == null) { dicNumSeqNumEntree = new Dictionary<string, string>(); }
                else { dicNumSeqNumEntree.Clear(); }
                using (System.IO.StreamReader sr = new System.IO.StreamReader(FicTmpRsfAceEntree, Encoding.Default))
                {
                     using (System.IO.StreamWriter sw_cr = new System.IO.StreamWriter(FicTmpRsfAceSortie, false, Encoding.Default))
                     {
                        // The header from the first stage is written first, since that stage does
                        // not copy the header to its output.
                        sw_cr.WriteLine(EnTeteFichierEntree);
                        using (System.IO.StreamWriter sw_cor = new System.IO.StreamWriter(sDir + "\\log" + sFicCorr, false, Encoding.Default))
                        {
                            sw_cor.WriteLine("[N° ENTREE ORIGINAL];[N° ENTREE PREFACE]");

                            using (System.IO.StreamWriter sw_delai = new System.IO.StreamWriter(sDir + "\\wks" + sFicDelai, false, Encoding.Default))
                            {
                                StringBuilder sbrlg = new StringBuilder(255);
                                // Starts at 0, so the first 'A' line gets 1; with a width of 5,
                                // the third 'A' line gets "00003".
                                int iNumEntreeUnique = 0;

                                // These dates persist across lines, so each non-'A' line is
                                // compared with the entry date of the last 'A' line read.
                                string sDatSor = string.Empty;
                                string sDatEnt = string.Empty;
                                string sDatEntUHCD = string.Empty;
                                string sDatEntUSC = string.Empty;
                                string sDatEntUSI = string.Empty;
                                string sDatEntUSP = string.Empty;
                                int iPasLecture;
                                ORSFType2017 OEnrgt = new ORSFType2017();
                                while ((sLigne = sr.ReadLine()) != null)
                                {
                                    //Typage de l'enrgt
                                    OEnrgt.Typage(sLigne.Substring(0, 1));
                                    if (OEnrgt.sFmt == "A")
                                    {
                                        iNumEntreeUnique++;
                                        // The new line is the prefix up to POS_NUM_SEQUENTIEL,
                                        // then the padded new number, then everything after the
                                        // original entry-number field.
                                        sbrlg.Append(sLigne.Substring(0, OFmtRSFACE_A_2017.POS_NUM_SEQUENTIEL)); //type+fini+rss+noas
                                        sbrlg.Append(iNumEntreeUnique.ToString().PadLeft(OFmtRSFACE_A_2017.LG_NUM_ENTREE, '0'));
                                        //Ecriture du fichier des correspondances des N°d'entrée
                                        sbNumEntreeOrig.Clear();
                                        sbNumEntreeNew.Clear();
                                        sbNumEntreeOrig.Append(sLigne.Substring(OFmtRSFACE_A_2017.POS_NUM_ENTREE, OFmtRSFACE_A_2017.LG_NUM_ENTREE));
                                        sbNumEntreeNew.Append(iNumEntreeUnique.ToString().PadLeft(OFmtRSFACE_A_2017.LG_NUM_ENTREE, '0'));
                                        sw_cor.WriteLine("{0};{1}", sbNumEntreeOrig.ToString(), sbNumEntreeNew.ToString());
                                        // The key drops the new number's first character: with
                                        // LG_NUM_SEQUENTIEL 4, "00003" becomes "0003".
                                        // Dictionary.Add throws if a key repeats.
                                        dicNumSeqNumEntree.Add(sbNumEntreeNew.ToString(1, OFmtRSFACE_A_2017.LG_NUM_SEQUENTIEL), sbNumEntreeOrig.ToString());
                                        sbrlg.Append(sLigne.Substring(OFmtRSFACE_A_2017.POS_NUM_ENTREE + OFmtRSFACE_A_2017.LG_NUM_ENTREE));
                                        sLigne = sbrlg.ToString();
                                        sw_cr.WriteLine(sLigne);
                                        // The first date of the 'A' line is the entry date reused
                                        // for its group; the second is passed to CalculAge as the
                                        // birth date.
                                        sDatEnt = sLigne.Substring(OEnrgt.iPosDat1, OFmtRSF_A2008.LG_DATE);
                                        sDatEntUHCD = sLigne.Substring(OEnrgt.iPosDat2, OFmtRSF_A2008.LG_DATE);
                                        // Cleared so a group's later dates never carry over from
                                        // the previous group.
                                        sDatEntUSC = string.Empty;
                                        sDatEntUSI = string.Empty;
                                        sDatEntUSP = string.Empty;
                                        sDatSor = string.Empty;
                                        // For an 'A' line the delay file receives the
                                        // three-character age, not day counts.
                                        sw_delai.WriteLine(CalculAge(sDatEnt, sDatEntUHCD));
                                    }
                                    else
                                    {
                                        // Non-'A' lines hold their entry number at another
                                        // position; iPasLecture is the first position after that
                                        // field.
                                        iPasLecture = OFmtRSFACE_A_2017.POS_NUM_SEQUENTIEL_RSF_CBMHPL + OFmtRSFACE_A_2017.LG_NUM_ENTREE;
                                        sbrlg.Remove(0, sbrlg.Length);
                                        sbrlg.Append(sLigne.Substring(0, OFmtRSFACE_A_2017.POS_NUM_SEQUENTIEL_RSF_CBMHPL)); //type+fini+rss+noas
                                        // The current counter is used, so lines before any 'A'
                                        // line get number zero, for example "00000".
                                        sbrlg.Append(iNumEntreeUnique.ToString().PadLeft(OFmtRSFACE_A_2017.LG_NUM_ENTREE, '0'));
                                        sbrlg.Append(sLigne.Substring(iPasLecture, sLigne.Length - iPasLecture));
                                        sLigne = sbrlg.ToString();
                                        // For every non-'A' line, the first date is compared with
                                        // the group's entry date.
                                        sDatEntUHCD = sLigne.Substring(OEnrgt.iPosDat1, OFmtRSF_A2008.LG_DATE);
                                        // Only 'L' lines carry four more dates, used for the extra
                                        // delay columns.
                                        if (OEnrgt.sFmt == "L")
                                        {
                                            sDatEntUSC = sLigne.Substring(OEnrgt.iPosDat2, OFmtRSF_A2008.LG_DATE);
                                            sDatEntUSI = sLigne.Substring(OEnrgt.iPosDat3, OFmtRSF_A2008.LG_DATE);
                                            sDatEntUSP = sLigne.Substring(OEnrgt.iPosDat4, OFmtRSF_A2008.LG_DATE);
                                            sDatSor = sLigne.Substring(OEnrgt.iPosDat5, OFmtRSF_A2008.LG_DATE);
                                        }
                                        sw_cr.WriteLine(sLigne);
                                        if (OEnrgt.sFmt == "L")
                                        {
                                            // Five 5-character fields are concatenated with no
                                            // separator, giving 25 characters; other line types
                                            // produce one 5-character field.
                                            sw_delai.WriteLine("{0}{1}{2}{3}{4}",
                                                NbJoursEntre2Dates(sDatEnt, sDatEntUHCD),
                                                NbJoursEntre2Dates(sDatEnt, sDatEntUSC),
                                                NbJoursEntre2Dates(sDatEnt, sDatEntUSI),
                                                NbJoursEntre2Dates(sDatEnt, sDatEntUSP),
                                                NbJoursEntre2Dates(sDatEnt, sDatSor));
                                        }
                                        else
                                        {
                                            sw_delai.WriteLine("{0}", NbJoursEntre2Dates(sDatEnt, sDatEntUHCD));
                                        }
                                    }
                                    //Réinitialise la ligne de travail
                                    sbrlg.Remove(0, sbrlg.Length);
                                }
                            }
                        } 
                    } 
                }
                //Calcul du delai de controle préliminaire
                _iniTemp.IniWriteValue("Param", "tempDelaiFIDES", sw.Elapsed.TotalSeconds.ToString());
            }
            catch (Exception e)
            {
                // The message is kept, and the inner exception passed on is the original's
                // InnerException, not the original itself.
                throw new OException("Problème au niveau du contrôle préliminaire (DELAI, TRA)" + Environment.NewLine + e.Message, e.InnerException);
            }
        }

        /// <summary>
        /// Reindexation
        /// </summary>
        public void ControlPreliminaire_TriReindex(string sDir
                                                 , string FicTmpRsfAceEntree
                                                 , string FicTmpRsfAceSortie)
        {
            //Fichier SQLITE
            string sFicSQLITE = sDir + "\\preface.sqlite";
            // Loads the lines into a temporary SQLite table, then reads them back ordered by entry
            // number and insertion order. Each entry number's lines therefore come out together,
            // in file order. Within a group the first row is always written, and any later line
            // starting with 'A' is dropped. Example: rows A(id 3), B(id 4), A(id 9) for entry
            // 00012 give A(id 3) and B(id 4).
            Stopwatch sw = new Stopwatch();
            sw.Start();
            IniFile _iniTemp = new IniFile(OCnfCurr.sFicIni);
            try
            {
                System.IO.File.Delete(FicTmpRsfAceSortie);
                // The database is deleted first so CREATE TABLE does not fail on a table left by
                // an earlier run.
                System.IO.File.Delete(sFicSQLITE);

                //Create a new database connection:
                using (SQLiteConnection sqlite_conn = new SQLiteConnection(string.Format("Data Source={0};Journal Mode=Off", sFicSQLITE)))
                {
                    sqlite_conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(sqlite_conn))
                    {
                        // id INTEGER PRIMARY KEY aliases the rowid, which increases on each insert
                        // and records file order for the later ORDER BY.
                        cmd.CommandText = "CREATE TABLE RSF_ACE (id INTEGER PRIMARY KEY,NoEntree TEXT, Data TEXT);";
                        cmd.ExecuteNonQuery();
                        // All inserts and the index creation run in one transaction, committed
                        // once.
                        using (SQLiteTransaction tr = sqlite_conn.BeginTransaction())
                        {
                            cmd.CommandText = "INSERT INTO RSF_ACE (NoEntree, Data) VALUES (@NoEntree, @Data);";
                            // The parameters are created once; each row only changes their values
                            // before executing.
                            cmd.Parameters.Add("@NoEntree", System.Data.DbType.String);
                            cmd.Parameters.Add("@Data", System.Data.DbType.String);
                            using (System.IO.StreamReader rdr = new System.IO.StreamReader(FicTmpRsfAceEntree, Encoding.Default))
                            {
                                string sLigne = string.Empty;
                                int PosNumSeq = -1;
                                while ((sLigne = rdr.ReadLine()) != null)
                                {
                                    switch (sLigne[0])
                                    {
                                        case 'A':
                                            PosNumSeq = OFmtRSFACE_A_2017.POS_NUM_SEQUENTIEL;
                                            break;
                                        case 'B':
                                        case 'C':
                                        case 'H':
                                        case 'L':
                                        case 'M':
                                        case 'P':
                                            PosNumSeq = OFmtRSFACE_A_2017.POS_NUM_SEQUENTIEL_RSF_CBMHPL;
                                            break;
                                        // 'N' and 'O' lines, and lines of any other type, are not
                                        // inserted, so they are absent from this stage's output.
                                        case 'N':
                                        case 'O':
                                            continue;
                                        default:
                                            //Impossible
                                            continue;
                                    }
                                    // The entry number is read at a type-dependent position;
                                    // PosNumSeq is always set by the switch before this line is
                                    // reached.
                                    cmd.Parameters["@NoEntree"].Value = sLigne.Substring(PosNumSeq, OFmtRSFACE_A_2017.LG_NUM_ENTREE);
                                    cmd.Parameters["@Data"].Value = sLigne;
                                    cmd.ExecuteNonQuery();
                                }
                            }
                            // The index is built after the bulk insert, inside the same
                            // transaction.
                            cmd.CommandText = "CREATE INDEX idx_RsfAce ON RSF_ACE(NoEntree)";
                            cmd.ExecuteNonQuery();
                            tr.Commit();
                        }
                        // Import time is recorded before the rewrite step, so tempTriFIDES below
                        // includes it.
                        _iniTemp.IniWriteValue("Param", "tempImportFidesFIDES", sw.Elapsed.TotalSeconds.ToString());
                        using (System.IO.StreamWriter wtr = new System.IO.StreamWriter(FicTmpRsfAceSortie, false, Encoding.Default))
                        {
                            // Initial "previous" value; the first row read differs from it, so it
                            // is always written.
                            string no_entree_prec = "#@$£%µ&§#";
                            string no_entree_curr = string.Empty;
                            string Data = string.Empty;

                            // NoEntree is TEXT, so ordering is by string; zero-padded numbers of
                            // equal width sort in numeric order.
                            cmd.CommandText = "SELECT NoEntree,Data FROM RSF_ACE ORDER BY NoEntree,id;";
                            using (SQLiteDataReader rdr = cmd.ExecuteReader())
                            {
                                while (rdr.Read())
                                {
                                    no_entree_curr = rdr["NoEntree"].ToString();
                                    Data = rdr["Data"].ToString();
                                    //le num entree n'existe pas encore
                                    //et Numentrée existe déjà et ne commence pas par A
                                    if ((no_entree_curr != no_entree_prec) || (Data.StartsWith("A") == false))
                                    {
                                        no_entree_prec = no_entree_curr;
                                        wtr.WriteLine(Data);
                                    }
                                }
                                rdr.Close();
                            }
                        }
                    }
                    sqlite_conn.Close();
                }
                //Calcul du delai de controle préliminaire
                _iniTemp.IniWriteValue("Param", "tempTriFIDES", sw.Elapsed.TotalSeconds.ToString());
            }
            catch (Exception e)
            {
                throw new OException("Problème au niveau du contrôle préliminaire (TRI)" + Environment.NewLine + e.Message, e.InnerException);
            }
            finally
            {
                // The database file is removed whether the stage succeeded or failed.
                if (System.IO.File.Exists(sFicSQLITE) == true)
                {
                    System.IO.File.Delete(sFicSQLITE);
                }
            }
        }

        /// <summary>
        /// Parses both dates as ddMMyyyy in the invariant culture and returns date2 minus date1 in
        /// days, clamped to the range -9999 to 99999 and right-aligned to 5 characters. "01012020"
        /// to "15012020" gives "   14". An unparsable or blank date gives five spaces.
        /// </summary>
        public static string NbJoursEntre2Dates(string date1, string date2)
        {
            DateTime dt1;
            DateTime dt2;
            if (DateTime.TryParseExact(date1, "ddMMyyyy", System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out dt1) &&
                DateTime.TryParseExact(date2, "ddMMyyyy", System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out dt2))
            {
                // TimeSpan.Days is the whole-day part of the difference; a date2 before date1
                // gives a negative value.
                TimeSpan daysbetween = dt2 - dt1;
                int nbJours = 0;

                //Cas des dates antérieures
                if (daysbetween.Days < -9999)
                {
                    nbJours = -9999;
                }
                else if (daysbetween.Days > 99999)
                {
                    nbJours = 99999;
                }
                else nbJours = daysbetween.Days;
                return nbJours.ToString().PadLeft(5);
            }
            else
            {
                //Format de retour en blanc
                return "".PadLeft(5);
            }
        }

        /// <summary>
        /// Returns ";X;" for a ddMMyyyy date on or after DtDecret, "; ;" for a date before it,
        /// followed by the year and two-digit month. A March date after the cut-off gives ";X;"
        /// plus the year and "03". An unparsable date returns the fixed value below.
        /// </summary>
        public static string CompareDateDecret(string pDateSoins)
        {
            DateTime dtSoins;
            DateTime DtDecret = new DateTime(2015, 10, 07);
            
            if (DateTime.TryParseExact(pDateSoins, "ddMMyyyy", 
                                        System.Globalization.CultureInfo.InvariantCulture, 
                                        DateTimeStyles.None, out dtSoins))
            {
                if (dtSoins >= DtDecret)
                {
                    // The "0#" format pads the month to two digits: 3 becomes "03", 11 stays "11".
                    return ";X;" + dtSoins.Year.ToString() + dtSoins.Month.ToString("0#");
                }
                else
                {
                    return "; ;" + dtSoins.Year.ToString() + dtSoins.Month.ToString("0#");
                }
            }
            else
            {
                //Format de retour en blanc
                return "; ;195001";
            }
        }
    
        /// <summary>
        /// Both dates are ddMMyyyy and are split by position. The age in full years is the year
        /// difference, minus one when the birthday has not yet come that year. Birth 15062000 and
        /// entry 14062020 give 20 - 1 = 19, returned as "019".
        /// </summary>
        private static string CalculAge(string DatEntSej, string DatNaiss)
        {
            string sAge = string.Empty;
            try
            {
                // Non-numeric or short input, or an impossible date such as day 31 in a 30-day
                // month, throws, and the catch returns three spaces.
                DateTime dt1 = new DateTime(Convert.ToInt32(DatNaiss.Substring(4, 4))
                                           , Convert.ToInt32(DatNaiss.Substring(2, 2))
                                           , Convert.ToInt32(DatNaiss.Substring(0, 2)));
                DateTime dt2 = new DateTime(Convert.ToInt32(DatEntSej.Substring(4, 4))
                                           , Convert.ToInt32(DatEntSej.Substring(2, 2))
                                           , Convert.ToInt32(DatEntSej.Substring(0, 2)));
                int iage;
                iage = dt2.Year - dt1.Year;
                if (dt2.Month < dt1.Month || (dt2.Month == dt1.Month && dt2.Day < dt1.Day))
                {
                    iage--;
                }
                // The result is always three characters: capped at "999", blank for a birth date
                // after the entry date, zero-padded otherwise.
                if (iage > 999)
                {
                    sAge = "999";
                }
                else if (iage < 0)
                {
                    sAge = "   ";
                }
                else if (iage > 0)
                {
                    sAge = iage.ToString().PadLeft(3, '0');
                }
                else
                {
                    sAge = "000";
                }
            }
            catch
            {
                sAge = "   ";
            }
            
            return sAge;
        }

        /// <summary>
        /// Normalises the sex field of an 'A' line. "1" and "2" are kept, "M"/"m" becomes "1" and
        /// "F"/"f" becomes "2". Any other value is replaced by the civility code read from the same
        /// line, as it stands. The chosen value replaces the field at POS_SEXE.
        /// </summary>
        private string RecodSex(string sLigneCurr)
        {
            string ssexcur = string.Empty;
            string scodcil = string.Empty;
            try
            {
                //Récupération de la valeur sexe attendue
                ssexcur = sLigneCurr.Substring(OFmtRSFACE_A_2017.POS_SEXE, OFmtRSF_A2008.LG_SEXE);
                // These console lines trace the sex and civility values through each branch and do
                // not change the result.
                Console.WriteLine("ssexcur deb  = " + ssexcur);
                scodcil = sLigneCurr.Substring(OFmtRSFACE_A_2017.POS_CODCIV, OFmtRSF_A2008.LG_CODCIV);
                Console.WriteLine("scodcil deb  = " + scodcil);
                if ((ssexcur != "1") && (ssexcur != "2"))
                {
                    Console.WriteLine("ssexcur 1  = " + ssexcur);
                    if ((ssexcur.ToUpper() != "M") && (ssexcur.ToUpper() != "F"))
                    {
                        ssexcur = scodcil;
                        Console.WriteLine("ssexcur 2  = " + ssexcur);
                    }
                    else
                    {
                        if (ssexcur.ToUpper() == "M")
                        {
                            ssexcur = "1";
                        }
                        else
                        {
                            ssexcur = "2";
                        }
                    }
                }
                Console.WriteLine("ssexcur fin  = " + ssexcur);

                // Remove then Insert at the same position puts the new value where the old field
                // was.
                sLigneCurr = sLigneCurr.Remove(OFmtRSFACE_A_2017.POS_SEXE, OFmtRSF_A2008.LG_SEXE);
                sLigneCurr = sLigneCurr.Insert(OFmtRSFACE_A_2017.POS_SEXE, ssexcur);
                return sLigneCurr;
            }
            catch (Exception e)
            {
                // The original exception is kept as inner; ControlPreliminaire's catch then wraps
                // this message in an OException.
                throw new Exception("Recodage de la variable sexe" + Environment.NewLine + e.Message, e);
            }
            finally
            {
                ssexcur = null;
                scodcil = null;
            }
        }

        #region Implémentation de l'interface IDisposable
        /// <summary>
        /// Implémentation de l'interface IDisposable
        /// </summary>
        public void Dispose()
        {
            // Clears some path fields and empties, then drops, the dictionary; a later
            // ControlPreliminaire_DelaiTra call creates a new dictionary.
            FicLog = null;
            FicGen = null;
            FicUtil = null;
            if (dicNumSeqNumEntree != null)
                dicNumSeqNumEntree.Clear();
            dicNumSeqNumEntree = null;
        }
        #endregion
    }
}
