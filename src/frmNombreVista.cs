/*
 * Asks the user for a view name and returns it to the caller as a blocking call. muestraDialogo
 * shows the form modelessly, starts a background worker that sleeps until evento leaves -1, and
 * meanwhile pumps UI messages so the buttons and text box respond. Aceptar sets evento to 1, while
 * Cancelar or closing the window sets it to 0 and empties the text. The text at that point is
 * returned, so an empty string means cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace Vistas
{
	public class frmNombreVista : System.Windows.Forms.Form
	{
		// -1 = no ha contestado
		//  0 = cancelar
		//  1 = aceptar
		public int evento;

		private System.Windows.Forms.TextBox txtNombreVista;
		private System.Windows.Forms.Button btnAceptar;
		private System.Windows.Forms.Button btnCancelar;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.BackgroundWorker bkwEsperaEvento;
		private System.ComponentModel.IContainer components = null;

		public frmNombreVista()
		{
            evento = -1;
			InitializeComponent();
		}

		public static string muestraDialogo(string aNombre)
		{
			frmNombreVista frm = new frmNombreVista();
			frm.txtNombreVista.Text = aNombre;
            frm.Show();
			frm.BringToFront();
			frm.bkwEsperaEvento.RunWorkerAsync();
			// Polls every 50 ms; DoEvents lets the button and closing handlers run on this thread
			// while it waits.
			while (frm.bkwEsperaEvento.IsBusy)
			{
				System.Threading.Thread.Sleep(50);
				Application.DoEvents();
			}

			string ret = frm.txtNombreVista.Text;
			frm.Close();
			return ret;
		}

		private void bkwEsperaEvento_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			while(evento == -1)
			{
				System.Threading.Thread.Sleep(100);
			}
		}

		private void btnAceptar_Click(object sender, System.EventArgs e)
		{
			if(txtNombreVista.Text.Trim() == "")
			{
				MessageBox.Show("El nombre de la vista es obligatorio", "Información");
				txtNombreVista.Focus();
			}
			else
				evento = 1;

		}

		private void frmNombreVista_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// Closing before any answer counts as cancel but keeps the form open; the later close
			// from muestraDialogo succeeds because evento is no longer -1.
			if(evento == -1)
			{
				evento = 0;
				txtNombreVista.Text = "";
				e.Cancel = true;
			}
		}

		private void btnCancelar_Click(object sender, System.EventArgs e)
		{
			evento = 0;
			txtNombreVista.Text = "";
		}

		private void txtNombreVista_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter goes through the same empty-name check as the Aceptar button.
			if (e.KeyChar == (char)Keys.Enter)
				btnAceptar_Click(this, null);
		}

		private void txtNombreVista_TextChanged(object sender, System.EventArgs e)
		{
			if(txtNombreVista.Text.Trim() == "")
			{
				btnAceptar.Enabled = false;
			}
			else
			{
				btnAceptar.Enabled = true;
			}

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmNombreVista));
			this.txtNombreVista = new System.Windows.Forms.TextBox();
			this.btnAceptar = new System.Windows.Forms.Button();
			this.btnCancelar = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.bkwEsperaEvento = new System.ComponentModel.BackgroundWorker();
			this.SuspendLayout();
			// 
			// txtNombreVista
			// 
			this.txtNombreVista.Location = new System.Drawing.Point(117, 24);
			this.txtNombreVista.MaxLength = 30;
			this.txtNombreVista.Name = "txtNombreVista";
			this.txtNombreVista.Size = new System.Drawing.Size(166, 20);
			this.txtNombreVista.TabIndex = 0;
			this.txtNombreVista.TextChanged += new System.EventHandler(this.txtNombreVista_TextChanged);
			this.txtNombreVista.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtNombreVista_KeyPress);
			// 
			// btnAceptar
			// 
			this.btnAceptar.Enabled = false;
			this.btnAceptar.Location = new System.Drawing.Point(117, 65);
			this.btnAceptar.Name = "btnAceptar";
			this.btnAceptar.Size = new System.Drawing.Size(75, 23);
			this.btnAceptar.TabIndex = 1;
			this.btnAceptar.Text = "Aceptar";
			this.btnAceptar.UseVisualStyleBackColor = true;
			this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
			// 
			// btnCancelar
			// 
			this.btnCancelar.Location = new System.Drawing.Point(208, 65);
			this.btnCancelar.Name = "btnCancelar";
			this.btnCancelar.Size = new System.Drawing.Size(75, 23);
			this.btnCancelar.TabIndex = 2;
			this.btnCancelar.Text = "Cancelar";
			this.btnCancelar.UseVisualStyleBackColor = true;
			this.btnCancelar.Click += new System.EventHandler(this.btnCancelar_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 27);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(99, 13);
			this.label1.TabIndex = 3;
			this.label1.Text = "Nombre de la Vista:";
			// 
			// bkwEsperaEvento
			// 
			this.bkwEsperaEvento.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bkwEsperaEvento_DoWork);
			// 
			// frmNombreVista
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(298, 101);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnCancelar);
			this.Controls.Add(this.btnAceptar);
			this.Controls.Add(this.txtNombreVista);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmNombreVista";
			this.Opacity = 0.99;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Vista";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmNombreVista_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

	}
}
