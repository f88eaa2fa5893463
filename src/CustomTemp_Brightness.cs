/*
 * Provides a small window for quickly setting screen brightness to a fixed level (5, 10, 25, 50,
 * 75 or 100 percent) and for restoring the level that was active when the window appeared. Every
 * change goes through a new BrightnessController, and the settings held in GlobalObject_002 are
 * reloaded from SystemData_Main.xml on Load and each time the window becomes visible. When the
 * window is shown, it records the current brightness in Prev_Brightness before changing anything.
 * It then applies 50% at once, or applies 5% and starts a one-shot five-second timer that moves to
 * 50% if the window is still visible. The window hides rather than closes, so the static Instance
 * property can return the same object on later calls. The mouse wheel and arrow keys pass an
 * accumulated offset to BrightnessController instead of a fixed level.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;
using Microsoft.Win32;

namespace AppManager
{
    public partial class CustomTemp_Brightness : Form
    {
        /// <summary>
        /// Brightness read when the form loads and again each time it becomes visible, before the
        /// form applies its own level; the Cancel button restores it and its caption shows it.
        /// </summary>
        private int Prev_Brightness;
        /// <summary>
        /// Last fixed level set by a preset button or by the automatic 5%/50% step.
        /// </summary>
        private int Set_Brightness;

        /// <summary>
        /// Shared instance handed out by the Instance property; it is replaced only when it is
        /// missing or already disposed.
        /// </summary>
        private static CustomTemp_Brightness _instance;
        /// <summary>
        /// Pending one-shot timer for the delayed 50% step; null when nothing is pending.
        /// </summary>
        private Timer _timerSetBrightness50;
        /// <summary>
        /// Delay in milliseconds for the Windows Forms timer: 5000 ms is the five seconds named in
        /// the checkbox caption.
        /// </summary>
        private const int DelaySetBrightness50Ms = 5000;
        /// <summary>
        /// Level applied by Ctrl+0 and used as the lower limit in btnOK_Click.
        /// </summary>
        private int LOW_Brightness = 50;
        /// <summary>
        /// Running offset that the wheel and arrow keys add to or subtract from, then pass to
        /// BrightnessController; it keeps its value between events for as long as this instance
        /// lives.
        /// </summary>
        private int Brightness_Offset;

        /// <summary>
        /// WM_HOTKEY is the Win32 message sent to the window whose RegisterHotKey registration was
        /// triggered; the internal constants here let other classes register and recognise the
        /// Ctrl+L hotkey.
        /// </summary>
        internal const int WM_HOTKEY = 0x0312;
        internal const int HOTKEY_ID_CTRL_L = 1;
        /// <summary>
        /// Modifier flags in the bit layout that RegisterHotKey expects; they can be OR-ed
        /// together, for example MOD_CONTROL | MOD_SHIFT = 0x0006.
        /// </summary>
        private const uint MOD_ALT = 0x0001;
        internal const uint MOD_CONTROL = 0x0002;
        private const uint MOD_SHIFT = 0x0004;
        private const uint MOD_WIN = 0x0008;

        /// <summary>
        /// Win32 registration of a system-wide hotkey for hWnd; it returns false if the combination
        /// cannot be registered, for example when another registration already holds it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "RegisterHotKey")]
        internal static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        /// <summary>
        /// Removes a registration made with the same window handle and id.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "UnregisterHotKey")]
        internal static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        /// <summary>
        /// Applies the designer layout and then InitializeForm, so InitializeForm can rely on the
        /// designer's controls already existing.
        /// </summary>
        public CustomTemp_Brightness()
        {
            InitializeComponent();
            InitializeForm();
            // Runs after InitializeForm and overrides the FixedSingle border set there.
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.WindowState = FormWindowState.Normal;
            // マウスホイールと Up/Down/Ctrl+0 で明るさを変える
            this.KeyPreview = true;
            // KeyPreview lets the form's KeyDown handlers see keys even when a button has focus;
            // Up and Down also need the ProcessDialogKey override.
            this.MouseWheel += CustomTemp_Brightness_MouseWheel_Func;
            this.KeyDown += CustomTemp_Brightness_Change_Func;
        }
        /// <summary>
        /// Arrow keys on a focused button would otherwise be used as dialog navigation and would
        /// never raise KeyDown.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Up/Down はボタン間の移動に使わず、KeyDown（明るさ変更）に回す
            if (keyData == Keys.Up || keyData == Keys.Down)
            {
                // Raises the form's KeyDown event, which reaches both the empty designer handler
                // and CustomTemp_Brightness_Change_Func.
                OnKeyDown(new KeyEventArgs(keyData));
                // Returning true marks the key as handled, so the base class does not also move
                // focus to another button.
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
        /// <summary>
        /// Sets the title and window style and hides the track bar, so brightness is changed
        /// through the buttons, the wheel and the keys rather than by dragging.
        /// </summary>
        private void InitializeForm()
        {
            // フォームの設定
            this.Text = "画面の明るさ 【 クイック調整 】";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;

            // ボタンの追加
            this.Controls.Add(this.button_005);
            this.Controls.Add(this.button_010);
            this.Controls.Add(this.button_025);
            this.Controls.Add(this.button_050);
            this.Controls.Add(this.button_075);
            this.Controls.Add(this.button_100);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);


            // The track bar stays in place while hidden, and its Value is still read by the wheel
            // and key handlers.
            this.trackBar_Brightness.Visible = false;
        }
        /// <summary>
        /// Replaces the track bar field with a new 0 to 100 slider whose ValueChanged event applies
        /// the value through CustomTemp_CurBrightness_ValueChanged.
        /// </summary>
        private void InitializeSlider()
        {
            // The new instance is assigned to the field only; this method does not add it to
            // Controls.
            this.trackBar_Brightness = new TrackBar();
            this.trackBar_Brightness.Minimum = 0;
            this.trackBar_Brightness.Maximum = 100;
            this.trackBar_Brightness.TickFrequency = 10;
            this.trackBar_Brightness.LargeChange = 10;
            this.trackBar_Brightness.SmallChange = 1;
            this.trackBar_Brightness.Width = 200;
            this.trackBar_Brightness.ValueChanged += new EventHandler(CustomTemp_CurBrightness_ValueChanged);
        }

        /// <summary>
        /// Lazily creates the shared form; once a form is disposed, the next get returns a fresh
        /// one, so callers should read Instance again rather than keep an old reference.
        /// </summary>
        public static CustomTemp_Brightness Instance
        {
            get
            {
                if (_instance == null || _instance.IsDisposed)
                {
                    _instance = new CustomTemp_Brightness();
                }
                return _instance;
            }
            // Lets outside code replace or clear the shared form; setting null makes the next get
            // create a new one.
            set
            {
                _instance = value;
            }
        }
        /// <summary>
        /// Applies the slider position as the brightness; it creates a controller for each change.
        /// </summary>
        private void CustomTemp_CurBrightness_ValueChanged(object sender, EventArgs e)
        {

            int currentValue = trackBar_Brightness.Value;
            BrightnessController brightnessController = new BrightnessController();

            // Keeps the value within the slider's Minimum and Maximum; for example, 0 to 100
            // leaves 40 unchanged and would cut 120 down to 100.
            currentValue = Math.Max(trackBar_Brightness.Minimum, Math.Min(trackBar_Brightness.Maximum, currentValue));

            brightnessController.SetBrightness(currentValue);
        }
        /// <summary>
        /// Safe to call repeatedly: it does nothing when no timer is pending.
        /// </summary>
        private void StopDelaySetBrightness50Timer()
        {
            if (_timerSetBrightness50 != null)
            {
                _timerSetBrightness50.Stop();
                // Unhooking the handler before Dispose stops this timer object from calling back
                // into the form again.
                _timerSetBrightness50.Tick -= TimerSetBrightness50_Tick;
                _timerSetBrightness50.Dispose();
                _timerSetBrightness50 = null;
            }
        }
        /// <summary>
        /// Stopping first ensures that only one delayed step is pending, so showing the form twice
        /// in quick succession still gives a single move to 50%.
        /// </summary>
        private void StartDelaySetBrightness50Timer()
        {
            StopDelaySetBrightness50Timer();

            _timerSetBrightness50 = new Timer();
            _timerSetBrightness50.Interval = DelaySetBrightness50Ms;
            _timerSetBrightness50.Tick += TimerSetBrightness50_Tick;
            _timerSetBrightness50.Start();
        }
        /// <summary>
        /// One-shot: the timer is torn down on its first tick, so the 50% step runs at most once
        /// per start.
        /// </summary>
        private void TimerSetBrightness50_Tick(object sender, EventArgs e)
        {
            StopDelaySetBrightness50Timer();

            // Guards against a tick that arrives after the form was disposed.
            if (this.IsDisposed)
            {
                return;
            }

            // If the user hid the form within the five seconds, the brightness is left as it is.
            if (!this.Visible)
            {
                return;
            }

            ApplyBrightness50Now();
        }
        /// <summary>
        /// Sets 50%, updates the button captions to mark 50% as current and refreshes the Cancel
        /// caption; any exception is reported only by a beep.
        /// </summary>
        private void ApplyBrightness50Now()
        {
            try
            {
                BrightnessController controller = new BrightnessController();
                controller.SetBrightness(50);

                Set_Brightness = 50;

                // All captions are reset first, so that only the chosen button shows the current
                // marker.
                button_005.Text = "　５％";
                button_010.Text = "１０％";
                button_025.Text = "２５％";
                button_050.Text = "５０％";
                button_075.Text = "７５％";
                button_100.Text = "１００％";
                button_050.Text = "　現在  ５０％";
                // Moves focus to the current button, so later arrow-key presses start from it.
                button_050.Select();

                // Pads the caption by digit count so the percentage lines up: 100 gets one space,
                // 10 to 99 get two, below 10 gets three; for example, Prev_Brightness 7 gives
                // three spaces, then 7％ and （戻す）.
                if (Prev_Brightness == 100)
                {
                    buttonCancel.Text = " " + Prev_Brightness.ToString() + "％ （戻す）";
                }
                else if (Prev_Brightness >= 10)
                {
                    buttonCancel.Text = "  " + Prev_Brightness.ToString() + "％  （戻す）";
                }
                else
                {
                    buttonCancel.Text = "   " + Prev_Brightness.ToString() + "％   （戻す）";
                }
            }
            catch
            {
                Console.Beep();
            }
        }
        /// <summary>
        /// Same steps as ApplyBrightness50Now but for 5%; it is the first step when the delayed 50%
        /// option is on.
        /// </summary>
        private void ApplyBrightness5Now()
        {
            try
            {
                BrightnessController controller = new BrightnessController();
                controller.SetBrightness(5);

                Set_Brightness = 5;

                button_005.Text = "　５％";
                button_010.Text = "１０％";
                button_025.Text = "２５％";
                button_050.Text = "５０％";
                button_075.Text = "７５％";
                button_100.Text = "１００％";
                button_005.Text = "　現在  　５％";
                button_005.Select();

                if (Prev_Brightness == 100)
                {
                    buttonCancel.Text = " " + Prev_Brightness.ToString() + "％ （戻す）";
                }
                else if (Prev_Brightness >= 10)
                {
                    buttonCancel.Text = "  " + Prev_Brightness.ToString() + "％  （戻す）";
                }
                else
                {
                    buttonCancel.Text = "   " + Prev_Brightness.ToString() + "％   （戻す）";
                }
            }
            catch
            {
                Console.Beep();
            }
        }

        /// <summary>
        /// Captures the starting brightness and loads the saved settings into the two checkboxes;
        /// the data folder is created when it does not exist before the XML is read.
        /// </summary>
        private void CustomTemp_Brightness_Load(object sender, EventArgs e)
        {
            BrightnessController controller = new BrightnessController();
            Prev_Brightness = controller.GetBrightness();

            GlobalObject_002.DataPath = AppTool.GetRootFolder() + @"\Data";
            FileManager.CheckExistDirectoryAndCreate(GlobalObject_002.DataPath);
            GlobalObject_002.SysFileName = GlobalObject_002.DataPath + @"\SystemData_Main.xml";
            // Reads the settings file into GlobalObject_002.Instance, whose SerializeVar supplies
            // the checkbox states below.
            GlobalObject_002.Instance.Read_002(GlobalObject_002.SysFileName);

            this.chkLoad_CustomTemp_Brightness.Checked = GlobalObject_002.Instance.SerializeVar.chkLoad_CustomTemp_Brightness_Ctrl_LL;
            this.chkSetBrightness50_After5s.Checked = GlobalObject_002.Instance.SerializeVar.chkSetBrightness50_After5s;

            label_Perv_Brightness.Text = "一時的に明るさを変更します！";
            Icon = AppManager.Properties.Resources.APL_ICON_002;
        }

        private void trackBar_Brightness_Scroll(object sender, EventArgs e)
        {

        }

        private void CustomTemp_Brightness_KeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Preset handler: it sets the level, records it in Set_Brightness, marks the button as
        /// current and shows Prev_Brightness on Cancel as the value to return to; the other preset
        /// buttons follow the same steps with their own level.
        /// </summary>
        private void button_025_Click(object sender, EventArgs e)
        {
            BrightnessController controller = new BrightnessController();
            controller.SetBrightness(25);

            Set_Brightness = 25;

            button_005.Text = "　５％";
            button_010.Text = "１０％";
            button_025.Text = "２５％";
            button_050.Text = "５０％";
            button_075.Text = "７５％";
            button_100.Text = "１００％";
            // Overwrites the plain caption set just above, so this button alone carries the
            // current marker.
            button_025.Text = "　現在  ２５％";

            if (Prev_Brightness == 100)
            {
                buttonCancel.Text = " " + Prev_Brightness.ToString() + "％ （戻す）";
            }
            else if (Prev_Brightness >= 10)
            {
                buttonCancel.Text = "  " + Prev_Brightness.ToString() + "％  （戻す）";
            }
            else
            {
                buttonCancel.Text = "   " + Prev_Brightness.ToString() + "％   （戻す）";
            }
        }

        private void button_050_Click(object sender, EventArgs e)
        {
            BrightnessController controller = new BrightnessController();
            controller.SetBrightness(50);

            Set_Brightness = 50;

            button_005.Text = "　５％";
            button_010.Text = "１０％";
            button_025.Text = "２５％";
            button_050.Text = "５０％";
            button_075.Text = "７５％";
            button_100.Text = "１００％";
            button_050.Text = "　現在  ５０％";

            if (Prev_Brightness == 100)
            {
                buttonCancel.Text = " " + Prev_Brightness.ToString() + "％ （戻す）";
            }
            else if (Prev_Brightness >= 10)
            {
                buttonCancel.Text = "  " + Prev_Brightness.ToString() + "％  （戻す）";
            }
            else
            {
                buttonCancel.Text = "   " + Prev_Brightness.ToString() + "％   （戻す）";
            }
        }

        private void button_075_Click(object sender, EventArgs e)
        {
            BrightnessController controller = new BrightnessController();
            controller.SetBrightness(75);

            Set_Brightness = 75;

            button_005.Text = "　５％";
            button_010.Text = "１０％";
            button_025.Text = "２５％";
            button_050.Text = "５０％";
            button_075.Text = "７５％";
            button_100.Text = "１００％";
            button_075.Text = "　現在  ７５％";

            if (Prev_Brightness == 100)
            {
                buttonCancel.Text = " " + Prev_Brightness.ToString() + "％ （戻す）";
            }
            else if (Prev_Brightness >= 10)
            {
                buttonCancel.Text = "  " + Prev_Brightness.ToString() + "％  （戻す）";
            }
            else
            {
                buttonCancel.Text = "   " + Prev_Brightness.ToString() + "％   （戻す）";
            }
        }

        private void button_100_Click(object sender, EventArgs e)
        {
            BrightnessController controller = new BrightnessController();
            controller.SetBrightness(100);

            Set_Brightness = 100;

            button_005.Text = "　５％";
            button_010.Text = "１０％";
            button_025.Text = "２５％";
            button_050.Text = "５０％";
            button_075.Text = "７５％";
            button_100.Text = "１００％";
            button_100.Text = "　現在  １００％";

            if (Prev_Brightness == 100)
            {
                buttonCancel.Text = " " + Prev_Brightness.ToString() + "％ （戻す）";
            }
            else if (Prev_Brightness >= 10)
            {
                buttonCancel.Text = "  " + Prev_Brightness.ToString() + "％  （戻す）";
            }
            else
            {
                buttonCancel.Text = "   " + Prev_Brightness.ToString() + "％   （戻す）";
            }
        }

        /// <summary>
        /// Restores the brightness captured when the form was shown, changes the Cancel caption
        /// marker from （戻す） to （現在） and clears the current marker from every preset button.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            BrightnessController controller = new BrightnessController();
            // Prev_Brightness was read before the form applied 5% or 50%, so this returns the
            // screen to its level from before the form opened.
            controller.SetBrightness(Prev_Brightness);

            if (Prev_Brightness == 100)
            {
                buttonCancel.Text = " " + Prev_Brightness.ToString() + "％ （現在）";
            }
            else if (Prev_Brightness >= 10)
            {
                buttonCancel.Text = "  " + Prev_Brightness.ToString() + "％  （現在）";
            }
            else
            {
                buttonCancel.Text = "   " + Prev_Brightness.ToString() + "％   （現在）";
            }

            button_005.Text = "　５％";
            button_010.Text = "１０％";
            button_025.Text = "２５％";
            button_050.Text = "５０％";
            button_075.Text = "７５％";
            button_100.Text = "１００％";
        }

        /// <summary>
        /// Hides the form instead of closing it, which keeps Instance reusable and fires
        /// VisibleChanged, which stops any pending 50% timer.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            BrightnessController controller = new BrightnessController();
            // The value returned here is not stored.
            controller.GetBrightness();

            DialogResult = DialogResult.OK;
           this.Visible = false;
        }

        /// <summary>
        /// Only acts when Ctrl is not held. A wheel-down notch (Delta below zero) adds 5 to
        /// Brightness_Offset and passes true; a wheel-up notch subtracts 5 and passes false. Two
        /// wheel-down notches from 0 pass an offset of 10.
        /// </summary>
        [Obsolete]
        public void CustomTemp_Brightness_MouseWheel_Func(object sender, MouseEventArgs e)
        {
            // The hidden track bar is not moved here, so currentValue stays at its existing
            // position and only the offset changes between notches.
            int currentValue = trackBar_Brightness.Value;

            if ((Control.ModifierKeys & Keys.Control) != Keys.Control)
            {

                try
                {
                    currentValue = trackBar_Brightness.Value;

                    if (e.Delta < 0)
                    {
                        Brightness_Offset += 5;

                        // The controller is called only when the track bar value is between 0 and
                        // 100 inclusive.
                        if (0 <= currentValue && currentValue <= 100)
                        {
                            BrightnessController controller = new BrightnessController();

                            controller.SetBrightness(currentValue, Brightness_Offset, true);
                        }
                    }
                    else
                    {
                        Brightness_Offset -= 5;

                        if (0 <= currentValue && currentValue <= 100)
                        {
                            BrightnessController controller = new BrightnessController();

                            controller.SetBrightness(currentValue, Brightness_Offset, false);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.Beep();
                }
            }
        }
        /// <summary>
        /// Handles Up and Down (routed here by ProcessDialogKey) without Ctrl, and Ctrl+0 on either
        /// the main keys or the keypad.
        /// </summary>
        public void CustomTemp_Brightness_Change_Func(object sender, KeyEventArgs e)
        {
            try
            {
                int currentValue = trackBar_Brightness.Value;

                if ((Control.ModifierKeys & Keys.Control) != Keys.Control)
                {
                    if (e.KeyCode == Keys.Up)
                    {
                        // Each Up press lowers the offset by 1 and passes true; each Down press
                        // raises it by 1 and passes false. These are the opposite signs to the
                        // wheel, where an increase in the offset goes with true.
                        Brightness_Offset--;

                        // Writes back the same value limited to Maximum, so the track bar position
                        // does not actually change here.
                        trackBar_Brightness.Value = Math.Min(trackBar_Brightness.Maximum, currentValue);

                        if (0 <= currentValue && currentValue <= 100)
                        {
                            BrightnessController controller = new BrightnessController();

                            controller.SetBrightness(currentValue, Brightness_Offset, true);
                        }
                    }
                    else if (e.KeyCode == Keys.Down)
                    {
                        Brightness_Offset++;

                        trackBar_Brightness.Value = Math.Max(trackBar_Brightness.Minimum, currentValue);

                        if (0 <= currentValue && currentValue <= 100)
                        {
                            BrightnessController controller = new BrightnessController();

                            controller.SetBrightness(currentValue, Brightness_Offset, false);
                        }
                    }
                }
                else if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                {
                    // Ctrl+0 jumps straight to LOW_Brightness, which starts at 50, whatever the
                    // Save_Pro_Mode setting.
                    if ((e.KeyCode == Keys.D0) || (e.KeyCode == Keys.NumPad0))
                    {
                        if (GlobalObject_002.Instance.SerializeVar.Save_Pro_Mode)
                        {
                            BrightnessController controller = new BrightnessController();
                            controller.SetBrightness(LOW_Brightness);
                        }
                        else
                        {
                            BrightnessController controller = new BrightnessController();
                            controller.SetBrightness(LOW_Brightness);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Beep();
            }
        }

        /// <summary>
        /// Raises the slider to at least LOW_Brightness before applying it; for example, a value of
        /// 30 becomes 50 and 80 stays at 80. It then hides the form like buttonOK_Click.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // トラックバーの値をブライトネスコントローラーにセットし、ブライトネスを設定
            if (trackBar_Brightness.Value < LOW_Brightness)
            {
                trackBar_Brightness.Value = LOW_Brightness;
            }

            BrightnessController brightnessController = new BrightnessController();
            brightnessController.SetBrightness(trackBar_Brightness.Value);

            // フォームの閉じる処理
            DialogResult = DialogResult.OK;
           this.Visible = false;
        }

        /// <summary>
        /// Showing the form runs the whole start sequence again: it cancels any old timer, records
        /// the current level as Prev_Brightness, reloads the settings and then applies the opening
        /// brightness. Hiding the form only cancels the timer.
        /// </summary>
        private void CustomTemp_Brightness_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                StopDelaySetBrightness50Timer();

                BrightnessController controller = new BrightnessController();
                // Read before ApplyBrightness5Now or ApplyBrightness50Now below, so Cancel can
                // return to the level the user had before opening.
                Prev_Brightness = controller.GetBrightness();

                label_Perv_Brightness.Text = "一時的に明るさを変更します！";

                GlobalObject_002.DataPath = AppTool.GetRootFolder() + @"\Data";
                FileManager.CheckExistDirectoryAndCreate(GlobalObject_002.DataPath);
                GlobalObject_002.SysFileName = GlobalObject_002.DataPath + @"\SystemData_Main.xml";
                GlobalObject_002.Instance.Read_002(GlobalObject_002.SysFileName);

                Icon = AppManager.Properties.Resources.APL_ICON_002;

                this.chkLoad_CustomTemp_Brightness.Checked = GlobalObject_002.Instance.SerializeVar.chkLoad_CustomTemp_Brightness_Ctrl_LL;
                this.chkSetBrightness50_After5s.Checked = GlobalObject_002.Instance.SerializeVar.chkSetBrightness50_After5s;

                // With the option on, the screen drops to 5% now and goes up to 50% five seconds
                // later if the form is still visible; with the option off, it goes straight to
                // 50%.
                if (this.chkSetBrightness50_After5s.Checked)
                {
                    ApplyBrightness5Now();
                    StartDelaySetBrightness50Timer();
                }
                else
                {
                    ApplyBrightness50Now();
                }
            }
            else
            {
                // Hiding within the five seconds cancels the step to 50%, leaving the screen at
                // 5%.
                StopDelaySetBrightness50Timer();
            }
        }

        private void button_005_Click(object sender, EventArgs e)
        {
            BrightnessController controller = new BrightnessController();
            controller.SetBrightness(5);

            Set_Brightness = 5;

            button_005.Text = "　５％";
            button_010.Text = "１０％";
            button_025.Text = "２５％";
            button_050.Text = "５０％";
            button_075.Text = "７５％";
            button_100.Text = "１００％";
            button_005.Text = "　現在  　５％";

            if (Prev_Brightness == 100)
            {
                buttonCancel.Text = " " + Prev_Brightness.ToString() + "％ （戻す）";
            }
            else if (Prev_Brightness >= 10)
            {
                buttonCancel.Text = "  " + Prev_Brightness.ToString() + "％  （戻す）";
            }
            else
            {
                buttonCancel.Text = "   " + Prev_Brightness.ToString() + "％   （戻す）";
            }

        }

        private void button_010_Click(object sender, EventArgs e)
        {
            BrightnessController controller = new BrightnessController();
            controller.SetBrightness(10);

            Set_Brightness = 10;

            button_005.Text = "　５％";
            button_010.Text = "１０％";
            button_025.Text = "２５％";
            button_050.Text = "５０％";
            button_075.Text = "７５％";
            button_100.Text = "１００％";
            button_010.Text = "　現在  １０％";

            if (Prev_Brightness == 100)
            {
                buttonCancel.Text = " " + Prev_Brightness.ToString() + "％ （戻す）";
            }
            else if (Prev_Brightness >= 10)
            {
                buttonCancel.Text = "  " + Prev_Brightness.ToString() + "％  （戻す）";
            }
            else
            {
                buttonCancel.Text = "   " + Prev_Brightness.ToString() + "％   （戻す）";
            }
        }

        /// <summary>
        /// Saves the Ctrl+LL option and updates the hotkey on the main window right away, when that
        /// window exists and is not disposed.
        /// </summary>
        private void chkLoad_CustomTemp_Brightness_Click(object sender, EventArgs e)
        {
            GlobalObject_002.Instance.SerializeVar.chkLoad_CustomTemp_Brightness_Ctrl_LL = this.chkLoad_CustomTemp_Brightness.Checked;

            if (FormMain.Instance != null && !FormMain.Instance.IsDisposed)
            {
                FormMain.Instance.ApplyCtrlLHotKey(this.chkLoad_CustomTemp_Brightness.Checked);
            }

            GlobalObject_002.DataPath = AppTool.GetRootFolder() + @"\Data";
            FileManager.CheckExistDirectoryAndCreate(GlobalObject_002.DataPath);
            GlobalObject_002.SysFileName = GlobalObject_002.DataPath + @"\SystemData_Main.xml";
            // Writes the settings together with a backup, so the change persists without waiting
            // for another save.
            GlobalObject_002.Instance.Write_and_Backup_002(GlobalObject_002.SysFileName, true);
        }

        /// <summary>
        /// Saves the delayed 50% option; the change takes effect the next time the form becomes
        /// visible.
        /// </summary>
        private void chkSetBrightness50_After5s_Click(object sender, EventArgs e)
        {
            GlobalObject_002.Instance.SerializeVar.chkSetBrightness50_After5s = this.chkSetBrightness50_After5s.Checked;

            GlobalObject_002.DataPath = AppTool.GetRootFolder() + @"\Data";
            FileManager.CheckExistDirectoryAndCreate(GlobalObject_002.DataPath);
            GlobalObject_002.SysFileName = GlobalObject_002.DataPath + @"\SystemData_Main.xml";
            GlobalObject_002.Instance.Write_and_Backup_002(GlobalObject_002.SysFileName, true);
        }

        /// <summary>
        /// Stops the pending timer so it cannot tick into a form that is closing.
        /// </summary>
        private void CustomTemp_Brightness_FormClosing(object sender, FormClosingEventArgs e)
        {
            StopDelaySetBrightness50Timer();
        }
    }
}
