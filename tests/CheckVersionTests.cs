/*
 * Builds a throwaway update server in a temp folder and runs the version check against it. Each
 * case may write a version file, and may add a zip holding a freshly compiled setup.exe whose only
 * effect is to create a mark file. A timer answers each non-download window with Yes and records
 * its title. The test then checks the recorded titles and whether the mark appeared.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Windows.Forms;
using Ionic.Zip;
using Microsoft.CSharp;
using Xunit;

namespace cynoTor
{
    public class CheckVersionTests
    {
        [Theory]
        [InlineData("2.0.0.0", true, "Update cynoTor?")]
        [InlineData("2.0.0.0", false, "Update cynoTor?Грешка!")]
        [InlineData("1.0.0.0", false, "cynoTor?")]
        [InlineData("2.0-beta", false, "Грешка!")]
        [InlineData(null, false, "Грешка!")]
        public void CheckVersion(string version, bool withZip, string titles)
        {
            string server = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), mark = server + "/mark", shown = "";
            if (version != null)
            {
                Directory.CreateDirectory(server + "/verS");
                File.WriteAllText(server + "/verS/verS.txt", version + "\r\n");
                File.WriteAllText(server + "/verS/verch.txt", "ch");
            }
            if (withZip)
            {
                new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters { GenerateExecutable = true, OutputAssembly = server + "/setup.exe" },
                    "class P { static void Main() { System.IO.File.Create(@\"" + mark + "\"); } }");
                ZipFile zip = new ZipFile();
                zip.AddFile(server + "/setup.exe", "");
                // The zip name carries the version written above, for example
                // cynoTorInstall_S_v2.0.0.0.zip.
                zip.Save(server + "/cynoTorInstall_S_v" + version + ".zip");
            }
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (!(form is frmDownloadFile))
                    {
                        shown += form.Text;
                        // Setting DialogResult on a modal form closes it with that answer.
                        form.DialogResult = DialogResult.Yes;
                        break;
                    }
                }
            };
            timer.Start();
            cyriDorCheckVerUtility.CheckVersion(new Uri(server).AbsoluteUri + "/", true);
            timer.Dispose();
            Assert.Equal(titles, shown);
            // The installer runs as a separate process, so the test polls up to 300 times at 100
            // ms, about 30 seconds.
            for (int i = 0; withZip && i < 300 && !File.Exists(mark); i++)
            {
                System.Threading.Thread.Sleep(100);
            }
            Assert.Equal(withZip, File.Exists(mark));
        }
    }
}
