/*
 * Checks ImageCacheConverter against ImageCacher's storage by serving a temporary file through a
 * file URI, so a download needs no network. The constructor records which images were already kept
 * and installs UiThread as the synchronization context, so WebClient's completion lands in a queue
 * instead of running by itself. A test must call RunPosted before it can see downloaded content.
 * Dispose restores the earlier context and deletes the temporary file and each kept image that was
 * not there at the start.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading;
using System.Windows.Media.Imaging;
using DorvaZo.Utility;
using DorvaZo.ValueConverter;
using Xunit;

namespace DorvaZo.Tests
{
    public class ImageCacheConverterTests : IDisposable
    {
        /// <summary>
        /// Holds what WebClient posts back, as the phone's UI thread would, until the test runs it.
        /// </summary>
        private sealed class UiThread : SynchronizationContext
        {
            /// <summary>
            /// A blocking queue, so RunPosted can wait for a completion that a worker thread posts.
            /// </summary>
            private readonly BlockingCollection<Action> posted = new BlockingCollection<Action>();

            public override void Post(SendOrPostCallback d, object state)
            {
                posted.Add(() => d(state));
            }

            public void RunPosted()
            {
                Action callback;
                // Waits up to ten seconds, then fails the test rather than hanging.
                Assert.True(posted.TryTake(out callback, 10000), "the download never ended");
                callback();
            }
        }

        private readonly IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
        private readonly string[] keptBefore;
        private readonly string served = Path.GetTempFileName();
        private readonly UiThread uiThread = new UiThread();
        /// <summary>
        /// Captured before the constructor swaps contexts, so Dispose can put it back.
        /// </summary>
        private readonly SynchronizationContext testThread = SynchronizationContext.Current;

        public ImageCacheConverterTests()
        {
            keptBefore = Kept();
            SynchronizationContext.SetSynchronizationContext(uiThread);
        }

        public void Dispose()
        {
            SynchronizationContext.SetSynchronizationContext(testThread);
            File.Delete(served);
            foreach (string name in Kept())
            {
                // Only names absent from keptBefore are deleted, so images kept by earlier runs
                // survive.
                if (Array.IndexOf(keptBefore, name) < 0) store.DeleteFile(Path.Combine(ImageCacher.CacheFolder, name));
            }
            // The folder is removed only when it held no files before the test.
            if (keptBefore.Length == 0 && store.DirectoryExists(ImageCacher.CacheFolder)) store.DeleteDirectory(ImageCacher.CacheFolder);
        }

        private string[] Kept()
        {
            return store.DirectoryExists(ImageCacher.CacheFolder)
                ? store.GetFileNames(Path.Combine(ImageCacher.CacheFolder, "*"))
                : new string[0];
        }

        private static BitmapImage Convert(string address)
        {
            return (BitmapImage)new ImageCacheConverter().Convert(address, typeof(object), null, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void ImageIsDownloadedOnceThenTakenFromStorage()
        {
            byte[] picture = { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
            File.WriteAllBytes(served, picture);
            string address = new Uri(served).AbsoluteUri;

            BitmapImage first = Convert(address);
            // Runs the completion, which writes the bytes to storage and sets the first image's
            // source.
            uiThread.RunPosted();
            // With the served file gone, the second call can succeed only by reading the kept
            // copy, which it does at once without any posted callback.
            File.Delete(served);
            BitmapImage second = Convert(address);

            Assert.Equal(picture, first.Content);
            Assert.Equal(picture, second.Content);
            // Exactly one new file, because both calls hash the same address to the same name.
            Assert.Equal(keptBefore.Length + 1, Kept().Length);
        }

        [Fact]
        public void FailedDownloadLeavesTheImageEmptyAndKeepsNothing()
        {
            File.Delete(served);

            BitmapImage image = Convert(new Uri(served).AbsoluteUri);
            // A failed read still posts its completion, so it must run here before the assertions.
            uiThread.RunPosted();

            Assert.Null(image.Content);
            Assert.Equal(keptBefore, Kept());
        }
    }
}
