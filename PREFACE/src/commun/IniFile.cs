using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace commun
{
    /// <summary>
    /// Lecture et écriture des valeurs d'un fichier ini ([Section] puis Cle=Valeur)
    /// </summary>
    public class IniFile
    {
        private string sPath;

        public IniFile(string sIniPath)
        {
            sPath = sIniPath;
        }

        /// <summary>
        /// Lecture d'une valeur : vide si le fichier, la section ou la clé est absent
        /// </summary>
        public string IniReadValue(string sSection, string sKey)
        {
            if (!File.Exists(sPath))
                return String.Empty;
            string sSectionCurr = null;
            foreach (string sLigne in File.ReadAllLines(sPath, Encoding.Default))
            {
                string sTrim = sLigne.Trim();
                if (sTrim.StartsWith("[") && sTrim.EndsWith("]"))
                    sSectionCurr = sTrim.Substring(1, sTrim.Length - 2);
                else if (String.Equals(sSectionCurr, sSection, StringComparison.OrdinalIgnoreCase) && EstCle(sTrim, sKey))
                    return sTrim.Substring(sTrim.IndexOf('=') + 1).Trim();
            }
            return String.Empty;
        }

        /// <summary>
        /// Vrai si la ligne est "Cle=Valeur" pour la clé donnée (casse ignorée)
        /// </summary>
        private static bool EstCle(string sTrim, string sKey)
        {
            return sTrim.Contains("=") && String.Equals(sTrim.Substring(0, sTrim.IndexOf('=')).Trim(), sKey, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Ecriture d'une valeur : la section et la clé sont créées si besoin
        /// </summary>
        public void IniWriteValue(string sSection, string sKey, string sValue)
        {
            List<string> lstLignes = File.Exists(sPath) ? new List<string>(File.ReadAllLines(sPath, Encoding.Default)) : new List<string>();
            int iSection = -1;
            int iFin = lstLignes.Count;
            for (int i = 0; i < lstLignes.Count; i++)
            {
                string sTrim = lstLignes[i].Trim();
                if (sTrim.StartsWith("[") && sTrim.EndsWith("]"))
                {
                    if (iSection >= 0)
                    {
                        iFin = i;
                        break;
                    }
                    if (String.Equals(sTrim.Substring(1, sTrim.Length - 2), sSection, StringComparison.OrdinalIgnoreCase))
                        iSection = i;
                }
                else if (iSection >= 0 && EstCle(sTrim, sKey))
                {
                    lstLignes[i] = sKey + "=" + sValue;
                    File.WriteAllLines(sPath, lstLignes.ToArray(), Encoding.Default);
                    return;
                }
            }
            if (iSection < 0)
            {
                lstLignes.Add("[" + sSection + "]");
                iFin = lstLignes.Count;
            }
            lstLignes.Insert(iFin, sKey + "=" + sValue);
            File.WriteAllLines(sPath, lstLignes.ToArray(), Encoding.Default);
        }
    }
}
