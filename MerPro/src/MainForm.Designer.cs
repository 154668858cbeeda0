namespace MerPro
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.ファイルToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.商品データフォルダを開くToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ツールの終了ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.設定ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.iD管理ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.オプション設定OToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.自動出品設定AToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ヘルプToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.バージョン情報AToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.comboAccount = new System.Windows.Forms.ComboBox();
            this.buttonLogin = new System.Windows.Forms.Button();
            this.labelAccount = new System.Windows.Forms.Label();
            this.comboFolder = new System.Windows.Forms.ComboBox();
            this.buttonItemAdd = new System.Windows.Forms.Button();
            this.buttonItemEdit = new System.Windows.Forms.Button();
            this.buttonItemDelete = new System.Windows.Forms.Button();
            this.buttonSellNow = new System.Windows.Forms.Button();
            this.buttonSellReserve = new System.Windows.Forms.Button();
            this.buttonSellingList = new System.Windows.Forms.Button();
            this.buttonDeleteItem = new System.Windows.Forms.Button();
            this.buttonExport = new System.Windows.Forms.Button();
            this.labelSuccessCaption = new System.Windows.Forms.Label();
            this.labelSuccess = new System.Windows.Forms.Label();
            this.labelErrorCaption = new System.Windows.Forms.Label();
            this.labelError = new System.Windows.Forms.Label();
            this.labelCompleteCaption = new System.Windows.Forms.Label();
            this.labelComplete = new System.Windows.Forms.Label();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.checkBoxAll1 = new System.Windows.Forms.CheckBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.columnSelected = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.columnImage = new System.Windows.Forms.DataGridViewImageColumn();
            this.column在庫 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnCategory = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.column出品結果 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnMessage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnBuyer = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker2 = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker5 = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            //
            // menuStrip1
            //
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.ファイルToolStripMenuItem, this.設定ToolStripMenuItem, this.ヘルプToolStripMenuItem });
            this.ファイルToolStripMenuItem.Text = "ファイル(&F)";
            this.ファイルToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.商品データフォルダを開くToolStripMenuItem, this.ツールの終了ToolStripMenuItem });
            this.商品データフォルダを開くToolStripMenuItem.Text = "商品データフォルダを開く";
            this.商品データフォルダを開くToolStripMenuItem.Click += new System.EventHandler(this.商品データフォルダを開くToolStripMenuItem_Click);
            this.ツールの終了ToolStripMenuItem.Text = "ツールの終了";
            this.ツールの終了ToolStripMenuItem.Click += new System.EventHandler(this.ツールの終了ToolStripMenuItem_Click);
            this.設定ToolStripMenuItem.Text = "設定(&S)";
            this.設定ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.iD管理ToolStripMenuItem, this.オプション設定OToolStripMenuItem, this.自動出品設定AToolStripMenuItem });
            this.iD管理ToolStripMenuItem.Text = "ID管理";
            this.iD管理ToolStripMenuItem.Click += new System.EventHandler(this.iD管理ToolStripMenuItem_Click);
            this.オプション設定OToolStripMenuItem.Text = "オプション設定(&O)";
            this.オプション設定OToolStripMenuItem.Click += new System.EventHandler(this.オプション設定OToolStripMenuItem_Click);
            this.自動出品設定AToolStripMenuItem.Text = "自動出品設定(&A)";
            this.自動出品設定AToolStripMenuItem.Click += new System.EventHandler(this.自動出品設定AToolStripMenuItem_Click);
            this.ヘルプToolStripMenuItem.Text = "ヘルプ(&H)";
            this.ヘルプToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.バージョン情報AToolStripMenuItem });
            this.バージョン情報AToolStripMenuItem.Text = "バージョン情報(&A)";
            this.バージョン情報AToolStripMenuItem.Click += new System.EventHandler(this.バージョン情報AToolStripMenuItem_Click);
            //
            // account, folder and buttons
            //
            this.comboAccount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboAccount.Location = new System.Drawing.Point(12, 32);
            this.comboAccount.Size = new System.Drawing.Size(220, 20);
            this.buttonLogin.Location = new System.Drawing.Point(238, 30);
            this.buttonLogin.Size = new System.Drawing.Size(80, 24);
            this.buttonLogin.Text = "ログイン";
            this.buttonLogin.Click += new System.EventHandler(this.buttonLogin_Click);
            this.labelAccount.Location = new System.Drawing.Point(324, 35);
            this.labelAccount.Size = new System.Drawing.Size(420, 18);
            this.labelAccount.Text = "未ログイン";
            this.comboFolder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboFolder.Location = new System.Drawing.Point(12, 62);
            this.comboFolder.Size = new System.Drawing.Size(220, 20);
            this.comboFolder.SelectedIndexChanged += new System.EventHandler(this.comboFolder_SelectedIndexChanged);
            this.buttonItemAdd.Location = new System.Drawing.Point(238, 60);
            this.buttonItemAdd.Size = new System.Drawing.Size(80, 24);
            this.buttonItemAdd.Text = "商品追加";
            this.buttonItemAdd.Click += new System.EventHandler(this.buttonItemAdd_Click);
            this.buttonItemEdit.Location = new System.Drawing.Point(324, 60);
            this.buttonItemEdit.Size = new System.Drawing.Size(80, 24);
            this.buttonItemEdit.Text = "商品編集";
            this.buttonItemEdit.Click += new System.EventHandler(this.buttonItemEdit_Click);
            this.buttonItemDelete.Location = new System.Drawing.Point(410, 60);
            this.buttonItemDelete.Size = new System.Drawing.Size(80, 24);
            this.buttonItemDelete.Text = "商品削除";
            this.buttonItemDelete.Click += new System.EventHandler(this.buttonItemDelete_Click);
            this.buttonSellNow.Location = new System.Drawing.Point(12, 92);
            this.buttonSellNow.Size = new System.Drawing.Size(100, 24);
            this.buttonSellNow.Text = "今すぐ出品";
            this.buttonSellNow.Click += new System.EventHandler(this.buttonSellNow_Click);
            this.buttonSellReserve.Location = new System.Drawing.Point(118, 92);
            this.buttonSellReserve.Size = new System.Drawing.Size(100, 24);
            this.buttonSellReserve.Text = "予約開始";
            this.buttonSellReserve.Click += new System.EventHandler(this.buttonSellReserve_Click);
            this.buttonSellingList.Location = new System.Drawing.Point(224, 92);
            this.buttonSellingList.Size = new System.Drawing.Size(100, 24);
            this.buttonSellingList.Text = "出品一覧取得";
            this.buttonSellingList.Click += new System.EventHandler(this.buttonSellingList_Click);
            this.buttonDeleteItem.Location = new System.Drawing.Point(330, 92);
            this.buttonDeleteItem.Size = new System.Drawing.Size(100, 24);
            this.buttonDeleteItem.Text = "出品削除";
            this.buttonDeleteItem.Click += new System.EventHandler(this.buttonDeleteItem_Click);
            this.buttonExport.Location = new System.Drawing.Point(436, 92);
            this.buttonExport.Size = new System.Drawing.Size(100, 24);
            this.buttonExport.Text = "エクスポート";
            this.buttonExport.Enabled = false;
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            this.labelSuccessCaption.Location = new System.Drawing.Point(550, 97);
            this.labelSuccessCaption.Size = new System.Drawing.Size(36, 18);
            this.labelSuccessCaption.Text = "成功:";
            this.labelSuccess.Location = new System.Drawing.Point(586, 97);
            this.labelSuccess.Size = new System.Drawing.Size(36, 18);
            this.labelSuccess.Text = "0";
            this.labelErrorCaption.Location = new System.Drawing.Point(622, 97);
            this.labelErrorCaption.Size = new System.Drawing.Size(36, 18);
            this.labelErrorCaption.Text = "失敗:";
            this.labelError.Location = new System.Drawing.Point(658, 97);
            this.labelError.Size = new System.Drawing.Size(36, 18);
            this.labelError.Text = "0";
            this.labelCompleteCaption.Location = new System.Drawing.Point(694, 97);
            this.labelCompleteCaption.Size = new System.Drawing.Size(36, 18);
            this.labelCompleteCaption.Text = "削除:";
            this.labelComplete.Location = new System.Drawing.Point(730, 97);
            this.labelComplete.Size = new System.Drawing.Size(36, 18);
            this.labelComplete.Text = "0";
            this.listBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.listBox1.Location = new System.Drawing.Point(780, 30);
            this.listBox1.Size = new System.Drawing.Size(300, 88);
            //
            // tabControl1, checkBoxAll1 and dataGridView1
            //
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage5);
            this.tabControl1.Location = new System.Drawing.Point(12, 124);
            this.tabControl1.Size = new System.Drawing.Size(1068, 24);
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            this.tabPage1.Text = "商品一覧";
            this.tabPage2.Text = "出品結果";
            this.tabPage3.Text = "出品中";
            this.tabPage4.Text = "取引中";
            this.tabPage5.Text = "売却済";
            this.checkBoxAll1.Location = new System.Drawing.Point(1000, 126);
            this.checkBoxAll1.Size = new System.Drawing.Size(15, 14);
            this.checkBoxAll1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxAll1.CheckedChanged += new System.EventHandler(this.checkBoxAll1_CheckedChanged);
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.RowTemplate.Height = 48;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.columnSelected, this.columnImage, this.column在庫, this.columnCategory, this.column出品結果, this.columnName, this.columnDescription, this.columnPrice, this.columnMessage, this.columnStatus, this.columnBuyer });
            this.dataGridView1.Location = new System.Drawing.Point(12, 150);
            this.dataGridView1.Size = new System.Drawing.Size(1068, 470);
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
            this.dataGridView1.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridView1_CellPainting);
            this.dataGridView1.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_ColumnHeaderMouseClick);
            this.dataGridView1.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridView1_CurrentCellDirtyStateChanged);
            this.columnSelected.DataPropertyName = "Selected";
            this.columnSelected.HeaderText = "";
            this.columnSelected.Width = 40;
            this.columnImage.DataPropertyName = "Image";
            this.columnImage.HeaderText = "画像";
            this.columnImage.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Zoom;
            this.columnImage.DefaultCellStyle.NullValue = null;
            this.columnImage.Width = 60;
            this.column在庫.DataPropertyName = "在庫";
            this.column在庫.HeaderText = "在庫";
            this.column在庫.Width = 40;
            this.columnCategory.DataPropertyName = "Category3";
            this.columnCategory.HeaderText = "カテゴリ";
            this.column出品結果.DataPropertyName = "出品結果";
            this.column出品結果.HeaderText = "出品結果";
            this.columnName.DataPropertyName = "Name";
            this.columnName.HeaderText = "商品名";
            this.columnName.Width = 200;
            this.columnDescription.DataPropertyName = "Description";
            this.columnDescription.HeaderText = "商品説明";
            this.columnDescription.Width = 200;
            this.columnPrice.DataPropertyName = "Price";
            this.columnPrice.HeaderText = "価格";
            this.columnPrice.Width = 60;
            this.columnMessage.DataPropertyName = "Message";
            this.columnMessage.HeaderText = "メッセージ";
            this.columnMessage.Width = 200;
            this.columnStatus.DataPropertyName = "Status";
            this.columnStatus.HeaderText = "状態";
            this.columnBuyer.DataPropertyName = "buyer_name";
            this.columnBuyer.HeaderText = "購入者";
            //
            // statusStrip1
            //
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.toolStripStatusLabel1, this.toolStripStatusLabel2, this.toolStripProgressBar1 });
            this.toolStripStatusLabel1.Spring = true;
            this.toolStripStatusLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolStripStatusLabel1.TextChanged += new System.EventHandler(this.toolStripStatusLabel1_TextChanged);
            this.toolStripProgressBar1.Size = new System.Drawing.Size(200, 16);
            //
            // timer1 and the workers
            //
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            this.backgroundWorker2.WorkerReportsProgress = true;
            this.backgroundWorker2.WorkerSupportsCancellation = true;
            this.backgroundWorker2.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker2_DoWork);
            this.backgroundWorker2.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker2_ProgressChanged);
            this.backgroundWorker2.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker2_RunWorkerCompleted);
            this.backgroundWorker5.WorkerReportsProgress = true;
            this.backgroundWorker5.WorkerSupportsCancellation = true;
            this.backgroundWorker5.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker5_DoWork);
            this.backgroundWorker5.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker2_ProgressChanged);
            this.backgroundWorker5.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker5_RunWorkerCompleted);
            //
            // MainForm
            //
            this.ClientSize = new System.Drawing.Size(1092, 650);
            this.Controls.Add(this.checkBoxAll1);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.labelComplete);
            this.Controls.Add(this.labelCompleteCaption);
            this.Controls.Add(this.labelError);
            this.Controls.Add(this.labelErrorCaption);
            this.Controls.Add(this.labelSuccess);
            this.Controls.Add(this.labelSuccessCaption);
            this.Controls.Add(this.buttonExport);
            this.Controls.Add(this.buttonDeleteItem);
            this.Controls.Add(this.buttonSellingList);
            this.Controls.Add(this.buttonSellReserve);
            this.Controls.Add(this.buttonSellNow);
            this.Controls.Add(this.buttonItemDelete);
            this.Controls.Add(this.buttonItemEdit);
            this.Controls.Add(this.buttonItemAdd);
            this.Controls.Add(this.comboFolder);
            this.Controls.Add(this.labelAccount);
            this.Controls.Add(this.buttonLogin);
            this.Controls.Add(this.comboAccount);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Text = "MerPro";
            this.Load += new System.EventHandler(this.MainForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem ファイルToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 商品データフォルダを開くToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ツールの終了ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 設定ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem iD管理ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem オプション設定OToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 自動出品設定AToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ヘルプToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem バージョン情報AToolStripMenuItem;
        private System.Windows.Forms.ComboBox comboAccount;
        private System.Windows.Forms.Button buttonLogin;
        private System.Windows.Forms.Label labelAccount;
        private System.Windows.Forms.ComboBox comboFolder;
        private System.Windows.Forms.Button buttonItemAdd;
        private System.Windows.Forms.Button buttonItemEdit;
        private System.Windows.Forms.Button buttonItemDelete;
        private System.Windows.Forms.Button buttonSellNow;
        private System.Windows.Forms.Button buttonSellReserve;
        private System.Windows.Forms.Button buttonSellingList;
        private System.Windows.Forms.Button buttonDeleteItem;
        private System.Windows.Forms.Button buttonExport;
        private System.Windows.Forms.Label labelSuccessCaption;
        private System.Windows.Forms.Label labelSuccess;
        private System.Windows.Forms.Label labelErrorCaption;
        private System.Windows.Forms.Label labelError;
        private System.Windows.Forms.Label labelCompleteCaption;
        private System.Windows.Forms.Label labelComplete;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.CheckBox checkBoxAll1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewCheckBoxColumn columnSelected;
        private System.Windows.Forms.DataGridViewImageColumn columnImage;
        private System.Windows.Forms.DataGridViewTextBoxColumn column在庫;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnCategory;
        private System.Windows.Forms.DataGridViewTextBoxColumn column出品結果;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnName;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnPrice;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnMessage;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnBuyer;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private System.Windows.Forms.Timer timer1;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.ComponentModel.BackgroundWorker backgroundWorker2;
        private System.ComponentModel.BackgroundWorker backgroundWorker5;
    }
}
