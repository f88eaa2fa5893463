/*
 * Intercepts the window's message loop to catch a double-click on the title bar, then shows a
 * version dialog. If the user agrees, it copies the version string to the clipboard and shows a
 * fading confirmation. Derived forms can override the hook to react differently.
 */
using System;
using System.Windows.Forms;
using AppManager;

public class BaseForm : Form
{
    private const int WM_NCLBUTTONDOWN = 0xA1;
    private const int HTCAPTION = 0x2;
    private const int WM_NCLBUTTONDBLCLK = 0x00A3;
    protected override void WndProc(ref Message m)
    {
        //WM_NCLBUTTONDBLCLK はタイトルバーダブルクリック
        if (m.Msg == WM_NCLBUTTONDBLCLK)
        {
            // lParam.ToInt32() は座標情報を含みますが、ここでは押下位置を特定するならより複雑な座標解析が必要
            // 簡単にタイトルバーのダブルクリックのみ判定するなら、WParam で判定が可能
            if (m.WParam.ToInt32() == HTCAPTION)
            {
                // WParam holds the hit-test code, so comparing it with HTCAPTION limits this to
                // the caption and ignores double-clicks on borders or buttons.
                OnTitleBarClicked();
            }
        }

        // The message is passed on afterward so that default handling, such as maximizing on a
        // caption double-click, still happens.
        base.WndProc(ref m);
    }

    protected virtual void OnTitleBarClicked()
    {
        Console.WriteLine(this.Name + ": タイトルバーダブルクリック検出");

        //メッセージボックス
        string message_box_contents = "【タイトルバーがダブルクリックされました】\n" + "\n" + "あなたが現在使用しているバージョンは  \n" + "\n" + " 液晶保護アプリ" + "  Ver." + AssemblyInfo.GetAssemblyVersion() + "\n" + "\n" + "です。\n" + "\n" + "バージョン情報をクリップボードにコピーしますか？\n";
        string caption_contents = "バージョン情報について";
        using (var dialog = new CustomDialogBox(null, message_box_contents, caption_contents))
        {
            DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.Yes)
            {
                //バージョンをコピー
                Clipboard.SetText(" 液晶保護アプリ  Ver." + AssemblyInfo.GetAssemblyVersion() + " ");

                using (ConfirmStatusFrame status_frame = new ConfirmStatusFrame())
                {
                    status_frame.DoFade("クリップボードにコピーしました", null);
                }
            }
        }
    }
}
