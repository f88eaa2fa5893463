using System.Windows.Forms;

namespace AppManager
{
    /// <summary>
    /// 時刻合わせ（アラーム）画面。このプログラムでは開かれないため Instance は null のまま
    /// </summary>
    public class Form_TimeSynchronization : Form
    {
        public static Form_TimeSynchronization Instance { get; private set; }
    }
}
