/*
 * Supplies the program folder path without a trailing separator and creates folders on demand;
 * FormMain joins the two to build and create its Data folder before reading any settings.
 */
using System;
using System.IO;

namespace AppManager
{
    public static class AppTool
    {
        /// <summary>
        /// 実行中のプログラムのフォルダ（末尾の区切り文字なし）。呼び出し側が "\Data\..." を付ける。
        /// </summary>
        public static string GetRootFolder()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
        }
    }

    public static class FileManager
    {
        /// <summary>
        /// フォルダが無ければ作成する
        /// </summary>
        public static void CheckExistDirectoryAndCreate(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }
    }
}
