// Stands in for the Microsoft.WindowsAPICodePack shell dialogs (CommonOpenFileDialog), which no registry here
// serves: the same calls, carried out with the Windows Forms folder and file dialogs.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2
    }

    /// <summary>
    /// A filter of the file kinds shown: a name and extensions such as "*.jpg; *.png".
    /// </summary>
    public class CommonFileDialogFilter
    {
        public CommonFileDialogFilter(string displayName, string extensionList)
        {
            DisplayName = displayName;
            ExtensionList = extensionList;
        }

        public string DisplayName { get; }

        public string ExtensionList { get; }

        internal string ToFilterString()
        {
            string patterns = string.Join(";", ExtensionList.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(e => e.Trim()));
            return DisplayName + " (" + patterns + ")|" + patterns;
        }
    }

    /// <summary>
    /// Picks a file or, with IsFolderPicker, a folder; FileName holds the choice.
    /// </summary>
    public class CommonOpenFileDialog : IDisposable
    {
        public bool IsFolderPicker { get; set; }

        public string DefaultDirectory { get; set; }

        public bool EnsureFileExists { get; set; }

        public string FileName { get; private set; }

        public Collection<CommonFileDialogFilter> Filters { get; } = new Collection<CommonFileDialogFilter>();

        public CommonFileDialogResult ShowDialog()
        {
            if (IsFolderPicker)
            {
                using (var dialog = new FolderBrowserDialog { SelectedPath = DefaultDirectory ?? string.Empty })
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        return CommonFileDialogResult.Cancel;
                    }
                    FileName = dialog.SelectedPath;
                    return CommonFileDialogResult.Ok;
                }
            }
            using (var dialog = new OpenFileDialog
                   {
                       InitialDirectory = DefaultDirectory ?? string.Empty,
                       CheckFileExists = EnsureFileExists,
                       Filter = string.Join("|", Filters.Select(f => f.ToFilterString()))
                   })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return CommonFileDialogResult.Cancel;
                }
                FileName = dialog.FileName;
                return CommonFileDialogResult.Ok;
            }
        }

        public void Dispose()
        {
        }
    }
}
