/*
 * Resolves and creates the Android folders where results are kept: a Documents base under external
 * storage, a results subfolder and a temporary subfolder that RemoveFolder deletes with all its
 * contents. The path methods build on GetDocumentBasePath, which falls back to the app's personal
 * folder when storage is not mounted and the path contains "sdcard". The other members list saved
 * files, report mount state, trigger a media scan and check read access.
 */
using BitRateCalculator.Services.Dependency;
using Android.OS;
using Android.App;
using Application = Android.App.Application;
using Android.Content;
using Android.Media;
using System.Collections.Generic;
using System.IO;
using Java.IO;
using File = Java.IO.File;
using BitRateCalculator.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(FolderPath_Android))]
namespace BitRateCalculator.Droid
{
    public class FolderPath_Android : IFolderPath
    {
        private readonly string RESULT_FOLDER = "/BRTResults";
        private readonly string TEMP_RESULT_FOLDER = "/tempresults";
        private readonly string BASE_FOLDER = "/Documents";
        private readonly string SDCARD_STORAGE = "sdcard";

        public string GetFolderPath()
        {
            // Created on demand so callers can write into the returned path directly;
            // CreateDirectory also builds any missing parent folders.
            string folderpath = GetDocumentBasePath() + RESULT_FOLDER;
            if (!Directory.Exists(folderpath))
            {
               Directory.CreateDirectory(folderpath);
            }
            return folderpath;
        }

        public string GetTempFolderPath()
        {
            string folderpath = GetDocumentBasePath() + TEMP_RESULT_FOLDER;
            if (!Directory.Exists(folderpath))
            {
                Directory.CreateDirectory(folderpath);
            }
            return folderpath;
        }

        public void RemoveFolder()
        {
            // Same path as GetTempFolderPath; the recursive delete removes the folder with all its
            // files, and nothing happens if it is absent.
            string folderpath = GetDocumentBasePath() + TEMP_RESULT_FOLDER;
            DirectoryInfo directory = new DirectoryInfo(folderpath);
            if (Directory.Exists(folderpath))
            {
                directory.Delete(true);
            }
        }

        private string GetDocumentBasePath()
        {
            File directoryResult = Android.OS.Environment.ExternalStorageDirectory;
            string path = directoryResult.AbsolutePath + BASE_FOLDER;
            // A plain substring test, so any path containing "sdcard" anywhere counts.
            bool pathIsOnSdCard = path.Contains(SDCARD_STORAGE);
            //no sd card mounted -> redirect to app internal storage
            bool sdCardMounted = Android.OS.Environment.MediaMounted.Equals(Android.OS.Environment.ExternalStorageState);

            // Both conditions are needed for the fallback; if storage is unmounted but the path
            // lacks "sdcard", the external path is still created.
            if (!sdCardMounted && pathIsOnSdCard)
            {
                // This fallback is returned without the Documents suffix and is not created here.
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        public string[] GetListOfFiles()
        {
            File folder = new File(GetFolderPath());
            // Java's File.List gives bare file names, not full paths, and returns null if the
            // folder can't be listed.
            return folder.List();
        }

        public string GetFilePath()
        {
            // The raw external storage root, without the Documents suffix or the fallback used
            // elsewhere.
            return Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
        }

        public bool IsMediaMounted()
        {
            return Environment.MediaMounted.Equals(Environment.ExternalStorageState);
        }

        public void MediaScanFile(string filePath)
        {
            // Refresh gallery/media
            MediaScannerConnection.ScanFile(Application.Context, new string[] { filePath }, null, null);
        }

        public bool StoragePermissionsAllowd()
        {
            // GetFolderPath creates the results folder first, so this tests read access on that
            // folder.
            File f = new File(GetFolderPath());
            if (f.CanRead())
            {
                return true;
            }
            return false;
        }
    }
}
