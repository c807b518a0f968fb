// Stand-in for the CtlRSFACE library (control of the RSF-ACE variables), written from its caller
// in PREFACE (traitement.OCtlRSF_ACE). VerifierRSF checks each record of FileToControl against the
// layout described in FormatDescDir\rsf_l.fmt (the file documents its own layout): record length,
// mandatory items, digits-only items and JJMMAAAA dates. It writes in OutputDir one error log per
// record type (rsfa.log.txt ... rsfl.log.txt, rsfinconnu.log.txt for types the layout does not
// describe), lines "n° ligne;code;RSF-ACE <type>;n° entrée;rubrique : valeur", and the summary
// verifrsf.log.txt. Errors do not block: every line of FileToControl is copied to ResultFile.
// It checks no value against the referentials (ReferenceDir) and uses no TemporyDir.
// Codes: V001 longueur incorrecte, V002 rubrique obligatoire non renseignée,
//        V003 rubrique numérique incorrecte, V004 date incorrecte, V005 type inconnu.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace QUATEVIA.API.PP.MCO.AGRAF
{
    public class ControlRSF
    {
        // Longueur de l'en-tête du fichier RSF-ACE, ligne non contrôlée
        private const int ENTETE = 59;

        public string OutputDir { get; set; }
        public string TemporyDir { get; set; }
        public string ReferenceDir { get; set; }
        public string FormatDescDir { get; set; }
        public string FileToControl { get; set; }
        public string ResultFile { get; set; }

        public void VerifierRSF()
        {
            //---rubriques par type : { rubrique, position (0 = 1re), longueur, nature, obligatoire }
            Dictionary<string, List<string[]>> dicFmt = new Dictionary<string, List<string[]>>();
            foreach (string sLig in File.ReadAllLines(FormatDescDir + @"\rsf_l.fmt", Encoding.Default))
            {
                if (sLig.Trim() == string.Empty || sLig.StartsWith("#"))
                    continue;
                string[] aData = sLig.Split(';');
                if (!dicFmt.ContainsKey(aData[0]))
                    dicFmt.Add(aData[0], new List<string[]>());
                dicFmt[aData[0]].Add(new string[] { aData[1], (int.Parse(aData[2]) - 1).ToString(), aData[3], aData[4], aData[5] });
            }

            Dictionary<string, List<string>> dicErr = new Dictionary<string, List<string>>();
            foreach (string sType in dicFmt.Keys)
                dicErr.Add("rsf" + sType.ToLower(), new List<string>());
            dicErr.Add("rsfinconnu", new List<string>());
            Dictionary<string, int> dicCpt = new Dictionary<string, int>();
            foreach (string sCode in new string[] { "V001", "V002", "V003", "V004", "V005" })
                dicCpt.Add(sCode, 0);
            int iNbLig = 0;
            int iNbEnrgt = 0;
            int iNbEnrgtErr = 0;

            foreach (string sLig in File.ReadAllLines(FileToControl, Encoding.Default))
            {
                iNbLig++;
                if (sLig.Length == ENTETE || sLig.Trim() == string.Empty)
                    continue;
                iNbEnrgt++;
                string sType = sLig.Substring(0, 1).ToUpper();
                List<string> lstErr = new List<string>();
                if (!dicFmt.ContainsKey(sType))
                {
                    lstErr.Add(string.Format("{0};V005;RSF-ACE {1};;type d'enregistrement inconnu", iNbLig, sType));
                    dicErr["rsfinconnu"].AddRange(lstErr);
                }
                else
                {
                    List<string[]> lstRub = dicFmt[sType];
                    string[] aDer = lstRub[lstRub.Count - 1];
                    int iLong = int.Parse(aDer[1]) + int.Parse(aDer[2]);
                    if (sLig.Length != iLong)
                    {
                        lstErr.Add(string.Format("{0};V001;RSF-ACE {1};;{2} caractères trouvés, {3} attendus", iNbLig, sType, sLig.Length, iLong));
                    }
                    else
                    {
                        string[] aEntree = lstRub.First(r => r[0] == "NUM_ENTREE");
                        string sEntree = sLig.Substring(int.Parse(aEntree[1]), int.Parse(aEntree[2]));
                        foreach (string[] aRub in lstRub)
                        {
                            string sVal = sLig.Substring(int.Parse(aRub[1]), int.Parse(aRub[2]));
                            string sCode = null;
                            DateTime dt;
                            if (sVal.Trim() == string.Empty)
                            {
                                if (aRub[4] == "O")
                                    sCode = "V002";
                            }
                            else if (aRub[3] == "N" && !sVal.All(char.IsDigit))
                                sCode = "V003";
                            else if (aRub[3] == "D" && !DateTime.TryParseExact(sVal, "ddMMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                                sCode = "V004";
                            if (sCode != null)
                                lstErr.Add(string.Format("{0};{1};RSF-ACE {2};{3};{4} : {5}", iNbLig, sCode, sType, sEntree, aRub[0], sVal));
                        }
                    }
                    dicErr["rsf" + sType.ToLower()].AddRange(lstErr);
                }
                if (lstErr.Count > 0)
                    iNbEnrgtErr++;
                foreach (string sErr in lstErr)
                    dicCpt[sErr.Split(';')[1]]++;
            }

            foreach (KeyValuePair<string, List<string>> kvErr in dicErr)
                File.WriteAllLines(OutputDir + @"\" + kvErr.Key + ".log.txt", kvErr.Value, Encoding.Default);

            using (StreamWriter swLog = new StreamWriter(OutputDir + @"\verifrsf.log.txt", false, Encoding.Default))
            {
                swLog.WriteLine("NB ENREGISTREMENTS CONTROLES      :{0}", iNbEnrgt.ToString("########0"));
                swLog.WriteLine("NB ENREGISTREMENTS EN ERREUR      :{0}", iNbEnrgtErr.ToString("########0"));
                swLog.WriteLine();
                swLog.WriteLine("NB ERREURS                        :{0}", dicCpt.Values.Sum().ToString("########0"));
                swLog.WriteLine("DONT : ");
                swLog.WriteLine("   - [V001 - Longueur incorrecte]                        :{0}", dicCpt["V001"].ToString("########0"));
                swLog.WriteLine("   - [V002 - Rubrique obligatoire non renseignée]        :{0}", dicCpt["V002"].ToString("########0"));
                swLog.WriteLine("   - [V003 - Rubrique numérique incorrecte]              :{0}", dicCpt["V003"].ToString("########0"));
                swLog.WriteLine("   - [V004 - Date incorrecte]                            :{0}", dicCpt["V004"].ToString("########0"));
                swLog.WriteLine("   - [V005 - Type d'enregistrement inconnu]              :{0}", dicCpt["V005"].ToString("########0"));
            }

            File.Copy(FileToControl, ResultFile, true);
        }
    }
}
