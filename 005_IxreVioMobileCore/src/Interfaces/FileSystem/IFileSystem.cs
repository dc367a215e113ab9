/*
 * File and folder operations over path strings: deleting, existence checks, listing folders and
 * files, creating folders and writing log data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IxreVio.MobileCore.Models.FileSystem;

namespace IxreVio.MobileCore.Interfaces.FileSystem
{
    public interface IFileSystem
    {
        /// <summary>
        /// Reports its outcome as a bool and string pair rather than a bare flag.
        /// TryCreateDirectory uses the same shape.
        /// </summary>
        Tuple<bool, string> DeleteFile(string filePath);

        bool FileExists(string path);

        string GetAppPictureFolderPath();
        
        List<string> GetDirectories(string rootDirectory);

        /// <summary>
        /// Filters the listing by a caller-supplied list of file extensions.
        /// </summary>
        List<FileInformation> GetFiles(string rootDirectory, List<string> fileExtensions);

        FileInformation GetSingleFile(string path);

        void ListAllDirs(string rootDirectory);

        Tuple<bool, string> TryCreateDirectory(string path);

        void WriteLogData(StringBuilder logData);
    }
}
