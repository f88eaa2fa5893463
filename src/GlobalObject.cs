/*
 * Keeps one shared SystemData object behind a single lazily created instance, next to the static
 * DataPath and SysFileName strings, which belong to the type and not to that instance.
 */
using System.Security.Cryptography;
using System.Security.Principal;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace AppManager
{
    public class GlobalObject
    {
        //---設定値------------------------

        #region ver1 シングルトン
        // シングルトンパターンの実装
        private static GlobalObject _instance;


        public static string DataPath { get; set; }

        public static string SysFileName { get; set; }

        private GlobalObject()
        {
            SystemData = new SystemData();
        }

        public static GlobalObject Instance
        {
            get
            {
                // The instance is built on the first read of Instance, and every later read
                // returns that same object.
                if (_instance == null)
                {
                    _instance = new GlobalObject();
                }
                return _instance;
            }
        }
        #endregion

        public SystemData SystemData { get; set; }

        //---設定値------------------------
    }
}
