/*
 * Builds fixed-width RSF-ACE test records from the layout file. Rec lays out one record of a given
 * type, rubrique by rubrique. Patient calls Rec once for an A record and once per act, and every
 * one of those records shares the same identifying rubriques. Header gives the first line, and
 * Write joins the lines into a file. The layout is read on the first Rec call and kept for the
 * rest of the process.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace PREFACE.Tests
{
    /// <summary>
    /// Builds invented RSF-ACE files: each record laid out rubrique by rubrique as sys/fmt/rsf_l.fmt describes it.
    /// A rubrique not given is zeros if mandatory numeric, blanks otherwise. Files are Windows-1252 with CRLF.
    /// FINESS: sending 990000018, its geographic 990000109 (Nord) and 990000208 (Sud) in sys/ref/finess.ref.
    /// </summary>
    public static class RsfAce
    {
        public const string Finess = "990000018", Nord = "990000109", Sud = "990000208";
        /// <summary>
        /// Only read on the first Rec call, so changing it after that has no effect.
        /// </summary>
        public static string Fmt = Install.BuildDir + "/sys/fmt/rsf_l.fmt";
        private static Dictionary<char, List<string[]>> Layout;

        /// <summary>A record of type cType; values as "RUBRIQUE=value" (numeric ones are zero-padded).</summary>
        public static string Rec(char cType, params string[] values)
        {
            // Blank lines and lines starting with # are skipped. Each other line is split on ';'
            // and grouped by its first character, the record type, keeping file order, which
            // becomes the order rubriques are appended. Column 1 holds the rubrique name, column 3
            // its length, column 4 "N" for numeric and column 5 "O" for mandatory.
            if (Layout == null)
                Layout = File.ReadAllLines(Fmt, Encoding.UTF8).Where(l => l.Trim() != "" && !l.StartsWith("#"))
                    .Select(l => l.Trim().Split(';')).GroupBy(r => r[0][0]).ToDictionary(g => g.Key, g => g.ToList());
            // Each value is split at its first '='. A value without '=' throws here, and so does a
            // rubrique given twice.
            var dicVal = values.ToDictionary(v => v.Substring(0, v.IndexOf('=')), v => v.Substring(v.IndexOf('=') + 1));
            var sb = new StringBuilder();
            // An unknown record type throws KeyNotFoundException. Values whose rubrique is not in
            // the layout are ignored.
            foreach (string[] r in Layout[cType])
            {
                int iLen = int.Parse(r[3]);
                string sVal;
                // TYPE always takes cType, even when values names it.
                if (r[1] == "TYPE")
                    sVal = cType.ToString();
                else if (dicVal.TryGetValue(r[1], out sVal))
                    sVal = r[4] == "N" ? sVal.PadLeft(iLen, '0') : sVal.PadRight(iLen);
                else
                    sVal = new string(r[4] == "N" && r[5] == "O" ? '0' : ' ', iLen);
                // Values are padded but never cut, so one longer than its rubrique lengthens the
                // record and shifts every later rubrique. With a length of 8, "1750" becomes
                // "00001750" if numeric and "1750" followed by four blanks otherwise.
                sb.Append(sVal);
            }
            return sb.ToString();
        }

        /// <summary>An A record then its acts: "B05012026", "C..", "M..", "H..", "P.." (type + date), "L20012026/21012026" (UHCD entry/exit).</summary>
        public static List<string> Patient(string sGeo, string sNir, string sEntree, string sNaiss, string sDEnt, string sDSor,
            string sSexe = "1", string sCp = "75012", string sFin = Finess, params string[] actes)
        {
            // Repeated at the start of every record of the patient, the A record and each act
            // alike.
            string[] common = { "FINESS=" + sFin, "FINESS_GEO=" + sGeo, "NUM_ASSURE=" + sNir, "CLE_NUM_ASSURE=42", "RANG_BENEFICIAIRE=001", "NUM_ENTREE=" + sEntree };
            // CODE_CIVILITE is 1 for sex "1" or "M" and 2 otherwise. NUM_FACTURE is F plus the
            // last 8 characters of sEntree, so "260000101" gives "F60000101", and an sEntree
            // shorter than 8 characters throws.
            var lst = new List<string> { Rec('A', common.Concat(new[] { "SEXE=" + sSexe, "CODE_CIVILITE=" + (sSexe == "1" || sSexe == "M" ? "1" : "2"),
                "NATURE_OPERATION=1", "NATURE_ASSURANCE=10", "GRAND_REGIME=01", "DATE_NAISSANCE=" + sNaiss, "RANG_NAISSANCE=1",
                "DATE_ENTREE=" + sDEnt, "DATE_SORTIE=" + sDSor, "CODE_POSTAL=" + sCp, "TOTAL_BASE_REMB=2500", "TOTAL_REMB_AMO=1750",
                "TOTAL_FACTURE=2500", "CODE_GESTION=10", "NUM_FACTURE=F" + sEntree.Substring(sEntree.Length - 8) }).ToArray()) };
            foreach (string sActe in actes)
            {
                // The first letter is the record type and the rest is the date, so "B05012026"
                // gives a B record dated 05012026.
                char t = sActe[0];
                string d = sActe.Substring(1);
                string[] v;
                // B and C differ only in CODE_ACTE and in the name of their date rubrique. Any
                // letter other than B, C, M, H or P takes the last branch, which expects
                // "entry/exit": "L20012026/21012026" gives 20012026 and 21012026, and a value
                // without '/' throws.
                if (t == 'B' || t == 'C')
                    v = new[] { "MODE_TRAITEMENT=07", "DISCIPLINE_PRESTATION=100", "CODE_ACTE=" + (t == 'B' ? "ACE" : "CS"), "QUANTITE=1", "COEFFICIENT=100",
                        (t == 'B' ? "DATE_SOINS=" : "DATE_ACTE=") + d, "PRIX_UNITAIRE=2500", "BASE_REMB=2500", "TAUX_REMB=070", "MONTANT_REMB_AMO=1750", "MONTANT_FACTURE=2500" };
                else if (t == 'M')
                    v = new[] { "MODE_TRAITEMENT=07", "DISCIPLINE_PRESTATION=100", "CODE_CCAM=ZZQP001", "ACTIVITE=1", "PHASE=0", "DATE_ACTE=" + d,
                        "QUANTITE=1", "BASE_REMB=1469", "TAUX_REMB=070", "MONTANT_REMB_AMO=1028", "MONTANT_FACTURE=1469" };
                else if (t == 'H')
                    v = new[] { "CODE_UCD=9391231", "COEF_FRACTIONNEMENT=1", "QUANTITE=2", "DATE_DEBUT=" + d, "PRIX_ACHAT=4200", "MONTANT_FACTURE=8400", "MONTANT_REMB_AMO=8400" };
                else if (t == 'P')
                    v = new[] { "CODE_REFERENCE=1234567", "QUANTITE=1", "DATE_DEBUT=" + d, "TARIF_REFERENCE=3000", "MONTANT_FACTURE=3000", "MONTANT_REMB_AMO=1800" };
                else
                    v = new[] { "MODE_TRAITEMENT=07", "DISCIPLINE_PRESTATION=100", "DATE_ENTREE_UHCD=" + d.Split('/')[0], "NB_SUPPLEMENTS_UHCD=1", "DATE_SORTIE=" + d.Split('/')[1] };
                lst.Add(Rec(t, common.Concat(v).ToArray()));
            }
            return lst;
        }

        /// <summary>The 59-character header: FINESS, start and end of the period, (number of records, never checked).</summary>
        public static string Header(string sFin = Finess)
        {
            // A 9-digit FINESS plus two 8-digit dates makes 25 characters, then blanks up to 59,
            // so the record count stays blank.
            return (sFin + "01012026" + "31122026").PadRight(59);
        }

        public static string Write(string sPath, IEnumerable<string> lines)
        {
            // Every line, the last included, ends with CRLF. The path is returned so the call can
            // be passed straight on as an argument.
            File.WriteAllText(sPath, string.Concat(lines.Select(l => l + "\r\n")), Encoding.GetEncoding(1252));
            return sPath;
        }
    }
}
