namespace AppManager
{
    partial class FormMusicPlayer
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMusicPlayer));
            this.nextButton = new System.Windows.Forms.Button();
            this.previousButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.playlistBox = new System.Windows.Forms.ListBox();
            this.controlPanel = new System.Windows.Forms.Panel();
            this.btnTop = new System.Windows.Forms.Button();
            this.btnBottom = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.btnOverWrite = new System.Windows.Forms.Button();
            this.btnSaveAs = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.chkITunes = new System.Windows.Forms.CheckBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.chk_m3u_to_m3u8 = new System.Windows.Forms.CheckBox();
            this.chkWPL = new System.Windows.Forms.CheckBox();
            this.chkM3U = new System.Windows.Forms.CheckBox();
            this.chkSubfolder = new System.Windows.Forms.CheckBox();
            this.btnUndo = new System.Windows.Forms.Button();
            this.labelItemsCnt = new System.Windows.Forms.Label();
            this.chkDeleteMode = new System.Windows.Forms.CheckBox();
            this.btnDelItems = new System.Windows.Forms.Button();
            this.btnRedo = new System.Windows.Forms.Button();
            this.btnCurFolderOpen = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnAddFirst = new System.Windows.Forms.Button();
            this.chkUnique = new System.Windows.Forms.CheckBox();
            this.label_SelectedIndex = new System.Windows.Forms.Label();
            this.currentPositionLabel = new System.Windows.Forms.Label();
            this.chkAllowFlexibleSongOrder = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.normalSpeedButton = new System.Windows.Forms.Button();
            this.doubleSpeedButton = new System.Windows.Forms.Button();
            this.fastForwardButton = new System.Windows.Forms.Button();
            this.rewindButton = new System.Windows.Forms.Button();
            this.stopButton = new System.Windows.Forms.Button();
            this.pauseButton = new System.Windows.Forms.Button();
            this.playButton = new System.Windows.Forms.Button();
            this.axWindowsMediaPlayer = new AxWMPLib.AxWindowsMediaPlayer();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer)).BeginInit();
            this.SuspendLayout();
            // 
            // nextButton
            // 
            this.nextButton.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.nextButton.Location = new System.Drawing.Point(258, 300);
            this.nextButton.Name = "nextButton";
            this.nextButton.Size = new System.Drawing.Size(139, 30);
            this.nextButton.TabIndex = 8;
            this.nextButton.Text = "１つ下へ：▼";
            this.nextButton.UseVisualStyleBackColor = true;
            this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
            // 
            // previousButton
            // 
            this.previousButton.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.previousButton.Location = new System.Drawing.Point(129, 300);
            this.previousButton.Name = "previousButton";
            this.previousButton.Size = new System.Drawing.Size(126, 30);
            this.previousButton.TabIndex = 9;
            this.previousButton.Text = "１つ上へ：▲";
            this.previousButton.UseVisualStyleBackColor = true;
            this.previousButton.Click += new System.EventHandler(this.previousButton_Click);
            // 
            // addButton
            // 
            this.addButton.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.addButton.Location = new System.Drawing.Point(349, 335);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(186, 30);
            this.addButton.TabIndex = 10;
            this.addButton.Text = "ダイアログから追加";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // playlistBox
            // 
            this.playlistBox.AllowDrop = true;
            this.playlistBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.playlistBox.FormattingEnabled = true;
            this.playlistBox.Location = new System.Drawing.Point(11, 57);
            this.playlistBox.Name = "playlistBox";
            this.playlistBox.Size = new System.Drawing.Size(518, 238);
            this.playlistBox.TabIndex = 11;
            this.playlistBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.playlistBox_DrawItem);
            this.playlistBox.SelectedIndexChanged += new System.EventHandler(this.playlistBox_SelectedIndexChanged);
            this.playlistBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.playlistBox_DragDrop);
            this.playlistBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.playlistBox_DragEnter);
            this.playlistBox.DragOver += new System.Windows.Forms.DragEventHandler(this.playlistBox_DragOver);
            this.playlistBox.DoubleClick += new System.EventHandler(this.playlistBox_DoubleClick);
            this.playlistBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.playlistBox_MouseDown);
            // 
            // controlPanel
            // 
            this.controlPanel.Location = new System.Drawing.Point(53, 689);
            this.controlPanel.Name = "controlPanel";
            this.controlPanel.Size = new System.Drawing.Size(276, 45);
            this.controlPanel.TabIndex = 12;
            this.controlPanel.Visible = false;
            // 
            // btnTop
            // 
            this.btnTop.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnTop.Location = new System.Drawing.Point(7, 300);
            this.btnTop.Name = "btnTop";
            this.btnTop.Size = new System.Drawing.Size(122, 30);
            this.btnTop.TabIndex = 9;
            this.btnTop.Text = "一番上：▲▲";
            this.btnTop.UseVisualStyleBackColor = true;
            this.btnTop.Click += new System.EventHandler(this.btnTop_Click);
            // 
            // btnBottom
            // 
            this.btnBottom.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnBottom.Location = new System.Drawing.Point(403, 300);
            this.btnBottom.Name = "btnBottom";
            this.btnBottom.Size = new System.Drawing.Size(126, 30);
            this.btnBottom.TabIndex = 13;
            this.btnBottom.Text = "一番下：▼▼";
            this.btnBottom.UseVisualStyleBackColor = true;
            this.btnBottom.Click += new System.EventHandler(this.btnBottom_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.White;
            this.label1.Font = new System.Drawing.Font("メイリオ", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label1.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.label1.Location = new System.Drawing.Point(71, 60);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(574, 28);
            this.label1.TabIndex = 14;
            this.label1.Text = "\"この白いボックス内にDrag ＆ Dropしても\\n曲を追加できます\"";
            this.label1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label1_MouseDown);
            // 
            // btnOverWrite
            // 
            this.btnOverWrite.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnOverWrite.Location = new System.Drawing.Point(140, 610);
            this.btnOverWrite.Name = "btnOverWrite";
            this.btnOverWrite.Size = new System.Drawing.Size(103, 30);
            this.btnOverWrite.TabIndex = 15;
            this.btnOverWrite.Text = "設定保存";
            this.btnOverWrite.UseVisualStyleBackColor = true;
            this.btnOverWrite.Click += new System.EventHandler(this.btnOverWrite_Click);
            // 
            // btnSaveAs
            // 
            this.btnSaveAs.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnSaveAs.Location = new System.Drawing.Point(12, 610);
            this.btnSaveAs.Name = "btnSaveAs";
            this.btnSaveAs.Size = new System.Drawing.Size(126, 30);
            this.btnSaveAs.TabIndex = 16;
            this.btnSaveAs.Text = "エクスポート";
            this.btnSaveAs.UseVisualStyleBackColor = true;
            this.btnSaveAs.Click += new System.EventHandler(this.btnSaveAs_Click);
            // 
            // btnClose
            // 
            this.btnClose.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnClose.Location = new System.Drawing.Point(440, 610);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(94, 30);
            this.btnClose.TabIndex = 17;
            this.btnClose.Text = "閉じる";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // chkITunes
            // 
            this.chkITunes.AutoSize = true;
            this.chkITunes.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkITunes.Location = new System.Drawing.Point(296, 28);
            this.chkITunes.Name = "chkITunes";
            this.chkITunes.Size = new System.Drawing.Size(118, 28);
            this.chkITunes.TabIndex = 22;
            this.chkITunes.Text = "iTunes (txt)";
            this.chkITunes.UseVisualStyleBackColor = true;
            // 
            // btnClear
            // 
            this.btnClear.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnClear.Location = new System.Drawing.Point(10, 335);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(109, 30);
            this.btnClear.TabIndex = 14;
            this.btnClear.Text = "全クリア";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.SystemColors.Control;
            this.groupBox2.Controls.Add(this.chk_m3u_to_m3u8);
            this.groupBox2.Controls.Add(this.chkITunes);
            this.groupBox2.Controls.Add(this.chkWPL);
            this.groupBox2.Controls.Add(this.chkM3U);
            this.groupBox2.Controls.Add(this.chkSubfolder);
            this.groupBox2.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.groupBox2.Location = new System.Drawing.Point(14, 531);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(541, 67);
            this.groupBox2.TabIndex = 21;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "取り込み 対象：フォルダ ＆ プレイリスト";
            this.groupBox2.UseCompatibleTextRendering = true;
            // 
            // chk_m3u_to_m3u8
            // 
            this.chk_m3u_to_m3u8.AutoSize = true;
            this.chk_m3u_to_m3u8.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chk_m3u_to_m3u8.Location = new System.Drawing.Point(432, 28);
            this.chk_m3u_to_m3u8.Name = "chk_m3u_to_m3u8";
            this.chk_m3u_to_m3u8.Size = new System.Drawing.Size(96, 28);
            this.chk_m3u_to_m3u8.TabIndex = 23;
            this.chk_m3u_to_m3u8.Text = "m3u変換";
            this.chk_m3u_to_m3u8.UseVisualStyleBackColor = true;
            // 
            // chkWPL
            // 
            this.chkWPL.AutoSize = true;
            this.chkWPL.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkWPL.Location = new System.Drawing.Point(234, 28);
            this.chkWPL.Name = "chkWPL";
            this.chkWPL.Size = new System.Drawing.Size(56, 28);
            this.chkWPL.TabIndex = 21;
            this.chkWPL.Text = "wpl";
            this.chkWPL.UseVisualStyleBackColor = true;
            // 
            // chkM3U
            // 
            this.chkM3U.AutoSize = true;
            this.chkM3U.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkM3U.Location = new System.Drawing.Point(154, 28);
            this.chkM3U.Name = "chkM3U";
            this.chkM3U.Size = new System.Drawing.Size(74, 28);
            this.chkM3U.TabIndex = 20;
            this.chkM3U.Text = "m3u8";
            this.chkM3U.UseVisualStyleBackColor = true;
            // 
            // chkSubfolder
            // 
            this.chkSubfolder.AutoSize = true;
            this.chkSubfolder.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkSubfolder.Location = new System.Drawing.Point(11, 28);
            this.chkSubfolder.Name = "chkSubfolder";
            this.chkSubfolder.Size = new System.Drawing.Size(125, 28);
            this.chkSubfolder.TabIndex = 19;
            this.chkSubfolder.Text = "サブフォルダ";
            this.chkSubfolder.UseVisualStyleBackColor = true;
            // 
            // btnUndo
            // 
            this.btnUndo.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnUndo.Location = new System.Drawing.Point(125, 335);
            this.btnUndo.Name = "btnUndo";
            this.btnUndo.Size = new System.Drawing.Size(106, 30);
            this.btnUndo.TabIndex = 22;
            this.btnUndo.Text = "元に戻す";
            this.btnUndo.UseVisualStyleBackColor = true;
            this.btnUndo.Click += new System.EventHandler(this.btnUndo_Click);
            // 
            // labelItemsCnt
            // 
            this.labelItemsCnt.AutoSize = true;
            this.labelItemsCnt.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.labelItemsCnt.Location = new System.Drawing.Point(14, 2);
            this.labelItemsCnt.Name = "labelItemsCnt";
            this.labelItemsCnt.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.labelItemsCnt.Size = new System.Drawing.Size(27, 20);
            this.labelItemsCnt.TabIndex = 23;
            this.labelItemsCnt.Text = "---";
            this.labelItemsCnt.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // chkDeleteMode
            // 
            this.chkDeleteMode.AutoSize = true;
            this.chkDeleteMode.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkDeleteMode.Location = new System.Drawing.Point(323, 28);
            this.chkDeleteMode.Name = "chkDeleteMode";
            this.chkDeleteMode.Size = new System.Drawing.Size(119, 24);
            this.chkDeleteMode.TabIndex = 25;
            this.chkDeleteMode.Text = "複数選択モード";
            this.chkDeleteMode.UseVisualStyleBackColor = true;
            this.chkDeleteMode.CheckedChanged += new System.EventHandler(this.chkDeleteMode_CheckedChanged);
            this.chkDeleteMode.Click += new System.EventHandler(this.chkDeleteMode_Click);
            // 
            // btnDelItems
            // 
            this.btnDelItems.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnDelItems.Location = new System.Drawing.Point(474, 24);
            this.btnDelItems.Name = "btnDelItems";
            this.btnDelItems.Size = new System.Drawing.Size(61, 30);
            this.btnDelItems.TabIndex = 26;
            this.btnDelItems.Text = "クリア";
            this.btnDelItems.UseVisualStyleBackColor = true;
            this.btnDelItems.Click += new System.EventHandler(this.btnDelItems_Click);
            // 
            // btnRedo
            // 
            this.btnRedo.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnRedo.Location = new System.Drawing.Point(237, 335);
            this.btnRedo.Name = "btnRedo";
            this.btnRedo.Size = new System.Drawing.Size(106, 30);
            this.btnRedo.TabIndex = 27;
            this.btnRedo.Text = "やり直す";
            this.btnRedo.UseVisualStyleBackColor = true;
            this.btnRedo.Click += new System.EventHandler(this.btnRedo_Click);
            // 
            // btnCurFolderOpen
            // 
            this.btnCurFolderOpen.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnCurFolderOpen.Location = new System.Drawing.Point(242, 610);
            this.btnCurFolderOpen.Name = "btnCurFolderOpen";
            this.btnCurFolderOpen.Size = new System.Drawing.Size(194, 30);
            this.btnCurFolderOpen.TabIndex = 13;
            this.btnCurFolderOpen.Text = "設定フォルダを開く";
            this.btnCurFolderOpen.UseVisualStyleBackColor = true;
            this.btnCurFolderOpen.Click += new System.EventHandler(this.btnCurFolderOpen_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.groupBox1.Controls.Add(this.btnAddFirst);
            this.groupBox1.Controls.Add(this.chkUnique);
            this.groupBox1.Controls.Add(this.label_SelectedIndex);
            this.groupBox1.Controls.Add(this.currentPositionLabel);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.chkDeleteMode);
            this.groupBox1.Controls.Add(this.playlistBox);
            this.groupBox1.Controls.Add(this.btnRedo);
            this.groupBox1.Controls.Add(this.nextButton);
            this.groupBox1.Controls.Add(this.btnDelItems);
            this.groupBox1.Controls.Add(this.previousButton);
            this.groupBox1.Controls.Add(this.btnTop);
            this.groupBox1.Controls.Add(this.btnBottom);
            this.groupBox1.Controls.Add(this.btnClear);
            this.groupBox1.Controls.Add(this.labelItemsCnt);
            this.groupBox1.Controls.Add(this.btnUndo);
            this.groupBox1.Controls.Add(this.addButton);
            this.groupBox1.Controls.Add(this.chkAllowFlexibleSongOrder);
            this.groupBox1.Location = new System.Drawing.Point(9, 144);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(546, 376);
            this.groupBox1.TabIndex = 29;
            this.groupBox1.TabStop = false;
            // 
            // btnAddFirst
            // 
            this.btnAddFirst.Font = new System.Drawing.Font("メイリオ", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnAddFirst.Location = new System.Drawing.Point(9, 25);
            this.btnAddFirst.Name = "btnAddFirst";
            this.btnAddFirst.Size = new System.Drawing.Size(524, 35);
            this.btnAddFirst.TabIndex = 28;
            this.btnAddFirst.Text = "リストの先頭へ追加するには  マウスを外さず「このエリア」に Drop！";
            this.btnAddFirst.UseVisualStyleBackColor = true;
            this.btnAddFirst.Click += new System.EventHandler(this.btnAddFirst_Click);
            // 
            // chkUnique
            // 
            this.chkUnique.AutoSize = true;
            this.chkUnique.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkUnique.Location = new System.Drawing.Point(188, 28);
            this.chkUnique.Name = "chkUnique";
            this.chkUnique.Size = new System.Drawing.Size(119, 24);
            this.chkUnique.TabIndex = 34;
            this.chkUnique.Text = "曲の重複を禁止";
            this.chkUnique.UseVisualStyleBackColor = true;
            this.chkUnique.CheckedChanged += new System.EventHandler(this.chkUnique_CheckedChanged);
            // 
            // label_SelectedIndex
            // 
            this.label_SelectedIndex.AutoSize = true;
            this.label_SelectedIndex.Font = new System.Drawing.Font("メイリオ", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label_SelectedIndex.Location = new System.Drawing.Point(297, 2);
            this.label_SelectedIndex.Name = "label_SelectedIndex";
            this.label_SelectedIndex.Size = new System.Drawing.Size(66, 23);
            this.label_SelectedIndex.TabIndex = 32;
            this.label_SelectedIndex.Text = "--- 曲目";
            // 
            // currentPositionLabel
            // 
            this.currentPositionLabel.AutoSize = true;
            this.currentPositionLabel.Font = new System.Drawing.Font("メイリオ", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.currentPositionLabel.Location = new System.Drawing.Point(369, 2);
            this.currentPositionLabel.Name = "currentPositionLabel";
            this.currentPositionLabel.Size = new System.Drawing.Size(159, 23);
            this.currentPositionLabel.TabIndex = 31;
            this.currentPositionLabel.Text = "00:00:00 / 00:00:00";
            // 
            // chkAllowFlexibleSongOrder
            // 
            this.chkAllowFlexibleSongOrder.AutoSize = true;
            this.chkAllowFlexibleSongOrder.Font = new System.Drawing.Font("メイリオ", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkAllowFlexibleSongOrder.Location = new System.Drawing.Point(11, 28);
            this.chkAllowFlexibleSongOrder.Name = "chkAllowFlexibleSongOrder";
            this.chkAllowFlexibleSongOrder.Size = new System.Drawing.Size(171, 24);
            this.chkAllowFlexibleSongOrder.TabIndex = 33;
            this.chkAllowFlexibleSongOrder.Text = "自由に曲順を入れ替える";
            this.chkAllowFlexibleSongOrder.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = System.Drawing.SystemColors.Control;
            this.groupBox3.Controls.Add(this.normalSpeedButton);
            this.groupBox3.Controls.Add(this.doubleSpeedButton);
            this.groupBox3.Controls.Add(this.fastForwardButton);
            this.groupBox3.Controls.Add(this.rewindButton);
            this.groupBox3.Controls.Add(this.stopButton);
            this.groupBox3.Controls.Add(this.pauseButton);
            this.groupBox3.Controls.Add(this.playButton);
            this.groupBox3.Controls.Add(this.axWindowsMediaPlayer);
            this.groupBox3.Location = new System.Drawing.Point(9, -4);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(549, 142);
            this.groupBox3.TabIndex = 30;
            this.groupBox3.TabStop = false;
            // 
            // normalSpeedButton
            // 
            this.normalSpeedButton.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.normalSpeedButton.Location = new System.Drawing.Point(195, 99);
            this.normalSpeedButton.Name = "normalSpeedButton";
            this.normalSpeedButton.Size = new System.Drawing.Size(175, 30);
            this.normalSpeedButton.TabIndex = 15;
            this.normalSpeedButton.Text = "1.0 倍速：＞";
            this.normalSpeedButton.UseVisualStyleBackColor = true;
            this.normalSpeedButton.Click += new System.EventHandler(this.normalSpeedButton_Click);
            // 
            // doubleSpeedButton
            // 
            this.doubleSpeedButton.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.doubleSpeedButton.Location = new System.Drawing.Point(13, 99);
            this.doubleSpeedButton.Name = "doubleSpeedButton";
            this.doubleSpeedButton.Size = new System.Drawing.Size(176, 30);
            this.doubleSpeedButton.TabIndex = 14;
            this.doubleSpeedButton.Text = "2.0 倍速：＞＞";
            this.doubleSpeedButton.UseVisualStyleBackColor = true;
            this.doubleSpeedButton.Click += new System.EventHandler(this.doubleSpeedButton_Click);
            // 
            // fastForwardButton
            // 
            this.fastForwardButton.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.fastForwardButton.Location = new System.Drawing.Point(410, 63);
            this.fastForwardButton.Name = "fastForwardButton";
            this.fastForwardButton.Size = new System.Drawing.Size(126, 30);
            this.fastForwardButton.TabIndex = 13;
            this.fastForwardButton.Text = "早送り：▶";
            this.fastForwardButton.UseVisualStyleBackColor = true;
            this.fastForwardButton.Click += new System.EventHandler(this.fastForwardButton_Click);
            // 
            // rewindButton
            // 
            this.rewindButton.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.rewindButton.Location = new System.Drawing.Point(13, 63);
            this.rewindButton.Name = "rewindButton";
            this.rewindButton.Size = new System.Drawing.Size(126, 30);
            this.rewindButton.TabIndex = 12;
            this.rewindButton.Text = "巻き戻し：◀";
            this.rewindButton.UseVisualStyleBackColor = true;
            this.rewindButton.Click += new System.EventHandler(this.rewindButton_Click);
            // 
            // stopButton
            // 
            this.stopButton.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.stopButton.Location = new System.Drawing.Point(277, 63);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new System.Drawing.Size(126, 30);
            this.stopButton.TabIndex = 11;
            this.stopButton.Text = "停止：■";
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // pauseButton
            // 
            this.pauseButton.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.pauseButton.Location = new System.Drawing.Point(376, 99);
            this.pauseButton.Name = "pauseButton";
            this.pauseButton.Size = new System.Drawing.Size(165, 30);
            this.pauseButton.TabIndex = 10;
            this.pauseButton.Text = "一時停止：▯";
            this.pauseButton.UseVisualStyleBackColor = true;
            this.pauseButton.Click += new System.EventHandler(this.pauseButton_Click);
            // 
            // playButton
            // 
            this.playButton.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.playButton.Location = new System.Drawing.Point(145, 63);
            this.playButton.Name = "playButton";
            this.playButton.Size = new System.Drawing.Size(126, 30);
            this.playButton.TabIndex = 9;
            this.playButton.Text = "再生：▶";
            this.playButton.UseVisualStyleBackColor = true;
            this.playButton.Click += new System.EventHandler(this.playButton_Click);
            // 
            // axWindowsMediaPlayer
            // 
            this.axWindowsMediaPlayer.Enabled = true;
            this.axWindowsMediaPlayer.Location = new System.Drawing.Point(13, 13);
            this.axWindowsMediaPlayer.Name = "axWindowsMediaPlayer";
            this.axWindowsMediaPlayer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWindowsMediaPlayer.OcxState")));
            this.axWindowsMediaPlayer.Size = new System.Drawing.Size(523, 45);
            this.axWindowsMediaPlayer.TabIndex = 8;
            // 
            // FormMusicPlayer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(562, 655);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCurFolderOpen);
            this.Controls.Add(this.btnOverWrite);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSaveAs);
            this.Controls.Add(this.controlPanel);
            this.Controls.Add(this.groupBox2);
            this.Name = "FormMusicPlayer";
            this.Text = "Simple Media Player：プレイリスト編集・保存";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMusicPlayer_FormClosing);
            this.Load += new System.EventHandler(this.FormMusicPlayer_Load);
            this.VisibleChanged += new System.EventHandler(this.FormMusicPlayer_VisibleChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormMusicPlayer_KeyDown);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.FormMusicPlayer_MouseClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormMusicPlayer_MouseDown);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button nextButton;
        private System.Windows.Forms.Button previousButton;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.ListBox playlistBox;
        private System.Windows.Forms.Panel controlPanel;
        private System.Windows.Forms.Button btnTop;
        private System.Windows.Forms.Button btnBottom;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnOverWrite;
        private System.Windows.Forms.Button btnSaveAs;
        private System.Windows.Forms.Button btnClose;
        public System.Windows.Forms.CheckBox chkITunes;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.GroupBox groupBox2;
        public System.Windows.Forms.CheckBox chkWPL;
        public System.Windows.Forms.CheckBox chkM3U;
        public System.Windows.Forms.CheckBox chkSubfolder;
        private System.Windows.Forms.Button btnUndo;
        private System.Windows.Forms.Label labelItemsCnt;
        public System.Windows.Forms.CheckBox chkDeleteMode;
        private System.Windows.Forms.Button btnDelItems;
        private System.Windows.Forms.Button btnRedo;
        private System.Windows.Forms.Button btnCurFolderOpen;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnAddFirst;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button normalSpeedButton;
        private System.Windows.Forms.Button doubleSpeedButton;
        private System.Windows.Forms.Button fastForwardButton;
        private System.Windows.Forms.Button rewindButton;
        private System.Windows.Forms.Button stopButton;
        private System.Windows.Forms.Button pauseButton;
        private System.Windows.Forms.Button playButton;
        private AxWMPLib.AxWindowsMediaPlayer axWindowsMediaPlayer;
        public System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label currentPositionLabel;
        private System.Windows.Forms.Label label_SelectedIndex;
        public System.Windows.Forms.CheckBox chkAllowFlexibleSongOrder;
        public System.Windows.Forms.CheckBox chk_m3u_to_m3u8;
        public System.Windows.Forms.CheckBox chkUnique;
    }
}
