/*
 * Builds path strings for per-product settings files without touching the disk. Folder paths join
 * a system special folder (the shared application-data folder or the user's roaming one), a
 * company folder name and Application.ProductName. File names take the running executable's base
 * name and add ".ini" or ".xml", and the *FileName methods join one of those names onto one of
 * those folders. The overloads without a company name pass the class's fixed company constant.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Branelor.ToolsSrc {
    public class Paths {
        private const string BranelorCompanyName = "Example Instruments";

        /// <summary>
        /// For example, companyName "Acme" gives
        /// &lt;CommonApplicationData&gt;\Acme\&lt;ProductName&gt;. Only the string is built; the
        /// directory is not created.
        /// </summary>
        public static string GetCommonApplicationDataPath(string companyName) {
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                companyName,
                Application.ProductName);
        }

        public static string GetApplicationDataPath(string companyName) {
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                companyName,
                Application.ProductName);
        }

        /// <summary>
        /// Returns only a file name, with no folder: an executable at ...\Tool.exe gives
        /// "Tool.ini".
        /// </summary>
        public static string GetIniFileName() {
            return Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".ini";
        }

        /// <summary>
        /// Each executable gets its own ini name, so several programs under one product folder do
        /// not share a file.
        /// </summary>
        public static string GetCommonApplicationDataIniFileName(string companyName) {
            return Path.Combine(
                GetCommonApplicationDataPath(companyName),
                GetIniFileName());
        }

        public static string GetApplicationDataIniFileName(string companyName) {
            return Path.Combine(
                GetApplicationDataPath(companyName),
                GetIniFileName());
        }

        public static string GetXmlFileName() {
            return Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".xml";
        }

        public static string GetCommonApplicationDataXmlFileName(string companyName) {
            return Path.Combine(
                GetCommonApplicationDataPath(companyName),
                GetXmlFileName());
        }

        public static string GetApplicationDataXmlFileName(string companyName) {
            return Path.Combine(
                GetApplicationDataPath(companyName),
                GetXmlFileName());
        }

        /// <summary>
        /// The parameterless overloads all route through BranelorCompanyName, so changing that
        /// constant moves every default location together.
        /// </summary>
        public static string GetCommonApplicationDataPath() {
            return GetCommonApplicationDataPath(BranelorCompanyName);
        }

        public static string GetApplicationDataPath() {
            return GetApplicationDataPath(BranelorCompanyName);
        }

        public static string GetCommonApplicationDataIniFileName() {
            return GetCommonApplicationDataIniFileName(BranelorCompanyName);
        }

        public static string GetApplicationDataIniFileName() {
            return GetApplicationDataIniFileName(BranelorCompanyName);
        }
    }

}
