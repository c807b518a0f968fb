// STAND-IN for the e-PMSI client library (Quatevia.ePMSI.dll): the client's settings. The file
// epmsi.ini of the working folder (folder settings of Quatevia.Outils.ParamRep) gives, one
// "KEY=value" a line, the local deposit folder of each e-PMSI environment (DEPOT_PROD, DEPOT_VALID,
// DEPOT_DEVEL); a folder not given is <working folder>\depot-epmsi\<environment>. EpmsiURL names the
// environment: empty for PROD, else the first part of its host ("https://valid-epmsi.../" : VALID).
using System;
using System.Collections.Generic;
using System.IO;
using Quatevia.Commun.ParametrageRepertoire;

namespace Quatevia.ePMSI
{
    public class EPOPClientConfiguration
    {
        private Dictionary<string, string> dicParam = new Dictionary<string, string>();

        public string EpmsiURL { get; set; }

        public EPOPClientConfiguration()
        {
            this.LoadFromFile();
        }

        public void LoadFromFile()
        {
            string sFichier = new ParamRepertoire().RepertoireTravail + @"\epmsi.ini";
            this.dicParam.Clear();
            if (File.Exists(sFichier))
            {
                foreach (string sLigne in File.ReadAllLines(sFichier))
                {
                    int iPos = sLigne.IndexOf('=');
                    if (iPos > 0)
                    {
                        this.dicParam[sLigne.Substring(0, iPos).Trim()] = sLigne.Substring(iPos + 1).Trim();
                    }
                }
            }
        }

        internal string Environnement
        {
            get
            {
                if (string.IsNullOrEmpty(this.EpmsiURL))
                {
                    return "PROD";
                }
                return new Uri(this.EpmsiURL).Host.Split('-', '.')[0].ToUpper();
            }
        }

        internal string DossierDepot
        {
            get
            {
                string sDossier;
                if (!this.dicParam.TryGetValue("DEPOT_" + this.Environnement, out sDossier))
                {
                    sDossier = new ParamRepertoire().RepertoireTravail + @"\depot-epmsi\" + this.Environnement;
                }
                return sDossier;
            }
        }
    }
}
