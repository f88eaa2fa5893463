/*
 * A settings dialog for three display-brightness levels: the start of screen protection, its end,
 * and app start/end, sleep and shutdown. Each level can be a custom spinner value or a fixed
 * recommended one, and every choice is previewed live through BrightnessController.SetBrightness.
 * Load reads the settings file through GlobalObject_002, clamps the stored levels into each
 * spinner's range and records the monitor's current brightness. OK writes the choices back to the
 * file, and both OK and Cancel first restore the recorded brightness. The shared _isInitializing
 * flag makes ValueChanged and CheckedChanged handlers ignore changes made by code rather than by
 * the user.
 */
using System;
using System.Windows.Forms;
using System.Management;
using System.Drawing;
using System.Linq;
using System.Diagnostics;
using Microsoft.VisualBasic.CompilerServices;
namespace AppManager
{
	public class CustomOption_Brightness : System.Windows.Forms.Form
	{
        
        /// <summary>
        /// Floor for the start-of-protection spinner and the fixed recommended level of that group,
        /// shown in textBox1.
        /// </summary>
        const int LOW_Brightness = 8;
		/// <summary>
		/// Floor for the end-of-protection and app-end spinners, and the fixed recommended level of
		/// the end-of-protection group, shown in textBox2.
		/// </summary>
		const int HIGH_Brightness = 20;

		const int APLEND_Min_Brightness = 20;
		/// <summary>
		/// Recommended level for the app-end group, shown in textBox3; also the fallback when the
		/// monitor brightness cannot be read.
		/// </summary>
		const int APLEND_Recommend_Brightness = 50;
		/// <summary>
		/// While true, ValueChanged, CheckedChanged and the auto-adjust handler return at once.
		/// Enter, Click and reset handlers do not check it.
		/// </summary>
		bool _isInitializing = false;

		/// <summary>
		/// Backing field for Instance; it is replaced whenever the previous form has been disposed.
		/// </summary>
		private static CustomOption_Brightness _instance;
		/// <summary>
		/// The three BrightnessSet_* levels track the chosen value per group and are copied into
		/// SerializeVar when OK is pressed.
		/// </summary>
		public int BrightnessSet_Before {get; set;}
		public int BrightnessSet_After {get; set;}
		public int BrightnessSet_END {get; set;}
		public int BrightnessSet_Val { get; set; }

		/// <summary>
		/// Mirrors the auto-adjust checkbox and is saved on OK.
		/// </summary>
		public bool BrightnessSetFLG { get; set; }

		public bool wBrightnessUP_When_TaskBarShow { get; set; }


		/// <summary>
		/// Monitor brightness read at load, clamped to 0..100; the reset buttons use it, and OK and
		/// Cancel restore it.
		/// </summary>
		int Cur_Brightness = APLEND_Recommend_Brightness;

        public CustomOption_Brightness()
		{
			
			//このコールは Windows フォーム デザイナで必要です。
			InitializeComponent();
			MaximizeBox = false;
			
		}
        /// <summary>
        /// Clamps the value to the control's Minimum..Maximum, then truncates to int. With Load's
        /// Minimum of 20 and the default Maximum of 100, a stored 150 becomes 100 and a stored 5
        /// becomes 20.
        /// </summary>
        private static int ClampNumericUpDownValue(NumericUpDown numericUpDown, int value)
        {
            return Decimal.ToInt32(Decimal.Truncate(Math.Max(numericUpDown.Minimum, Math.Min(numericUpDown.Maximum, value))));
        }

        /// <summary>
        /// Assigning an out-of-range Value to a NumericUpDown throws, so the value is clamped
        /// first.
        /// </summary>
        private static void SetNumericUpDownValueSafely(NumericUpDown numericUpDown, int value)
        {
            numericUpDown.Value = ClampNumericUpDownValue(numericUpDown, value);
        }

        /// <summary>
        /// Gives one shared form. A new one is built only when none exists or the last was
        /// disposed, so a form that was only hidden is reused with its state intact.
        /// </summary>
        public static CustomOption_Brightness Instance
        {
            get
            {
                if ((_instance == null) || _instance.IsDisposed)
                {
                    _instance = new CustomOption_Brightness();
                }

                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        #region コンポーネント デザイナにより生成されたコード 
#pragma warning disable CS0618
		/// <summary>
		/// Runs with _isInitializing set so filling the controls does not preview brightness or
		/// switch radio buttons. Spinner minimums must be set before clamping, because the clamp
		/// reads them.
		/// </summary>
		[System.Obsolete]
		void CustomOption_Brightness_Load(System.Object eventSender, System.EventArgs eventArgs)
		{
			this._isInitializing = true;
			try
			{
				this.Icon = AppManager.Properties.Resources.APL_ICON_002;
				textBox1.Text = LOW_Brightness.ToString();
				textBox2.Text = HIGH_Brightness.ToString();
				textBox3.Text = APLEND_Recommend_Brightness.ToString();
				// These minimums replace the designer's values (5 for the first spinner, the
				// default 0 for the others).
				CurBrightness_001.Minimum = Conversions.ToDecimal(LOW_Brightness);
				CurBrightness_002.Minimum = Conversions.ToDecimal(HIGH_Brightness);
				CurBrightness_003.Minimum = Conversions.ToDecimal(HIGH_Brightness);
				// Builds the Data folder under the root folder, creates it if needed, and loads
				// SystemData_Main.xml into GlobalObject_002.Instance before any SerializeVar value
				// is read.
				GlobalObject_002.DataPath = (AppTool.GetRootFolder() + "\\Data");
				FileManager.CheckExistDirectoryAndCreate(GlobalObject_002.DataPath);
				GlobalObject_002.SysFileName = (GlobalObject_002.DataPath + "\\SystemData_Main.xml");
				GlobalObject_002.Instance.Read_002((GlobalObject_002.SysFileName));
				BrightnessController newTempMonitorController = new BrightnessController();
				// If the monitor cannot be read, the recommended app-end level stands in as the
				// current brightness.
				if (!newTempMonitorController.TryGetBrightness(out Cur_Brightness))
				{
					Cur_Brightness = APLEND_Recommend_Brightness;
				}
				Cur_Brightness = Math.Max(0, Math.Min(100, Cur_Brightness));
				BrightnessSetFLG = GlobalObject_002.Instance.SerializeVar.BrightnessSetFLG;
				chkAutoBrightnessSet.Checked = BrightnessSetFLG;
				// Stored levels are clamped before they are stored in the properties, so
				// properties and spinners agree even when the file holds a level below the new
				// minimums.
				BrightnessSet_Before = ClampNumericUpDownValue(CurBrightness_001, GlobalObject_002.Instance.SerializeVar.BrightnessSet_Before);
				BrightnessSet_After = ClampNumericUpDownValue(CurBrightness_002, GlobalObject_002.Instance.SerializeVar.BrightnessSet_After);
				BrightnessSet_END = ClampNumericUpDownValue(CurBrightness_003, GlobalObject_002.Instance.SerializeVar.BrightnessSet_END);
				SetNumericUpDownValueSafely(CurBrightness_001, BrightnessSet_Before);
				SetNumericUpDownValueSafely(CurBrightness_002, BrightnessSet_After);
				SetNumericUpDownValueSafely(CurBrightness_003, BrightnessSet_END);

				BrightnessSet_Val = Math.Max(0, Math.Min(100, GlobalObject_002.Instance.SerializeVar.BrightnessSet_Val));
				cbWhen_TaskBarShow.Checked = wBrightnessUP_When_TaskBarShow = GlobalObject_002.Instance.SerializeVar.BrightnessUP_When_TaskBarShow;
				// The reset caption shows the level the button will apply. A current brightness of
				// 5 gives "8 にリセット", and 30 gives "30 にリセット".
				if (Cur_Brightness >= LOW_Brightness)
				{
					btnReset_001.Text = (Cur_Brightness.ToString() + " にリセット");
				}
				else
				{
					btnReset_001.Text = (LOW_Brightness.ToString() + " にリセット");
				}

				// The second and third groups share the floor 20. A current brightness of 15 makes
				// both buttons read "20 にリセット".
				if (Cur_Brightness >= HIGH_Brightness)
				{
					btnReset_002.Text = (Cur_Brightness.ToString() + " にリセット");
				}
				else
				{
					btnReset_002.Text = (HIGH_Brightness.ToString() + " にリセット");
				}
				if (Cur_Brightness >= HIGH_Brightness)
				{
					btnReset_003.Text = (Cur_Brightness.ToString() + " にリセット");
				}
				else
				{
					btnReset_003.Text = (HIGH_Brightness.ToString() + " にリセット");
				}
			}
			catch (Exception ex)
			{
				// On any load failure the levels fall back to the floors and auto-adjust is turned
				// off in the checkbox, the property and SerializeVar alike.
				Console.WriteLine("CustomOption_Brightness_Load: " + ex.Message);
				SetNumericUpDownValueSafely(CurBrightness_001, LOW_Brightness);
				BrightnessSet_Before = LOW_Brightness;
				SetNumericUpDownValueSafely(CurBrightness_002, HIGH_Brightness);
				BrightnessSet_After = HIGH_Brightness;
				SetNumericUpDownValueSafely(CurBrightness_003, HIGH_Brightness);
				BrightnessSet_END = HIGH_Brightness;
				GlobalObject_002.Instance.SerializeVar.BrightnessSetFLG = BrightnessSetFLG = chkAutoBrightnessSet.Checked = false;
			}
			finally
			{
				// Cleared in finally so the handlers work again even after an exception.
				this._isInitializing = false;
			}
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			this.WindowState = FormWindowState.Normal;
			// Turning TopMost on and then off raises the window above others once without leaving
			// it topmost.
			this.TopMost = true;
			this.TopMost = false;

		}
#pragma warning restore CS0618

		/// <summary>
		/// Undoes any preview by restoring the brightness read at load. The form is hidden, not
		/// closed, so Instance keeps returning it.
		/// </summary>
		private void btnCancel_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			BrightnessController newTempMonitorController = new BrightnessController();
			newTempMonitorController.SetBrightness(Cur_Brightness);
			this.DialogResult = DialogResult.Cancel;
			this.Visible = false;
		}

		/// <summary>
		/// If auto-adjust is off, the user is asked first. Yes turns it on and saves, No saves the
		/// levels with it still off, and Cancel returns without saving.
		/// </summary>
		private void btnOK_Click(System.Object eventSender, System.EventArgs eventArgs)
		{

			if(chkAutoBrightnessSet.Checked == false)
            {
				string SysMsg = "現在「 液晶保護実行時、明るさの自動調整をＯＮにする 」に\n" +
						"チェック（✓）が入っていません\n\n「はい」を押して、「各設定値」や「自動調整をＯＮにする設定」\nを✓をした上で保存しますか？\n\n" +
						"※「いいえ」を押すと「 各設定値 」のみ保存されます";
				string SysPrg = "当機能を実行しますか？";
				DialogResult result = DialogResult.Cancel;

				using (var CustomMsgBox = new CustomDialogBox(null, SysMsg, SysPrg))
				{
					result = CustomMsgBox.ShowDialog();
					if (result == DialogResult.Yes)
					{
						BrightnessSetFLG = chkAutoBrightnessSet.Checked = GlobalObject_002.Instance.SerializeVar.BrightnessSetFLG = true;
					}
					else if(result == DialogResult.No)
                    {
						

					}
					else if (result == DialogResult.Cancel)
					{
						return;
					}
				}

			}

			// Any spinner below its group's floor is raised to that floor, and the matching
			// property is updated with it.
			if ((int)CurBrightness_001.Value < LOW_Brightness)
			{
				CurBrightness_001.Value = Conversions.ToDecimal(LOW_Brightness);
				BrightnessSet_Before = LOW_Brightness;
			}

			if ((int)CurBrightness_002.Value < HIGH_Brightness)
			{
				CurBrightness_002.Value = Conversions.ToDecimal(HIGH_Brightness);
				BrightnessSet_After = HIGH_Brightness;
			}

			if ((int)CurBrightness_003.Value < HIGH_Brightness)
			{
				CurBrightness_003.Value = Conversions.ToDecimal(HIGH_Brightness);
				BrightnessSet_END = HIGH_Brightness;
			}

			// When the app-end group uses the recommended level, 50 is written into the spinner
			// under the flag. Otherwise its ValueChanged would select the custom radio button.
			if (radioButton3_2.Checked)
			{
				this._isInitializing = true;
				CurBrightness_003.Value = Conversions.ToDecimal(APLEND_Recommend_Brightness);
				this._isInitializing = false;
				BrightnessSet_END = APLEND_Recommend_Brightness;
			}

			// The preview is undone before saving, so the screen goes back to the brightness it
			// had when the dialog opened.
			BrightnessController newTempMonitorController = new BrightnessController();
			newTempMonitorController.SetBrightness(Cur_Brightness);
			BrightnessSetFLG = chkAutoBrightnessSet.Checked;
			wBrightnessUP_When_TaskBarShow = GlobalObject_002.Instance.SerializeVar.BrightnessUP_When_TaskBarShow = cbWhen_TaskBarShow.Checked;
			this.DialogResult = DialogResult.OK;
			this.Cursor = Cursors.WaitCursor;
			// The values are copied into SerializeVar first, then the whole object is written to
			// the settings file with a backup. The wait cursor covers the write.
			GlobalObject_002.Instance.SerializeVar.BrightnessSetFLG = BrightnessSetFLG;
			GlobalObject_002.Instance.SerializeVar.BrightnessSet_Before = BrightnessSet_Before;
			GlobalObject_002.Instance.SerializeVar.BrightnessSet_After = BrightnessSet_After;
			GlobalObject_002.Instance.SerializeVar.BrightnessSet_END = BrightnessSet_END;
			GlobalObject_002.Instance.Write_and_Backup_002(GlobalObject_002.SysFileName, true);
			this.Cursor = Cursors.Default;

			this.Visible = false;
		}

		
		/// <summary>
		/// A user edit selects the custom radio button and previews the new value. Checking that
		/// button raises its own CheckedChanged, which may preview a second time.
		/// </summary>
		private void CurBrightness_001_ValueChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (_isInitializing) return;
            this.radioButton1_1.Checked = true;
			BrightnessSet_Before = (int)CurBrightness_001.Value;
			BrightnessController newTempMonitorController = new BrightnessController();
			newTempMonitorController.SetBrightness(BrightnessSet_Before);

		}

		private void CurBrightness_002_ValueChanged(System.Object eventSender, System.EventArgs eventArgs)
        {
			if (_isInitializing) return;
            this.radioButton2_1.Checked = true;
            BrightnessSet_After = (int)CurBrightness_002.Value;
            BrightnessController newTempMonitorController = new BrightnessController();
			newTempMonitorController.SetBrightness(BrightnessSet_After);
		}

        private void CurBrightness_003_ValueChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
            if (_isInitializing) return;
            this.radioButton3_1.Checked = true;

			BrightnessSet_END = (int)CurBrightness_003.Value;
			BrightnessController newTempMonitorController =new BrightnessController();
			newTempMonitorController.SetBrightness(BrightnessSet_END);
		}

		/// <summary>
		/// CheckedChanged fires on both the button that was checked and the one unchecked. The
		/// Checked guard lets only the newly selected button act.
		/// </summary>
		private void radioButton1_1_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (_isInitializing || !radioButton1_1.Checked) return;
			
			BrightnessSet_Before = (int)CurBrightness_001.Value;
			BrightnessController newTempMonitorController = new BrightnessController();
            newTempMonitorController.SetBrightness(BrightnessSet_Before);
		}

		/// <summary>
		/// Choosing the recommended option applies the fixed floor value, not the spinner's value.
		/// </summary>
		private void radioButton1_2_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (_isInitializing || !radioButton1_2.Checked) return;
			BrightnessSet_Before = LOW_Brightness;
			BrightnessController newTempMonitorController = new BrightnessController();
			newTempMonitorController.SetBrightness(LOW_Brightness);
		}

		private void radioButton2_1_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (_isInitializing || !radioButton2_1.Checked) return;
			
			BrightnessSet_After = (int)CurBrightness_002.Value;
			BrightnessController newTempMonitorController = new BrightnessController();
            newTempMonitorController.SetBrightness(BrightnessSet_After);
		}

        private void radioButton2_2_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (_isInitializing || !radioButton2_2.Checked) return;

			
			BrightnessSet_After = HIGH_Brightness;
			BrightnessController newTempMonitorController = new BrightnessController();
            newTempMonitorController.SetBrightness(HIGH_Brightness);
		}

        private void radioButton3_1_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (_isInitializing || !radioButton3_1.Checked) return;
			
			BrightnessSet_END = (int)CurBrightness_003.Value;
			BrightnessController newTempMonitorController = new BrightnessController();
            newTempMonitorController.SetBrightness(BrightnessSet_END);
		}

        /// <summary>
        /// Unlike the reset buttons, this does not touch the spinner; only the property and the
        /// preview change.
        /// </summary>
        private void radioButton3_2_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (_isInitializing || !radioButton3_2.Checked) return;

		
			
			BrightnessSet_END = APLEND_Recommend_Brightness;
			BrightnessController newTempMonitorController = new BrightnessController();
            newTempMonitorController.SetBrightness(APLEND_Recommend_Brightness);
		}

        /// <summary>
        /// Focusing a spinner counts as choosing the custom option and previews its current value.
        /// </summary>
        private void CurBrightness_001_Enter(System.Object eventSender, System.EventArgs eventArgs)
		{
			this.radioButton1_1.Checked = true;
			BrightnessController newTempMonitorController = new BrightnessController();
			newTempMonitorController.SetBrightness((int)CurBrightness_001.Value);
		    
		}

		private void CurBrightness_002_Enter(System.Object eventSender, System.EventArgs eventArgs)
		{

			this.radioButton2_1.Checked = true;
			BrightnessController newTempMonitorController = new BrightnessController();
			newTempMonitorController.SetBrightness((int)CurBrightness_002.Value);

        }

        private void CurBrightness_003_Enter(System.Object eventSender, System.EventArgs eventArgs)
		{

			this.radioButton3_1.Checked = true;

            BrightnessController newTempMonitorController = new BrightnessController();
			newTempMonitorController.SetBrightness((int)CurBrightness_003.Value);
		       
		}

		/// <summary>
		/// Any edit is overwritten with the constant, so the box always shows the fixed recommended
		/// level.
		/// </summary>
		private void textBox1_TextChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
            textBox1.Text = LOW_Brightness.ToString();
		}
        
		private void textBox2_TextChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
            textBox2.Text = HIGH_Brightness.ToString();
		       
		}

        private void textBox3_TextChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
            textBox3.Text = APLEND_Recommend_Brightness.ToString();
		}

        /// <summary>
        /// Selects the custom option and sets the spinner to the current brightness, raised to the
        /// floor 8 if lower. Setting Value also raises ValueChanged, which previews the change.
        /// </summary>
        private void btnReset_001_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			this.radioButton1_1.Checked = true;
			if (Cur_Brightness >= LOW_Brightness)
			{
				this.CurBrightness_001.Value = Cur_Brightness;
				BrightnessSet_Before = Cur_Brightness;
			}
			else
			{
				this.CurBrightness_001.Value = Conversions.ToDecimal(LOW_Brightness);
				BrightnessSet_Before = LOW_Brightness;
			}

			BrightnessController newTempMonitorController = new BrightnessController();
			newTempMonitorController.SetBrightness((int)CurBrightness_001.Value);

        }

        /// <summary>
        /// Same as the first reset, but with the floor 20: a current brightness of 15 sets 20.
        /// </summary>
        private void btnReset_002_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			this.radioButton2_1.Checked = true;
			if (Cur_Brightness >= HIGH_Brightness)
			{
				this.CurBrightness_002.Value = Cur_Brightness;
				BrightnessSet_After = Cur_Brightness;
			}
			else
			{
				this.CurBrightness_002.Value = Conversions.ToDecimal(HIGH_Brightness);
				BrightnessSet_After = HIGH_Brightness;
			}
			BrightnessController newTempMonitorController = new BrightnessController();
			newTempMonitorController.SetBrightness((int)CurBrightness_002.Value);
		}

		private void btnReset_003_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			this.radioButton3_1.Checked = true;
			if (Cur_Brightness >= HIGH_Brightness)
			{
				this.CurBrightness_003.Value = Cur_Brightness;
				BrightnessSet_END = Cur_Brightness;
			}
			else
			{
				this.CurBrightness_003.Value = Conversions.ToDecimal(HIGH_Brightness);
				BrightnessSet_END = HIGH_Brightness;
			}
			BrightnessController newTempMonitorController = new BrightnessController();
			newTempMonitorController.SetBrightness((int)CurBrightness_003.Value);
		}

        /// <summary>
        /// Focusing a recommended-value box selects the recommended radio button, and its
        /// CheckedChanged applies and previews the level.
        /// </summary>
        private void textBox1_Enter(System.Object eventSender, System.EventArgs eventArgs)
		{
			this.radioButton1_2.Checked = true;
		}

        private void textBox2_Enter(System.Object eventSender, System.EventArgs eventArgs)
		{
			this.radioButton2_2.Checked = true;
		}

		/// <summary>
		/// Also writes 50 into the app-end spinner, under the flag so the custom radio button is
		/// not reselected.
		/// </summary>
		private void textBox3_Enter(System.Object eventSender, System.EventArgs eventArgs)
        {
            this.radioButton3_2.Checked = true;
			if (this.radioButton3_2.Checked)
			{
				// 推奨値を入れるだけなので、ValueChanged でカスタムに切り替えない
				this._isInitializing = true;
				CurBrightness_003.Value = Conversions.ToDecimal(APLEND_Recommend_Brightness);
				this._isInitializing = false;
				BrightnessSet_END = APLEND_Recommend_Brightness;
			}
		}

		/// <summary>
		/// Only user clicks update the property. Load sets the property itself.
		/// </summary>
		private void chkAutoBrightnessSet_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			if (this._isInitializing) return;
			
			BrightnessSetFLG = chkAutoBrightnessSet.Checked;
		}
		/// <summary>
		/// Click previews even when the button is already checked, the case where CheckedChanged
		/// does not fire.
		/// </summary>
		private void radioButton1_1_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			//ラジオボタンをクリックした時の反応
			BrightnessController newTempMonitorController = new BrightnessController();
			newTempMonitorController.SetBrightness((int)CurBrightness_001.Value);

        }

        private void radioButton2_1_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			BrightnessController newTempMonitorController = new BrightnessController();
			newTempMonitorController.SetBrightness((int)CurBrightness_002.Value);
		}
		
		private void radioButton3_1_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			BrightnessController newTempMonitorController = new BrightnessController();
			newTempMonitorController.SetBrightness((int)CurBrightness_003.Value);
		}

		private void radioButton1_2_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			//ラジオボタンをクリックした時の反応
			BrightnessController newTempMonitorController = new BrightnessController();
			newTempMonitorController.SetBrightness(LOW_Brightness);

        }

        private void radioButton2_2_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			//ラジオボタンをクリックした時の反応
			BrightnessController newTempMonitorController = new BrightnessController();
			newTempMonitorController.SetBrightness(HIGH_Brightness);

        }
		private void radioButton3_2_Click(System.Object eventSender, System.EventArgs eventArgs)
		{
			//ラジオボタンをクリックした時の反応

			BrightnessController newTempMonitorController = new BrightnessController();
			newTempMonitorController.SetBrightness(APLEND_Recommend_Brightness);
		}

		private void cbWhen_TaskBarShow_CheckedChanged(System.Object eventSender, System.EventArgs eventArgs)
		{
			wBrightnessUP_When_TaskBarShow = cbWhen_TaskBarShow.Checked;
		}

		/// <summary>
		/// Disposes the designer's component container, then the form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//メモ: 以下のプロシージャは、Windows フォーム デザイナで必要です。
		//Windows フォーム デザイナを使って変更してください。  
		//コード エディタは使わないでください。
		private GroupBox frameMySetting_Before;
        private RadioButton radioButton1_2;
		private RadioButton radioButton1_1;
		private GroupBox frameMySetting_After;
        private RadioButton radioButton2_2;
		private RadioButton radioButton2_1;
		private CheckBox chkAutoBrightnessSet;
		private Button btnCancel;
		private Button btnOK;
		private NumericUpDown CurBrightness_001;
        private NumericUpDown CurBrightness_002;
		private NumericUpDown RecommendBrightness_001;
		private NumericUpDown RecommendBrightness_002;
		private TextBox textBox1;
		private TextBox textBox2;
        private Button btnReset_001;
        private Button btnReset_002;
		private GroupBox frameMySetting_APL_END;
		private Button btnReset_003;
		private TextBox textBox3;
		private NumericUpDown CurBrightness_003;
		private RadioButton radioButton3_2;
		private RadioButton radioButton3_1;
        private GroupBox frame_BrightnessUP_When_TaskBarShow;
        private CheckBox cbWhen_TaskBarShow;
        private System.ComponentModel.IContainer components;

        

        /// <summary>
        /// Builds and lays out every control and wires the handlers. Load later overrides the
        /// spinner minimums and the texts of the reset buttons and textboxes.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomOption_Brightness));
            this.frameMySetting_Before = new System.Windows.Forms.GroupBox();
            this.btnReset_001 = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.CurBrightness_001 = new System.Windows.Forms.NumericUpDown();
            this.radioButton1_2 = new System.Windows.Forms.RadioButton();
            this.radioButton1_1 = new System.Windows.Forms.RadioButton();
            this.RecommendBrightness_001 = new System.Windows.Forms.NumericUpDown();
            this.frameMySetting_After = new System.Windows.Forms.GroupBox();
            this.btnReset_002 = new System.Windows.Forms.Button();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.CurBrightness_002 = new System.Windows.Forms.NumericUpDown();
            this.radioButton2_2 = new System.Windows.Forms.RadioButton();
            this.radioButton2_1 = new System.Windows.Forms.RadioButton();
            this.RecommendBrightness_002 = new System.Windows.Forms.NumericUpDown();
            this.chkAutoBrightnessSet = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.frameMySetting_APL_END = new System.Windows.Forms.GroupBox();
            this.btnReset_003 = new System.Windows.Forms.Button();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.CurBrightness_003 = new System.Windows.Forms.NumericUpDown();
            this.radioButton3_2 = new System.Windows.Forms.RadioButton();
            this.radioButton3_1 = new System.Windows.Forms.RadioButton();
            this.frame_BrightnessUP_When_TaskBarShow = new System.Windows.Forms.GroupBox();
            this.cbWhen_TaskBarShow = new System.Windows.Forms.CheckBox();
            this.frameMySetting_Before.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CurBrightness_001)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RecommendBrightness_001)).BeginInit();
            this.frameMySetting_After.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CurBrightness_002)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RecommendBrightness_002)).BeginInit();
            this.frameMySetting_APL_END.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CurBrightness_003)).BeginInit();
            this.frame_BrightnessUP_When_TaskBarShow.SuspendLayout();
            this.SuspendLayout();
            // 
            // frameMySetting_Before
            // 
            this.frameMySetting_Before.Controls.Add(this.btnReset_001);
            this.frameMySetting_Before.Controls.Add(this.textBox1);
            this.frameMySetting_Before.Controls.Add(this.CurBrightness_001);
            this.frameMySetting_Before.Controls.Add(this.radioButton1_2);
            this.frameMySetting_Before.Controls.Add(this.radioButton1_1);
            this.frameMySetting_Before.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.frameMySetting_Before.Location = new System.Drawing.Point(34, 26);
            this.frameMySetting_Before.Margin = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.frameMySetting_Before.Name = "frameMySetting_Before";
            this.frameMySetting_Before.Padding = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.frameMySetting_Before.Size = new System.Drawing.Size(556, 110);
            this.frameMySetting_Before.TabIndex = 7;
            this.frameMySetting_Before.TabStop = false;
            this.frameMySetting_Before.Text = "液晶保護 - 開始時";
            // 
            // btnReset_001
            // 
            this.btnReset_001.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnReset_001.Location = new System.Drawing.Point(355, 26);
            this.btnReset_001.Name = "btnReset_001";
            this.btnReset_001.Size = new System.Drawing.Size(172, 28);
            this.btnReset_001.TabIndex = 6;
            this.btnReset_001.TabStop = false;
            this.btnReset_001.Text = "リセット";
            this.btnReset_001.UseVisualStyleBackColor = true;
            this.btnReset_001.Click += new System.EventHandler(this.btnReset_001_Click);
            // 
            // textBox1
            // 
            this.textBox1.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.textBox1.Location = new System.Drawing.Point(205, 72);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(100, 28);
            this.textBox1.TabIndex = 5;
            this.textBox1.TabStop = false;
            this.textBox1.Text = "0";
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            this.textBox1.Enter += new System.EventHandler(this.textBox1_Enter);
            // 
            // CurBrightness_001
            // 
            this.CurBrightness_001.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.CurBrightness_001.Location = new System.Drawing.Point(205, 23);
            this.CurBrightness_001.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.CurBrightness_001.Name = "CurBrightness_001";
            this.CurBrightness_001.Size = new System.Drawing.Size(120, 28);
            this.CurBrightness_001.TabIndex = 3;
            this.CurBrightness_001.TabStop = false;
            this.CurBrightness_001.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.CurBrightness_001.ValueChanged += new System.EventHandler(this.CurBrightness_001_ValueChanged);
            this.CurBrightness_001.Enter += new System.EventHandler(this.CurBrightness_001_Enter);
            // 
            // radioButton1_2
            // 
            this.radioButton1_2.AutoSize = true;
            this.radioButton1_2.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.radioButton1_2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.radioButton1_2.Location = new System.Drawing.Point(11, 72);
            this.radioButton1_2.Margin = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.radioButton1_2.Name = "radioButton1_2";
            this.radioButton1_2.Size = new System.Drawing.Size(175, 25);
            this.radioButton1_2.TabIndex = 2;
            this.radioButton1_2.Text = "おすすめの明るさ";
            this.radioButton1_2.UseVisualStyleBackColor = true;
            this.radioButton1_2.CheckedChanged += new System.EventHandler(this.radioButton1_2_CheckedChanged);
            this.radioButton1_2.Click += new System.EventHandler(this.radioButton1_2_Click);
            // 
            // radioButton1_1
            // 
            this.radioButton1_1.AutoSize = true;
            this.radioButton1_1.Checked = true;
            this.radioButton1_1.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.radioButton1_1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.radioButton1_1.Location = new System.Drawing.Point(11, 26);
            this.radioButton1_1.Margin = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.radioButton1_1.Name = "radioButton1_1";
            this.radioButton1_1.Size = new System.Drawing.Size(144, 25);
            this.radioButton1_1.TabIndex = 1;
            this.radioButton1_1.TabStop = true;
            this.radioButton1_1.Text = "明るさを設定";
            this.radioButton1_1.UseVisualStyleBackColor = true;
            this.radioButton1_1.CheckedChanged += new System.EventHandler(this.radioButton1_1_CheckedChanged);
            this.radioButton1_1.Click += new System.EventHandler(this.radioButton1_1_Click);
            // 
            // RecommendBrightness_001
            // 
            this.RecommendBrightness_001.Enabled = false;
            this.RecommendBrightness_001.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.RecommendBrightness_001.Location = new System.Drawing.Point(161, 679);
            this.RecommendBrightness_001.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.RecommendBrightness_001.Name = "RecommendBrightness_001";
            this.RecommendBrightness_001.Size = new System.Drawing.Size(120, 28);
            this.RecommendBrightness_001.TabIndex = 4;
            this.RecommendBrightness_001.TabStop = false;
            this.RecommendBrightness_001.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.RecommendBrightness_001.Visible = false;
            // 
            // frameMySetting_After
            // 
            this.frameMySetting_After.Controls.Add(this.btnReset_002);
            this.frameMySetting_After.Controls.Add(this.textBox2);
            this.frameMySetting_After.Controls.Add(this.CurBrightness_002);
            this.frameMySetting_After.Controls.Add(this.radioButton2_2);
            this.frameMySetting_After.Controls.Add(this.radioButton2_1);
            this.frameMySetting_After.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.frameMySetting_After.Location = new System.Drawing.Point(34, 160);
            this.frameMySetting_After.Margin = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.frameMySetting_After.Name = "frameMySetting_After";
            this.frameMySetting_After.Padding = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.frameMySetting_After.Size = new System.Drawing.Size(556, 110);
            this.frameMySetting_After.TabIndex = 8;
            this.frameMySetting_After.TabStop = false;
            this.frameMySetting_After.Text = "液晶保護 - 終了時";
            // 
            // btnReset_002
            // 
            this.btnReset_002.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnReset_002.Location = new System.Drawing.Point(355, 26);
            this.btnReset_002.Name = "btnReset_002";
            this.btnReset_002.Size = new System.Drawing.Size(172, 28);
            this.btnReset_002.TabIndex = 7;
            this.btnReset_002.TabStop = false;
            this.btnReset_002.Text = "リセット";
            this.btnReset_002.UseVisualStyleBackColor = true;
            this.btnReset_002.Click += new System.EventHandler(this.btnReset_002_Click);
            // 
            // textBox2
            // 
            this.textBox2.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.textBox2.Location = new System.Drawing.Point(205, 69);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(100, 28);
            this.textBox2.TabIndex = 6;
            this.textBox2.TabStop = false;
            this.textBox2.Text = "20";
            this.textBox2.TextChanged += new System.EventHandler(this.textBox2_TextChanged);
            this.textBox2.Enter += new System.EventHandler(this.textBox2_Enter);
            // 
            // CurBrightness_002
            // 
            this.CurBrightness_002.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.CurBrightness_002.Location = new System.Drawing.Point(205, 23);
            this.CurBrightness_002.Name = "CurBrightness_002";
            this.CurBrightness_002.Size = new System.Drawing.Size(120, 28);
            this.CurBrightness_002.TabIndex = 4;
            this.CurBrightness_002.TabStop = false;
            this.CurBrightness_002.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.CurBrightness_002.ValueChanged += new System.EventHandler(this.CurBrightness_002_ValueChanged);
            this.CurBrightness_002.Enter += new System.EventHandler(this.CurBrightness_002_Enter);
            // 
            // radioButton2_2
            // 
            this.radioButton2_2.AutoSize = true;
            this.radioButton2_2.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.radioButton2_2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.radioButton2_2.Location = new System.Drawing.Point(11, 72);
            this.radioButton2_2.Margin = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.radioButton2_2.Name = "radioButton2_2";
            this.radioButton2_2.Size = new System.Drawing.Size(175, 25);
            this.radioButton2_2.TabIndex = 2;
            this.radioButton2_2.Text = "おすすめの明るさ";
            this.radioButton2_2.UseVisualStyleBackColor = true;
            this.radioButton2_2.CheckedChanged += new System.EventHandler(this.radioButton2_2_CheckedChanged);
            this.radioButton2_2.Click += new System.EventHandler(this.radioButton2_2_Click);
            // 
            // radioButton2_1
            // 
            this.radioButton2_1.AutoSize = true;
            this.radioButton2_1.Checked = true;
            this.radioButton2_1.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.radioButton2_1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.radioButton2_1.Location = new System.Drawing.Point(11, 26);
            this.radioButton2_1.Margin = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.radioButton2_1.Name = "radioButton2_1";
            this.radioButton2_1.Size = new System.Drawing.Size(144, 25);
            this.radioButton2_1.TabIndex = 1;
            this.radioButton2_1.TabStop = true;
            this.radioButton2_1.Text = "明るさを設定";
            this.radioButton2_1.UseVisualStyleBackColor = true;
            this.radioButton2_1.CheckedChanged += new System.EventHandler(this.radioButton2_1_CheckedChanged);
            this.radioButton2_1.Click += new System.EventHandler(this.radioButton2_1_Click);
            // 
            // RecommendBrightness_002
            // 
            this.RecommendBrightness_002.Enabled = false;
            this.RecommendBrightness_002.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.RecommendBrightness_002.Location = new System.Drawing.Point(319, 679);
            this.RecommendBrightness_002.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.RecommendBrightness_002.Name = "RecommendBrightness_002";
            this.RecommendBrightness_002.Size = new System.Drawing.Size(120, 28);
            this.RecommendBrightness_002.TabIndex = 5;
            this.RecommendBrightness_002.TabStop = false;
            this.RecommendBrightness_002.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.RecommendBrightness_002.Visible = false;
            // 
            // chkAutoBrightnessSet
            // 
            this.chkAutoBrightnessSet.AutoSize = true;
            this.chkAutoBrightnessSet.Font = new System.Drawing.Font("MS UI Gothic", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkAutoBrightnessSet.Location = new System.Drawing.Point(46, 512);
            this.chkAutoBrightnessSet.Margin = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.chkAutoBrightnessSet.Name = "chkAutoBrightnessSet";
            this.chkAutoBrightnessSet.Size = new System.Drawing.Size(505, 28);
            this.chkAutoBrightnessSet.TabIndex = 16;
            this.chkAutoBrightnessSet.TabStop = false;
            this.chkAutoBrightnessSet.Text = "液晶保護実行時 - 明るさの自動調整をONにする";
            this.chkAutoBrightnessSet.UseVisualStyleBackColor = true;
            this.chkAutoBrightnessSet.CheckedChanged += new System.EventHandler(this.chkAutoBrightnessSet_CheckedChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnCancel.Location = new System.Drawing.Point(344, 570);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(246, 76);
            this.btnCancel.TabIndex = 19;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnOK.Location = new System.Drawing.Point(34, 570);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(247, 76);
            this.btnOK.TabIndex = 18;
            this.btnOK.TabStop = false;
            this.btnOK.Text = "設定保存";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // frameMySetting_APL_END
            // 
            this.frameMySetting_APL_END.Controls.Add(this.btnReset_003);
            this.frameMySetting_APL_END.Controls.Add(this.textBox3);
            this.frameMySetting_APL_END.Controls.Add(this.CurBrightness_003);
            this.frameMySetting_APL_END.Controls.Add(this.radioButton3_2);
            this.frameMySetting_APL_END.Controls.Add(this.radioButton3_1);
            this.frameMySetting_APL_END.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.frameMySetting_APL_END.Location = new System.Drawing.Point(35, 293);
            this.frameMySetting_APL_END.Margin = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.frameMySetting_APL_END.Name = "frameMySetting_APL_END";
            this.frameMySetting_APL_END.Padding = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.frameMySetting_APL_END.Size = new System.Drawing.Size(556, 110);
            this.frameMySetting_APL_END.TabIndex = 20;
            this.frameMySetting_APL_END.TabStop = false;
            this.frameMySetting_APL_END.Text = "アプリ開始時 ＆ 終了時 ・ Windowsスリープ時 ・ Windowsシャットダウン時";
            // 
            // btnReset_003
            // 
            this.btnReset_003.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnReset_003.Location = new System.Drawing.Point(355, 26);
            this.btnReset_003.Name = "btnReset_003";
            this.btnReset_003.Size = new System.Drawing.Size(172, 28);
            this.btnReset_003.TabIndex = 7;
            this.btnReset_003.TabStop = false;
            this.btnReset_003.Text = "リセット";
            this.btnReset_003.UseVisualStyleBackColor = true;
            this.btnReset_003.Click += new System.EventHandler(this.btnReset_003_Click);
            // 
            // textBox3
            // 
            this.textBox3.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.textBox3.Location = new System.Drawing.Point(205, 69);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(100, 28);
            this.textBox3.TabIndex = 6;
            this.textBox3.TabStop = false;
            this.textBox3.Text = "50";
            this.textBox3.TextChanged += new System.EventHandler(this.textBox3_TextChanged);
            this.textBox3.Enter += new System.EventHandler(this.textBox3_Enter);
            // 
            // CurBrightness_003
            // 
            this.CurBrightness_003.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.CurBrightness_003.Location = new System.Drawing.Point(205, 23);
            this.CurBrightness_003.Name = "CurBrightness_003";
            this.CurBrightness_003.Size = new System.Drawing.Size(120, 28);
            this.CurBrightness_003.TabIndex = 4;
            this.CurBrightness_003.TabStop = false;
            this.CurBrightness_003.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.CurBrightness_003.ValueChanged += new System.EventHandler(this.CurBrightness_003_ValueChanged);
            this.CurBrightness_003.Enter += new System.EventHandler(this.CurBrightness_003_Enter);
            // 
            // radioButton3_2
            // 
            this.radioButton3_2.AutoSize = true;
            this.radioButton3_2.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.radioButton3_2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.radioButton3_2.Location = new System.Drawing.Point(11, 72);
            this.radioButton3_2.Margin = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.radioButton3_2.Name = "radioButton3_2";
            this.radioButton3_2.Size = new System.Drawing.Size(175, 25);
            this.radioButton3_2.TabIndex = 2;
            this.radioButton3_2.Text = "おすすめの明るさ";
            this.radioButton3_2.UseVisualStyleBackColor = true;
            this.radioButton3_2.CheckedChanged += new System.EventHandler(this.radioButton3_2_CheckedChanged);
            this.radioButton3_2.Click += new System.EventHandler(this.radioButton3_2_Click);
            // 
            // radioButton3_1
            // 
            this.radioButton3_1.AutoSize = true;
            this.radioButton3_1.Checked = true;
            this.radioButton3_1.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.radioButton3_1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.radioButton3_1.Location = new System.Drawing.Point(11, 26);
            this.radioButton3_1.Margin = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.radioButton3_1.Name = "radioButton3_1";
            this.radioButton3_1.Size = new System.Drawing.Size(144, 25);
            this.radioButton3_1.TabIndex = 1;
            this.radioButton3_1.TabStop = true;
            this.radioButton3_1.Text = "明るさを設定";
            this.radioButton3_1.UseVisualStyleBackColor = true;
            this.radioButton3_1.CheckedChanged += new System.EventHandler(this.radioButton3_1_CheckedChanged);
            this.radioButton3_1.Click += new System.EventHandler(this.radioButton3_1_Click);
            // 
            // frame_BrightnessUP_When_TaskBarShow
            // 
            this.frame_BrightnessUP_When_TaskBarShow.Controls.Add(this.cbWhen_TaskBarShow);
            this.frame_BrightnessUP_When_TaskBarShow.Location = new System.Drawing.Point(34, 420);
            this.frame_BrightnessUP_When_TaskBarShow.Name = "frame_BrightnessUP_When_TaskBarShow";
            this.frame_BrightnessUP_When_TaskBarShow.Size = new System.Drawing.Size(555, 75);
            this.frame_BrightnessUP_When_TaskBarShow.TabIndex = 22;
            this.frame_BrightnessUP_When_TaskBarShow.TabStop = false;
            // 
            // cbWhen_TaskBarShow
            // 
            this.cbWhen_TaskBarShow.AutoSize = true;
            this.cbWhen_TaskBarShow.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.cbWhen_TaskBarShow.Location = new System.Drawing.Point(9, 29);
            this.cbWhen_TaskBarShow.Margin = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.cbWhen_TaskBarShow.Name = "cbWhen_TaskBarShow";
            this.cbWhen_TaskBarShow.Size = new System.Drawing.Size(509, 23);
            this.cbWhen_TaskBarShow.TabIndex = 22;
            this.cbWhen_TaskBarShow.TabStop = false;
            this.cbWhen_TaskBarShow.Text = "液晶保護実行 かつ タスクバー表示時 - 明るさを１５％ する";
            this.cbWhen_TaskBarShow.UseVisualStyleBackColor = true;
            // 
            // CustomOption_Brightness
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(610, 659);
            this.Controls.Add(this.frame_BrightnessUP_When_TaskBarShow);
            this.Controls.Add(this.frameMySetting_APL_END);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.RecommendBrightness_002);
            this.Controls.Add(this.RecommendBrightness_001);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.chkAutoBrightnessSet);
            this.Controls.Add(this.frameMySetting_After);
            this.Controls.Add(this.frameMySetting_Before);
            this.Font = new System.Drawing.Font("MS UI Gothic", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.Name = "CustomOption_Brightness";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ディスプレイの明るさ の 設定";
            this.Load += new System.EventHandler(this.CustomOption_Brightness_Load);
            this.frameMySetting_Before.ResumeLayout(false);
            this.frameMySetting_Before.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CurBrightness_001)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RecommendBrightness_001)).EndInit();
            this.frameMySetting_After.ResumeLayout(false);
            this.frameMySetting_After.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CurBrightness_002)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RecommendBrightness_002)).EndInit();
            this.frameMySetting_APL_END.ResumeLayout(false);
            this.frameMySetting_APL_END.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.CurBrightness_003)).EndInit();
            this.frame_BrightnessUP_When_TaskBarShow.ResumeLayout(false);
            this.frame_BrightnessUP_When_TaskBarShow.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
	}
}
