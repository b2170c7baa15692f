/*
 * Loads XAML theme files into ResourceDictionaries and merges them into the application's
 * resources. SetDefaultTheme merges the base theme and, when the OS version value is between 1 and
 * 599, a second file after it, whose entries then take precedence in WPF lookup. Each keyed
 * FontFamily directly under a file's root is rebuilt while loading. Names containing "EUDC" are
 * removed, and if the current user's registry names an EUDC font for code page 932, a reference to
 * that font is appended. The rebuilt family replaces the entry loaded from the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Win32;
using JalsaLia.Util.Win32;

namespace JalsaLia.UI.Core.Util
{
    /// <summary>
    /// テーマ設定を補助する実装です。
    /// </summary>
    public class ThemeSettingHelper
    {
        private const string THEME_DEFAULT_DIR = @"AppResource\Theme";
        private const string THEME_FILE_BASE = "ThemeBase.xaml";
        private const string THEME_FILE_XP = "ThemeXP.xaml";//Ver.00.02.33の変更点　XPでのフォント設定反映対処
        private const string fontFamilyElement = "{http://schemas.microsoft.com/winfx/2006/xaml/presentation}FontFamily";
        private const string keyAttribute = "{http://schemas.microsoft.com/winfx/2006/xaml}Key";
        private int _version = 0;
        private string _themeRootFolder;

        /// <summary>Default initialize class.</summary>
        public ThemeSettingHelper()
        {
            _version = Win32API.GetSystemOSVersion();
            Assembly appRootFolder = Assembly.GetExecutingAssembly();
            string rootFolderPath = Path.GetDirectoryName(appRootFolder.Location);
            // The default theme folder is AppResource\Theme beside the executing assembly, not the
            // working directory.
            _themeRootFolder = Path.Combine(rootFolderPath, THEME_DEFAULT_DIR);
        }
        /// <summary>Initialize this class.</summary>
        /// <param name="themeRootFolder">Theme root path.</param>
        public ThemeSettingHelper(string themeRootFolder)
        {
            _version = Win32API.GetSystemOSVersion();
            _themeRootFolder = themeRootFolder;
        }

        /// <summary>
        /// デフォルトのテーマを適用させ直します。
        /// </summary>
        public void SetDefaultTheme()
        {
            this.AddTheme(_themeRootFolder, THEME_FILE_BASE);
            //Ver.00.02.33の変更点　XPでのフォント設定反映対処
            if (_version > 0 && _version < 600)
            {
                this.AddTheme(_themeRootFolder, THEME_FILE_XP);
            }
        }

        /// <summary>
        /// 新たにテーマを追加します。
        /// </summary>
        /// <param name="themeFileName"></param>
        public void AddTheme(string themeFileName)
        {
            this.AddTheme(_themeRootFolder, themeFileName);
        }
        /// <summary>
        /// 新たにテーマを追加します。
        /// </summary>
        /// <param name="folderPath"></param>
        /// <param name="themeFileName"></param>
        public void AddTheme(string folderPath, string themeFileName)
        {
            if (string.IsNullOrEmpty(folderPath)) throw new ArgumentNullException("folderPath");
            if (string.IsNullOrEmpty(themeFileName)) throw new ArgumentNullException("themeFileName");

            string themePath = Path.Combine(folderPath, themeFileName);
            // Both names are required and the file must exist; otherwise an exception is thrown
            // before anything is merged.
            if (!File.Exists(themePath)) throw (new FileNotFoundException(themePath));

            ResourceDictionary dictionary = new ResourceDictionary();
            // Setting Source loads the file's resources, so the Remove and Add below overwrite the
            // loaded entries that share the key.
            dictionary.Source = new Uri(themePath, UriKind.RelativeOrAbsolute);
            //Ver.00.02.33の変更点　XPでのフォント設定反映対処
            string orgKey = null;
            string orgFonts = null;
            XElement xelement = XElement.Load(themePath);
            // Only FontFamily elements that are direct children of the root, in the WPF
            // presentation namespace, are considered, and only those carrying an x:Key.
            var fontitems = from el in xelement.Elements(fontFamilyElement)
                            select el;
            foreach (XElement el in fontitems)
            {
                foreach (XAttribute att in el.Attributes(keyAttribute))
                {
                    orgKey = att.Value.ToString();
                    orgFonts = el.Value.ToString();
                    // Names are split on commas and kept as written, spaces included, so "A,B
                    // EUDC,C" becomes "A,C".
                    string[] fontArray = orgFonts.Split(new char[] { ',' });
                    orgFonts = null;
                    foreach (string font in fontArray)
                    {
                        int idx = font.IndexOf("EUDC");
                        if (idx == -1)
                        {
                            if (orgFonts == null)
                            {
                                orgFonts = font;
                            }
                            else {
                                orgFonts = orgFonts + "," + font;
                            }
                        }
                    }
                    // Per-user EUDC setting for code page 932. If the key or its value is missing,
                    // the theme's FontFamily is left as it is.
                    RegistryKey registry = Registry.CurrentUser.OpenSubKey(@"EUDC\932");
                    try
                    {
                        List<string> fonts = new List<string>() { orgFonts };
                        string eUDC = registry == null ? null : registry.GetValue("SystemDefaultEUDCFont") as string;
                        // continue moves to the next key attribute, and the finally block still
                        // disposes the opened registry key.
                        if (string.IsNullOrEmpty(eUDC)) continue;
                        // A value equal to "EUDC.TTE", ignoring case, points into the Windows
                        // fonts folder. Any other value is treated as a file path, and the
                        // reference is built from its folder as a file URI with backslashes
                        // replaced.
                        if (string.Compare(eUDC, "EUDC.TTE", true) == 0)
                        {
                            fonts.Add(Environment.GetEnvironmentVariable("windir") + @"//Fonts//#EUDC");
                        }
                        else
                        {
                            string localFolder = Path.GetDirectoryName(eUDC);
                            fonts.Add(string.Format("file:///{0}", Path.Combine(localFolder, "#EUDC").Replace("\\", "//")));
                        }
                        // The filtered original names come first in the joined family string, and
                        // the EUDC reference follows as the last fallback.
                        System.Windows.Media.FontFamily fontFamily = new System.Windows.Media.FontFamily(string.Join(", ", fonts.ToArray()));
                        dictionary.Remove(orgKey);
                        dictionary.Add(orgKey, fontFamily);
                    }
                    finally
                    {
                        if (registry != null)
                        {
                            registry.Dispose();
                        }
                    }
                }
            }
            // Merging runs only after every font entry is rewritten, and it adds to the existing
            // merged dictionaries rather than replacing them.
            Application.Current.Resources.MergedDictionaries.Add(dictionary);
        }
    }
}
