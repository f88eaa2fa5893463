/*
 * Defines a window type that carries the display it identifies, and a helper that closes every
 * open window of that type.
 */
using System.Linq;
using System.Windows.Forms;

namespace AppManager
{
    /// <summary>
    /// ディスプレイ識別の表示ウィンドウ（表示しているディスプレイの情報を持つ）
    /// </summary>
    public class FormIdentifyDisplays : Form
    {
        public DisplayIdentificationInfo MonitorInfo { get; set; }
    }

    public static class DisplayIdentificationManager
    {
        /// <summary>
        /// 開いている識別ウィンドウをすべて閉じる
        /// </summary>
        public static void CloseAll()
        {
            // ToArray copies the collection first because closing a form removes it from
            // OpenForms.
            foreach (FormIdentifyDisplays form in Application.OpenForms.OfType<FormIdentifyDisplays>().ToArray())
            {
                form.Close();
            }
        }
    }
}
