/*
 * Builds a consolidated processing report from a list of log entries, where each entry may carry
 * its own list of links to source files. GenereLog writes Rapport.xml into the configured log
 * directory. Reading sLogTraitHTML then turns that XML into Rapport.html with the module_log.xsl
 * stylesheet. OCnfCurr must be set before any of this, and GenereLog must run before the HTML
 * property is read, because the transform reads the XML file from disk. Dispose cascades through
 * entries and links and clears their strings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Xsl;
using System.IO;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using commun;

namespace preface2008.traitement.rapport
{
    #region Classe OLog

    public class OLog : List<OLogDetail>
    {
        /// <summary>
        /// Can only be set, through OCnfCurr. While it is null, every path property throws
        /// NullReferenceException.
        /// </summary>
        private configuration.OConfig CnfCurr;
        private string LogTrait = string.Empty;
        private string LogTraitHTML = string.Empty;
        public OLog() 
        {}

        #region Encapsulation
        public configuration.OConfig OCnfCurr
        {
            set { CnfCurr = value; }
        }

        public string sLogTraitXML
        {
            get
            {
                return CnfCurr.sDirLog + @"\Rapport.xml";
            }
        }

        public string sLogTraitHTML
        {
            get
            {
                // Each read of this property rebuilds the HTML file from the current Rapport.xml.
                // It writes to disk and fails if the XML has not been generated yet.
                LogTraitHTML = CnfCurr.sDirLog + @"\Rapport.html";
                XslCompiledTransform xslTrans = new XslCompiledTransform();
                xslTrans.Load(CnfCurr.sDirFmt + @"\module_log.xsl");
                xslTrans.Transform(sLogTraitXML, LogTraitHTML);

                return LogTraitHTML;
            }
        }
        #endregion


        public void GenereLog()
        {
            // Passing false overwrites any earlier report instead of appending to it.
            StreamWriter swLog = new StreamWriter(sLogTraitXML, false, System.Text.Encoding.Default);

            try
            {
                swLog.WriteLine("<?xml version=\"1.0\" encoding=\"ISO-8859-1\"?>");
                // The relative stylesheet reference lets a browser display Rapport.xml directly
                // from the log directory.
                swLog.WriteLine("<?xml-stylesheet href=\"..\\sys\\fmt\\module_log.xsl\" type=\"text/xsl\"?>");
                swLog.WriteLine("<RAPPORT>");
                for (int i = 0; i < this.Count; i++)
                {
                        swLog.WriteLine("<LOG>");
                        // TAGNOM holds the zero-based position of the entry in the list.
                        swLog.WriteLine("<TAGNOM>{0}</TAGNOM>", i.ToString()); 
                        swLog.WriteLine("<NOM><![CDATA[{0}]]></NOM>", this[i].sLib);
                        swLog.WriteLine("<CONT name=\"\">");
                        // The entry's sLog is a file path. That file's text is inserted as-is,
                        // without escaping, and nothing is inserted when the file does not exist.
                        swLog.WriteLine(ReturnLogContent(this[i].sLog));
                        swLog.WriteLine("</CONT>");
                        //Dans le cas du log consolidé, il faut lister chaque anomalie trouvée, avec son lien vers le fichier d'origine
                        for (int j = 0; j < this[i].Count; j++)
                        {
                            // Each link puts its label in the name attribute and its target in a
                            // CDATA section.
                            swLog.WriteLine("<FICERR name=\"{0}\"><![CDATA[{1}]]></FICERR>", this[i][j].sLib, this[i][j].sLog);
                        }
                        swLog.WriteLine("</LOG>");
                    }
                    swLog.WriteLine("</RAPPORT>");
                    // Returning here still runs the finally block, so the writer is always closed
                    // and flushed.
                    return;
            }
            catch (Exception ex)
            {
                // The new exception receives ex.InnerException rather than ex itself. Only the
                // outer message is kept, through the formatted text.
                throw new commun.OException(string.Format("Problème lors de la génération du rapport définitif" + System.Environment.NewLine + "{0}", ex.Message), ex.InnerException);
            }
            finally
            {
                swLog.Close();
            }
        }

        /// <summary>
        /// Call this only after GenereLog. Once sLog is null, ReturnLogContent gets a null path and
        /// FileInfo throws, and GenereLog wraps that error.
        /// </summary>
        public void Dispose()
        {
            foreach (OLogDetail oLogDetail in this) { oLogDetail.Dispose(); }
        }

        /// <summary>
        /// Reads the file line by line and ends every line with Environment.NewLine, including the
        /// last. On Windows, a file containing "a\nb" comes back as "a\r\nb\r\n".
        /// </summary>
        private string ReturnLogContent(string sFic2Read)
        {
            string sLine = string.Empty;
            System.Text.StringBuilder sRetour = new System.Text.StringBuilder();

            if (new FileInfo(sFic2Read).Exists)
            {
                StreamReader fileRead = new StreamReader(sFic2Read, System.Text.Encoding.Default);

                try
                {
                    while((sLine = fileRead.ReadLine()) != null)
                    {
                        sRetour.Append(sLine + System.Environment.NewLine);
                    }
                    return sRetour.ToString();
                }
                catch (System.Exception ex)
                {
                    throw new commun.OException(string.Format("Problème lors de la génération du rapport temporaire" + System.Environment.NewLine + "{0}", ex.Message), ex.InnerException);
                }
                finally
                {
                    fileRead.Close();
                    sLine = null;
                    // The return value is computed before the finally block runs, so clearing the
                    // builder here does not affect the string that is returned.
                    sRetour.Remove(0, sRetour.Length);
                    sRetour = null;
                }
            }
            return string.Empty;
        }        
    }
    #endregion

    #region Classe OLogDetail

    /// <summary>
    /// A report entry. sLib is the label written to NOM, sLog is the path of the file whose text
    /// fills CONT, and the list items become FICERR lines.
    /// </summary>
    public class OLogDetail : List<OLogLien>
    {
        public string sLib = string.Empty;
        public string sLog = string.Empty;

        public OLogDetail(string sLibSommaire, string sLogContent)
        {
            sLib = sLibSommaire;
            sLog = sLogContent;
        }

        public void Dispose()
        {
            sLib = null;
            sLog = null;
            foreach (OLogLien oLogLien in this) { oLogLien.Dispose(); }
        }
    }
    #endregion

    #region Classe OLogLien

    /// <summary>
    /// One anomaly link. GenereLog writes sLib as the FICERR name attribute and sLog as its
    /// content.
    /// </summary>
    public class OLogLien
    {
        public string sLib = string.Empty;
        public string sLog = string.Empty;

        public OLogLien(string sLibLink, string sLogLink)
        {
            sLib = sLibLink;
            sLog = sLogLink;
        }

        public void Dispose()
        {
            sLib = null;
            sLog = null;
        }
    }
    #endregion
}
