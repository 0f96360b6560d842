using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ionic.Zip;
using Microsoft.CSharp;
using Xunit;

namespace cynoTor
{
    public class CheckVersionTests
    {
        string server = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        List<string> Check(string version, bool withZip)
        {
            if (version != null)
            {
                Directory.CreateDirectory(Path.Combine(server, "verS"));
                File.WriteAllText(Path.Combine(server, "verS", "verS.txt"), version + "\r\n");
                File.WriteAllText(Path.Combine(server, "verS", "verch.txt"), "промени");
            }
            if (withZip)
            {
                string exe = Path.Combine(server, "setup.exe");
                new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe },
                    "class P { static void Main() { System.IO.File.WriteAllText(@\"" + server + "/mark\", \"\"); } }");
                using (ZipFile zip = new ZipFile())
                {
                    zip.AddFile(exe, "");
                    zip.Save(Path.Combine(server, "cynoTorInstall_S_v" + version + ".zip"));
                }
            }
            List<string> titles = new List<string>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => !(f is frmDownloadFile) && f.DialogResult == DialogResult.None).ToList())
                {
                    titles.Add(form.Text);
                    form.DialogResult = DialogResult.Yes;
                }
            };
            timer.Start();
            cyriDorCkeckVerUtility.CheckVersion(new Uri(server).AbsoluteUri + "/", true);
            timer.Dispose();
            return titles;
        }

        [Fact]
        public void NewerVersionIsDownloadedAndItsInstallerStarted()
        {
            Assert.Equal(new[] { "Update cynoTor?" }, Check("2.0.0.0", true));
            for (int i = 0; i < 300 && !File.Exists(Path.Combine(server, "mark")); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(File.Exists(Path.Combine(server, "mark")));
        }

        [Fact]
        public void FailedDownloadIsReported()
        {
            Assert.Equal(new[] { "Update cynoTor?", "Грешка!" }, Check("2.0.0.0", false));
        }

        [Fact]
        public void SameVersionIsUpToDate()
        {
            Assert.Equal(new[] { "cynoTor?" }, Check("1.0.0.0", false));
        }

        [Fact]
        public void UnreachableServerIsReported()
        {
            Assert.Equal(new[] { "Грешка!" }, Check(null, false));
        }
    }
}
