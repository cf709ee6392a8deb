using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Media.Imaging;

namespace DorvaZo.Utility
{
    /// <summary>
    /// Gives the image for an address, keeping its bytes in isolated storage so that each address
    /// is downloaded once, in this run or a later one.
    /// </summary>
    public class ImageCacher
    {
        /// <summary>
        /// The isolated storage folder that holds the kept images.
        /// </summary>
        public const string CacheFolder = "images";

        /// <summary>
        /// Returns at once; an image that is not kept yet gets its source when the download ends,
        /// and stays empty when the download fails.
        /// </summary>
        public static BitmapImage GetCacheImage(string url)
        {
            BitmapImage image = new BitmapImage();
            IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication();
            // The name comes from the address alone, so a later run finds the same file.
            byte[] hash = new SHA1Managed().ComputeHash(Encoding.UTF8.GetBytes(url));
            string fileName = Path.Combine(CacheFolder, BitConverter.ToString(hash).Replace("-", ""));
            if (userStore.FileExists(fileName))
            {
                using (IsolatedStorageFileStream isoFileStream = userStore.OpenFile(fileName, FileMode.Open, FileAccess.Read))
                {
                    image.SetSource(isoFileStream);
                }
                return image;
            }

            WebClient wc = new WebClient();
            wc.OpenReadCompleted += (sender, e) =>
            {
                if (e.Error != null || e.Cancelled)
                {
                    return;
                }
                MemoryStream content = new MemoryStream();
                using (Stream responseStream = e.Result)
                {
                    byte[] buffer = new byte[4096];
                    int read;
                    while ((read = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        content.Write(buffer, 0, read);
                    }
                }
                byte[] bytes = content.ToArray();
                if (!userStore.DirectoryExists(CacheFolder))
                {
                    userStore.CreateDirectory(CacheFolder);
                }
                using (IsolatedStorageFileStream isoFileStream = userStore.CreateFile(fileName))
                {
                    isoFileStream.Write(bytes, 0, bytes.Length);
                }
                image.SetSource(new MemoryStream(bytes));
            };
            wc.OpenReadAsync(new Uri(url));
            return image;
        }
    }
}
