using System.IO;
using BitRateCalculator.Services.Dependency;
using Xamarin.Forms;

namespace BitRateCalculator.Helpers
{
    /// <summary>
    /// Names of the result files in the results folder.
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// Whether name.csv is already in the results folder.
        /// </summary>
        public static bool CheckIfFileNameExists(string name)
        {
            string folder = DependencyService.Get<IFolderPath>().GetFolderPath();
            return File.Exists(Path.Combine(folder, FilePersistence.CheckFileExtension(name)));
        }

        /// <summary>
        /// The first of name_1, name_2, ... that is not taken.
        /// </summary>
        public static string GetAvailableFileName(string name)
        {
            int number = 1;
            while (CheckIfFileNameExists(name + "_" + number)) number++;
            return name + "_" + number;
        }
    }
}
