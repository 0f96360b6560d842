/*
 * A small progress-bar window that downloads a zip into the temp folder once it is shown, extracts
 * it into a folder of the same name, and starts an executable found there. Callers must set
 * urlZipFile and zipFName before showing the form. The completion handler closes the form after a
 * failure as well as after a success.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Ionic.Zip;

namespace cynoTor
{
    class frmDownloadFile : Form
    {
        public string urlZipFile;
        public string zipFName;
        ProgressBar progressBar = new ProgressBar() { Dock = DockStyle.Fill };
        /// <summary>
        /// This is recomputed on every access, so zipFName must stay unchanged until extraction.
        /// </summary>
        string zipPath => Path.Combine(Path.GetTempPath(), zipFName);

        public frmDownloadFile()
        {
            Text = "cynoTor";
            ClientSize = new System.Drawing.Size(300, 30);
            Controls.Add(progressBar);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            WebClient webClient = new WebClient();
            webClient.DownloadProgressChanged += (s, ev) => progressBar.Value = ev.ProgressPercentage;
            webClient.DownloadFileCompleted += webClient_DownloadFileCompleted;
            webClient.DownloadFileAsync(new Uri(urlZipFile), zipPath);
        }

        void webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(string.Format("Проблем при изтегляне!{0}{1}", Environment.NewLine, e.Error.Message), "Грешка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // Removing only the last extension means temp\setup.zip extracts into temp\setup.
                string dir = Path.ChangeExtension(zipPath, null);
                using (ZipFile zip = ZipFile.Read(zipPath))
                {
                    zip.ExtractAll(dir, ExtractExistingFileAction.OverwriteSilently);
                }
                // The first path GetFiles returns is started, searching subfolders too; an archive
                // without any .exe makes this index throw.
                Process.Start(Directory.GetFiles(dir, "*.exe", SearchOption.AllDirectories)[0]);
            }
            // Both branches reach this line, so a failed download still closes the window after
            // its message.
            Close();
        }
    }
}
