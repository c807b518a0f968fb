using System;
using System.IO;

namespace SignInstall
{
    /// <summary>
    /// Outil de construction : écrit preface.sig ("signature;valeur") dans le dossier d'installation,
    /// calculé par le contrôle d'intégrité de PREFACE (OTraitement.CalcCtlVersion) sur les fichiers installés.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            string sDirInstall = Path.GetFullPath(args[0]);
            configuration.OConfig OConf = new configuration.OConfig(Path.Combine(sDirInstall, "PREFACE.exe"));
            string sSignature = new traitement.OTraitement().CalcCtlVersion(OConf);
            File.WriteAllText(Path.Combine(sDirInstall, "preface.sig"), "signature;" + sSignature + Environment.NewLine);
        }
    }
}
