extern alias LibManager;
using System;
using System.IO;
using System.Threading;
using Elrevia.Vcl;
using LibManager::TurboOptionFrm;
using Xunit;

namespace Tests.LibManagerTests
{
    /// <summary>The about box and the help pages (turbo options: IxroLor's DialogTests, the same form).</summary>
    public class DialogTests
    {
        [Fact]
        public void AboutBoxIsShownAndClosedByAClick()
        {
            LibApp.Run(a =>
            {
                var about = AboutFrm.Units.AboutFrm.AboutForm;
                for (int i = 0; i < 2; i++)
                    a.WhenModal(f => { Assert.Same(about, f); LibApp.Press(about.Image1); });
                a.Main.HelpAbout.Execute();
                Assert.False(about.Showing);
                LibApp.Press(a.Main.sbAbout);
                Assert.Equal(2, a.Shown.Count);
            });
        }

        /// <summary>Home and order pages go to the desktop's opener (here one that writes down
        /// what it is given); without an opener nothing opens and the program goes on.</summary>
        [Fact]
        public void HelpPagesGoToTheDesktopOpener()
        {
            LibApp.Run(a =>
            {
                string old = Environment.GetEnvironmentVariable("PATH");
                string log = a.File("opened.txt");
                File.WriteAllText(a.File("xdg-open"), "#!/bin/sh\necho \"$1\" >> '" + log + "'\n");
                System.Diagnostics.Process.Start("chmod", "+x " + a.File("xdg-open")).WaitForExit();
                try
                {
                    Environment.SetEnvironmentVariable("PATH", a.Dir);
                    a.Main.HelpHome.Execute();
                    a.Main.HelpOrder.Execute();
                    for (int i = 0; i < 100 && (!File.Exists(log) || File.ReadAllLines(log).Length < 2); i++) Thread.Sleep(50);
                    Assert.Equal(new[] { "http://www.pelvivel.com", "http://www.pelvivel.com/html/buynow.htm" }, File.ReadAllLines(log));
                    Environment.SetEnvironmentVariable("PATH", "");
                    a.Main.HelpHome.Execute();
                    Assert.True(a.Main.Showing);
                    Assert.Empty(a.Shown);
                }
                finally { Environment.SetEnvironmentVariable("PATH", old); }
            });
        }
    }
}
