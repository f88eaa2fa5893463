using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace AppManager.Tests
{
    public class QuickExecTests
    {
        [Fact]
        public void OffTimer_ClosesProcessOfDueEntry()
        {
            string file = Path.Combine(Path.GetTempPath(), "h3_offtimer");
            File.Copy("/bin/sleep", file, true);
            var info = new ProcessInfo { FileName = file, EnableOffTimer = true, EnableOffTimerTime = true, OffTime = DateTime.Now.AddMinutes(-1) };
            GlobalObject.Instance.SystemData.ProcessList = new List<ProcessInfo> { info };
            Process p = Process.Start(file, "600");
            using (var main = new FormMain())
            {
                try
                {
                    Assert.True(main.EnableOffTimer_Func());
                    for (int i = 0; i < 50 && !p.HasExited; i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(100);
                    }
                    Assert.True(p.HasExited);
                }
                finally
                {
                    if (!p.HasExited) p.Kill();
                    GlobalObject.Instance.SystemData = new SystemData();
                    main.EnableOffTimer_Func();
                }
            }
        }
    }
}
