using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Quatevia.Commun.ParametrageRepertoire
{
    partial class ucParamRep
    {
        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnRepSauvegarde = new System.Windows.Forms.Button();
            this.btnRepTravail = new System.Windows.Forms.Button();
            this.txtRepTravail = new System.Windows.Forms.TextBox();
            this.lblRepTravail = new System.Windows.Forms.Label();
            this.lblRepSauvegarde = new System.Windows.Forms.Label();
            this.txtRepSauvegarde = new System.Windows.Forms.TextBox();
            this.btnEnreg = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnRepSauvegarde
            // 
            this.btnRepSauvegarde.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRepSauvegarde.Location = new System.Drawing.Point(594, 34);
            this.btnRepSauvegarde.Name = "btnRepSauvegarde";
            this.btnRepSauvegarde.Size = new System.Drawing.Size(31, 20);
            this.btnRepSauvegarde.TabIndex = 18;
            this.btnRepSauvegarde.Text = "...";
            this.btnRepSauvegarde.UseVisualStyleBackColor = true;
            this.btnRepSauvegarde.Click += new System.EventHandler(this.btnRepSauvegarde_Click);
            // 
            // btnRepTravail
            // 
            this.btnRepTravail.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRepTravail.Location = new System.Drawing.Point(594, 3);
            this.btnRepTravail.Name = "btnRepTravail";
            this.btnRepTravail.Size = new System.Drawing.Size(31, 20);
            this.btnRepTravail.TabIndex = 15;
            this.btnRepTravail.Text = "...";
            this.btnRepTravail.UseVisualStyleBackColor = true;
            this.btnRepTravail.Click += new System.EventHandler(this.btnRepTravail_Click);
            // 
            // txtRepTravail
            // 
            this.txtRepTravail.Location = new System.Drawing.Point(131, 3);
            this.txtRepTravail.Name = "txtRepTravail";
            this.txtRepTravail.Size = new System.Drawing.Size(461, 20);
            this.txtRepTravail.TabIndex = 14;
            // 
            // lblRepTravail
            // 
            this.lblRepTravail.AutoSize = true;
            this.lblRepTravail.Location = new System.Drawing.Point(-3, 7);
            this.lblRepTravail.Name = "lblRepTravail";
            this.lblRepTravail.Size = new System.Drawing.Size(123, 13);
            this.lblRepTravail.TabIndex = 13;
            this.lblRepTravail.Text = "Rép. fichiers de travail";
            // 
            // lblRepSauvegarde
            // 
            this.lblRepSauvegarde.AutoSize = true;
            this.lblRepSauvegarde.Location = new System.Drawing.Point(-3, 37);
            this.lblRepSauvegarde.Name = "lblRepSauvegarde";
            this.lblRepSauvegarde.Size = new System.Drawing.Size(99, 13);
            this.lblRepSauvegarde.TabIndex = 16;
            this.lblRepSauvegarde.Text = "Rép. Sauvegardes";
            // 
            // txtRepSauvegarde
            // 
            this.txtRepSauvegarde.Location = new System.Drawing.Point(131, 34);
            this.txtRepSauvegarde.Name = "txtRepSauvegarde";
            this.txtRepSauvegarde.Size = new System.Drawing.Size(461, 20);
            this.txtRepSauvegarde.TabIndex = 17;
            // 
            // btnEnreg
            // 
            this.btnEnreg.Location = new System.Drawing.Point(527, 57);
            this.btnEnreg.Name = "btnEnreg";
            this.btnEnreg.Size = new System.Drawing.Size(98, 23);
            this.btnEnreg.TabIndex = 19;
            this.btnEnreg.Text = "Enregistrer";
            this.btnEnreg.UseVisualStyleBackColor = true;
            this.btnEnreg.Click += new System.EventHandler(this.btnEnreg_Click);
            // 
            // ucParamRep
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.btnEnreg);
            this.Controls.Add(this.btnRepSauvegarde);
            this.Controls.Add(this.btnRepTravail);
            this.Controls.Add(this.txtRepTravail);
            this.Controls.Add(this.lblRepTravail);
            this.Controls.Add(this.lblRepSauvegarde);
            this.Controls.Add(this.txtRepSauvegarde);
            this.Name = "ucParamRep";
            this.Size = new System.Drawing.Size(626, 83);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Button btnRepSauvegarde;
        private Button btnRepTravail;
        private TextBox txtRepTravail;
        private Label lblRepTravail;
        private Label lblRepSauvegarde;
        private TextBox txtRepSauvegarde;
        private Button btnEnreg;

    }
}
