using System.IO;
using Microsoft.WindowsAzure.Storage.Blob;

namespace DallaZa.WebService
{
    // WindowsAzure.Storage 9 has no UploadFromFile(path, FileMode) any more: the file is opened for reading either way.
    internal static class CloudBlockBlobExtensions
    {
        public static void UploadFromFile(this CloudBlockBlob blob, string path, FileMode mode)
        {
            blob.UploadFromFile(path);
        }
    }
}
