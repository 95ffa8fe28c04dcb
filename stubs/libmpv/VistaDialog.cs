// Stand-in for the outside library libmpv (libmpv.VistaDialog): the file and folder dialogs, handed on to Microsoft.Win32.
using System;
using System.Windows;
using Microsoft.Win32;

namespace libmpv.VistaDialog
{
    public sealed class VistaOpenFileDialog
    {
        public bool Multiselect { get; set; }

        public string Title { get; set; }

        public bool RestoreDirectory { get; set; }

        public string Filter { get; set; }

        public string FileName { get; set; }

        public bool? ShowDialog(Window owner)
        {
            var dialog = new OpenFileDialog
            {
                Multiselect = Multiselect,
                Title = Title,
                RestoreDirectory = RestoreDirectory,
                Filter = Filter,
                FileName = FileName ?? string.Empty
            };
            bool? result = dialog.ShowDialog(owner);
            if (result == true)
            {
                FileName = dialog.FileName;
            }
            return result;
        }
    }

    public sealed class VistaFolderBrowserDialog : CommonDialog
    {
        public string Description { get; set; }

        public bool UseDescriptionForTitle { get; set; }

        public string SelectedPath { get; set; }

        public override void Reset()
        {
            Description = null;
            UseDescriptionForTitle = false;
            SelectedPath = null;
        }

        protected override bool RunDialog(IntPtr hwndOwner)
        {
            var dialog = new OpenFolderDialog
            {
                Title = UseDescriptionForTitle ? Description : null,
                InitialDirectory = SelectedPath
            };
            if (dialog.ShowDialog() != true)
            {
                return false;
            }
            SelectedPath = dialog.FolderName;
            return true;
        }
    }
}
