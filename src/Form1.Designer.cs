namespace ElraRex
{
    partial class Form1
    {
        #region Windows Form 設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.axZiPhonePlus1 = new AxZIPHONEPLUSLib.AxZiPhonePlus();
            this.axIrLinkMedia1 = new AxIRLINKMEDIALib.AxIrLinkMedia();
            this.axZiphonexusb1 = new AxZIPHONEXUSBLib.AxZiphonexusb();
            this.axZixMonitor1 = new AxZIXMONITORLib.AxZixMonitor();
            this.axFtpCientOCX1 = new AxFtpCientOCXLib.AxFtpCientOCX();
            this.axZiPhonePlayer1 = new AxZIPHONEPLAYERLib.AxZiPhonePlayer();
            this.axZiPhonex1 = new AxZiPhonexLib.AxZiPhonex();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox_SendMessage = new System.Windows.Forms.TextBox();
            this.textBox_ReceiveMessage = new System.Windows.Forms.TextBox();
            this.axIrlinkClientSocket1 = new AxIRLINKCLIENTSOCKETLib.AxIrlinkClientSocket();
            this.axIrClient1 = new AxIrClientLib.AxIrClient();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.TopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.BottomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.OpenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.CloseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zigatelogo = new System.Windows.Forms.PictureBox();
            this.stick_1 = new System.Windows.Forms.PictureBox();
            this.stick_2 = new System.Windows.Forms.PictureBox();
            this.btnMenu = new System.Windows.Forms.PictureBox();
            this.stick_4 = new System.Windows.Forms.PictureBox();
            this.zigateconnect = new System.Windows.Forms.PictureBox();
            this.crmconnect = new System.Windows.Forms.PictureBox();
            this.label_version = new System.Windows.Forms.Label();
            this.axWindowsMediaPlayer1 = new AxWMPLib.AxWindowsMediaPlayer();
            ((System.ComponentModel.ISupportInitialize)(this.axZiPhonePlus1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axIrLinkMedia1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axZiphonexusb1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axZixMonitor1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axFtpCientOCX1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axZiPhonePlayer1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axZiPhonex1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axIrlinkClientSocket1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axIrClient1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.zigatelogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stick_1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stick_2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stick_4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.zigateconnect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.crmconnect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).BeginInit();
            this.SuspendLayout();
            // 
            // axZiPhonePlus1
            // 
            resources.ApplyResources(this.axZiPhonePlus1, "axZiPhonePlus1");
            this.axZiPhonePlus1.Name = "axZiPhonePlus1";
            this.axZiPhonePlus1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axZiPhonePlus1.OcxState")));
            this.axZiPhonePlus1.DevConnect += new AxZIPHONEPLUSLib._DZiPhonePlusEvents_DevConnectEventHandler(this.axZiPhonePlus1_DevConnect);
            this.axZiPhonePlus1.DevCidData += new AxZIPHONEPLUSLib._DZiPhonePlusEvents_DevCidDataEventHandler(this.axZiPhonePlus1_DevCidData);
            this.axZiPhonePlus1.DevGoingOut += new AxZIPHONEPLUSLib._DZiPhonePlusEvents_DevGoingOutEventHandler(this.axZiPhonePlus1_DevGoingOut);
            this.axZiPhonePlus1.DevReverse += new AxZIPHONEPLUSLib._DZiPhonePlusEvents_DevReverseEventHandler(this.axZiPhonePlus1_DevReverse);
            this.axZiPhonePlus1.DevInput += new AxZIPHONEPLUSLib._DZiPhonePlusEvents_DevInputEventHandler(this.axZiPhonePlus1_DevInput);
            this.axZiPhonePlus1.DevHook += new AxZIPHONEPLUSLib._DZiPhonePlusEvents_DevHookEventHandler(this.axZiPhonePlus1_DevHook);
            this.axZiPhonePlus1.DevBell += new AxZIPHONEPLUSLib._DZiPhonePlusEvents_DevBellEventHandler(this.axZiPhonePlus1_DevBell);
            this.axZiPhonePlus1.DevRecord += new AxZIPHONEPLUSLib._DZiPhonePlusEvents_DevRecordEventHandler(this.axZiPhonePlus1_DevRecord);
            this.axZiPhonePlus1.DevOnOff += new AxZIPHONEPLUSLib._DZiPhonePlusEvents_DevOnOffEventHandler(this.axZiPhonePlus1_DevOnOff);
            this.axZiPhonePlus1.DevCidDataJpn += new AxZIPHONEPLUSLib._DZiPhonePlusEvents_DevCidDataJpnEventHandler(this.axZiPhonePlus1_DevCidDataJpn);
            // 
            // axIrLinkMedia1
            // 
            resources.ApplyResources(this.axIrLinkMedia1, "axIrLinkMedia1");
            this.axIrLinkMedia1.Name = "axIrLinkMedia1";
            this.axIrLinkMedia1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axIrLinkMedia1.OcxState")));
            this.axIrLinkMedia1.DevIsRecording += new AxIRLINKMEDIALib._DIrLinkMediaEvents_DevIsRecordingEventHandler(this.axIrLinkMedia1_DevIsRecording);
            this.axIrLinkMedia1.DevCloseRecordFile += new AxIRLINKMEDIALib._DIrLinkMediaEvents_DevCloseRecordFileEventHandler(this.axIrLinkMedia1_DevCloseRecordFile);
            this.axIrLinkMedia1.DevCreateRecordFile += new AxIRLINKMEDIALib._DIrLinkMediaEvents_DevCreateRecordFileEventHandler(this.axIrLinkMedia1_DevCreateRecordFile);
            this.axIrLinkMedia1.MonitorError += new AxIRLINKMEDIALib._DIrLinkMediaEvents_MonitorErrorEventHandler(this.axIrLinkMedia1_MonitorError);
            // 
            // axZiphonexusb1
            // 
            resources.ApplyResources(this.axZiphonexusb1, "axZiphonexusb1");
            this.axZiphonexusb1.Name = "axZiphonexusb1";
            this.axZiphonexusb1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axZiphonexusb1.OcxState")));
            this.axZiphonexusb1.DevPickup += new System.EventHandler(this.axZiphonexusb1_DevPickup);
            this.axZiphonexusb1.DevRecPath += new AxZIPHONEXUSBLib._DZiphonexusbEvents_DevRecPathEventHandler(this.axZiphonexusb1_DevRecPath);
            this.axZiphonexusb1.DevMicMute += new AxZIPHONEXUSBLib._DZiphonexusbEvents_DevMicMuteEventHandler(this.axZiphonexusb1_DevMicMute);
            this.axZiphonexusb1.DevRecStartEnd += new AxZIPHONEXUSBLib._DZiphonexusbEvents_DevRecStartEndEventHandler(this.axZiphonexusb1_DevRecStartEnd);
            this.axZiphonexusb1.DevCallid += new AxZIPHONEXUSBLib._DZiphonexusbEvents_DevCallidEventHandler(this.axZiphonexusb1_DevCallid);
            this.axZiphonexusb1.DevDND += new AxZIPHONEXUSBLib._DZiphonexusbEvents_DevDNDEventHandler(this.axZiphonexusb1_DevDND);
            this.axZiphonexusb1.DevRecCodec += new AxZIPHONEXUSBLib._DZiphonexusbEvents_DevRecCodecEventHandler(this.axZiphonexusb1_DevRecCodec);
            this.axZiphonexusb1.DevBell += new AxZIPHONEXUSBLib._DZiphonexusbEvents_DevBellEventHandler(this.axZiphonexusb1_DevBell);
            this.axZiphonexusb1.DevPartnerBye += new System.EventHandler(this.axZiphonexusb1_DevPartnerBye);
            this.axZiphonexusb1.DevCallTry += new System.EventHandler(this.axZiphonexusb1_DevCallTry);
            this.axZiphonexusb1.DevCallState += new AxZIPHONEXUSBLib._DZiphonexusbEvents_DevCallStateEventHandler(this.axZiphonexusb1_DevCallState);
            this.axZiphonexusb1.DevTransfer += new System.EventHandler(this.axZiphonexusb1_DevTransfer);
            this.axZiphonexusb1.DevCallConnected += new System.EventHandler(this.axZiphonexusb1_DevCallConnected);
            this.axZiphonexusb1.DevSelectCodec += new AxZIPHONEXUSBLib._DZiphonexusbEvents_DevSelectCodecEventHandler(this.axZiphonexusb1_DevSelectCodec);
            this.axZiphonexusb1.DevDTMFReceiver += new AxZIPHONEXUSBLib._DZiphonexusbEvents_DevDTMFReceiverEventHandler(this.axZiphonexusb1_DevDTMFReceiver);
            this.axZiphonexusb1.DevMissedCall += new AxZIPHONEXUSBLib._DZiphonexusbEvents_DevMissedCallEventHandler(this.axZiphonexusb1_DevMissedCall);
            this.axZiphonexusb1.DevInput += new AxZIPHONEXUSBLib._DZiphonexusbEvents_DevInputEventHandler(this.axZiphonexusb1_DevInput);
            this.axZiphonexusb1.DevCidData += new AxZIPHONEXUSBLib._DZiphonexusbEvents_DevCidDataEventHandler(this.axZiphonexusb1_DevCidData);
            this.axZiphonexusb1.DevHook += new AxZIPHONEXUSBLib._DZiphonexusbEvents_DevHookEventHandler(this.axZiphonexusb1_DevHook);
            this.axZiphonexusb1.DevErrorCode += new AxZIPHONEXUSBLib._DZiphonexusbEvents_DevErrorCodeEventHandler(this.axZiphonexusb1_DevErrorCode);
            this.axZiphonexusb1.DevConnect += new AxZIPHONEXUSBLib._DZiphonexusbEvents_DevConnectEventHandler(this.axZiphonexusb1_DevConnect);
            this.axZiphonexusb1.DevRecStatus += new AxZIPHONEXUSBLib._DZiphonexusbEvents_DevRecStatusEventHandler(this.axZiphonexusb1_DevRecStatus);
            this.axZiphonexusb1.DevFTPInfo += new AxZIPHONEXUSBLib._DZiphonexusbEvents_DevFTPInfoEventHandler(this.axZiphonexusb1_DevFTPInfo);
            this.axZiphonexusb1.DevRedial += new AxZIPHONEXUSBLib._DZiphonexusbEvents_DevRedialEventHandler(this.axZiphonexusb1_DevRedial);
            // 
            // axZixMonitor1
            // 
            resources.ApplyResources(this.axZixMonitor1, "axZixMonitor1");
            this.axZixMonitor1.Name = "axZixMonitor1";
            this.axZixMonitor1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axZixMonitor1.OcxState")));
            this.axZixMonitor1.DevMoniterState += new AxZIXMONITORLib._DZixMonitorEvents_DevMoniterStateEventHandler(this.axZixMonitor1_DevMoniterState);
            // 
            // axFtpCientOCX1
            // 
            resources.ApplyResources(this.axFtpCientOCX1, "axFtpCientOCX1");
            this.axFtpCientOCX1.Name = "axFtpCientOCX1";
            this.axFtpCientOCX1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axFtpCientOCX1.OcxState")));
            this.axFtpCientOCX1.TabStop = false;
            // 
            // axZiPhonePlayer1
            // 
            resources.ApplyResources(this.axZiPhonePlayer1, "axZiPhonePlayer1");
            this.axZiPhonePlayer1.Name = "axZiPhonePlayer1";
            this.axZiPhonePlayer1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axZiPhonePlayer1.OcxState")));
            this.axZiPhonePlayer1.TabStop = false;
            this.axZiPhonePlayer1.PlaySoundStop += new AxZIPHONEPLAYERLib._DZiPhonePlayerEvents_PlaySoundStopEventHandler(this.axZiPhonePlayer1_PlaySoundStop);
            // 
            // axZiPhonex1
            // 
            resources.ApplyResources(this.axZiPhonex1, "axZiPhonex1");
            this.axZiPhonex1.Name = "axZiPhonex1";
            this.axZiPhonex1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axZiPhonex1.OcxState")));
            this.axZiPhonex1.TabStop = false;
            this.axZiPhonex1.DevRejectCall += new System.EventHandler(this.axZiPhonex1_DevRejectCall);
            this.axZiPhonex1.DevRecordFail += new AxZiPhonexLib._DZiPhonexEvents_DevRecordFailEventHandler(this.axZiPhonex1_DevRecordFail);
            this.axZiPhonex1.DevAdditionFunction += new AxZiPhonexLib._DZiPhonexEvents_DevAdditionFunctionEventHandler(this.axZiPhonex1_DevAdditionFunction);
            this.axZiPhonex1.DevRecPath += new AxZiPhonexLib._DZiPhonexEvents_DevRecPathEventHandler(this.axZiPhonex1_DevRecPath);
            this.axZiPhonex1.DevMute += new AxZiPhonexLib._DZiPhonexEvents_DevMuteEventHandler(this.axZiPhonex1_DevMute);
            this.axZiPhonex1.DevPInfo += new AxZiPhonexLib._DZiPhonexEvents_DevPInfoEventHandler(this.axZiPhonex1_DevPInfo);
            this.axZiPhonex1.DevRecStartEnd += new AxZiPhonexLib._DZiPhonexEvents_DevRecStartEndEventHandler(this.axZiPhonex1_DevRecStartEnd);
            this.axZiPhonex1.DevCallid += new AxZiPhonexLib._DZiPhonexEvents_DevCallidEventHandler(this.axZiPhonex1_DevCallid);
            this.axZiPhonex1.DevDND += new AxZiPhonexLib._DZiPhonexEvents_DevDNDEventHandler(this.axZiPhonex1_DevDND);
            this.axZiPhonex1.DevSipRegister += new AxZiPhonexLib._DZiPhonexEvents_DevSipRegisterEventHandler(this.axZiPhonex1_DevSipRegister);
            this.axZiPhonex1.DevRecCodec += new AxZiPhonexLib._DZiPhonexEvents_DevRecCodecEventHandler(this.axZiPhonex1_DevRecCodec);
            this.axZiPhonex1.DevSMS += new AxZiPhonexLib._DZiPhonexEvents_DevSMSEventHandler(this.axZiPhonex1_DevSMS);
            this.axZiPhonex1.DevBell += new AxZiPhonexLib._DZiPhonexEvents_DevBellEventHandler(this.axZiPhonex1_DevBell);
            this.axZiPhonex1.DevState += new AxZiPhonexLib._DZiPhonexEvents_DevStateEventHandler(this.axZiPhonex1_DevState);
            this.axZiPhonex1.DevPartnerBye += new System.EventHandler(this.axZiPhonex1_DevPartnerBye);
            this.axZiPhonex1.DevHook += new AxZiPhonexLib._DZiPhonexEvents_DevHookEventHandler(this.axZiPhonex1_DevHook);
            this.axZiPhonex1.DevCallTry += new System.EventHandler(this.axZiPhonex1_DevCallTry);
            this.axZiPhonex1.DevCallConnected += new System.EventHandler(this.axZiPhonex1_DevCallConnected);
            this.axZiPhonex1.DevUserBtn += new AxZiPhonexLib._DZiPhonexEvents_DevUserBtnEventHandler(this.axZiPhonex1_DevUserBtn);
            this.axZiPhonex1.DevfwVerCheck += new AxZiPhonexLib._DZiPhonexEvents_DevfwVerCheckEventHandler(this.axZiPhonex1_DevfwVerCheck);
            this.axZiPhonex1.DevDTMFReceiver += new AxZiPhonexLib._DZiPhonexEvents_DevDTMFReceiverEventHandler(this.axZiPhonex1_DevDTMFReceiver);
            this.axZiPhonex1.DevRecStatus += new AxZiPhonexLib._DZiPhonexEvents_DevRecStatusEventHandler(this.axZiPhonex1_DevRecStatus);
            this.axZiPhonex1.DevMissedCall += new AxZiPhonexLib._DZiPhonexEvents_DevMissedCallEventHandler(this.axZiPhonex1_DevMissedCall);
            this.axZiPhonex1.DevInput += new AxZiPhonexLib._DZiPhonexEvents_DevInputEventHandler(this.axZiPhonex1_DevInput);
            this.axZiPhonex1.DevCidData += new AxZiPhonexLib._DZiPhonexEvents_DevCidDataEventHandler(this.axZiPhonex1_DevCidData);
            this.axZiPhonex1.DevUpdateCount += new AxZiPhonexLib._DZiPhonexEvents_DevUpdateCountEventHandler(this.axZiPhonex1_DevUpdateCount);
            this.axZiPhonex1.DevErrorCode += new AxZiPhonexLib._DZiPhonexEvents_DevErrorCodeEventHandler(this.axZiPhonex1_DevErrorCode);
            this.axZiPhonex1.DevConnect += new AxZiPhonexLib._DZiPhonexEvents_DevConnectEventHandler(this.axZiPhonex1_DevConnect);
            this.axZiPhonex1.DevFTPInfo += new AxZiPhonexLib._DZiPhonexEvents_DevFTPInfoEventHandler(this.axZiPhonex1_DevFTPInfo);
            this.axZiPhonex1.DevRedial += new AxZiPhonexLib._DZiPhonexEvents_DevRedialEventHandler(this.axZiPhonex1_DevRedial);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // textBox_SendMessage
            // 
            resources.ApplyResources(this.textBox_SendMessage, "textBox_SendMessage");
            this.textBox_SendMessage.Name = "textBox_SendMessage";
            // 
            // textBox_ReceiveMessage
            // 
            resources.ApplyResources(this.textBox_ReceiveMessage, "textBox_ReceiveMessage");
            this.textBox_ReceiveMessage.Name = "textBox_ReceiveMessage";
            // 
            // axIrlinkClientSocket1
            // 
            resources.ApplyResources(this.axIrlinkClientSocket1, "axIrlinkClientSocket1");
            this.axIrlinkClientSocket1.Name = "axIrlinkClientSocket1";
            this.axIrlinkClientSocket1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axIrlinkClientSocket1.OcxState")));
            // 
            // axIrClient1
            // 
            resources.ApplyResources(this.axIrClient1, "axIrClient1");
            this.axIrClient1.Name = "axIrClient1";
            this.axIrClient1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axIrClient1.OcxState")));
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.notifyIcon1, "notifyIcon1");
            this.notifyIcon1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseClick);
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.BackColor = System.Drawing.Color.White;
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TopToolStripMenuItem,
            this.BottomToolStripMenuItem,
            this.toolStripSeparator2,
            this.OpenToolStripMenuItem,
            this.HideToolStripMenuItem,
            this.toolStripSeparator1,
            this.CloseToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.contextMenuStrip1.ShowImageMargin = false;
            this.contextMenuStrip1.ShowItemToolTips = false;
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // TopToolStripMenuItem
            // 
            this.TopToolStripMenuItem.BackColor = System.Drawing.SystemColors.ControlText;
            this.TopToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ControlText;
            this.TopToolStripMenuItem.Name = "TopToolStripMenuItem";
            resources.ApplyResources(this.TopToolStripMenuItem, "TopToolStripMenuItem");
            this.TopToolStripMenuItem.Click += new System.EventHandler(this.TopToolStripMenuItem_Click);
            // 
            // BottomToolStripMenuItem
            // 
            this.BottomToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ControlText;
            this.BottomToolStripMenuItem.Name = "BottomToolStripMenuItem";
            resources.ApplyResources(this.BottomToolStripMenuItem, "BottomToolStripMenuItem");
            this.BottomToolStripMenuItem.Click += new System.EventHandler(this.BottomToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // OpenToolStripMenuItem
            // 
            this.OpenToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ControlText;
            this.OpenToolStripMenuItem.Name = "OpenToolStripMenuItem";
            resources.ApplyResources(this.OpenToolStripMenuItem, "OpenToolStripMenuItem");
            this.OpenToolStripMenuItem.Click += new System.EventHandler(this.OpenToolStripMenuItem_Click);
            // 
            // HideToolStripMenuItem
            // 
            this.HideToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ControlText;
            this.HideToolStripMenuItem.Name = "HideToolStripMenuItem";
            resources.ApplyResources(this.HideToolStripMenuItem, "HideToolStripMenuItem");
            this.HideToolStripMenuItem.Click += new System.EventHandler(this.HideToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.toolStripSeparator1.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // CloseToolStripMenuItem
            // 
            this.CloseToolStripMenuItem.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.CloseToolStripMenuItem.ForeColor = System.Drawing.SystemColors.ControlText;
            this.CloseToolStripMenuItem.Name = "CloseToolStripMenuItem";
            resources.ApplyResources(this.CloseToolStripMenuItem, "CloseToolStripMenuItem");
            this.CloseToolStripMenuItem.Click += new System.EventHandler(this.CloseToolStripMenuItem_Click);
            // 
            // zigatelogo
            // 
            this.zigatelogo.Image = ElraRex.Properties.Resources.logo;
            resources.ApplyResources(this.zigatelogo, "zigatelogo");
            this.zigatelogo.Name = "zigatelogo";
            this.zigatelogo.TabStop = false;
            // 
            // stick_1
            // 
            this.stick_1.Image = ElraRex.Properties.Resources.stick;
            resources.ApplyResources(this.stick_1, "stick_1");
            this.stick_1.Name = "stick_1";
            this.stick_1.TabStop = false;
            // 
            // stick_2
            // 
            this.stick_2.Image = ElraRex.Properties.Resources.stick;
            resources.ApplyResources(this.stick_2, "stick_2");
            this.stick_2.Name = "stick_2";
            this.stick_2.TabStop = false;
            // 
            // btnMenu
            // 
            this.btnMenu.BackColor = System.Drawing.Color.Black;
            this.btnMenu.Image = ElraRex.Properties.Resources.menu;
            resources.ApplyResources(this.btnMenu, "btnMenu");
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.TabStop = false;
            this.btnMenu.MouseLeave += new System.EventHandler(this.btnMenu_MouseLeave);
            this.btnMenu.Click += new System.EventHandler(this.btnMenu_Click);
            this.btnMenu.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnMenu_MouseDown);
            this.btnMenu.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnMenu_MouseUp);
            this.btnMenu.MouseEnter += new System.EventHandler(this.btnMenu_MouseEnter);
            // 
            // stick_4
            // 
            this.stick_4.Image = ElraRex.Properties.Resources.stick;
            resources.ApplyResources(this.stick_4, "stick_4");
            this.stick_4.Name = "stick_4";
            this.stick_4.TabStop = false;
            // 
            // zigateconnect
            // 
            this.zigateconnect.Image = ElraRex.Properties.Resources.ziphone_off;
            resources.ApplyResources(this.zigateconnect, "zigateconnect");
            this.zigateconnect.Name = "zigateconnect";
            this.zigateconnect.TabStop = false;
            // 
            // crmconnect
            // 
            this.crmconnect.Image = ElraRex.Properties.Resources.crm_off;
            resources.ApplyResources(this.crmconnect, "crmconnect");
            this.crmconnect.Name = "crmconnect";
            this.crmconnect.TabStop = false;
            // 
            // label_version
            // 
            this.label_version.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_version, "label_version");
            this.label_version.ForeColor = System.Drawing.Color.DarkGray;
            this.label_version.Name = "label_version";
            // 
            // axWindowsMediaPlayer1
            //
            resources.ApplyResources(this.axWindowsMediaPlayer1, "axWindowsMediaPlayer1");
            this.axWindowsMediaPlayer1.Name = "axWindowsMediaPlayer1";
            this.axWindowsMediaPlayer1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWindowsMediaPlayer1.OcxState")));
            // 
            // Form1
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(79)))), ((int)(((byte)(79)))));
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.axWindowsMediaPlayer1);
            this.Controls.Add(this.crmconnect);
            this.Controls.Add(this.stick_4);
            this.Controls.Add(this.zigateconnect);
            this.Controls.Add(this.stick_2);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.stick_1);
            this.Controls.Add(this.zigatelogo);
            this.Controls.Add(this.label_version);
            this.Controls.Add(this.axZiPhonePlus1);
            this.Controls.Add(this.axIrlinkClientSocket1);
            this.Controls.Add(this.axIrLinkMedia1);
            this.Controls.Add(this.axIrClient1);
            this.Controls.Add(this.axZixMonitor1);
            this.Controls.Add(this.axZiphonexusb1);
            this.Controls.Add(this.textBox_ReceiveMessage);
            this.Controls.Add(this.textBox_SendMessage);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.axFtpCientOCX1);
            this.Controls.Add(this.axZiPhonePlayer1);
            this.Controls.Add(this.axZiPhonex1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.axZiPhonePlus1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axIrLinkMedia1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axZiphonexusb1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axZixMonitor1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axFtpCientOCX1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axZiPhonePlayer1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axZiPhonex1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axIrlinkClientSocket1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axIrClient1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.zigatelogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stick_1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stick_2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stick_4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.zigateconnect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.crmconnect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
