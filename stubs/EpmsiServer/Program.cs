// STAND-IN for the two e-PMSI servers that GetInfoPMSI (findFileData.do) and GetSgnDatim
// (sign/inf_sign_datim.zhtm) query. It listens on 127.0.0.1 only and answers both queries from the
// archives that the e-PMSI transmit stand-in (ClientTransmitter) deposited in a folder: for the
// FINESS, year and period asked for, it reads the .rafael-ver signature file inside the archive's
// data file and answers "OK" then SIGN_ARCHIVE;, SIGN_CNAM; and NOM_ARCHIVE; lines (the most
// recently deposited archive wins). With no such archive it answers a line without "OK".
// Start: mono EpmsiServer.exe <deposit folder> [port]   (port 8731 by default)
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Xml;

namespace EpmsiServer
{
    class Program
    {
        static void Main(string[] args)
        {
            string sDepot = args[0];
            string sPort = args.Length > 1 ? args[1] : "8731";
            HttpListener ecoute = new HttpListener();
            ecoute.Prefixes.Add("http://127.0.0.1:" + sPort + "/");
            ecoute.Start();
            Console.WriteLine("Serveur e-PMSI de remplacement : http://127.0.0.1:" + sPort + "/ , dépôt " + sDepot);
            while (true)
            {
                HttpListenerContext ctx = ecoute.GetContext();
                string sReponse;
                try
                {
                    sReponse = Reponse(sDepot, ctx.Request.QueryString);
                }
                catch (Exception ex)
                {
                    ctx.Response.StatusCode = 500;
                    sReponse = ex.Message;
                }
                Console.WriteLine(ctx.Request.Url + " -> " + sReponse.Replace("\r\n", " | "));
                byte[] octets = Encoding.Default.GetBytes(sReponse);
                ctx.Response.ContentType = "text/plain";
                ctx.Response.OutputStream.Write(octets, 0, octets.Length);
                ctx.Response.Close();
            }
        }

        /// <summary>
        /// Réponse pour le FINESS, l'année (year ou exercice) et la période (period ou periode) demandés
        /// </summary>
        static string Reponse(string sDepot, NameValueCollection param)
        {
            string sFiness = param["finess"];
            string sAnnee = param["year"] ?? param["exercice"];
            int iPeriode = int.Parse(param["period"] ?? param["periode"]);
            Dictionary<string, string> ver = null;
            DateTime dtDepot = DateTime.MinValue;
            foreach (string sArchive in Directory.GetFiles(sDepot, "*.zip"))
            {
                Dictionary<string, string> verArchive = LitVer(sArchive);
                if (verArchive == null || !verArchive.ContainsKey("NOM_ARCHIVE"))
                {
                    continue;
                }
                // NOM_ARCHIVE : <FINESS>.<année>.<période>.<date et heure>
                string[] sNom = verArchive["NOM_ARCHIVE"].Split('.');
                if (sNom[0] == sFiness && sNom[1] == sAnnee && int.Parse(sNom[2]) == iPeriode
                    && File.GetLastWriteTime(sArchive) >= dtDepot)
                {
                    ver = verArchive;
                    dtDepot = File.GetLastWriteTime(sArchive);
                }
            }
            if (ver == null)
            {
                return "Aucune archive déposée pour " + sFiness + " " + sAnnee + " période " + iPeriode + "\r\n";
            }
            return "OK\r\n"
                + "SIGN_ARCHIVE;" + ver["SIGN_ARCHIVE"] + "\r\n"
                + "SIGN_CNAM;" + ver["SIGN_CNAM"] + "\r\n"
                + "NOM_ARCHIVE;" + ver["NOM_ARCHIVE"] + "\r\n";
        }

        /// <summary>
        /// Lignes CLE=valeur du fichier .rafael-ver du fichier de données de l'archive (null s'il n'y en a pas)
        /// </summary>
        static Dictionary<string, string> LitVer(string sArchive)
        {
            using (ZipArchive archive = new ZipArchive(File.OpenRead(sArchive)))
            {
                string sDatafile = null;
                foreach (ZipArchiveEntry entree in archive.Entries)
                {
                    if (entree.Name.EndsWith(".xml"))
                    {
                        XmlDocument description = new XmlDocument();
                        using (Stream flux = entree.Open())
                        {
                            description.Load(flux);
                        }
                        sDatafile = description.DocumentElement["DatafileName"].InnerText;
                    }
                }
                ZipArchiveEntry data = sDatafile == null ? null : archive.GetEntry(sDatafile);
                if (data == null)
                {
                    return null;
                }
                MemoryStream fluxData = new MemoryStream();
                using (Stream flux = data.Open())
                {
                    flux.CopyTo(fluxData);
                }
                using (ZipArchive zipData = new ZipArchive(fluxData))
                {
                    foreach (ZipArchiveEntry entree in zipData.Entries)
                    {
                        if (entree.Name.EndsWith(".rafael-ver"))
                        {
                            Dictionary<string, string> ver = new Dictionary<string, string>();
                            using (StreamReader lecteur = new StreamReader(entree.Open(), Encoding.Default))
                            {
                                string sLigne;
                                while ((sLigne = lecteur.ReadLine()) != null)
                                {
                                    int iPos = sLigne.IndexOf('=');
                                    if (iPos > 0)
                                    {
                                        ver[sLigne.Substring(0, iPos)] = sLigne.Substring(iPos + 1);
                                    }
                                }
                            }
                            return ver;
                        }
                    }
                }
                return null;
            }
        }
    }
}
