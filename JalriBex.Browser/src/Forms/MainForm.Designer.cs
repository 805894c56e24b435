namespace JalriBex.Browser.Forms
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.browserPanel = new System.Windows.Forms.Panel();
            this.imgList_MODE = new System.Windows.Forms.ImageList(this.components);
            this.imgList_BACK = new System.Windows.Forms.ImageList(this.components);
            this.imgList_HOME = new System.Windows.Forms.ImageList(this.components);
            this.timerBlocked = new System.Windows.Forms.Timer(this.components);
            this.buttonPanel = new System.Windows.Forms.Panel();
            this.alerterBox = new System.Windows.Forms.PictureBox();
            this.loaderBox = new System.Windows.Forms.PictureBox();
            this.titleLabel = new System.Windows.Forms.Label();
            this.picBox_HOME = new System.Windows.Forms.PictureBox();
            this.picBox_BACK = new System.Windows.Forms.PictureBox();
            this.picBox_MODE = new System.Windows.Forms.PictureBox();
            this.buttonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.alerterBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.loaderBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_HOME)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_BACK)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_MODE)).BeginInit();
            this.SuspendLayout();
            // 
            // browserPanel
            // 
            this.browserPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.browserPanel.Location = new System.Drawing.Point(0, 47);
            this.browserPanel.Name = "browserPanel";
            this.browserPanel.Size = new System.Drawing.Size(783, 515);
            this.browserPanel.TabIndex = 1;
            this.browserPanel.HandleCreated += new System.EventHandler(this.browserPanel_HandleCreated);
            this.browserPanel.Resize += new System.EventHandler(this.browserPanel_Resize);
            // 
            // imgList_MODE
            // 
            this.imgList_MODE.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList_MODE.ImageStream")));
            this.imgList_MODE.TransparentColor = System.Drawing.SystemColors.ButtonFace;
            this.imgList_MODE.Images.SetKeyName(0, "KIDSmode_Passiv.png");
            this.imgList_MODE.Images.SetKeyName(1, "KIDSmode_Navedenie.png");
            this.imgList_MODE.Images.SetKeyName(2, "KIDSmode_Nazhatie.png");
            this.imgList_MODE.Images.SetKeyName(3, "PARENTSmode_Passiv.png");
            this.imgList_MODE.Images.SetKeyName(4, "PARENTSmode_Navedenie.png");
            this.imgList_MODE.Images.SetKeyName(5, "PARENTSmode_Nazhatie.png");
            this.imgList_MODE.Images.SetKeyName(6, "kid_button_small.png");
            // 
            // imgList_BACK
            // 
            this.imgList_BACK.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList_BACK.ImageStream")));
            this.imgList_BACK.TransparentColor = System.Drawing.SystemColors.ButtonFace;
            this.imgList_BACK.Images.SetKeyName(0, "BACK_Passiv.png");
            this.imgList_BACK.Images.SetKeyName(1, "BACK_Navedenie.png");
            this.imgList_BACK.Images.SetKeyName(2, "BACK_Nazhatie.png");
            // 
            // imgList_HOME
            // 
            this.imgList_HOME.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList_HOME.ImageStream")));
            this.imgList_HOME.TransparentColor = System.Drawing.Color.Transparent;
            this.imgList_HOME.Images.SetKeyName(0, "HOME_Passiv.png");
            this.imgList_HOME.Images.SetKeyName(1, "HOME_Navedenie.png");
            this.imgList_HOME.Images.SetKeyName(2, "HOME_Nazhatie.png");
            // 
            // timerBlocked
            // 
            this.timerBlocked.Interval = 75;
            this.timerBlocked.Tick += new System.EventHandler(this.timerBlocked_Tick);
            // 
            // buttonPanel
            // 
            this.buttonPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonPanel.BackColor = System.Drawing.SystemColors.MenuHighlight;
            this.buttonPanel.BackgroundImage = global::JalriBex.Browser.Properties.Resources.Plashka_nottransparent;
            this.buttonPanel.Controls.Add(this.alerterBox);
            this.buttonPanel.Controls.Add(this.loaderBox);
            this.buttonPanel.Controls.Add(this.titleLabel);
            this.buttonPanel.Controls.Add(this.picBox_HOME);
            this.buttonPanel.Controls.Add(this.picBox_BACK);
            this.buttonPanel.Controls.Add(this.picBox_MODE);
            this.buttonPanel.Location = new System.Drawing.Point(0, 0);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(784, 48);
            this.buttonPanel.TabIndex = 3;
            // 
            // alerterBox
            // 
            this.alerterBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.alerterBox.BackColor = System.Drawing.Color.Transparent;
            this.alerterBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.alerterBox.Image = global::JalriBex.Browser.Properties.Resources.stop2;
            this.alerterBox.InitialImage = null;
            this.alerterBox.Location = new System.Drawing.Point(468, 5);
            this.alerterBox.Name = "alerterBox";
            this.alerterBox.Size = new System.Drawing.Size(60, 38);
            this.alerterBox.TabIndex = 9;
            this.alerterBox.TabStop = false;
            this.alerterBox.Visible = false;
            // 
            // loaderBox
            // 
            this.loaderBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.loaderBox.BackColor = System.Drawing.Color.Transparent;
            this.loaderBox.BackgroundImage = global::JalriBex.Browser.Properties.Resources.LoaderBackground2;
            this.loaderBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.loaderBox.Image = global::JalriBex.Browser.Properties.Resources.loader2;
            this.loaderBox.Location = new System.Drawing.Point(279, 0);
            this.loaderBox.Name = "loaderBox";
            this.loaderBox.Size = new System.Drawing.Size(42, 48);
            this.loaderBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.loaderBox.TabIndex = 0;
            this.loaderBox.TabStop = false;
            this.loaderBox.Visible = false;
            // 
            // titleLabel
            // 
            this.titleLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.titleLabel.AutoEllipsis = true;
            this.titleLabel.AutoSize = true;
            this.titleLabel.BackColor = System.Drawing.Color.Transparent;
            this.titleLabel.Font = new System.Drawing.Font("Arial", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.titleLabel.ForeColor = System.Drawing.Color.Black;
            this.titleLabel.Location = new System.Drawing.Point(321, 12);
            this.titleLabel.MinimumSize = new System.Drawing.Size(50, 0);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(140, 24);
            this.titleLabel.TabIndex = 8;
            this.titleLabel.Tag = "0";
            this.titleLabel.Text = "JalriBex";
            this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // picBox_HOME
            // 
            this.picBox_HOME.BackColor = System.Drawing.Color.Transparent;
            this.picBox_HOME.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picBox_HOME.Image = ((System.Drawing.Image)(resources.GetObject("picBox_HOME.Image")));
            this.picBox_HOME.InitialImage = null;
            this.picBox_HOME.Location = new System.Drawing.Point(50, 4);
            this.picBox_HOME.Name = "picBox_HOME";
            this.picBox_HOME.Size = new System.Drawing.Size(37, 38);
            this.picBox_HOME.TabIndex = 5;
            this.picBox_HOME.TabStop = false;
            this.picBox_HOME.Click += new System.EventHandler(this.btHome_Click);
            this.picBox_HOME.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.picBox_HOME.MouseEnter += new System.EventHandler(this.button_MouseEnter);
            this.picBox_HOME.MouseLeave += new System.EventHandler(this.button_MouseLeave);
            this.picBox_HOME.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            // 
            // picBox_BACK
            // 
            this.picBox_BACK.BackColor = System.Drawing.Color.Transparent;
            this.picBox_BACK.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picBox_BACK.Image = ((System.Drawing.Image)(resources.GetObject("picBox_BACK.Image")));
            this.picBox_BACK.InitialImage = ((System.Drawing.Image)(resources.GetObject("picBox_BACK.InitialImage")));
            this.picBox_BACK.Location = new System.Drawing.Point(7, 4);
            this.picBox_BACK.Name = "picBox_BACK";
            this.picBox_BACK.Size = new System.Drawing.Size(37, 38);
            this.picBox_BACK.TabIndex = 4;
            this.picBox_BACK.TabStop = false;
            this.picBox_BACK.Click += new System.EventHandler(this.btnBack_Click);
            this.picBox_BACK.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.picBox_BACK.MouseEnter += new System.EventHandler(this.button_MouseEnter);
            this.picBox_BACK.MouseLeave += new System.EventHandler(this.button_MouseLeave);
            this.picBox_BACK.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            // 
            // picBox_MODE
            // 
            this.picBox_MODE.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picBox_MODE.BackColor = System.Drawing.Color.Transparent;
            this.picBox_MODE.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picBox_MODE.Enabled = false;
            this.picBox_MODE.Image = ((System.Drawing.Image)(resources.GetObject("picBox_MODE.Image")));
            this.picBox_MODE.InitialImage = ((System.Drawing.Image)(resources.GetObject("picBox_MODE.InitialImage")));
            this.picBox_MODE.Location = new System.Drawing.Point(740, 4);
            this.picBox_MODE.Name = "picBox_MODE";
            this.picBox_MODE.Size = new System.Drawing.Size(37, 38);
            this.picBox_MODE.TabIndex = 3;
            this.picBox_MODE.TabStop = false;
            this.picBox_MODE.Click += new System.EventHandler(this.btChangeMode_Click);
            this.picBox_MODE.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.picBox_MODE.MouseEnter += new System.EventHandler(this.button_MouseEnter);
            this.picBox_MODE.MouseLeave += new System.EventHandler(this.button_MouseLeave);
            this.picBox_MODE.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            // 
            // MainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(784, 562);
            this.Controls.Add(this.buttonPanel);
            this.Controls.Add(this.browserPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MainForm";
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.buttonPanel.ResumeLayout(false);
            this.buttonPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.alerterBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.loaderBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_HOME)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_BACK)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_MODE)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel browserPanel;
        private System.Windows.Forms.PictureBox loaderBox;
        private System.Windows.Forms.Panel buttonPanel;
        private System.Windows.Forms.ImageList imgList_MODE;
        private System.Windows.Forms.ImageList imgList_BACK;
        private System.Windows.Forms.ImageList imgList_HOME;
        private System.Windows.Forms.PictureBox picBox_MODE;
        private System.Windows.Forms.PictureBox picBox_BACK;
        private System.Windows.Forms.PictureBox picBox_HOME;
        private System.Windows.Forms.Timer timerBlocked;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.PictureBox alerterBox;
    }
}
