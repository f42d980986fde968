// Stand-in for the Evtenix web service's side of Azure blob storage: it signs upload URIs and reads
// uploaded blobs back, in Azurite (the real emulator) with WindowsAzure.Storage's development account.
using System;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;

namespace Evtenix.StandIn
{
    internal sealed class Blobs
    {
        private readonly CloudBlobContainer container;

        public Blobs(string blobEndpoint)
        {
            var client = new CloudBlobClient(new Uri(blobEndpoint.TrimEnd('/')), CloudStorageAccount.DevelopmentStorageAccount.Credentials);
            container = client.GetContainerReference("documents");
        }

        // A write-only SAS URI, valid for a short time, for a new blob named from the client id and extension.
        public string SignedUri(string clientId, string extension)
        {
            container.CreateIfNotExists();
            if (!string.IsNullOrEmpty(extension) && !extension.StartsWith(".")) extension = "." + extension;
            CloudBlockBlob blob = container.GetBlockBlobReference(clientId + extension);
            string sas = blob.GetSharedAccessSignature(new SharedAccessBlobPolicy
            {
                Permissions = SharedAccessBlobPermissions.Create | SharedAccessBlobPermissions.Write,
                SharedAccessStartTime = DateTimeOffset.UtcNow.AddMinutes(-5),
                SharedAccessExpiryTime = DateTimeOffset.UtcNow.AddMinutes(30),
            });
            return blob.Uri.AbsoluteUri + sas;
        }

        // The uploaded blob that a (signed) URI points at, with its properties, or null when it is not one of ours or is absent.
        public CloudBlockBlob Find(string uri)
        {
            if (!Uri.TryCreate(uri ?? "", UriKind.Absolute, out Uri u)) return null;
            string prefix = container.Uri.AbsoluteUri + "/";
            string plain = u.GetLeftPart(UriPartial.Path);
            if (!plain.StartsWith(prefix, StringComparison.Ordinal)) return null;
            CloudBlockBlob blob = container.GetBlockBlobReference(Uri.UnescapeDataString(plain.Substring(prefix.Length)));
            try { blob.FetchAttributes(); }
            catch (StorageException) { return null; }
            return blob;
        }
    }
}
