/*
 * Fetches ePMSI information for one set of parameters by sending an HTTP GET built from a
 * ParamInfoPMSI, then parsing the text reply into a Hashtable and a signature string. The
 * constructor checks the parameters and prepares a worker thread but does not start it. The first
 * read of SignatureArchive or InfosPMSI starts that thread and blocks until it ends. Later reads
 * return the stored results without fetching again. Network failures are handled through message
 * boxes and a proxy login form, so the worker may wait on the user. TesterConnexionPMSI sends the
 * same request on its own, only to check that a response arrives.
 */
using System;
using System.IO;
using System.Collections;
using System.Threading;
using System.Text;
using System.Net;
using System.Windows.Forms;


namespace Quatevia.Common.ePmsiInfo
{
    /// <summary>
    /// Description résumée de GetInfoPMSI.
    /// </summary>
    public class GetInfoPMSI
    {

        /// <summary>
        /// Key names for reply lines that have no ';' separator; NOM_ARCHIVE is only a prefix,
        /// completed with the line number.
        /// </summary>
        public enum enumValeurCle
        {
            SIGN_ARCHIVE,
            SIGN_CNAM,
            SIGN_LOGICIEL,
            NOM_ARCHIVE
        }

        #region attributs
        /// <summary>
        /// Created once in the constructor and run at most once, because the getters start it only
        /// while it is Unstarted.
        /// </summary>
        private Thread thrGetInfos;
        private ParamInfoPMSI paramInfoPMSI;
        /// <summary>
        /// Written by the worker thread; it stays empty if the fetch is abandoned and gets a fixed
        /// message when the reply does not start with OK.
        /// </summary>
        private string strSignature;
        /// <summary>
        /// Result table set by the worker; it stays null if the worker fails with an exception.
        /// </summary>
        private Hashtable hsthInfoPMSI;

        #endregion

        #region Getter
        /// <summary>
        /// Retourne la signature de l'archive
        /// </summary>
        public string SignatureArchive
        {
            // Starts the fetch on first use, then spins until the worker thread has finished, so a
            // caller on the UI thread is blocked while any dialog opened by the worker waits for
            // an answer.
            get
            {
                if ( this.thrGetInfos.ThreadState == ThreadState.Unstarted )
                {
                    thrGetInfos.Start();
                }
                while ( this.thrGetInfos != null && this.thrGetInfos.IsAlive );

                return (strSignature);
            }
        }

        public Hashtable InfosPMSI
        {
            get
            {
                // Same start-and-wait as SignatureArchive; the table returned may be null or
                // empty, as described on RecupereInfoPMSI.
                if ( this.thrGetInfos.ThreadState == ThreadState.Unstarted )
                {
                    thrGetInfos.Start();
                }
                while ( this.thrGetInfos != null && this.thrGetInfos.IsAlive );

                return (hsthInfoPMSI);
            }
        }

        public ParamInfoPMSI ParametresInfoPMSI
        {
            get
            {
                return (paramInfoPMSI);
            }
        }
        #endregion

        #region Constructeur
        /// <summary>
        /// Constructeur de la classe GetInfoPMSI
        /// </summary>
        public GetInfoPMSI(ParamInfoPMSI param)
        {
            this.strSignature = string.Empty;
            this.paramInfoPMSI = param;

            // Finess must be non-null (an empty string passes), Annee above 0, Periode 0 or more,
            // and both enums other than NON_DEFINI; TypeFichier is not checked. A null param fails
            // here with NullReferenceException.
            if ( paramInfoPMSI.Finess == null )
                throw new Exception("Finess null");

            if ( paramInfoPMSI.Annee <= 0 )
                throw new Exception("Annee non renseignée");

            if ( paramInfoPMSI.Periode < 0 )
                throw new Exception("Periode du PMSI non renseignée");

            if ( paramInfoPMSI.ChampDuPMSI == EnumParamEpmsi.ChampPMSI.NON_DEFINI )
                throw new Exception("Champ du PMSI non renseigné");

            if ( paramInfoPMSI.StatutEtablissement == EnumParamEpmsi.StatutEtab.NON_DEFINI )
                throw new Exception("Statut de l'étab non renseigné");

            // The thread is only created here; SignatureArchive or InfosPMSI starts it.
            this.thrGetInfos = new Thread(new ThreadStart(RecupereInfoPMSIFlux));
            this.thrGetInfos.Name = "Thread_RecupereInfosPMSI";
        }
        #endregion

        #region Méthodes
        /// <summary>
        /// Méthode thread permettant de récupérer les informations depuis l'ePMSI
        /// </summary>
        protected void RecupereInfoPMSIFlux()
        {
            // Thread entry point: exceptions from the fetch stop here and are shown in a message
            // box, leaving hsthInfoPMSI null, since an unhandled exception on a worker thread
            // would end the process.
            try
            {
                hsthInfoPMSI = this.RecupereInfoPMSI();
            }
            catch ( WebException e )
            {
                string sChaine = "L'accès à l'ePMSI a échoué ...\n";
                sChaine += "Essayez de vous reconnecter à internet ";

                sChaine = sChaine + System.Environment.NewLine + System.Environment.NewLine + e.Message;

                MessageBox.Show(sChaine, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
            catch ( Exception e )
            {
                // Reached for errors outside the network retry handling, such as a duplicate key
                // in Hashtable.Add or a URL that new Uri cannot parse.
                string sChaine = "Erreur lors de la récupération des informations ...\n";
                sChaine += "Point critique ";

                sChaine = sChaine + "\n" + System.Environment.NewLine + e.Message;

                MessageBox.Show(sChaine, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
        }

        /// <summary>
        /// Sends the request, repeating it while the user asks to retry, and parses the reply: the
        /// first line must read OK and each further line becomes one table entry. Returns null when
        /// the OK line is missing, and an empty table when the user gives up or the connection
        /// fails, since a break leaves the initial empty table.
        /// </summary>
        private Hashtable RecupereInfoPMSI()
        {
            Uri l_uri = null;
            WebRequest objWebRequest = null;
            WebResponse objWebResponse = null;
            Stream objStream = null;
            StreamReader objRepString = null;
            string sUrl = null;
            string sLine = string.Empty;
            Hashtable hsthrInfoPmsi = new Hashtable();


            try
            {
                sUrl = this.RenseigneUrl();
                l_uri = new System.Uri(sUrl);
                bool bRecu = false;
                // Repeats the whole request after a proxy login or a Yes to the retry prompt; the
                // loop ends when bRecu is set or on a break.
                while ( !bRecu )
                {
                    try
                    {
                        
                        objWebRequest = System.Net.WebRequest.Create(l_uri);
                        objWebRequest.Credentials = CredentialCache.DefaultCredentials;
                        objWebResponse = objWebRequest.GetResponse();
                        objStream = objWebResponse.GetResponseStream();

                        objRepString = new StreamReader(objStream, Encoding.Default);

                        string[] infos;
                        //On teste si la reponse contient la chaîne OK en premiere ligne
                        sLine = objRepString.ReadLine();
                        // Trim and ToUpper make the check ignore spaces and case, so " ok " is
                        // accepted; an empty body gives a null first line and counts as a missing
                        // OK.
                        if ( sLine != null && (sLine.Trim().ToUpper()) == "OK" )
                        {
                            int iLine = 1;
                            while ( (sLine = objRepString.ReadLine()) != null )
                            {
                                sLine = sLine.Trim();
                                // A line with at least two ';' fields is stored as key = first
                                // field, value = second field, and further fields are dropped; for
                                // example "A;B;C" gives key A and value B.
                                infos = sLine.Split(';');
                                if ( infos.Length > 1 )
                                {
                                    // Hashtable.Add throws ArgumentException on a repeated key;
                                    // the WebException handler below does not catch it, so it
                                    // reaches RecupereInfoPMSIFlux.
                                    hsthrInfoPmsi.Add(infos[0].Trim(), infos[1].Trim());
                                    // Whatever its key, the value on the first data line becomes
                                    // the archive signature.
                                    if ( iLine == 1 )
                                        strSignature = infos[1].Trim();
                                }
                                else
                                {

                                    if ( iLine == 1 )
                                    {
                                        hsthrInfoPmsi.Add(enumValeurCle.SIGN_ARCHIVE.ToString(), sLine);
                                        this.strSignature = sLine;
                                    }
                                    else
                                        if ( iLine == 2 )
                                    {
                                        if ( this.paramInfoPMSI.ChampDuPMSI != EnumParamEpmsi.ChampPMSI.psy )
                                            hsthrInfoPmsi.Add(enumValeurCle.SIGN_CNAM.ToString(), sLine);
                                        else
                                            hsthrInfoPmsi.Add(enumValeurCle.SIGN_LOGICIEL.ToString(), sLine);
                                    }
                                    else
                                        hsthrInfoPmsi.Add(enumValeurCle.NOM_ARCHIVE + "_" + iLine + "_", sLine);
                                }
                                iLine++;
                            }
                        }
                        else
                        {
                            // No OK line: the signature gets a fixed text and the caller gets null
                            // instead of a table.
                            this.strSignature = "pas de fichier signature";
                            hsthrInfoPmsi = null;
                            
                        }

                        // Also reached when the reply lacked OK, so that case is not retried.
                        bRecu = true;

                    }
                    catch ( WebException eW )
                    {
                        // An HTTP error status comes with a response object; failures such as a
                        // refused connection or a timeout come without one and are handled by
                        // status further down.
                        if ( eW.Response is HttpWebResponse )
                        {
                            HttpWebResponse objResp = (HttpWebResponse) eW.Response;

                            // Proxy authentication required: the login form is shown and, unless
                            // it is cancelled, the request is created and sent again.
                            if ( objResp.StatusCode == HttpStatusCode.ProxyAuthenticationRequired )
                            {
                                if ( this.DisplayProxyAuthenticationForm() == DialogResult.Cancel )
                                    break;

                                // Closes the previous response before the retry; the request
                                // object is dropped and created again at the top of the loop.
                                if ( objWebResponse != null )
                                    objWebResponse.Close();

                                if ( objWebRequest != null )
                                    objWebRequest = null;

                                continue;
                            }
                            else
                            {
                                string sChaine = "accès au serveur impossible ...";
                                sChaine += "Statut de la réponse : " + objResp.StatusCode.ToString() + "\n";
                                sChaine += "Voulez vous réessayer?";

                                // The user decides whether to retry; No ends the loop and the
                                // empty table is returned.
                                DialogResult diaResult = MessageBox.Show(sChaine, "Connexion au serveur", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

                                if ( diaResult == DialogResult.Yes )
                                {
                                    if ( objWebResponse != null )
                                        objWebResponse.Close();

                                    if ( objWebRequest != null )
                                        objWebRequest = null;

                                    continue;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A connection failure is reported once and not retried.
                            if ( eW.Status == WebExceptionStatus.ConnectFailure )
                            {
                                string sChaine = "accès au serveur impossible ...\n";
                                sChaine += "Vérifiez le masque de sous-réseau de votre ordinateur";

                                sChaine = sChaine + System.Environment.NewLine + System.Environment.NewLine + eW.Message;

                                MessageBox.Show(sChaine, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                break;
                            }
                            else
                            {
                                string sChaine = "accès au serveur impossible ...";
                                sChaine += "Statut de la réponse : " + eW.Status.ToString() + "\n";
                                sChaine += "Voulez vous réessayer?";
                                // Other failures without a response, for example a timeout, get
                                // the same Yes/No retry prompt as HTTP errors.
                                DialogResult diaResult = MessageBox.Show(sChaine, "Connexion au serveur", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

                                if ( diaResult == DialogResult.Yes )
                                {
                                    if ( objWebResponse != null )
                                        objWebResponse.Close();

                                    if ( objWebRequest != null )
                                        objWebRequest = null;

                                    continue;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Rethrows unchanged, so the exception reaches RecupereInfoPMSIFlux after the
                // finally block has closed the network objects.
                throw;
            }
            finally
            {
                // Closes the response, stream and reader of the last attempt, whether parsing
                // finished, the loop ended by break, or an exception is passing through.
                if ( objWebResponse != null )
                    objWebResponse.Close();

                if ( objStream != null )
                    objStream.Close();

                if ( objRepString != null )
                    objRepString.Close();
            }

            return hsthrInfoPmsi;
        }

        /// <summary>
        /// Shows the proxy login form modally and returns how it was closed; only Cancel stops the
        /// retry loop.
        /// </summary>
        private DialogResult DisplayProxyAuthenticationForm()
        {
            CheckForUpdatesProxyAuthenticationForm frmProxy = new CheckForUpdatesProxyAuthenticationForm();
            frmProxy.ShowDialog();

            return frmProxy.DialogResult;
        }

        /// <summary>
        /// Builds the request URL from the base address plus query parameters in a fixed order:
        /// finess, year, champ, period, statut, fileType. Values are appended without escaping, and
        /// enum values add their member names, so ChampDuPMSI psy appends "&amp;champ=psy" and
        /// Periode 3 appends "&amp;period=3".
        /// </summary>
        public string RenseigneUrl()
        {
            //Renseignement de l'url
            string strRet = null;

            // The base address goes through AdresseServeur.Renseigne before the parameters are
            // appended.
            strRet = AdresseServeur.Renseigne(CstEPmsiInfo.paramUrl.adress);
            strRet += CstEPmsiInfo.paramUrl.finess;
            strRet += this.paramInfoPMSI.Finess;
            strRet += CstEPmsiInfo.paramUrl.annee;
            strRet = strRet + this.paramInfoPMSI.Annee;
            strRet += CstEPmsiInfo.paramUrl.champPmsi;
            strRet = strRet + this.paramInfoPMSI.ChampDuPMSI;
            strRet += CstEPmsiInfo.paramUrl.periode;
            strRet = strRet + this.paramInfoPMSI.Periode;
            strRet += CstEPmsiInfo.paramUrl.statutEtab;
            strRet = strRet + this.paramInfoPMSI.StatutEtablissement;
            strRet += CstEPmsiInfo.paramUrl.typeFichier;
            strRet = strRet + this.paramInfoPMSI.TypeFichier;

            return strRet;

        }

        /// <summary>
        /// fonction qui test la connexion à l'epmsi (client epmsi)
        /// </summary>
        public bool TesterConnexionPMSI()
        {
            // Sends the same request as the fetch and only reports whether a response came back.
            // The body is not read, and any exception, including an HTTP error status, gives
            // false. The worker thread is neither used nor started.
            WebResponse objResponse = null;
            WebRequest objRequest = null;

            try
            {
                string sUrl = RenseigneUrl();

                Uri l_uri = new System.Uri(sUrl);
                objRequest = System.Net.WebRequest.Create(l_uri);
                objRequest.Credentials = CredentialCache.DefaultCredentials;
                // Timeout is in milliseconds, so 5000 is five seconds.
                objRequest.Timeout = 5000;

                objResponse = objRequest.GetResponse();

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if ( objResponse != null )
                    objResponse.Close();

                if ( objRequest != null )
                    objRequest = null;
            }
        }
        #endregion

    }							   
}
