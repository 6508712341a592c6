/*
 * A single, reused Windows Forms window with two views for the selected session. The first is the
 * queue of continuing alarms, shown in a grid sorted by time with a detail panel above it. The
 * second is a status view for each slot and each channel, built from raw board-kind and
 * channel-status bytes. prSelectSessionView reads the session's CStatusQCesClient into
 * _StatusQueue and _AlarmKindCnt, and choosing a grid row fills the detail panel. prSetChannelView
 * turns the byte arrays into CMemoryMapUSB.tChannnelInfo records in _ChInfo, which SetSlotInfo and
 * SetChannelInfo draw and also copy into the static arrays other code can read. When the user
 * closes the window it is hidden rather than disposed, so Instance keeps returning the same
 * window.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using VR_AL700CL;
using DatabaseLibrary_Npgsql;

namespace VR_AL700
{
	public class frmAlarmStatusCesClient : Form
	{
		#region Constants

		/// <summary>
		/// Tag passed as the source name to every event-log and debug-log call in this form.
		/// </summary>
		private const string CLASS_NAME = "ALM_STS";

        /// <summary>
        /// The {0} placeholder is filled by AlarmOutStopClick with one of the two notes below,
        /// depending on whether the clear came from a screen click or from the front switch.
        /// </summary>
        private const string LOGTEXT_ALARM_CLEAR = "アラーム出力を解除しました。{0}";
        private const string LOGNOTE_ALARM_CLEAR_FROM_CLICK = "(ユーザ画面操作)";
        private const string LOGNOTE_ALARM_CLEAR_FROM_RTC = "(フロントスイッチ操作)";
        private const string LOGTEXT_ALARM_ALL_CLEAR = "すべてのアラームが復旧しました。";

		private const string MSG_ALRAM_NO_INFO_TITLE = "アラーム情報はありません。";
		private const string MSG_ALRAM_NO_INFO_SOURCECODE = "";
		private const string MSG_ALRAM_NO_INFO_MESSAGE = "";
        private const string FORMAT_STATUS_OK = "継続中のアラーム情報はありません。";
        /// <summary>
        /// SetStatusView fills {0} with CountError and {1} with CountExclamation, so the warning
        /// count comes first.
        /// </summary>
        private const string FORMAT_STATUS_NG = "警告:{0}件 注意:{1}件 の継続アラーム情報があります。";
        private const string MSG_ALRAM_NO_INFO_SLOT = "情報はありません。";

        /// <summary>
        /// Header height and per-row height applied once in InitAlarmStatusGrid to all MAX_QUEUE
        /// rows.
        /// </summary>
        private const int GRIDVIEW_HEIGHT_ROW_HEADER = 32;
        private const int GRIDVIEW_HEIGHT_ROW = 17;

        /// <summary>
        /// Column indexes match the order in which the designer adds colSeq, colType, colDateTime
        /// and colMessage to the grid; changing that order requires changing these values.
        /// </summary>
        private const int GRID_COLUMN_SEQ = 0;
        private const int GRID_COLUMN_TYPE = 1;
        private const int GRID_COLUMN_DATETIME = 2;
        private const int GRID_COLUMN_MESSAGE = 3;

        private enum ChannelAlarm
        {
            NoInfo = 0,
            OK = 1,
            Exclamation = 2,
            Error = 3,
            UnKnown = 4,
            Clear = 5
        }

        private enum SlotChannelStatus
        {
            NoBoard = 0
            ,NoUse
            ,Ok
            ,Exclamation
            ,Error
            ,Clear
            ,NoInfo
        }

        /// <summary>
        /// Slot buttons are laid out three per row. For example, slot index 4 lands at (16 + 144×1,
        /// 20 + 36×1) = (160, 56), so the 12 slots take four rows.
        /// </summary>
        private const int SIZE_SLOT_BTN_BASE_LEFT = 16;
        private const int SIZE_SLOT_BTN_BASE_TOP = 20;
        private const int SIZE_SLOT_BTN_CELL_WIDTH = 144;
        private const int SIZE_SLOT_BTN_CELL_HEIGHT = 36;
        private const int SIZE_SLOT_BTN_SIZE_WIDTH = 120;
        private const int SIZE_SLOT_BTN_SIZE_HEIGHT = 23;

        private const int SIZE_CHANNEL_LBL_BASE_LEFT = 28;
        private const int SIZE_CHANNEL_LBL_BASE_TOP = 51;
        private const int SIZE_CHANNEL_LBL_CELL_WIDTH = 48;
        private const int SIZE_CHANNEL_LBL_CELL_HEIGHT = 32;
        private const int SIZE_CHANNEL_LBL_SIZE_WIDTH = 48;
        private const int SIZE_CHANNEL_LBL_SIZE_HEIGHT = 13;

        private const int SIZE_CHANNEL_ICON_BASE_LEFT = 44;
        private const int SIZE_CHANNEL_ICON_BASE_TOP = 64;
        private const int SIZE_CHANNEL_ICON_CELL_WIDTH = 48;
        private const int SIZE_CHANNEL_ICON_CELL_HEIGHT = 32;
        private const int SIZE_CHANNEL_ICON_SIZE_WIDTH = 16;
        private const int SIZE_CHANNEL_ICON_SIZE_HEIGHT = 16;
        #endregion

        #region static

        /// <summary>
        /// Backing field for Instance; it is replaced whenever it is null or the previous window
        /// has been disposed.
        /// </summary>
        private static frmAlarmStatusCesClient _instance = null;
        public static frmAlarmStatusCesClient Instance{get{
            if(_instance == null || _instance.IsDisposed){
                _instance = new frmAlarmStatusCesClient();
            }
            return _instance;
        }}

        /// <summary>
        /// Per-slot and per-channel copies filled by SetSlotInfo. SetSlotInfo assigns new arrays,
        /// so callers should read UsbBoardKind and UsbChannelStatus again after each refresh rather
        /// than keep the old reference.
        /// </summary>
        private static byte[] _SlotStatus = new byte[CMemoryMapUSB.MAX_SLOT_NUM];
        private static byte[] _ChannelStatus = new byte[CMemoryMapUSB.MAX_CH_NUM];
        public static byte[] UsbBoardKind
        {
            get { return _SlotStatus; }
        }
        public static byte[] UsbChannelStatus
        {
            get { return _ChannelStatus; }
        }

        #endregion
        #region Variables
        /// <summary>
        /// Snapshot buffer that CStatusQCesClient.ReadQueue fills. The grid, the detail panel and
        /// prFormClose all index into it, not into the queue object itself.
        /// </summary>
        private CStatusQCesClient.tStatusQueue[] _StatusQueue = new CStatusQCesClient.tStatusQueue[CStatusQCesClient.MAX_VALID_QUEUE];
        /// <summary>
        /// Starts as a fresh, unrelated queue. prSelectSessionView swaps it for the selected
        /// session's queue held by the main form.
        /// </summary>
        private CStatusQCesClient _StatusQ = new CStatusQCesClient();
        private CStatusQCesClient.tAlarmKindCnt _AlarmKindCnt;
        /// <summary>
        /// Index (0 to MAX_SLOT_NUM-1) of the slot whose channels SetChannelInfo draws. It changes
        /// on a slot click, or in SetSlotInfo when another slot's status rises above it.
        /// </summary>
        private int _NowSelectSlot = 0;
        private CMemoryMapUSB _memMapUSB = new CMemoryMapUSB();
        /// <summary>
        /// Replaced as a whole, not edited in place, because prGetBoardKind and prGetBoardKindClear
        /// both assign a new array through their ref parameter.
        /// </summary>
        private CMemoryMapUSB.tChannnelInfo[] _ChInfo = new CMemoryMapUSB.tChannnelInfo[CMemoryMapUSB.MAX_SLOT_NUM];
        /// <summary>
        /// Indexed directly by tChannnelInfo.BoardType, so valid types are 0 to 4. Index 0 is the
        /// blank label for an empty slot.
        /// </summary>
        private string[] _BoardTypeStr = new string[] { "        ", "PRI     ", "BRI     ", "アナログ", "SA-500/510" };
        private Button[] btnSlot = new Button[CMemoryMapUSB.MAX_SLOT_NUM];
        private Label[] lblChannel = new Label[CMemoryMapUSB.MAX_BOARD_CH];
        private PictureBox[] picChannnel = new PictureBox[CMemoryMapUSB.MAX_BOARD_CH];

        /// <summary>
        /// Record shown in the detail panel. The parameterless prSetMainMessage resets it to a
        /// default record, and prCesAlarmReset checks its Code against 0.
        /// </summary>
        private CEventLog.t_Event_Log _ViewNowEventlog;

        /// <summary>
        /// _SlotStatusStr and _BtnBackColor are both indexed by SlotStatus and have four entries,
        /// so SetSlotInfo expects values from 0 to 3.
        /// </summary>
        private string[] _SlotStatusStr = new string[] { "    ", "正常", "注意", "警告" };
        /// <summary>
        /// Configured in the constructor with a 5-second interval and a Tick handler. The
        /// constructor does not start it.
        /// </summary>
        private System.Windows.Forms.Timer tmrMemoryMapUsb = new System.Windows.Forms.Timer();
        private Color[] _BtnBackColor = new Color[] { SystemColors.Control, Color.GreenYellow, Color.Yellow, Color.Tomato};
        /// <summary>
        /// Tracks whether tabPgChannelStatus is currently in tabAlarmListView.TabPages. It starts
        /// true because the designer adds the page.
        /// </summary>
        private bool isTabPgChannelStatusShow = true;
        #endregion
        #region Properties
        /// <summary>
        /// Index into frmSessionMain.Instance.tStatusQ that prSelectSessionView uses to pick the
        /// queue to show.
        /// </summary>
        private int _SelectSessionId = 0;
        public int SelectSessionId
        {
            get { return _SelectSessionId; }
            set { _SelectSessionId = value; }
        }
        #endregion
        #region Events
        /// <summary>
        /// Builds the designer controls, then the fixed-size grid and the dynamic slot and channel
        /// controls inside a layout suspend. After that it draws the empty state: status text from
        /// the initial queue, a cleared detail panel, and a hidden, disabled alarm-stop button.
        /// </summary>
        public frmAlarmStatusCesClient()
		{
			InitializeComponent();

            this.SuspendLayout();
            // The size toggle is forced on and then hidden, so the form stays at MaximumSize with
            // the tab control visible.
            chkFormSize.Checked = true;
            chkFormSize.Enabled = false;
            chkFormSize.Visible = false;
            // Places the window flush with the right edge of the primary screen's working area,
            // with its top just below the height of the main session form.
            this.Location = new System.Drawing.Point(Screen.PrimaryScreen.WorkingArea.Width - this.Width, VR_AL700CL.frmSessionMain.Instance.Height);

            InitAlarmStatusGrid();
            InitSlotInfoButtons();

            tmrMemoryMapUsb.Interval = 5000;
            tmrMemoryMapUsb.Tick += new EventHandler(tmrMemoryMapUsb_Tick);

            this.ResumeLayout(false);
            this.PerformLayout();
            // At this point _StatusQ is still the fresh instance created with the field, so the
            // grid and the counts start from whatever ReadQueue returns for an empty queue.
            SetStatusView();
            prSetMainMessage();
            btnAlarmOutStop.Text = "アラーム解除";
            btnAlarmOutStop.Enabled = false;
            btnAlarmOutStop.Visible = false;
            btnAlarmStatusReset.Enabled = false;
        }

		#endregion
		#region Method 


        /// <summary>
        /// Gives the grid a fixed MAX_QUEUE rows. SetDgvAlarmStatus only overwrites cell values and
        /// never adds or removes rows. Clearing CurrentCell leaves no row selected at start.
        /// </summary>
        private void InitAlarmStatusGrid(){
            try{
                dgvAlarmStatus.RowCount = CStatusQCesClient.MAX_QUEUE;
                dgvAlarmStatus.ColumnHeadersHeight = GRIDVIEW_HEIGHT_ROW_HEADER;
                for (int i = 0; i < CStatusQCesClient.MAX_QUEUE; i++){
                    dgvAlarmStatus.Rows[i].Height = GRIDVIEW_HEIGHT_ROW;
                }
                dgvAlarmStatus.CurrentCell = null;
            }catch(Exception ex){
            	Program.WriteDebugLogForce( LogWriteTo.ERR, CLASS_NAME, "", "InitAlarmStatusGrid[ 099 ](" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Creates MAX_SLOT_NUM slot buttons and MAX_BOARD_CH channel label and icon pairs once.
        /// Later refreshes only change their text, colour and image. Each button's Tag holds its
        /// slot index, which btnSlot_Click reads back.
        /// </summary>
        private void InitSlotInfoButtons(){
            try{
                for (int i = 0; i < CMemoryMapUSB.MAX_SLOT_NUM; i++)
                {
                    btnSlot[i] = new Button();
                    btnSlot[i].Location = new Point(SIZE_SLOT_BTN_BASE_LEFT + SIZE_SLOT_BTN_CELL_WIDTH * (i % 3), SIZE_SLOT_BTN_BASE_TOP + SIZE_SLOT_BTN_CELL_HEIGHT * (i / 3));
                    btnSlot[i].Size = new System.Drawing.Size(SIZE_SLOT_BTN_SIZE_WIDTH, SIZE_SLOT_BTN_SIZE_HEIGHT);
                    btnSlot[i].Tag = i;
                    btnSlot[i].Click += btnSlot_Click;
                    btnSlot[i].Font = new Font("MS ゴシック", 7);
                }
                for (int i = 0; i < CMemoryMapUSB.MAX_BOARD_CH; i++)
                {
                    lblChannel[i] = new Label();
                    // Eight channels per row, so 24 channels take three rows. Example: i = 9 puts
                    // the label at (76, 83) and the icon at (92, 96).
                    lblChannel[i].Location = new Point(SIZE_CHANNEL_LBL_BASE_LEFT + SIZE_CHANNEL_LBL_CELL_WIDTH * (i % 8), SIZE_CHANNEL_LBL_BASE_TOP + SIZE_CHANNEL_LBL_CELL_HEIGHT * (i / 8));
                    lblChannel[i].Size = new System.Drawing.Size(SIZE_CHANNEL_LBL_SIZE_WIDTH, SIZE_CHANNEL_LBL_SIZE_HEIGHT);
                    lblChannel[i].TextAlign = ContentAlignment.MiddleCenter;
                    picChannnel[i] = new PictureBox();
                    picChannnel[i].Location = new Point(SIZE_CHANNEL_ICON_BASE_LEFT + SIZE_CHANNEL_ICON_CELL_WIDTH * (i % 8), SIZE_CHANNEL_ICON_BASE_TOP + SIZE_CHANNEL_ICON_CELL_HEIGHT * (i / 8));
                    picChannnel[i].Size = new System.Drawing.Size(SIZE_CHANNEL_ICON_SIZE_WIDTH, SIZE_CHANNEL_ICON_SIZE_HEIGHT);
                }
                gpbSlotStatus.Controls.AddRange(btnSlot);
                gpbChannelStatus.Controls.AddRange(lblChannel);
                gpbChannelStatus.Controls.AddRange(picChannnel);
            }catch(Exception ex){
            	Program.WriteDebugLogForce( LogWriteTo.ERR, CLASS_NAME, "", "InitSlotInfoButtons[ 099 ](" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Copies the current queue into _StatusQueue and _AlarmKindCnt, redraws the grid from that
        /// copy, and sets the reset button and status text from the total count. With CountTotal 0
        /// the reset button is disabled and the "no continuing alarms" text is shown.
        /// </summary>
        private void SetStatusView(){
            try{
                _StatusQ.ReadQueue(ref _StatusQueue, ref _AlarmKindCnt);
                SetDgvAlarmStatus();
                btnAlarmStatusReset.Enabled = _AlarmKindCnt.CountTotal!=0;
                if (_AlarmKindCnt.CountTotal == 0){
                	lblStatusMessage.Text = FORMAT_STATUS_OK;
                }else{
                    lblStatusMessage.Text = string.Format(FORMAT_STATUS_NG, _AlarmKindCnt.CountError, _AlarmKindCnt.CountExclamation);
                }
            }catch(Exception ex){
            	Program.WriteDebugLogForce( LogWriteTo.ERR, CLASS_NAME, "", "SetStatusView[ 099 ](" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Puts the detail panel into its "no alarm information" state: empty texts, all three
        /// severity icons hidden, the stop button disabled, and a default record stored as the one
        /// on view.
        /// </summary>
        private void prSetMainMessage()
        {
        	try{
        		this.gpbAlarmMessage.Text   = MSG_ALRAM_NO_INFO_TITLE;
				this.lblSourceCode.Text     = MSG_ALRAM_NO_INFO_SOURCECODE;
                this.lblAlarmDateTime.Text  = "";
				this.lblAlarmMessage.Text   = MSG_ALRAM_NO_INFO_MESSAGE;

				this.picInformation.Visible = false;
				this.picExclamation.Visible = false;
				this.picCritical.Visible    = false;

                this.btnAlarmOutStop.Enabled = false;
                _ViewNowEventlog = new CEventLog.t_Event_Log();
        	}catch(Exception ex){
            	Program.WriteDebugLogForce( LogWriteTo.ERR, CLASS_NAME, "", "prSetMainMessage[ 099 ](" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Fills the detail panel from one log record. The group name is added to the title only
        /// when the main form can resolve ID_Group. Exactly one severity icon is shown:
        /// Exclamation, Error, or the information icon for every other type.
        /// </summary>
        private void prSetMainMessage(CEventLog.t_Event_Log eventlog)
        {
        	try{
                string groupName = "";
                if (VR_AL700CL.frmSessionMain.Instance.fcGroupIdToName(eventlog.ID_Group, ref groupName))
                {
                    this.gpbAlarmMessage.Text = string.Format("{0}：{1} [グループ:{2}]", eventlog.GetAlarmKindString(), eventlog.GetLogTypeString(), groupName);
                }
                else
                {
                    this.gpbAlarmMessage.Text = string.Format("{0}：{1}", eventlog.GetAlarmKindString(), eventlog.GetLogTypeString());
                }
				
				switch((LogType)(eventlog.Type)){
					case LogType.Exclamation:
						this.picExclamation.Visible = true;
						this.picCritical.Visible    = false;
						this.picInformation.Visible = false;
						break;
					case LogType.Error:
						this.picCritical.Visible    = true;
						this.picExclamation.Visible = false;
						this.picInformation.Visible = false;
						break;
					default:
						this.picInformation.Visible = true;
						this.picCritical.Visible    = false;
						this.picExclamation.Visible = false;
						break;
				}

				this.lblAlarmMessage.Text  = eventlog.Message;
				this.lblAlarmDateTime.Text = eventlog.LogDateTime.ToString();
				// The code is shown as eight upper-case hex digits. For example, a Code of 255
				// gives "(0x000000FF)" after the source text.
				this.lblSourceCode.Text    = eventlog.Source + " (0x" + eventlog.Code.ToString("X8") + ")";
                _ViewNowEventlog = eventlog;

            }catch(Exception ex){
            	Program.WriteDebugLogForce( LogWriteTo.ERR, CLASS_NAME, "", "prSetMainMessage[ 099 ](" + ex.Message + ")");
            }
        }

        /// <summary>
        /// First blanks every cell of every row, so rows left over from a longer queue do not
        /// remain. It then writes the first QueueCount entries of _StatusQueue into rows 0 onward.
        /// </summary>
        private void SetDgvAlarmStatus()
        {
            try{
                for (int iItem = 0; iItem < dgvAlarmStatus.ColumnCount; iItem++){
                    for (int iRow = 0; iRow < dgvAlarmStatus.RowCount; iRow++){
                        dgvAlarmStatus[iItem, iRow].Value = null;
                    }
                }
                
                for (int queueIndex = 0; queueIndex < _StatusQ.QueueCount; queueIndex++)
                {
                    CEventLog.t_Event_Log logData;
                    logData = _StatusQueue[queueIndex].EventLog;
                    // The hidden Seq column keeps the queue index as a string. After the sort
                    // below reorders the rows, dgvAlarmStatus_SelectionChanged uses it to find the
                    // matching _StatusQueue entry.
                    dgvAlarmStatus[GRID_COLUMN_SEQ     , queueIndex].Value = queueIndex.ToString();
                    dgvAlarmStatus[GRID_COLUMN_TYPE    , queueIndex].Value = logData.GetLogTypeString();
                    // The fixed-width year-first format makes string comparison give time order,
                    // which the date sort below depends on.
                    dgvAlarmStatus[GRID_COLUMN_DATETIME, queueIndex].Value = logData.LogDateTime.ToString("yyyy/MM/dd HH:mm:ss");
                    dgvAlarmStatus[GRID_COLUMN_MESSAGE , queueIndex].Value = logData.GetMessageCutCR();
                }

                if (_StatusQ.QueueCount != 0)
                {
                    dgvAlarmStatus.AutoResizeColumn(GRID_COLUMN_MESSAGE);
                    // Sorts by the date string, newest first. Blank rows hold null, which Comparer
                    // treats as smaller than any string, so with the descending sign they end up
                    // below every filled row. The current cell then moves to the top row, which is
                    // the newest alarm.
                    dgvAlarmStatus.Sort(new CustomComparer(GRID_COLUMN_DATETIME, SortOrder.Descending));
                    dgvAlarmStatus.CurrentCell = dgvAlarmStatus[GRID_COLUMN_TYPE, 0];
                }
            }catch(Exception ex){
            	Program.WriteEventLog(CLASS_NAME, LogType.Error, LogGroup.CesClient, LogCode.ERR, "", "アラーム継続情報更新時にエラーが発生しました。(" + ex.Message + ")");
            	Program.WriteDebugLogForce( LogWriteTo.ERR, CLASS_NAME, "", "prSetMainMessage[ 099 ](" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Redraws every slot button from _ChInfo and copies each slot's channel bytes into the
        /// static arrays at that slot's ChannelStart. For example, with a 24-channel slot followed
        /// by a 4-channel slot, the second slot's channels go to _ChannelStatus[24] to [27].
        /// </summary>
        private void SetSlotInfo() {
            try {
	            bool changeFlag = false;
	            // The saved slot statuses are cleared only when the currently selected slot has
	            // board type 0. Otherwise they are kept so the loop below can detect which slots
	            // changed since the last refresh.
	            if (_ChInfo[_NowSelectSlot].BoardType == 0){
	                _SlotStatus = new byte[CMemoryMapUSB.MAX_SLOT_NUM];
	            }
	            _ChannelStatus = new byte[CMemoryMapUSB.MAX_CH_NUM];			
	            // The search for a slot to jump to starts at the selected slot's status, so only a
	            // changed slot with a strictly higher status can take over the selection.
	            byte nowStatus = _ChInfo[_NowSelectSlot].SlotStatus;
	            int nowSlotIndex = _NowSelectSlot;
	
	            for (int i = 0; i < _ChInfo.Length; i++){
                    // For example, slot index 2 with BoardType 1 and SlotStatus 1 shows " 3 : PRI
                    // " followed by the status text for 1. A BoardType or SlotStatus outside the
                    // lookup arrays throws, and the catch leaves the remaining buttons as they
                    // were.
                    btnSlot[i].Text = string.Format("{0,2} : {1}  {2}", i + 1, _BoardTypeStr[_ChInfo[i].BoardType], _SlotStatusStr[_ChInfo[i].SlotStatus]);
                    btnSlot[i].Enabled = _ChInfo[i].BoardType != CMemoryMapUSB.BOARD_INFO_NO;
                    btnSlot[i].BackColor = _BtnBackColor[_ChInfo[i].SlotStatus];

	                if (_SlotStatus[i] != _ChInfo[i].SlotStatus){
	                    changeFlag = true;
	                    if (nowStatus < _ChInfo[i].SlotStatus){
	                        nowStatus = _ChInfo[i].SlotStatus;
	                        nowSlotIndex = i;
	                    }
	                }
	                _SlotStatus[i] = _ChInfo[i].SlotStatus;
	                for (int ch = 0; ch < _ChInfo[i].ChannelLength; ch++){
	                    _ChannelStatus[_ChInfo[i].ChannelStart + ch] = _ChInfo[i].ChannelStatus[ch];
                    }
                }
                // When any slot's status changed, selection moves to the most severe changed slot,
                // but only if that slot's status is above the selected slot's status. For example,
                // if the selected slot is at 1 and slot 5 rises to 3, slot 5 becomes selected
                // before SetChannelInfo runs.
                if (changeFlag)
                {
                    if (nowStatus > _ChInfo[_NowSelectSlot].SlotStatus)
                    {
                        _NowSelectSlot = nowSlotIndex;
                    }
                }
            }catch(Exception ex){
            	Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", "SetSlotInfo[ 099 ](" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Draws up to MAX_BOARD_CH label and icon pairs for the selected slot. The header names
        /// the slot only when its BoardType is between 1 and 4.
        /// </summary>
        private void SetChannelInfo(){
            try{
                if (_ChInfo[_NowSelectSlot].BoardType > 0 && _ChInfo[_NowSelectSlot].BoardType < _BoardTypeStr.Length)
                {
                    lblCannelSlotInfo.Text = string.Format("スロット{0} : {1}", _NowSelectSlot + 1, _BoardTypeStr[_ChInfo[_NowSelectSlot].BoardType]);
                }
                else
                {
                    lblCannelSlotInfo.Text = MSG_ALRAM_NO_INFO_SLOT;
                }

                for (int i = 0; i < CMemoryMapUSB.MAX_BOARD_CH; i++){
                    // 前回の表示で作った画像は、新しい画像に替える前に解放する
                    if (picChannnel[i].Image != null) { picChannnel[i].Image.Dispose(); }
                    if(i < _ChInfo[_NowSelectSlot].ChannelLength){
                        // Shows the channel's number within the slot and, in brackets, its overall
                        // number. For example, the first channel of a slot with ChannelStart 24
                        // reads " 1 (25)".
                        lblChannel[i].Text = string.Format("{0,2} ({1,2})", i + 1, _ChInfo[_NowSelectSlot].ChannelStart + i + 1 );
                        // STATUS_OK, STATUS_EXCLAMATION and STATUS_ERROR pick the green, yellow
                        // and red icons. Any other value, including STATUS_NONE, gets grey.
                        switch (_ChInfo[_NowSelectSlot].ChannelStatus[i]){
                            case CMemoryMapUSB.STATUS_OK:
                                picChannnel[i].Image = VR_AL700CL.Properties.Resources.chGreen16.ToBitmap();
                                break;
                            case CMemoryMapUSB.STATUS_EXCLAMATION:
                                picChannnel[i].Image = VR_AL700CL.Properties.Resources.chYellow16.ToBitmap();
                                break;
                            case CMemoryMapUSB.STATUS_ERROR:
                                picChannnel[i].Image = VR_AL700CL.Properties.Resources.chRed16.ToBitmap();
                                break;
                            default:
                                picChannnel[i].Image = VR_AL700CL.Properties.Resources.chGrey16.ToBitmap();
                                break;
                        }
                    }else{
                        // Positions beyond the slot's ChannelLength still get a grey icon, so the
                        // grid keeps its full shape for boards with 4 or 8 channels.
                        lblChannel[i].Text = "";
                        picChannnel[i].Image = VR_AL700CL.Properties.Resources.chGrey16.ToBitmap();
                    }
                }
            }catch(Exception ex){
            	Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", "SetChannelInfo[ 099 ](" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Disables the stop button, has the queue mark its logs as read, and writes a user-level
        /// information log. fromRTC only decides which source note goes into that log text.
        /// </summary>
        public void AlarmOutStopClick(bool fromRTC){
            try{
            	this.btnAlarmOutStop.Enabled = false;
            	_StatusQ.SetLogReadClear();
                string logNote;
                logNote = LOGNOTE_ALARM_CLEAR_FROM_CLICK;
                if (fromRTC) logNote = LOGNOTE_ALARM_CLEAR_FROM_RTC;
                Program.WriteEventLog(CLASS_NAME, LogType.Information, LogOperation.ForUser, LogCode.APP, "", string.Format(LOGTEXT_ALARM_CLEAR, logNote));
            }catch(Exception ex){
            	Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", "AlarmOutStopClick[ 099 ](" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Switches the view to the session at SelectSessionId. A null queue returns early and
        /// leaves the previous session's display unchanged. Otherwise the grid and counts are
        /// refreshed, and the detail panel shows queue entry 0, or the empty state when there are
        /// no alarms.
        /// </summary>
        public void prSelectSessionView()
        {
            try{
                _StatusQ = frmSessionMain.Instance.tStatusQ[_SelectSessionId];
                if (_StatusQ == null)
                {
                    return;
                }
                this.SetStatusView();
                if (_AlarmKindCnt.CountTotal == 0){
                    this.prSetMainMessage();
                }
                else{
                    // Entry 0 is the first in queue order, which may not be the newest row that
                    // SetDgvAlarmStatus placed at the top of the grid after sorting.
                    this.prSetMainMessage(_StatusQueue[0].EventLog);
                }

                // With MultiSelect off there is at most one selected row. Deselecting it leaves
                // the grid with no highlighted row after the switch.
                if (dgvAlarmStatus.SelectedRows.Count != 0){
                    int rowIndex = dgvAlarmStatus.SelectedRows[0].Index;
                    dgvAlarmStatus.Rows[rowIndex].Selected=false;
                }
            }catch(Exception ex){
            	Program.WriteDebugLogForce( LogWriteTo.ERR, CLASS_NAME, "", "prSelectSessionView[ 099 ](" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Rebuilds _ChInfo from the raw arrays, or builds an all-empty set when the update time is
        /// DateTime.MinValue or either array is null, and then redraws. The "no information" text
        /// is written last so that SetChannelInfo cannot overwrite it.
        /// </summary>
        public void prSetChannelView(byte[] bBoardKind, byte[] bChannelStatus, System.DateTime dtUpdate){
            try{
                bool noInfoFlag = false;
                if (dtUpdate == DateTime.MinValue || bBoardKind == null || bChannelStatus == null)
                {
                    _memMapUSB.prGetBoardKindClear(ref _ChInfo);
                    noInfoFlag = true;
                }
                else
                {
                    _memMapUSB.prGetBoardKind(bBoardKind, bChannelStatus, ref _ChInfo);
                }
                SetSlotInfo();
                SetChannelInfo();
                if (noInfoFlag){
                    lblCannelSlotInfo.Text = " 情報はありません";
                }
            }catch(Exception ex){
            	Program.WriteDebugLogForce( LogWriteTo.ERR, CLASS_NAME, "", "prSetChannelView[ 099 ](" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Gives keyboard focus to the tab control. It does not change which page is selected.
        /// </summary>
        public void prTabSelectAlarmList()
        {
            try
            {
                this.tabAlarmListView.Select();
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce( LogWriteTo.ERR, CLASS_NAME, "", "prTabSelectAlarmList[ 099 ](" + ex.Message + ")");
            }
        }

        /// <summary>
        /// An index at or beyond the current page count is ignored. This matters because the
        /// channel page can be removed by prTabPageChannelStatusShow.
        /// </summary>
        public void prTabPageSelect(int pageIdx)
        {
            try
            {
                if (pageIdx < tabAlarmListView.TabPages.Count)
                {
                    tabAlarmListView.SelectedIndex = pageIdx;
                }
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", "prTabPageSelect[ 099 ](" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Adds or removes the channel status page only when the requested state differs from the
        /// tracked one, so repeated calls with the same value do nothing. A page added back goes
        /// after the existing pages.
        /// </summary>
        public void prTabPageChannelStatusShow(bool OnOff)
        {
            try
            {
                if (!isTabPgChannelStatusShow & OnOff)
                {
                    isTabPgChannelStatusShow = true;
                    tabAlarmListView.TabPages.Add(tabPgChannelStatus);
                }
                if (isTabPgChannelStatusShow && !OnOff)
                {
                    isTabPgChannelStatusShow = false;
                    tabAlarmListView.TabPages.Remove(tabPgChannelStatus);
                }
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", "prTabPageChannelStatusShow[ 099 ](" + ex.Message + ")");
            }
        }
        #endregion
        #region Event Proc

        /// <summary>
        /// Task-manager, Windows-shutdown and Application.Exit closes go ahead. Every other close,
        /// including the title-bar button, is cancelled and the form is hidden, so the Instance
        /// window and its state survive.
        /// </summary>
        private void frmAlarmstatus_FormClosing(object sender, FormClosingEventArgs e)
		{
			switch (e.CloseReason){
				case CloseReason.TaskManagerClosing:
							break;
				case CloseReason.WindowsShutDown:
				    		break;
				case CloseReason.ApplicationExitCall:
				    		break;
				default:
				    		e.Cancel = true;
				    		this.Visible = false;
				    		break;
			}
		}

        /// <summary>
        /// Redraws slots and channels from the current _ChInfo; it does not read new board data.
        /// The timer is stopped during the redraw and restarted afterwards, so the next tick comes
        /// one full interval after this one ends.
        /// </summary>
        private void tmrMemoryMapUsb_Tick(object sender, EventArgs e)
        {
            tmrMemoryMapUsb.Enabled = false;
            try
            {
                SetSlotInfo();
                SetChannelInfo();
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", "tmrMemoryMapUsb_Tick[ 099 ](" + ex.Message + ")");
            }
            tmrMemoryMapUsb.Enabled = true;
        }

        /// <summary>
        /// The slot index comes from the Tag set in InitSlotInfoButtons. Clicking the slot that is
        /// already selected does not redraw anything.
        /// </summary>
        private void btnSlot_Click(object sender, EventArgs e)
        {
            try
            {
                int index = (int)((Button)sender).Tag;
                if (_NowSelectSlot != index)
                {
                    _NowSelectSlot = index;
                    SetChannelInfo();
                }
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", "btnSlot_Click[ 099 ](" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Empties the session's queue, refreshes the grid and counts from the now-empty queue, and
        /// then logs an alarm-output clear as a screen operation.
        /// </summary>
        private void btnAlarmStatusReset_Click(object sender, EventArgs e)
        {
            try
            {
                _StatusQ.AllClear();
                SetStatusView();
                AlarmOutStopClick(false);
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", "btnAlarmStatusReset_Click[ 099 ](" + ex.Message + ")");
            }
        }

        public void prBtnAlarmOutStopVisible(bool OnOff)
        {
            this.btnAlarmOutStop.Visible = OnOff;
        }

        public void prBtnAlarmOutStopEnable(bool OnOff)
        {
            this.btnAlarmOutStop.Enabled = OnOff;
        }

        /// <summary>
        /// The button is disabled while AlarmOutStopClick runs and is always enabled again
        /// afterwards, even though that method disables it as well.
        /// </summary>
        private void btnAlarmOutStop_Click(object sender, EventArgs e)
        {
            this.btnAlarmOutStop.Enabled = false;
            try
            {
                AlarmOutStopClick(false);
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", "btnAlarmOutStop_Click[ 099 ](" + ex.Message + ")");
            }
            this.btnAlarmOutStop.Enabled = true;
        }

        /// <summary>
        /// Asks the user to confirm clearing the alarm on view, with Cancel as the default button.
        /// It asks again, showing the held record's message, time and code, when the current
        /// record's Code differs from the one captured at the start. On confirmation it writes a
        /// Clear alarm log with that code, the session id and the alarm time.
        /// </summary>
        private void prCesAlarmReset()
        {
            try
            {
                CEventLog.t_Event_Log checkEventLog;
                checkEventLog = new CEventLog.t_Event_Log();
                checkEventLog = _ViewNowEventlog;

                if (MessageBox.Show("表示中のアラームを解除します。\r\nよろしいですか？",
                                    this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.OK)
                {
                    return;
                }
                if (_ViewNowEventlog.Code != 0)
                {
                    if (_ViewNowEventlog.Code != checkEventLog.Code)
                    {
                        if (MessageBox.Show("確認中にアラームが更新されました。\r\n\r\n" +
                                            "「" + checkEventLog.Message + "」\r\n" + checkEventLog.LogDateTime + "(" + checkEventLog.Code + ")\r\n" +
                                            "\r\nの解除でよろしいですか？",
                                            this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.OK)
                        {
                            return;
                        }
                    }
                }
                Program.WriteAlarmLog(CLASS_NAME, LogType.Clear, checkEventLog.Code, "UserClear, SID:" + this._SelectSessionId + ", AlarmTime_" + checkEventLog.LogDateTime);
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce(LogWriteTo.ERR, CLASS_NAME, "", "prThreadMessaeReset[ 099 ](" + ex.Message + ")");
            }
        }


        /// <summary>
        /// Checked sets the form to MaximumSize (490×510) and shows the tabs. Unchecked sets
        /// MinimumSize (490×148) and hides them, leaving only the detail panel and buttons.
        /// </summary>
        private void chkFormSize_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (((CheckBox)sender).Checked)
                {
                    ((CheckBox)sender).Text = "▲";
                    this.Size = this.MaximumSize;
                    tabAlarmListView.Visible = true;
                }else{
                    ((CheckBox)sender).Text = "▼";
                    this.Size = this.MinimumSize;
                    tabAlarmListView.Visible = false;
                }
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce( LogWriteTo.ERR, CLASS_NAME, "", "chkFormSize_CheckedChanged[ 099 ](" + ex.Message + ")");
            }
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
            prFormClose();
        }

        /// <summary>
        /// Removes Type 0 entries from the live queue as Information before hiding the form. The
        /// scan follows the snapshot taken at the last SetStatusView and stops at the first entry
        /// whose Code is not positive.
        /// </summary>
        public void prFormClose()
        {
            try
            {
            	//[更新]ボタンで更新して[閉じる]した時に消える対象を、画面OPN時の件数だけにする処理。
                for (int evntQueIndex = 0; (evntQueIndex < this._StatusQueue.Length) && (this._StatusQueue[evntQueIndex].EventLog.Code > 0); evntQueIndex++)
                {
                    if (this._StatusQueue[evntQueIndex].EventLog.Type == 0)
                    {
                    	Program.WriteDebugLog(CLASS_NAME, "情報削除:" + evntQueIndex +"/" + this._StatusQ.QueueCount +" , Code:" + this._StatusQueue[evntQueIndex].EventLog.Code  + " , Msg:" + this._StatusQueue[evntQueIndex].EventLog.Message);
                        _StatusQ.DeleteQueue(this._StatusQueue[evntQueIndex].EventLog, CStatusQCesClient.CountAlarmKind.Information);
                	}
                }
                // The grid is redrawn from the same _StatusQueue snapshot with the queue's new
                // QueueCount; ReadQueue is not called first.
                SetDgvAlarmStatus();
            	this.Visible = false;
            }catch(Exception ex){
            	Program.WriteDebugLogForce( LogWriteTo.ERR, CLASS_NAME, "", "prFormClose[ 099 ](" + ex.Message + ")");
            }
		}

        /// <summary>
        /// Maps the current row back to its queue entry through the hidden Seq value, which stays
        /// correct after sorting. Blank rows have a null Seq and are skipped, and entries with Code
        /// 0 do not replace the detail panel.
        /// </summary>
        private void dgvAlarmStatus_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if (dgvAlarmStatus.CurrentCell == null)
                {
                    return;
                }
                if (dgvAlarmStatus[GRID_COLUMN_SEQ, dgvAlarmStatus.CurrentCell.RowIndex].Value == null)
                {
                    return;
                }
                int queueIndex = int.Parse(dgvAlarmStatus[GRID_COLUMN_SEQ, dgvAlarmStatus.CurrentCell.RowIndex].Value.ToString());
                if (queueIndex >= 0 && _StatusQueue[queueIndex].EventLog.Code != 0){
                    prSetMainMessage(_StatusQueue[queueIndex].EventLog);
                }
            }
            catch (Exception ex)
            {
                Program.WriteDebugLogForce( LogWriteTo.ERR, CLASS_NAME, "", "dgvAlarmStatus_SelectionChanged[ 099 ](" + ex.Message + ")");
            }
        }
        /// <summary>
        /// グリッドソート
        /// </summary>
        public class CustomComparer : IComparer
        {
            private int sortColumn;
            private int sortOrder;
            private Comparer comparer;
            
            /// <summary>
            /// Descending order becomes a multiplier of -1 that reverses every comparison. Values
            /// are compared with a culture-aware Comparer using the current culture.
            /// </summary>
            public CustomComparer(int column, SortOrder order)
            {
                this.sortColumn = column;
                this.sortOrder = (order == SortOrder.Descending) ? -1 : 1;
                this.comparer =
                    new Comparer(System.Globalization.CultureInfo.CurrentCulture);
            }
            /// <summary>
            /// DataGridView.Sort with an IComparer passes whole rows. The comparison uses only the
            /// cell in the chosen column.
            /// </summary>
            public int Compare(object x, object y)
            {
                DataGridViewRow row1 = (DataGridViewRow)x;
                DataGridViewRow row2 = (DataGridViewRow)y;
                
        		return this.comparer.Compare(
                    row1.Cells[sortColumn].Value,
                    row2.Cells[sortColumn].Value) * this.sortOrder;
            }
        }
		#endregion

		#region Windows フォーム デザイナで生成されたコード

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lblStatusMessage;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnAlarmOutStop;
		private System.Windows.Forms.Label lblSourceCode;
		private System.Windows.Forms.Label lblAlarmMessage;
		private System.Windows.Forms.Label lblAlarmDateTime;
		private System.Windows.Forms.GroupBox gpbAlarmMessage;
		private System.Windows.Forms.PictureBox picCritical;
		private System.Windows.Forms.PictureBox picExclamation;
		private System.Windows.Forms.PictureBox picInformation;
		private System.Windows.Forms.CheckBox chkFormSize;
		private System.Windows.Forms.TabPage tabPgChannelStatus;
		private System.Windows.Forms.TabPage tabPgAlarmStatus;
		private System.Windows.Forms.DataGridView dgvAlarmStatus;
		private System.Windows.Forms.TabControl tabAlarmListView;
		private System.Windows.Forms.GroupBox gpbChannelStatus;
		private System.Windows.Forms.Label lblCannelSlotInfo;
		private System.Windows.Forms.GroupBox gpbSlotStatus;
		private System.Windows.Forms.Button btnAlarmStatusReset;
		/// <summary>
		/// colSeq is hidden in the designer. It carries the queue index that lets a selected row be
		/// mapped back to _StatusQueue after sorting.
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn colSeq;
		private System.Windows.Forms.DataGridViewTextBoxColumn colType;
		private System.Windows.Forms.DataGridViewTextBoxColumn colDateTime;
		private System.Windows.Forms.DataGridViewTextBoxColumn colMessage;

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The dynamic slot and channel controls are added to designer group boxes, so they are
			// released with the form's control tree, not through components.
			if( disposing && components != null ) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region コンポーネント デザイナ生成コード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAlarmStatusCesClient));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.lblStatusMessage = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnAlarmOutStop = new System.Windows.Forms.Button();
            this.lblSourceCode = new System.Windows.Forms.Label();
            this.lblAlarmMessage = new System.Windows.Forms.Label();
            this.lblAlarmDateTime = new System.Windows.Forms.Label();
            this.gpbAlarmMessage = new System.Windows.Forms.GroupBox();
            this.picCritical = new System.Windows.Forms.PictureBox();
            this.picInformation = new System.Windows.Forms.PictureBox();
            this.picExclamation = new System.Windows.Forms.PictureBox();
            this.chkFormSize = new System.Windows.Forms.CheckBox();
            this.tabPgChannelStatus = new System.Windows.Forms.TabPage();
            this.gpbChannelStatus = new System.Windows.Forms.GroupBox();
            this.lblCannelSlotInfo = new System.Windows.Forms.Label();
            this.gpbSlotStatus = new System.Windows.Forms.GroupBox();
            this.tabPgAlarmStatus = new System.Windows.Forms.TabPage();
            this.dgvAlarmStatus = new System.Windows.Forms.DataGridView();
            this.colSeq = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMessage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabAlarmListView = new System.Windows.Forms.TabControl();
            this.btnAlarmStatusReset = new System.Windows.Forms.Button();
            this.gpbAlarmMessage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picCritical)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picInformation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picExclamation)).BeginInit();
            this.tabPgChannelStatus.SuspendLayout();
            this.gpbChannelStatus.SuspendLayout();
            this.tabPgAlarmStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAlarmStatus)).BeginInit();
            this.tabAlarmListView.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblStatusMessage
            // 
            this.lblStatusMessage.AutoSize = true;
            this.lblStatusMessage.Location = new System.Drawing.Point(8, 488);
            this.lblStatusMessage.Name = "lblStatusMessage";
            this.lblStatusMessage.Size = new System.Drawing.Size(177, 12);
            this.lblStatusMessage.TabIndex = 4;
            this.lblStatusMessage.Text = "継続中のアラーム情報はありません。";
            this.lblStatusMessage.Visible = false;
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(380, 92);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(95, 24);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "閉じる";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnAlarmOutStop
            // 
            this.btnAlarmOutStop.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnAlarmOutStop.Location = new System.Drawing.Point(277, 92);
            this.btnAlarmOutStop.Name = "btnAlarmOutStop";
            this.btnAlarmOutStop.Size = new System.Drawing.Size(95, 24);
            this.btnAlarmOutStop.TabIndex = 1;
            this.btnAlarmOutStop.Text = "ｱﾗｰﾑ出力解除";
            this.btnAlarmOutStop.UseVisualStyleBackColor = true;
            this.btnAlarmOutStop.Click += new System.EventHandler(this.btnAlarmOutStop_Click);
            // 
            // lblSourceCode
            // 
            this.lblSourceCode.AutoSize = true;
            this.lblSourceCode.Location = new System.Drawing.Point(236, 60);
            this.lblSourceCode.Name = "lblSourceCode";
            this.lblSourceCode.Size = new System.Drawing.Size(78, 12);
            this.lblSourceCode.TabIndex = 1;
            this.lblSourceCode.Text = "lblSourceCode";
            // 
            // lblAlarmMessage
            // 
            this.lblAlarmMessage.Location = new System.Drawing.Point(60, 20);
            this.lblAlarmMessage.Name = "lblAlarmMessage";
            this.lblAlarmMessage.Size = new System.Drawing.Size(392, 36);
            this.lblAlarmMessage.TabIndex = 2;
            this.lblAlarmMessage.Text = "継続中のアラーム情報はありません。";
            // 
            // lblAlarmDateTime
            // 
            this.lblAlarmDateTime.AutoSize = true;
            this.lblAlarmDateTime.Location = new System.Drawing.Point(64, 60);
            this.lblAlarmDateTime.Name = "lblAlarmDateTime";
            this.lblAlarmDateTime.Size = new System.Drawing.Size(125, 12);
            this.lblAlarmDateTime.TabIndex = 0;
            this.lblAlarmDateTime.Text = "yyyy/MM/dd HH:mm:ss";
            // 
            // gpbAlarmMessage
            // 
            this.gpbAlarmMessage.Controls.Add(this.picCritical);
            this.gpbAlarmMessage.Controls.Add(this.picInformation);
            this.gpbAlarmMessage.Controls.Add(this.lblAlarmDateTime);
            this.gpbAlarmMessage.Controls.Add(this.lblAlarmMessage);
            this.gpbAlarmMessage.Controls.Add(this.lblSourceCode);
            this.gpbAlarmMessage.Controls.Add(this.picExclamation);
            this.gpbAlarmMessage.Location = new System.Drawing.Point(8, 8);
            this.gpbAlarmMessage.Name = "gpbAlarmMessage";
            this.gpbAlarmMessage.Size = new System.Drawing.Size(468, 80);
            this.gpbAlarmMessage.TabIndex = 3;
            this.gpbAlarmMessage.TabStop = false;
            this.gpbAlarmMessage.Text = "ｱﾗｰﾑ情報";
            // 
            // picCritical
            // 
            this.picCritical.Image = ((System.Drawing.Image)(resources.GetObject("picCritical.Image")));
            this.picCritical.Location = new System.Drawing.Point(16, 20);
            this.picCritical.Name = "picCritical";
            this.picCritical.Size = new System.Drawing.Size(32, 32);
            this.picCritical.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picCritical.TabIndex = 28;
            this.picCritical.TabStop = false;
            // 
            // picInformation
            // 
            this.picInformation.Image = ((System.Drawing.Image)(resources.GetObject("picInformation.Image")));
            this.picInformation.Location = new System.Drawing.Point(16, 20);
            this.picInformation.Name = "picInformation";
            this.picInformation.Size = new System.Drawing.Size(32, 32);
            this.picInformation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picInformation.TabIndex = 26;
            this.picInformation.TabStop = false;
            // 
            // picExclamation
            // 
            this.picExclamation.Image = ((System.Drawing.Image)(resources.GetObject("picExclamation.Image")));
            this.picExclamation.Location = new System.Drawing.Point(16, 20);
            this.picExclamation.Name = "picExclamation";
            this.picExclamation.Size = new System.Drawing.Size(32, 32);
            this.picExclamation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picExclamation.TabIndex = 25;
            this.picExclamation.TabStop = false;
            // 
            // chkFormSize
            // 
            this.chkFormSize.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkFormSize.Checked = true;
            this.chkFormSize.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkFormSize.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkFormSize.Location = new System.Drawing.Point(244, 96);
            this.chkFormSize.Name = "chkFormSize";
            this.chkFormSize.Size = new System.Drawing.Size(18, 18);
            this.chkFormSize.TabIndex = 0;
            this.chkFormSize.Text = "△";
            this.chkFormSize.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkFormSize.UseVisualStyleBackColor = true;
            this.chkFormSize.CheckedChanged += new System.EventHandler(this.chkFormSize_CheckedChanged);
            // 
            // tabPgChannelStatus
            // 
            this.tabPgChannelStatus.Controls.Add(this.gpbChannelStatus);
            this.tabPgChannelStatus.Controls.Add(this.gpbSlotStatus);
            this.tabPgChannelStatus.Location = new System.Drawing.Point(4, 34);
            this.tabPgChannelStatus.Name = "tabPgChannelStatus";
            this.tabPgChannelStatus.Padding = new System.Windows.Forms.Padding(3);
            this.tabPgChannelStatus.Size = new System.Drawing.Size(460, 346);
            this.tabPgChannelStatus.TabIndex = 2;
            this.tabPgChannelStatus.Text = "チャンネル情報";
            this.tabPgChannelStatus.UseVisualStyleBackColor = true;
            // 
            // gpbChannelStatus
            // 
            this.gpbChannelStatus.Controls.Add(this.lblCannelSlotInfo);
            this.gpbChannelStatus.Location = new System.Drawing.Point(9, 176);
            this.gpbChannelStatus.Name = "gpbChannelStatus";
            this.gpbChannelStatus.Size = new System.Drawing.Size(443, 163);
            this.gpbChannelStatus.TabIndex = 3;
            this.gpbChannelStatus.TabStop = false;
            this.gpbChannelStatus.Text = "チャンネル情報";
            // 
            // lblCannelSlotInfo
            // 
            this.lblCannelSlotInfo.AutoSize = true;
            this.lblCannelSlotInfo.Location = new System.Drawing.Point(16, 22);
            this.lblCannelSlotInfo.Name = "lblCannelSlotInfo";
            this.lblCannelSlotInfo.Size = new System.Drawing.Size(38, 12);
            this.lblCannelSlotInfo.TabIndex = 11;
            this.lblCannelSlotInfo.Text = "スロット";
            // 
            // gpbSlotStatus
            // 
            this.gpbSlotStatus.Location = new System.Drawing.Point(9, 8);
            this.gpbSlotStatus.Name = "gpbSlotStatus";
            this.gpbSlotStatus.Size = new System.Drawing.Size(442, 163);
            this.gpbSlotStatus.TabIndex = 2;
            this.gpbSlotStatus.TabStop = false;
            this.gpbSlotStatus.Text = "回線ユニット";
            // 
            // tabPgAlarmStatus
            // 
            this.tabPgAlarmStatus.Controls.Add(this.dgvAlarmStatus);
            this.tabPgAlarmStatus.Location = new System.Drawing.Point(4, 34);
            this.tabPgAlarmStatus.Name = "tabPgAlarmStatus";
            this.tabPgAlarmStatus.Padding = new System.Windows.Forms.Padding(3);
            this.tabPgAlarmStatus.Size = new System.Drawing.Size(460, 346);
            this.tabPgAlarmStatus.TabIndex = 1;
            this.tabPgAlarmStatus.Text = "アラーム情報";
            this.tabPgAlarmStatus.UseVisualStyleBackColor = true;
            // 
            // dgvAlarmStatus
            // 
            this.dgvAlarmStatus.AllowUserToDeleteRows = false;
            this.dgvAlarmStatus.AllowUserToResizeRows = false;
            this.dgvAlarmStatus.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvAlarmStatus.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvAlarmStatus.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvAlarmStatus.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvAlarmStatus.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colSeq,
            this.colType,
            this.colDateTime,
            this.colMessage});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvAlarmStatus.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvAlarmStatus.Location = new System.Drawing.Point(10, 10);
            this.dgvAlarmStatus.MultiSelect = false;
            this.dgvAlarmStatus.Name = "dgvAlarmStatus";
            this.dgvAlarmStatus.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvAlarmStatus.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgvAlarmStatus.RowHeadersVisible = false;
            this.dgvAlarmStatus.RowTemplate.Height = 21;
            this.dgvAlarmStatus.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvAlarmStatus.Size = new System.Drawing.Size(438, 326);
            this.dgvAlarmStatus.StandardTab = true;
            this.dgvAlarmStatus.TabIndex = 0;
            this.dgvAlarmStatus.SelectionChanged += new System.EventHandler(this.dgvAlarmStatus_SelectionChanged);
            // 
            // colSeq
            // 
            this.colSeq.DataPropertyName = "Seq";
            this.colSeq.HeaderText = "Seq";
            this.colSeq.Name = "colSeq";
            this.colSeq.ReadOnly = true;
            this.colSeq.Visible = false;
            // 
            // colType
            // 
            this.colType.DataPropertyName = "Type";
            this.colType.HeaderText = "種別";
            this.colType.Name = "colType";
            this.colType.ReadOnly = true;
            this.colType.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colType.Width = 48;
            // 
            // colDateTime
            // 
            this.colDateTime.DataPropertyName = "Date";
            this.colDateTime.HeaderText = "日時";
            this.colDateTime.Name = "colDateTime";
            this.colDateTime.ReadOnly = true;
            this.colDateTime.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colDateTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colDateTime.Width = 120;
            // 
            // colMessage
            // 
            this.colMessage.DataPropertyName = "Message";
            this.colMessage.HeaderText = "内容";
            this.colMessage.MinimumWidth = 250;
            this.colMessage.Name = "colMessage";
            this.colMessage.ReadOnly = true;
            this.colMessage.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colMessage.Width = 250;
            // 
            // tabAlarmListView
            // 
            this.tabAlarmListView.Controls.Add(this.tabPgAlarmStatus);
            this.tabAlarmListView.Controls.Add(this.tabPgChannelStatus);
            this.tabAlarmListView.ItemSize = new System.Drawing.Size(100, 30);
            this.tabAlarmListView.Location = new System.Drawing.Point(8, 92);
            this.tabAlarmListView.Name = "tabAlarmListView";
            this.tabAlarmListView.SelectedIndex = 0;
            this.tabAlarmListView.Size = new System.Drawing.Size(468, 384);
            this.tabAlarmListView.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabAlarmListView.TabIndex = 3;
            // 
            // btnAlarmStatusReset
            // 
            this.btnAlarmStatusReset.BackColor = System.Drawing.SystemColors.Control;
            this.btnAlarmStatusReset.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnAlarmStatusReset.Location = new System.Drawing.Point(388, 478);
            this.btnAlarmStatusReset.Name = "btnAlarmStatusReset";
            this.btnAlarmStatusReset.Size = new System.Drawing.Size(72, 24);
            this.btnAlarmStatusReset.TabIndex = 5;
            this.btnAlarmStatusReset.Text = "ｱﾗｰﾑﾘｾｯﾄ";
            this.btnAlarmStatusReset.UseVisualStyleBackColor = false;
            this.btnAlarmStatusReset.Visible = false;
            this.btnAlarmStatusReset.Click += new System.EventHandler(this.btnAlarmStatusReset_Click);
            // 
            // frmAlarmStatusCesClient
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 483);
            this.Controls.Add(this.btnAlarmStatusReset);
            this.Controls.Add(this.gpbAlarmMessage);
            this.Controls.Add(this.lblStatusMessage);
            this.Controls.Add(this.chkFormSize);
            this.Controls.Add(this.btnAlarmOutStop);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.tabAlarmListView);
            this.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(490, 510);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(490, 148);
            this.Name = "frmAlarmStatusCesClient";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "システム監視";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAlarmstatus_FormClosing);
            this.gpbAlarmMessage.ResumeLayout(false);
            this.gpbAlarmMessage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picCritical)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picInformation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picExclamation)).EndInit();
            this.tabPgChannelStatus.ResumeLayout(false);
            this.gpbChannelStatus.ResumeLayout(false);
            this.gpbChannelStatus.PerformLayout();
            this.tabPgAlarmStatus.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvAlarmStatus)).EndInit();
            this.tabAlarmListView.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        #endregion
        #endregion
        #region CMemoryMapUSB

        /// <summary>
        /// Converts the raw board-kind and channel-status byte arrays into one tChannnelInfo per
        /// slot. Each record holds the board type, the slot's overall channel start, its channel
        /// count, and the highest channel status as the slot status.
        /// </summary>
        public class CMemoryMapUSB
        {
            public const int MAX_SLOT_NUM = 12;
            /// <summary>
            /// Total number of channels across all slots. Slots whose channels would go past this
            /// count get no channels.
            /// </summary>
            public const int MAX_CH_NUM = 96;
            public const int MAX_BOARD_CH = 24;
            public const int MAX_BOARD_CH_A8 = 8;
            public const int MAX_BOARD_CH_D4 = 4;
            public const int MAX_BOARD_CH_D24 = 24;
            public const int MAX_BOARD_CH_H = 8;

            /// <summary>
            /// Bit patterns of the raw channel-status byte tested by GetChannelStatus: a low nibble
            /// of 0x0F, plus separate 0x40 and 0x80 flags.
            /// </summary>
            private const byte STATUS_CH_STANDBY = 0x00;
            private const byte STATUS_CH_RINGING = 0x10;
            private const byte STATUS_CH_DIALLING = 0x20;
            private const byte STATUS_CH_RECORD = 0x01;
            private const byte STATUS_CH_RECORD_CANCEL = 0x0C;
            private const byte STATUS_CH_RECORD_CALLED = 0x11;
            private const byte STATUS_CH_RECORD_CALLED_CANCEL = 0x1C;
            private const byte STATUS_CH_RECORD_CALLING = 0x21;
            private const byte STATUS_CH_RECORD_CALLING_CANCEL = 0x2C;
            private const byte STATUS_CH_FAX_CALLED = 0x12;
            private const byte STATUS_CH_FAX_CALLING = 0x22;
            private const byte STATUS_CH_DATA_CALLED = 0x13;
            private const byte STATUS_CH_DATA_CALLING = 0x23;
            private const byte STATUS_CH_REC_OFF_TIME_OVER = 0x40;
            private const byte STATUS_CH_REC_ON_TIME_OVER = 0x80;
            private const byte STATUS_CH_TIMER = 0x0E;
            private const byte STATUS_CH_ERROR = 0x0F;
            /// <summary>
            /// Summarised channel levels in rising severity. The slot status takes the highest of
            /// these, and SetChannelInfo picks icon colours from them.
            /// </summary>
            public const byte STATUS_NONE = 0x00;
            public const byte STATUS_OK = 0x01;
            public const byte STATUS_EXCLAMATION = 0x02;
            public const byte STATUS_ERROR = 0x03;

            private const byte BOARD_INSERT_FALSE = 0x00;
            private const byte BOARD_INSERT_TRUE = 0x01;

            private const byte BOARD_KIND_UNKNOWN = 0xFF;
            private const byte BOARD_KIND_D24 = 0x00;
            private const byte BOARD_KIND_D24L = 0x0F;
            private const byte BOARD_KIND_D4 = 0x01;
            private const byte BOARD_KIND_A8 = 0x02;

            public const byte BOARD_INFO_NO = 0x00;
            public const byte BOARD_INFO_D24 = 0x01;
            public const byte BOARD_INFO_D4 = 0x02;
            public const byte BOARD_INFO_A8 = 0x03;
            public const byte BOARD_INFO_H = 0x04;

            /// <summary>
            /// Maps a raw board-kind byte to a BOARD_INFO value. Both D24 kind codes map to
            /// BOARD_INFO_D24, and any unlisted kind, including BOARD_KIND_UNKNOWN, maps to
            /// BOARD_INFO_NO.
            /// </summary>
            private byte GetBoardType(byte boardKind)
            {
                switch (boardKind){
                    case BOARD_KIND_D24:
                    case BOARD_KIND_D24L:
                        return BOARD_INFO_D24;
                    case BOARD_KIND_D4:
                        return BOARD_INFO_D4;
                    case BOARD_KIND_A8:
                        return BOARD_INFO_A8;
                    default:
                        return BOARD_INFO_NO;
                }
            }

            /// <summary>
            /// The error pattern is checked first, so it wins over the time-over flags. For
            /// example, 0x4F gives STATUS_ERROR, 0x41 gives STATUS_EXCLAMATION, and 0x21 gives
            /// STATUS_OK.
            /// </summary>
            private byte GetChannelStatus(byte memStatus)
            {
                if ((memStatus & STATUS_CH_ERROR) == STATUS_CH_ERROR)
                {
                    return STATUS_ERROR;
                }
                else if ((memStatus & STATUS_CH_REC_ON_TIME_OVER) == STATUS_CH_REC_ON_TIME_OVER ||
                            (memStatus & STATUS_CH_REC_OFF_TIME_OVER) == STATUS_CH_REC_OFF_TIME_OVER)
                {
                    return STATUS_EXCLAMATION;
                }
                else
                {
                    return STATUS_OK;
                }
            }

            //ボードの無い情報を生成し返します。
            public void prGetBoardKindClear(ref tChannnelInfo[] nowChInfo)
            {
                // Replaces the caller's array with MAX_SLOT_NUM default records. Each has
                // BoardType 0, SlotStatus 0, ChannelStart 0, ChannelLength 0 and an all-zero
                // channel array.
                nowChInfo = new tChannnelInfo[MAX_SLOT_NUM];
                for (int i = 0; i < nowChInfo.Length; i++)
                {
                    nowChInfo[i] = new tChannnelInfo();
                    nowChInfo[i].Init();
                }
            }

            /// <summary>
            /// The board kind is stored as BoardType without passing through GetBoardType. Channel
            /// starts are running sums of the channel counts. For example, kinds {1, 2, 0, ...}
            /// give slot 0 channels 0 to 23, slot 1 channels 24 to 27, and slot 2 start 28 with
            /// length 0. bBoardKind needs MAX_SLOT_NUM entries, and bChannelStatus must cover every
            /// channel that is placed.
            /// </summary>
            public void prGetBoardKind(byte[] bBoardKind, byte[] bChannelStatus, ref tChannnelInfo[] nowChInfo)
            {
                int index;
                nowChInfo = new tChannnelInfo[MAX_SLOT_NUM];
                for (int i = 0; i < nowChInfo.Length; i++)
                {
                    nowChInfo[i] = new tChannnelInfo();
                    nowChInfo[i].Init();
                }

                index = 0;
                for (int i = 0; i < MAX_SLOT_NUM; i++)
                {
                    nowChInfo[i].BoardType = bBoardKind[i];
                    nowChInfo[i].ChannelStart = index;
                    index += fcBoardTypeToChannelLength(bBoardKind[i]);
                    // The running total grows before this check, so a slot that would pass
                    // MAX_CH_NUM keeps ChannelLength 0. Slots after it are also skipped. For
                    // example, twelve 24-channel boards fill slots 0 to 3 exactly to 96, and slots
                    // 4 to 11 get no channels.
                    if (index <= MAX_CH_NUM)
                    {
                        nowChInfo[i].ChannelLength = fcBoardTypeToChannelLength(bBoardKind[i]);
                        for (int j = 0; j < nowChInfo[i].ChannelLength; j++)
                        {
                            nowChInfo[i].ChannelStatus[j] = bChannelStatus[nowChInfo[i].ChannelStart + j];
                            // The slot status is the largest raw channel byte in the slot,
                            // compared as an unsigned number.
                            if (nowChInfo[i].SlotStatus < nowChInfo[i].ChannelStatus[j])
                            {
                                nowChInfo[i].SlotStatus = nowChInfo[i].ChannelStatus[j];
                            }
                        }
                    }
                }
            }
			/// <summary>
			/// Channel count for each BoardType: 1 gives 24, 2 gives 4, 3 gives 8 and 4 gives 8.
			/// Type 0 and any other value give 0.
			/// </summary>
			byte fcBoardTypeToChannelLength(byte BoardType){
                switch (BoardType)
                {
                    case 1:
                        return MAX_BOARD_CH;
                    case 2:
                        return MAX_BOARD_CH_D4;
                    case 3:
                        return MAX_BOARD_CH_A8;
                    case 4:
                        return MAX_BOARD_CH_H;
                    case 0:
                    default:
                        return 0;
                }
			}
            
            /// <summary>
            /// Mutable struct. prGetBoardKind and prGetBoardKindClear set the fields of array
            /// elements in place. Setting a field on a copied element would leave the array entry
            /// unchanged.
            /// </summary>
            public struct tChannnelInfo
            {
                public byte BoardType;
                public byte SlotStatus;
                public byte[] ChannelStatus;
                public int ChannelStart;
                public int ChannelLength;
                /// <summary>
                /// Allocates the MAX_BOARD_CH-byte channel array, which must exist before
                /// ChannelStatus is indexed. A default-constructed record holds null there.
                /// </summary>
                public void Init()
                {
                    ChannelStatus = new byte[MAX_BOARD_CH];
                }
            }
        }
		#endregion
	}
}
