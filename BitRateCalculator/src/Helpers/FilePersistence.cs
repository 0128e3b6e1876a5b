using System.IO;
using BitRateCalculator.Services.Dependency;
using Xamarin.Forms;

namespace BitRateCalculator.Helpers
{
    /// <summary>
    /// Result files as the load list and the mail attachment use them.
    /// </summary>
    public static class FilePersistence
    {
        /// <summary>
        /// The name with ".csv" where it has none.
        /// </summary>
        public static string CheckFileExtension(string name)
        {
            return name.EndsWith(".csv") ? name : name + ".csv";
        }

        /// <summary>
        /// Writes the text as nameTemplate.csv into the temporary folder and returns the file's path.
        /// </summary>
        public static string SaveFileTemporary(string text, string nameTemplate)
        {
            string path = Path.Combine(DependencyService.Get<IFolderPath>().GetTempFolderPath(), CheckFileExtension(nameTemplate));
            File.WriteAllText(path, text);
            return path;
        }
    }
}
