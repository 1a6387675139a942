using System;
using System.IO;
using System.Text;
using ZalraLix.Plugins;

namespace ZalraLix.Export
{
    /// <summary>
    /// A data export that writes one text file. Before the settings are shown it asks for the
    /// file; the file name gets the exporter's suffix (by default "." and its extension, "csv"
    /// unless the exporter names another). The file is written in OutputEncoding, UTF-8 with a
    /// byte order mark unless the exporter sets another.
    /// </summary>
    public abstract class ExporterBase : DataExportPlugin
    {
        protected ExporterBase()
        {
            OutputEncoding = Encoding.UTF8;
        }

        protected Encoding OutputEncoding;

        /// <summary>
        /// The file chosen in BeforePopupSettings.
        /// </summary>
        protected string OutputPath;

        /// <summary>
        /// The kind of file, as the save dialog offers it.
        /// </summary>
        public virtual string GetDisplayName()
        {
            return ExporterName;
        }

        public virtual string FileExtension()
        {
            return "csv";
        }

        public virtual string ExportFileNameSuffix()
        {
            return "." + FileExtension();
        }

        public abstract void WriteExport(ExportData<ExportCue> data, StreamWriter output);

        public override void BeforePopupSettings(ref bool cancel)
        {
            string suffix = ExportFileNameSuffix();
            string path = DataFilesChooser(GetDisplayName(), "*" + suffix);
            if (path == null)
            {
                cancel = true;
            }
            else
            {
                if (!path.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                    path = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path)) + suffix;
                OutputPath = path;
            }
            base.BeforePopupSettings(ref cancel);
        }

        public override void Export(ExportData<ExportCue> data)
        {
            using (var output = new StreamWriter(OutputPath, false, OutputEncoding))
            {
                WriteExport(data, output);
            }
        }
    }
}
