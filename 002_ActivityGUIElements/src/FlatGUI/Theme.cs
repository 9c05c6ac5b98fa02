using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Xml;
using BelvoVex;

namespace ActivityGUIElements.FlatGUI
{
    /// <summary>
    /// One look of the program: a folder below the themes folder holding CustomGUI.config (the
    /// values Customization reads), the button icons in Buttons\ and the fonts it names in Fonts\.
    /// </summary>
    public sealed class Theme
    {
        private const string ConfigurationFileName = "CustomGUI.config";

        private readonly FolderPath myFolder;
        private readonly PrivateFontCollection myFonts = new PrivateFontCollection();

        public Theme(FolderPath folder)
        {
            myFolder = folder;
            Name = folder.ToDirectoryInfo().Name;
            GuiXmlDocument = new XmlDocument();
            GuiXmlDocument.Load(new FilePath(folder, ConfigurationFileName).Path);
        }

        public string Name { get; }

        public XmlDocument GuiXmlDocument { get; }

        /// <summary>
        /// A file of the theme, by its path relative to the theme's folder.
        /// </summary>
        public FilePath GetFile(string relativePath)
        {
            return new FilePath(myFolder.Path + relativePath);
        }

        /// <summary>
        /// Adds the theme's font files of that family (Fonts\family*.ttf/otf) to the fonts GetFont finds.
        /// </summary>
        public void LoadFont(string family)
        {
            var fontsFolder = new FolderPath(myFolder.Path + "Fonts");
            if (!fontsFolder.FolderExists())
            {
                return;
            }
            foreach (var file in Directory.GetFiles(fontsFolder.Path, family + "*")
                         .Where(f => f.EndsWith(".ttf", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".otf", StringComparison.OrdinalIgnoreCase)))
            {
                myFonts.AddFontFile(file);
            }
        }

        /// <summary>
        /// The loaded family of that name, or the generic sans serif family when the theme has none.
        /// </summary>
        public FontFamily GetFont(string family)
        {
            return myFonts.Families.FirstOrDefault(f => f.Name == family) ?? FontFamily.GenericSansSerif;
        }
    }

    /// <summary>
    /// The themes found in the themes folder: each sub folder holding a CustomGUI.config.
    /// </summary>
    public sealed class Themes : IEnumerable<Theme>
    {
        private readonly List<Theme> myThemes = new List<Theme>();

        public Themes(FolderPath themesFolder)
        {
            if (!themesFolder.FolderExists())
            {
                return;
            }
            foreach (var folder in Directory.GetDirectories(themesFolder.Path).OrderBy(f => f))
            {
                if (File.Exists(Path.Combine(folder, "CustomGUI.config")))
                {
                    myThemes.Add(new Theme(new FolderPath(folder)));
                }
            }
        }

        public int Count => myThemes.Count;

        /// <summary>
        /// The theme of that name, or null.
        /// </summary>
        public Theme Find(string name)
        {
            return myThemes.FirstOrDefault(t => t.Name == name);
        }

        public IEnumerator<Theme> GetEnumerator() => myThemes.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
