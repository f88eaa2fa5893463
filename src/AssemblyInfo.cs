static public class AssemblyInfo
    {
        static public string GetAssemblyVersion()
        {
            //バージョンを取得
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
