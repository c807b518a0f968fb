/*
 * Asks for the proxy user name and password when a request to the ePMSI or DATIM server is
 * answered 407 (GetInfoPMSI, GetSgnDatim). OK hands the credentials to the default web proxy, so
 * the request the caller sends again authenticates with it; Cancel (or closing the window) leaves
 * the proxy as it was and the caller gives up.
 */
using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace Quatevia.Common.ePmsiInfo
{
    /// <summary>
    /// Credential prompt whose only effect is on WebRequest.DefaultWebProxy; it returns nothing
    /// itself, so the caller reads DialogResult to know whether to send the request again.
    /// </summary>
    public class CheckForUpdatesProxyAuthenticationForm : Form
    {
        private Label lblUtilisateur;
        private Label lblMotDePasse;
        private TextBox txtUtilisateur;
        private TextBox txtMotDePasse;
        private Button btnOK;
        private Button btnAnnuler;

        public CheckForUpdatesProxyAuthenticationForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Donne l'identifiant et le mot de passe saisis au proxy par défaut ;
        /// DialogResult.OK ferme la fenêtre.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Runs on the Click event; the window closes only after this handler returns, so when
            // ShowDialog returns OK the proxy already holds these credentials. Empty boxes give
            // empty strings, not null.
            WebRequest.DefaultWebProxy.Credentials = new NetworkCredential(txtUtilisateur.Text, txtMotDePasse.Text);
        }

        private void InitializeComponent()
        {
            this.lblUtilisateur = new Label();
            this.lblMotDePasse = new Label();
            this.txtUtilisateur = new TextBox();
            this.txtMotDePasse = new TextBox();
            this.btnOK = new Button();
            this.btnAnnuler = new Button();
            this.SuspendLayout();
            // 
            // lblUtilisateur
            // 
            this.lblUtilisateur.AutoSize = true;
            this.lblUtilisateur.Location = new Point(12, 18);
            this.lblUtilisateur.Name = "lblUtilisateur";
            this.lblUtilisateur.Size = new Size(90, 13);
            this.lblUtilisateur.TabIndex = 0;
            this.lblUtilisateur.Text = "Nom d'utilisateur";
            // 
            // txtUtilisateur
            // 
            this.txtUtilisateur.Location = new Point(120, 15);
            this.txtUtilisateur.Name = "txtUtilisateur";
            this.txtUtilisateur.Size = new Size(200, 20);
            this.txtUtilisateur.TabIndex = 1;
            // 
            // lblMotDePasse
            // 
            this.lblMotDePasse.AutoSize = true;
            this.lblMotDePasse.Location = new Point(12, 48);
            this.lblMotDePasse.Name = "lblMotDePasse";
            this.lblMotDePasse.Size = new Size(71, 13);
            this.lblMotDePasse.TabIndex = 2;
            this.lblMotDePasse.Text = "Mot de passe";
            // 
            // txtMotDePasse
            // 
            this.txtMotDePasse.Location = new Point(120, 45);
            this.txtMotDePasse.Name = "txtMotDePasse";
            this.txtMotDePasse.PasswordChar = '*';
            this.txtMotDePasse.Size = new Size(200, 20);
            this.txtMotDePasse.TabIndex = 3;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(164, 80);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnAnnuler
            // 
            this.btnAnnuler.DialogResult = DialogResult.Cancel;
            this.btnAnnuler.Location = new Point(245, 80);
            this.btnAnnuler.Name = "btnAnnuler";
            this.btnAnnuler.Size = new Size(75, 23);
            this.btnAnnuler.TabIndex = 5;
            this.btnAnnuler.Text = "Annuler";
            this.btnAnnuler.UseVisualStyleBackColor = true;
            // 
            // CheckForUpdatesProxyAuthenticationForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnAnnuler;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(334, 115);
            this.Controls.Add(this.lblUtilisateur);
            this.Controls.Add(this.txtUtilisateur);
            this.Controls.Add(this.lblMotDePasse);
            this.Controls.Add(this.txtMotDePasse);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnAnnuler);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CheckForUpdatesProxyAuthenticationForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Authentification auprès du serveur proxy";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
