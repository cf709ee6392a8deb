/*
 * Exercises Repository's two stores. SaveObject and GetResult keep the feed list in
 * PhoneApplicationService state and in isolated storage, while the popup methods use state alone
 * under a key the caller gives. Constructing a new PhoneApplicationService makes it Current with
 * an empty State, as a fresh launch would have.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using DorvaZo.Modal;
using Microsoft.Phone.Shell;
using Newtonsoft.Json;
using Xunit;

namespace DorvaZo.Tests
{
    /// <summary>
    /// The saved feed list and the popups' cache. One class, so that its tests, which all set
    /// PhoneApplicationService.Current, never run side by side.
    /// </summary>
    public class RepositoryTests : System.IDisposable
    {
        /// <summary>
        /// Where Dispose expects SaveObject to have written the list: the data folder, and a name
        /// made of RESULTKEY and the type's full name.
        /// </summary>
        private const string SavedList = "data\\RESULTKEYDorvaZo.Modal.Result.xml";
        private readonly IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
        /// <summary>
        /// Records whether the data folder existed before the test, so Dispose removes only a
        /// folder the test created.
        /// </summary>
        private readonly bool hadData;

        public RepositoryTests()
        {
            hadData = store.DirectoryExists("data");
        }

        public void Dispose()
        {
            if (store.FileExists(SavedList)) store.DeleteFile(SavedList);
            if (!hadData && store.DirectoryExists("data")) store.DeleteDirectory("data");
        }

        /// <summary>
        /// The title and url are stamped after parsing, so the checks below show that they survive
        /// the save.
        /// </summary>
        private static Result ParseAndStamp(string reply)
        {
            // As NewsList.ResponseCallback reads a reply and stamps it before saving.
            Result modal = new JsonSerializer().Deserialize<Result>(new JsonTextReader(new StringReader(reply)));
            modal.title = "網上熱播";
            modal.url = "http://mob.magazine.example/api/focus_subpage_api/?type=hot";
            return modal;
        }

        [Fact]
        public void FeedListIsSavedAndReadBackOnANewLaunch()
        {
            new PhoneApplicationService();
            Repository.SaveObject(ParseAndStamp(
                "{\"has_more\":true,\"list\":[{\"title\":\"頭條\",\"url\":\"http://mob.weeklymagazine.example/api/focus_article_detail_api/?id=7&p=1\"}]}"));

            // The second service has an empty State, so GetResult must read the list back from
            // storage.
            new PhoneApplicationService();
            Result saved = Repository.GetResult<Result>();

            Assert.Equal("網上熱播", saved.title);
            Assert.Equal("http://mob.magazine.example/api/focus_subpage_api/?type=hot", saved.url);
            Assert.True(saved.has_more);
            Assert.Equal("頭條", Assert.Single(saved.list).title);
            // The item's url survived the round trip, so its content address can still be derived.
            Assert.Equal("http://mob.weeklymagazine.example/api/focus_article_content_api/?id=7", saved.list[0].GetContentUrl());
        }

        [Fact]
        public void SavedListIsFoundInStateUnderTheKeyItWasSavedWith()
        {
            new PhoneApplicationService();
            Result modal = ParseAndStamp("{\"has_more\":false,\"list\":[]}");
            Repository.SaveObject(modal);

            // With the same service still current, the list comes from State as the very object
            // saved, not a copy.
            Assert.Same(modal, Repository.GetResult<Result>());
        }

        [Fact]
        public void EachPopupColumnFindsOnlyItsOwnList()
        {
            new PhoneApplicationService();
            Result hotNews = new Result { list = new List<Item> { new Item { type = "hot", title = "熱點" } } };
            Repository.SaveToPhoneApplicationService(hotNews, "HotNews");

            Assert.Same(hotNews, Repository.GetFromPhoneApplicationService<Result>("HotNews"));
            // A key that was never saved gives null rather than another key's list.
            Assert.Null(Repository.GetFromPhoneApplicationService<Result>("Column"));
        }
    }
}
