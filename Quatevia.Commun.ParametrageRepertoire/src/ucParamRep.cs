/*
 * Lets the user edit the working folder and, when ParamRepertoire.GererRepSauvegarde is on, a
 * backup folder, both loaded from Properties.Settings at construction. The two "..." buttons fill
 * the text boxes from a folder dialog after a VerifAuthorisationRep check. btnEnreg_Click cleans
 * and validates the working path, then calls ModifierRepTravail and ModifierRepSauvegarde, which
 * create missing folders, copy files and save through ParamRepertoire.SaveParamRepertoire.
 * Exceptions from either method rise to btnEnreg_Click, which shows their message.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Quatevia.Commun.ParametrageRepertoire
{
    /// <summary>
    /// Représente le user Control permettant d'afficher 
    /// les méthodes d'accès pour le paramétrage des répertoires de travail.
    /// </summary>
    public partial class ucParamRep : UserControl
    {
        public ParamRepertoire _paramRep;

        /// <summary>
        /// Représentent les ancienne valeur avant modification
        /// par l'utilisateur.        
        /// </summary>
        #region Attributs Anciennes Valeurs

        /// <summary>
        /// Obtient le répertoire de travail avant modification.
        /// </summary>
        private string _repTravailOld = "";

        /// <summary>
        /// Obtient le répertoire de sauvegarde avant modification.
        /// </summary>
        private string _repSauvegardeOld = "";

        #endregion


        #region Constructeurs

        /// <summary>
        /// Constructeur de la classe <see cref="ucParamRep" />.
        /// </summary>
        public ucParamRep()
        {
            _paramRep = new ParamRepertoire();

            // The text boxes and labels are created here, so every assignment to them below must
            // come after this call.
            InitializeComponent();

            //Initialiser Les attributs qui vont servir à la vérification 
            //de changement de valeurs.
            _repTravailOld = Properties.Settings.Default.RepertoireTravail.Trim();
            // The box shows the trimmed setting, which is also the baseline used later to detect a
            // change of working folder.
            txtRepTravail.Text = _repTravailOld;

            //Affichage du textBox répertoire de sauvegarde qu'en cas d'authorisation 
            //La valeur n'est pas obligatoire lors du premier démarrage
            //lorsque les valeurs sont obligatoires une exception sera levée au bout du code            
            if (ParamRepertoire.GererRepSauvegarde)
            {
                //La valeur n'est pas obligatoire lors du premier démarrage
                //lorsque les valeurs sont obligatoires une exception sera levée au bout du code
                _repSauvegardeOld = Properties.Settings.Default.RepertoireSauvegarde.Trim();
                txtRepSauvegarde.Text = _repSauvegardeOld;
            }
            else
            {
                // With backup folders not managed, the stored value is blanked and
                // _repSauvegardeOld stays "", so no earlier backup path is shown or compared.
                Properties.Settings.Default.RepertoireSauvegarde = "";
            }
            // Masquer la zone de saisie des sauvegardes si elle n'est pas gérée
            txtRepSauvegarde.Visible = ParamRepertoire.GererRepSauvegarde;
            // The whole backup row (box, button, label) is shown or hidden as one group by the
            // same flag.
            btnRepSauvegarde.Visible = ParamRepertoire.GererRepSauvegarde;
            lblRepSauvegarde.Visible = ParamRepertoire.GererRepSauvegarde;            
        }
        #endregion


        #region Gestionnaires d'événements pour le control

        /// <summary>
        /// Action d'enregistrement des paramétres.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEnreg_Click(object sender, EventArgs e)
        {
            // Every exit, including the early returns after a message, passes through the finally
            // block that restores the cursor.
            try
            {
                // The baseline is reloaded from the saved setting on each click, replacing any
                // value ModifierRepTravail set during an earlier click.
                _repTravailOld = Properties.Settings.Default.RepertoireTravail.Trim();                
                Cursor.Current = Cursors.WaitCursor;

                //  Effacer les caractéres backSlash à la fin 
                //  pour ajouter par la suite dans la méthode d'enregistrement.

                txtRepTravail.Text = txtRepTravail.Text.Trim().TrimEnd('\\');
                // Trailing backslashes are stripped so the empty and drive checks see the bare
                // path, e.g. "  D:\Data\\  " becomes "D:\Data" and "\" becomes "", which triggers
                // the empty-path message.
                txtRepSauvegarde.Text = txtRepSauvegarde.Text.Trim().TrimEnd('\\');

                //Vérifier si la contenu de la textBox n'est pas vide.
                if (string.IsNullOrEmpty(txtRepTravail.Text))
                {
                    // Nothing is saved or moved when the working path is empty.
                    MessageBox.Show("Vous devez saisir un répertoire valide  OU  cliquer sur le bouton  (...) pour choisir un répertoire. "
                                    , "Paramétrage", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }                

                // Vérification si le répertoire est sur un lecteur différent de G et D 
                if (txtRepTravail.Text.IndexOf("G:\\") != 0 &&
                    !txtRepTravail.Text.StartsWith("D:\\"))
                {
                    // Only paths starting with "G:\" or "D:\" pass, using case-sensitive
                    // comparisons. A drive root such as "D:\" was already trimmed to "D:" and is
                    // rejected, and so is "d:\Data".
                    MessageBox.Show("Répertoire non autorisé, Veuillez vérifier ce paramétrage.",
                        "Paramétrage", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                // vérifier si le répertoire de sauvegarde n'est pas vide en cas de besoin
                if (ParamRepertoire.GererRepSauvegarde && string.IsNullOrEmpty(txtRepSauvegarde.Text))
                {
                    // With backup management on, an empty backup box ends the click here with the
                    // empty-path message and no save.
                    MessageBox.Show("Vous devez saisir un répertoire valide  OU  cliquer sur le bouton  (...) pour choisir un répertoire. "
                                    , "Paramétrage", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
     

                /************** vérifier si les répertoires sont différents de l'ancienne valeur saisie *******************/

                // ajouter le caractère backslash à la fin

                txtRepTravail.Text = txtRepTravail.Text.Trim().TrimEnd('\\') + "\\";
                // Exactly one backslash is re-added, e.g. "D:\Data" becomes "D:\Data\". This lets
                // ModifierRepTravail build a file path by plain concatenation. When backups are
                // unmanaged, the empty backup box becomes "\".
                txtRepSauvegarde.Text = txtRepSauvegarde.Text.Trim().TrimEnd('\\') + "\\";

                // Because an unmanaged backup box now holds "\" and its baseline is "", this test
                // is then always true. ModifierRepTravail still does its own comparison before
                // moving anything.
                if (txtRepTravail.Text != _repTravailOld || txtRepSauvegarde.Text != _repSauvegardeOld)
                {
                    // Changement de répertoires depuis l'ancienne valeur.
                    // When a step is not applied (user declines creation, creation or saving fails),
                    // the flow stops here: the window stays open and MethodeDelegEnregistrer is
                    // not called.
                    if (!ModifierRepTravail())
                        return;
                    if (ParamRepertoire.GererRepSauvegarde)
                    {
                        // vérification de l'authorisation et l'existance du répertoire
                        if (!ModifierRepSauvegarde())
                            return;
                    }
                }

                // fermer la fenêtre de paramétrage
                ParamRepertoire.MethodeDelegEnregistrer();
            }
            catch (Exception ex)
            {
                // Any exception from the two Modifier methods or the delegate lands here, so
                // MethodeDelegEnregistrer is skipped when a step throws.
                MessageBox.Show(ex.Message, "Paramétrage répertoires"
                    , MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }


        /// <summary>
        /// Effectuer la modification vers le nouveau répertoire 
        /// après avoir transférer les fichiers depuis l'ancien répertoire.
        /// </summary>
        private bool ModifierRepTravail()
        {
            // The target must exist or be created, and an existing one must pass
            // VerifAuthorisationRep. Then, only if the path changed, the folder is either adopted
            // as it is (marker file present) or filled by copying from the old folder, and saved.
            try
            {
                //vérifier si le répertoire existe et si il peut être utilisé.
                if (!Directory.Exists(txtRepTravail.Text))
                {
                    // Declining creation returns false without saving. A folder created here continues
                    // to the change check without the VerifAuthorisationRep call, which runs only
                    // for folders that already existed.
                    if (MessageBox.Show("Répertoire inexistant, Voulez vous le créer ?"
                        , "Paramétrage", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                    {
                        try
                        {
                            Directory.CreateDirectory(txtRepTravail.Text);
                        }
                        catch (Exception)
                        {
                            // Creation errors are caught locally and turned into a message. The
                            // backup folder's creation, by contrast, lets the exception reach
                            // btnEnreg_Click.
                            MessageBox.Show("Erreur lors de la création du répertoire, Veuillez saisir un répertoire valide pour continuer."
                                , "Paramétrage", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }

                }
                else if (!ParamRepertoire.VerifAuthorisationRep(txtRepTravail.Text))
                {//vérifier si le répertoire est autorisé s'il existe.
                    // The detail text with the path is passed as the format argument to the
                    // resource message MSG_DIRECTORY_NOT_AUTORISED.
                    throw new Exception(string.Format(Message.MSG_DIRECTORY_NOT_AUTORISED,
                        "Le répertoire que vous avez saisi --> \n  " + txtRepTravail.Text + "\n N'est pas autorisé "));
                }

                // When the path equals the baseline, nothing is copied or saved for the working
                // folder.
                if (txtRepTravail.Text != _repTravailOld)
                {//vérifier s'il ya un changement dans les valeurs.

                    // Changement du répertoire vers un nouveau répertoire.
                    // Vérifier si le nouveau répertoire contient des fichiers de travail pour succéder :

                    // Vérifier si un des fichiers de travail existe dans le nouveau répertoire pour succéder à l'utilisation.
                    // puis enregistrer le répertoire de travail dans les settings
                    if (File.Exists(txtRepTravail.Text + ParamRepertoire.FichierVerifPresence))
                    {
                        // Finding ParamRepertoire.FichierVerifPresence in the new folder means it
                        // is used as it is: only the working path is passed for saving and no
                        // files are copied.
                        if (!ParamRepertoire.SaveParamRepertoire(txtRepTravail.Text, null,null))
                        {
                            MessageBox.Show("Erreur lors de l'enregistrement des paramétres. Veuillez vérifier les droits d'accés", "Paramétrage répertoires", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }

                        MessageBox.Show("                                         Enregistrement correcte   \n       Veuillez redémarrer votre application  pour utiliser  les nouveaux répertoires de travail."
                            , "Paramétrage", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                    }
                    else
                    {
                        // Copier les fichiers de travail et les autres fichiers tels que le fichier de configuration 
                        //depuis l'ancien emplacement vers le nouveau emplacement.
                        ParamRepertoire.CopierVersRepertoire(_repTravailOld, txtRepTravail.Text);

                        //enregistrer le répertoire dans les settings                    
                        if (!ParamRepertoire.SaveParamRepertoire(txtRepTravail.Text,null,null))
                        {
                            // The copy from _repTravailOld has already run, so files sit in the
                            // new folder even when this save failure is reported.
                            MessageBox.Show("Erreur lors de l'enregistrement des paramétres. Veuillez vérifier les droits d'accés", "Paramétrage répertoires", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }

                        MessageBox.Show("                                             Enregistrement correcte   \n  Les fichiers de travail ont été transféré vers le nouveau répertoire. Veuillez redémarrer votre application  pour utiliser  les nouveaux répertoires de travail."
                            , "Paramétrage", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        // The baseline follows the new path only in the copying branch.
                        // btnEnreg_Click reloads it from settings on the next click anyway.
                        _repTravailOld = txtRepTravail.Text;                        
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Re-thrown so btnEnreg_Click shows the message and skips the closing delegate.
                throw ex;
            }
        }


        /// <summary>
        /// Effectuer la modification vers le nouveau répertoire 
        /// après avoir transférer les fichiers depuis l'ancien répertoire.
        /// </summary>
        private bool ModifierRepSauvegarde()
        {
            // Runs whenever either path differs from its baseline, so an unchanged backup folder
            // is saved again and its confirmation shown when only the working folder changed.
            try
            {
                //vérifier si le répertoire existe et si il peut être utilisé.
                if (!Directory.Exists(txtRepSauvegarde.Text))
                {
                    if (MessageBox.Show("Répertoire inexistant, Voulez vous le créer ?"
                            , "Paramétrage", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                    {
                        // Unlike the working folder, a creation failure here is not caught locally
                        // and ends the whole save with btnEnreg_Click's error message.
                        Directory.CreateDirectory(txtRepSauvegarde.Text);
                    }
                    else
                    {
                        return false;
                    }

                }
                else if (!ParamRepertoire.VerifAuthorisationRep(txtRepSauvegarde.Text))
                {//vérifier si le répertoire est autorisé s'il existe.
                    // Raised only for an existing folder that fails VerifAuthorisationRep; a
                    // folder just created skips this check.
                    throw new Exception(string.Format(Message.MSG_DIRECTORY_NOT_AUTORISED,
                        "Le répertoire que vous avez saisi --> \n" + txtRepSauvegarde.Text + "\n N'est pas autorisé "));
                }

                // Enregistrer le répertoire dans les paramétres
                if (!ParamRepertoire.SaveParamRepertoire(null, txtRepSauvegarde.Text,null))
                {
                    // Only the backup path is passed for saving; the working path and the third
                    // argument are null.
                    MessageBox.Show("Erreur lors de l'enregistrement des paramétres. Veuillez vérifier les droits d'accés", "Paramétrage répertoires", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                MessageBox.Show("                                             Enregistrement correcte   \n  Répertoires de sauvegardes mis à jour. Veuillez redémarrer votre application"
                    , "Paramétrage", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            
        }


        /// <summary>
        /// Action pour choisir le répertoire de travail 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRepTravail_Click(object sender, EventArgs e)
        {
            try
            {
                using (FolderBrowserDialog fldDial = new FolderBrowserDialog())
                {
                    // Cancelling the dialog leaves the box unchanged.
                    if (fldDial.ShowDialog() == DialogResult.OK)
                    {
                        // vérifier si le répertoire choisit est autorisé avant d'afficher la valeur choisit.
                        if (ParamRepertoire.VerifAuthorisationRep(fldDial.SelectedPath))
                        {
                            // The chosen path is shown as the dialog returns it. Backslash cleanup and
                            // the G:/D: drive rule apply only on save, so a permitted folder on
                            // another drive is accepted here but rejected at save.
                            txtRepTravail.Text = fldDial.SelectedPath;                        
                        }
                        else
                        {
                            // Thrown inside the try so the catch below shows the message and the box
                            // keeps its previous value.
                            throw new Exception(Message.MSG_DIRECTORY_NOT_AUTORISED);
                        }
                    }
                }
            }
            catch (Exception ex)
            {                
                MessageBox.Show(ex.Message, "Paramétrage", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }            
        }
             

        /// <summary>
        /// Action pour choisir le répertoire de Sauvegarde 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRepSauvegarde_Click(object sender, EventArgs e)
        {
            try
            {
                using (FolderBrowserDialog fldDial = new FolderBrowserDialog())
                {
                    if (fldDial.ShowDialog() == DialogResult.OK)
                    {
                        // vérifier si le répertoire choisit est autorisé avant d'afficher la valeur choisit.
                        if (ParamRepertoire.VerifAuthorisationRep(fldDial.SelectedPath))
                        {
                            // Same rule as the working folder: the backup path is shown only after
                            // VerifAuthorisationRep accepts it.
                            txtRepSauvegarde.Text = fldDial.SelectedPath;
                        }
                        else
                        {
                            throw new Exception(Message.MSG_DIRECTORY_NOT_AUTORISED);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A refused backup folder is reported here and the backup box keeps its earlier
                // text.
                MessageBox.Show(ex.Message, "Paramétrage", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion
    }
}
