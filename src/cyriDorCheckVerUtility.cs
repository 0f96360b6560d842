/*
 * Checks for a newer release of the program and offers to install it. It downloads a version
 * string and a change log from a server, then compares that version with the product version of
 * the running assembly. If the server's version is higher and the user agrees, frmDownloadFile is
 * shown to fetch the matching zip installer.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.Net;
using Ionic.Zip;
using System.IO;

namespace cynoTor
{
    class cyriDorCheckVerUtility
    {
        /// <summary>
        /// Removes every character other than ASCII letters, digits, underscore, dot, colon, slash
        /// and square brackets, so "1.2.3\r\n" becomes "1.2.3" and can be parsed as a Version.
        /// </summary>
        public static string RemoveSpecialCharacters(string str)
        {
            return System.Text.RegularExpressions.Regex.Replace(str, "[^a-zA-Z0-9_.:/[\\]]+", "", System.Text.RegularExpressions.RegexOptions.Compiled);
        }

        /// <summary>
        /// UrlVer is used as a prefix with no separator added, so it needs a trailing slash.
        /// ShowSml decides whether the up-to-date message and error messages are shown.
        /// </summary>
        public static void CheckVersion(string UrlVer, bool ShowSml)
        {
            string strUrl = string.Empty;
            string zipFName = string.Empty;
            string newVersion = string.Empty;
            string changeLog = string.Empty;
            Version ver2 = null;
            Version ver1 = null;

            try
            {
                // The finally block below restores the default cursor even when a download or a
                // parse throws.
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    WebClient webClient = new WebClient();
                    webClient.Encoding = System.Text.Encoding.UTF8;

                    // TLS-1.2 e zadygytelen za cyialata komynikaciq
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                    // versiqta koqto e nalici na servera
                    newVersion = RemoveSpecialCharacters(webClient.DownloadString(UrlVer + "verS/verS.txt"));
                    // For example, newVersion "1.2.3" builds UrlVer +
                    // "cynoTorInstall_S_v1.2.3.zip".
                    strUrl = UrlVer + "cynoTorInstall_S_v" + newVersion + ".zip";
                    zipFName = "cynoTorInstall_S_v" + newVersion + ".zip";
                    // Throws on text that is not a valid version; the outer catch handles it.
                    ver2 = new Version(newVersion);

                    // inpormaciq za do sega izpolzvanata versiq
                    FileVersionInfo version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                    changeLog = webClient.DownloadString(UrlVer + "verS/verch.txt");
                    ver1 = new Version(version.ProductVersion);

                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }

                // Versions compare part by part as numbers, so 1.10 counts as newer than 1.9.
                if (ver2 > ver1)
                {
                    //There is a new version sof volume. I want to update?
                    if (MessageBox.Show(string.Format("Вие имате версия {0} на cynoTor. Искате ли да инсталирате версия {1}? {2} Промени:{3}{4}", ver1, ver2, Environment.NewLine, Environment.NewLine, changeLog), "Update cynoTor?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        frmDownloadFile frmDownloadFile = new frmDownloadFile() { urlZipFile = strUrl, zipFName = zipFName };
                        frmDownloadFile.ShowDialog();
                    }
                }
                else if (ShowSml)
                {
                    MessageBox.Show(string.Format("Вие имате последна версия ({0}) на cynoTor!", ver1), "cynoTor?", MessageBoxButtons.OK);
                }


            }
            catch (Exception ex)
            {
                // When ShowSml is false, failures pass silently.
                if (ShowSml)
                {
                    MessageBox.Show(string.Format("Проблем при проверка на версията!{0}{1}", Environment.NewLine, ex.Message), "Грешка!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
    }
}
