/*
 * Fetches a signature string over HTTP on a background thread and hands it to callers through a
 * blocking property. The constructor that takes parameters starts the worker at once; the
 * parameterless one waits until SignatureDatim is first read, so ParametresSignature can be set
 * before that. The worker runs RecupereSignatureDatimFlux, which calls Recupere; Recupere builds
 * the address with RenseigneUrl, asks the user about retries and proxy login through dialogs, and
 * parses the reply. The worker writes signatureDatimFlux, and the property reads it only after the
 * thread has ended. The thread runs once, so later reads return the same value.
 */
using System;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Text;

namespace Quatevia.Common.ePmsiInfo
{
    public class GetSgnDatim
    {
        #region Variables
        /// <summary>
        /// Runs RecupereSignatureDatimFlux once; a Thread cannot be restarted, so each instance
        /// makes at most one request.
        /// </summary>
        private Thread thdSignatureDatimFlux;
        private ParamSgnDatim paramSgnDatim;
        /// <summary>
        /// Written by the worker thread; it stays empty when the worker ends with an exception.
        /// </summary>
        private string signatureDatimFlux;
        #endregion Variables

        #region Propriétés
        public string SignatureDatim
        {
            get
            {
                // Started on the first read when the parameterless constructor was used, so the
                // parameters set in between are the ones sent.
                if (thdSignatureDatimFlux.ThreadState == ThreadState.Unstarted)
                    thdSignatureDatimFlux.Start();
                // Blocks the caller until the worker ends, including any dialogs it shows, so the
                // value returned is final; later reads find the thread stopped and return the same
                // value without sending a new request.
                while (thdSignatureDatimFlux != null && thdSignatureDatimFlux.IsAlive) { }
                return signatureDatimFlux;
            }
        }

        public ParamSgnDatim ParametresSignature
        {
            get { return paramSgnDatim; }
            // A new value only affects a request that has not started yet; with the parameterized
            // constructor the worker may already have read the old one.
            set { paramSgnDatim = value; }
        }
        #endregion Propriétés

        #region Constructeurs
        public GetSgnDatim()
        {
            signatureDatimFlux = string.Empty;
            paramSgnDatim = new ParamSgnDatim();

            // Created but not started here; the first read of SignatureDatim starts it.
            thdSignatureDatimFlux = new Thread(new ThreadStart(RecupereSignatureDatimFlux));
            thdSignatureDatimFlux.Name = "recupSignatureDatim";
        }
        public GetSgnDatim(ParamSgnDatim param)
        {
            signatureDatimFlux = string.Empty;
            paramSgnDatim = param;

            thdSignatureDatimFlux = new Thread(new ThreadStart(RecupereSignatureDatimFlux));
            thdSignatureDatimFlux.Name = "recupSignatureDatim";
            // Starts immediately, so the worker uses param as it is at this point.
            thdSignatureDatimFlux.Start();
        }
        #endregion Constructeurs

        #region Methodes

        /// <summary>
        /// Récupère la signature DATIM provenant du serveur de signature.
        /// Une réponse est obligatoire pour qu'il y a ait à nouveau une valeur dans la chaine.
        /// </summary>
        public void RecupereSignatureDatimFlux()
        {
            try
            {
                // Any failure leaves signatureDatimFlux at the empty string set by the constructor
                // and reports the error in a message box shown from the worker thread.
                signatureDatimFlux = Recupere();
            }
            catch (WebException wex)
            {
                String strMsg = "Création de l'URI : Attention problème de serveur proxy !!!";
                strMsg += "Merci de vérifier que vous êtes bien connecté à internet et que les paramètres du serveur proxy sont correctement renseignées.";
                strMsg = strMsg + Environment.NewLine + Environment.NewLine + wex.Message;
                MessageBox.Show(strMsg, "Contrôle de cohérence", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                String strMsg = "Récupération de la signature DATIM :";
                strMsg += "Merci de signaler le problème suivant au support medical avec le numéro d'anomalie 'DS0030' ";
                strMsg = strMsg + "ainsi que le détail de l'erreur" + Environment.NewLine + ex.Message;
                MessageBox.Show(strMsg, "Contrôle de cohérence", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        /// <summary>
        /// Méthode de récupération du flux contenant la signature
        /// </summary>
        private string Recupere()
        {
            // Declared outside the loop so that the finally block can close whatever the last
            // attempt opened.
            Uri oUrl = null;
            WebRequest oWrq = null;
            WebResponse oRes = null;
            Stream oReSt = null;
            StreamReader oReader = null;
            string Url = null;
            string sChaineTmp = string.Empty;
            string[] sReception = null;
               
                try
                {
                    // A malformed address throws from new Uri here and reaches the outer catch,
                    // which rethrows it to RecupereSignatureDatimFlux.
                    Url = RenseigneUrl();
                    oUrl = new Uri(Url);

                    bool bRecu = false;
                    // Loops until one response is read; a new attempt happens only after a proxy
                    // login that was not cancelled or when the user answers Yes, so retries are
                    // driven by the user, with no fixed limit.
                    while (!bRecu)
                    {
                        try
                        {
                            oWrq = WebRequest.Create(oUrl);
                            // Sends the current user's default credentials with the request.
                            oWrq.Credentials = CredentialCache.DefaultCredentials;

                            oRes = oWrq.GetResponse();
                            oReSt = oRes.GetResponseStream();

                            oReader = new StreamReader(oReSt, Encoding.Default);
                            // The reply must start with a line OK (any case, surrounding spaces
                            // ignored), followed by a line whose second ;-separated field is the
                            // signature; for example OK then X;ABC gives ABC, a second line
                            // without ; is used whole, and X; gives an empty field.
                            sChaineTmp = oReader.ReadLine();
                            if (sChaineTmp != null && sChaineTmp.Trim().ToUpper() == "OK")
                            {
                                sChaineTmp = (oReader.ReadLine() ?? "").Trim();
                                sReception = sChaineTmp.Split(';');
                                if (sReception.Length > 1) sChaineTmp = sReception[1];
                            }
                            else
                            {
                                // Any other first line, or an empty reply, gives an empty result,
                                // which becomes the unavailability text at the end.
                                sChaineTmp = "";
                            }
                            // Reaching this point ends the loop even when no signature was found.
                            bRecu = true;
                        }
                        catch (WebException ex)
                        {
                            // Only an HTTP response carries a status code; other failures are
                            // sorted by WebException.Status further down.
                            if (ex.Response is HttpWebResponse)
                            {
                                var resp = (HttpWebResponse)ex.Response;
                                if (resp.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                                {
                                    // Shows the proxy login form; Cancel gives up with an empty
                                    // result, any other answer rebuilds the request and sends it
                                    // again.
                                    if (this.LoginWindow() == DialogResult.Cancel)
                                    {
                                        break;
                                    }
                                    // Closes a response left from an earlier successful attempt
                                    // before retrying.
                                    if (oRes != null)
                                    {
                                        oRes.Close();
                                    }
                                    if (oWrq != null)
                                    {
                                        oWrq = null;
                                    }
                                    continue;
                                }
                                // Any other HTTP status lets the user choose whether to retry; No
                                // ends the loop.
                                String strMsg = "Statut du service d'accès : " + resp.StatusCode.ToString() + "\n";
                                strMsg += "Voulez-vous réessayer ?";
                                DialogResult dr = MessageBox.Show(strMsg,
                                    "Contrôle de cohérence", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                                if (dr == DialogResult.Yes)
                                {
                                    if (oRes != null)
                                    {
                                        oRes.Close();
                                    }
                                    if (oWrq != null)
                                    {
                                        oWrq = null;
                                    }
                                    continue;
                                }
                                break;
                            }
                            else if (ex.Status == WebExceptionStatus.ConnectFailure)
                            {
                                String strMsg = "Création de l'URI : Attention problème de serveur proxy !!!";
                                strMsg += "Merci de vérifier que vous êtes bien connecté à internet et que les paramètres du serveur proxy sont correctement renseignées.";
                                strMsg = strMsg + Environment.NewLine + Environment.NewLine + ex.Message;
                                MessageBox.Show(strMsg, "Contrôle de cohérence", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                break;
                            }
                            else
                            {
                                // Remaining statuses, such as a timeout, get the same Yes/No retry
                                // choice.
                                String strMsg = "Statut du service d'accès : " + ex.Status + "\n";
                                strMsg += "Voulez-vous réessayer ?";
                                DialogResult dr = MessageBox.Show(strMsg,
                                    "Contrôle de cohérence", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                                if (dr == DialogResult.Yes)
                                {
                                    if (oRes != null)
                                    {
                                        oRes.Close();
                                    }
                                    if (oWrq != null)
                                    {
                                        oWrq = null;
                                    }
                                    continue;
                                }
                                break;
                            }
                        }
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // Closes the last response, its stream and the reader, whether the loop ended
                    // normally, through break or by an exception.
                    if (oRes != null) oRes.Close();
                    if (oReSt != null) oReSt.Close();
                    if (oReader != null) oReader.Close();
                }
                // An empty result is replaced by the fixed unavailability text, so a call that
                // completes never returns an empty string.
                if (sChaineTmp == string.Empty)
                {
                    return "Signature indiponible sur le serveur du cnAm";
                }
                return sChaineTmp;
        }
        /// <summary>
        /// Login of User
        /// </summary>
        private DialogResult LoginWindow()
        {            
            // The form is modal, so the worker thread waits here until it closes, and its
            // DialogResult decides whether Recupere retries.
            CheckForUpdatesProxyAuthenticationForm loginForm = new CheckForUpdatesProxyAuthenticationForm();
            loginForm.ShowDialog();
            return loginForm.DialogResult;
        }
        /// <summary>
        /// Appends the six parameters to the base address returned by AdresseServeur.Renseigne in a
        /// fixed order, without URL escaping; a null parameter adds nothing after its name. For
        /// example, Finess 123456789, ChampDuPMSI mco, Periode 3, StatutEtablissement dgf and
        /// TypeFichier ver give
        /// ...finess=123456789&amp;exercice=...&amp;champ=mco&amp;periode=3&amp;statutdedonnees=dgf&amp;type=ver.
        /// </summary>
        public string RenseigneUrl()
        {
            string Url = null;

            Url = AdresseServeur.Renseigne("http://signature-datim.example/sign/inf_sign_datim.zhtm?");
            Url = Url + "finess=";
            Url = Url + paramSgnDatim.Finess;
            Url = Url + "&exercice=";
            Url = Url + paramSgnDatim.Annee;
            Url = Url + "&champ=";
            Url = Url + paramSgnDatim.ChampDuPMSI;
            Url = Url + "&periode=";
            Url = Url + paramSgnDatim.Periode;
            Url = Url + "&statutdedonnees=";
            Url = Url + paramSgnDatim.StatutEtablissement;
            Url = Url + "&type=";
            Url = Url + paramSgnDatim.TypeFichier;
            return Url;
        }
        #endregion Methodes
    }
}
