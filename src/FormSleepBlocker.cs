using System.Windows.Forms;

namespace AppManager
{
    /// <summary>
    /// スリープ禁止画面
    /// </summary>
    public class FormSleepBlocker : Form
    {
        /// <summary>
        /// 電源状態の移行中（サスペンド～復帰）。タイマースレッドからも読む。
        /// </summary>
        public static volatile bool OnSystemPowerModeChanged_Flag = false;
    }
}
