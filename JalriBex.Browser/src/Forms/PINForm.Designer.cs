using System;
using System.ComponentModel;
using System.Windows.Forms;
using JalriBex.Browser.Properties;

namespace JalriBex.Browser.Forms
{
    partial class PINForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.labelCaption = new Label();
            this.txtBox_PIN = new TextBox();
            this.labelWrong = new Label();
            this.timerLabel = new Timer(this.components);
            this.picBox_OK = new PictureBox();
            this.picBox_Cancel = new PictureBox();
            ((ISupportInitialize)(this.picBox_OK)).BeginInit();
            ((ISupportInitialize)(this.picBox_Cancel)).BeginInit();
            this.SuspendLayout();
            // 
            // labelCaption
            // 
            this.labelCaption.AutoSize = true;
            this.labelCaption.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelCaption.Location = new System.Drawing.Point(37, 27);
            this.labelCaption.Margin = new Padding(5, 0, 5, 0);
            this.labelCaption.Name = "labelCaption";
            this.labelCaption.Size = new System.Drawing.Size(115, 16);
            this.labelCaption.TabIndex = 0;
            this.labelCaption.Text = "PIN code, please";
            //
            // txtBox_PIN
            //
            this.txtBox_PIN.BorderStyle = BorderStyle.None;
            this.txtBox_PIN.Font = new System.Drawing.Font("Arial", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.txtBox_PIN.Location = new System.Drawing.Point(40, 55);
            this.txtBox_PIN.Margin = new Padding(5, 6, 5, 6);
            this.txtBox_PIN.Name = "txtBox_PIN";
            this.txtBox_PIN.PasswordChar = '*';
            this.txtBox_PIN.ShortcutsEnabled = false;
            this.txtBox_PIN.Size = new System.Drawing.Size(112, 23);
            this.txtBox_PIN.TabIndex = 1;
            this.txtBox_PIN.KeyUp += new KeyEventHandler(this.txtBox_PIN_KeyUp);
            //
            //  labelWrong
            //
            this.labelWrong.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.labelWrong.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelWrong.ForeColor = System.Drawing.Color.DarkRed;
            this.labelWrong.Location = new System.Drawing.Point(160, 55);
            this.labelWrong.Name = "labelWrong";
            this.labelWrong.Size = new System.Drawing.Size(93, 21);
            this.labelWrong.TabIndex = 4;
            this.labelWrong.Text = "Invalid PIN";
            this.labelWrong.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelWrong.Visible = false;
            //
            // timerLabel
            //
            this.timerLabel.Interval = 1700;
            this.timerLabel.Tick += new System.EventHandler(this.timerLabel_Tick);
            // 
            // picBox_OK
            // 
            this.picBox_OK.BackColor = System.Drawing.Color.Transparent;
            this.picBox_OK.BackgroundImage = Properties.Resources.Batton_OK_passiv;
            this.picBox_OK.BackgroundImageLayout = ImageLayout.Center;
            this.picBox_OK.InitialImage = Properties.Resources.Batton_OK_passiv;
            this.picBox_OK.Location = new System.Drawing.Point(31, 98);
            this.picBox_OK.Name = "picBox_OK";
            this.picBox_OK.Padding = new Padding(0, 2, 0, 0);
            this.picBox_OK.Size = new System.Drawing.Size(91, 30);
            this.picBox_OK.TabIndex = 5;
            this.picBox_OK.TabStop = false;
            this.picBox_OK.Click += new EventHandler(this.btnOK_Click);
            this.picBox_OK.MouseDown += new MouseEventHandler(this.button_MouseDown);
            this.picBox_OK.MouseEnter += new EventHandler(this.button_MouseEnter);
            this.picBox_OK.MouseLeave += new EventHandler(this.button_MouseLeave);
            this.picBox_OK.MouseUp += new MouseEventHandler(this.button_MouseUp);
            // 
            // picBox_Cancel
            // 
            this.picBox_Cancel.BackColor = System.Drawing.Color.Transparent;
            this.picBox_Cancel.BackgroundImage = Properties.Resources.Batton_Cancel_passiv;
            this.picBox_Cancel.BackgroundImageLayout = ImageLayout.Center;
            this.picBox_Cancel.InitialImage = Properties.Resources.Batton_Cancel_passiv;
            this.picBox_Cancel.Location = new System.Drawing.Point(136, 98);
            this.picBox_Cancel.Name = "picBox_Cancel";
            this.picBox_Cancel.Padding = new Padding(0, 2, 0, 0);
            this.picBox_Cancel.Size = new System.Drawing.Size(91, 30);
            this.picBox_Cancel.TabIndex = 6;
            this.picBox_Cancel.TabStop = false;
            this.picBox_Cancel.Click += new EventHandler(this.btnCancel_Click);
            this.picBox_Cancel.MouseDown += new MouseEventHandler(this.button_MouseDown);
            this.picBox_Cancel.MouseEnter += new EventHandler(this.button_MouseEnter);
            this.picBox_Cancel.MouseLeave += new EventHandler(this.button_MouseLeave);
            this.picBox_Cancel.MouseUp += new MouseEventHandler(this.button_MouseUp);
            // 
            // PINForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.BackgroundImage = Properties.Resources.PIN_dialog_red_corners_2;
            this.ClientSize = new System.Drawing.Size(261, 147);
            this.ControlBox = false;
            this.Controls.Add(this.picBox_Cancel);
            this.Controls.Add(this.picBox_OK);
            this.Controls.Add(this.labelWrong);
            this.Controls.Add(this.txtBox_PIN);
            this.Controls.Add(this.labelCaption);
            this.Font = new System.Drawing.Font("Arial Narrow", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new Padding(5, 6, 5, 6);
            this.Name = "PINForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "PINForm";
            this.FormClosing += new FormClosingEventHandler(this.PINForm_FormClosing);
            ((ISupportInitialize)(this.picBox_OK)).EndInit();
            ((ISupportInitialize)(this.picBox_Cancel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        
        private Label labelCaption;
        private TextBox txtBox_PIN;
        private Label labelWrong;
        private Timer timerLabel;
        private PictureBox picBox_OK;
        private PictureBox picBox_Cancel;
    }
}
