namespace BitRateCalculator.Services.Dependency
{
    /// <summary>
    /// The folders of saved and mailed results, implemented by the platform head.
    /// </summary>
    public interface IFolderPath
    {
        string GetFolderPath();

        string GetTempFolderPath();

        string[] GetListOfFiles();

        void MediaScanFile(string filePath);

        bool StoragePermissionsAllowd();
    }
}
