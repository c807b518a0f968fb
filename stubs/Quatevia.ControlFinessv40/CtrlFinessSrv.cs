// Stand-in for the Quatevia.ControlFinessv40 library (FINESS referential lookup), written from its
// callers in PREFACE. It reads the plain text file finess.ref given to the constructor and returns
// the rows whose searched column holds a value. It does no other lookup.
//
// finess.ref: one row per year and per geographic FINESS, fields separated by ';',
// lines starting with '#' and empty lines are skipped:
//   annee;finess_etablissement;finess_geographique;raison_sociale;mco_ace
//   - annee                : year of the authorisation (e.g. 2025)
//   - finess_etablissement : FINESS the establishment is registered with for PMSI, the one that
//                            sends the RSF-ACE file (NomColonne.NoFinessEtablissement)
//   - finess_geographique  : a geographic FINESS affiliated to it (CtrlFiness.NoFinessEta)
//   - raison_sociale       : name of that geographic establishment (CtrlFiness.RaiSocEt)
//   - mco_ace              : "O" if authorised for MCO external activity (ACE), else "N"
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Quatevia.ControlFiness
{
    public enum NomColonne { NoFinessEtablissement }

    public class CtrlFiness
    {
        public string Annee { get; set; }
        public string NoFinessEta { get; set; }
        public string RaiSocEt { get; set; }
        public string Mco_Ace { get; set; }
    }

    public class CtrlFinessSrv
    {
        private string sFicRef;

        public CtrlFinessSrv(string sFicRef)
        {
            this.sFicRef = sFicRef;
        }

        public List<CtrlFiness> RechListFinessParCol(NomColonne NomCol, string sValeur)
        {
            int iCol;
            switch (NomCol)
            {
                case NomColonne.NoFinessEtablissement:
                default:
                    iCol = 1;
                    break;
            }

            List<CtrlFiness> lstFiness = new List<CtrlFiness>();
            foreach (string sLig in File.ReadAllLines(sFicRef, Encoding.Default))
            {
                if (sLig.Trim() == string.Empty || sLig.StartsWith("#"))
                    continue;
                string[] aData = sLig.Split(';');
                if (aData[iCol] == sValeur)
                    lstFiness.Add(new CtrlFiness { Annee = aData[0], NoFinessEta = aData[2], RaiSocEt = aData[3], Mco_Ace = aData[4] });
            }
            return lstFiness;
        }
    }
}
