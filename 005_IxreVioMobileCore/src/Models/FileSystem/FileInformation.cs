/*
 * Describes a file on the device by its paths, name, extension and creation time.
 */
using System;

namespace IxreVio.MobileCore.Models.FileSystem
{
    public class FileInformation
    {
        #region Properties
        public DateTime CreationTime { get; set; }

        public string Directory { get; set; }

        public string FileExtension { get; set; }

        public string FileName { get; set; }

        public string FullImagePath { get; set; }

        public string FullPath { get; set; }

        public bool IsPdf
        {
            get
            {
                // Exact ordinal match that includes the dot, so ".PDF" or "pdf" give false.
                return FileExtension == ".pdf";
            }
        }
        #endregion Properties
    }
}
