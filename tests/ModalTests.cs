/*
 * Pins how Item turns a list entry into the address of its article page, and how
 * Detail.FormatBodyUrl rewrites a reply body into the HTML that the page shows.
 */
using DorvaZo.Modal;
using Xunit;

namespace DorvaZo.Tests
{
    public class ModalTests
    {
        [Fact]
        public void ItemGivesTheAddressTheArticlePageLoads()
        {
            Item focus = new Item { url = "http://mob.weeklymagazine.example/api/focus_article_detail_api/?id=12&from=list", description = "焦點" };
            Item column = new Item { url = "http://mob.weeklymagazine.example/api/column_article_detail_api/?id=34&from=list", description = "專欄" };
            Item star = new Item { id = "56", date = "01/02/12", description = "名星" };

            // A detail_api path becomes content_api and only the id parameter is kept, so
            // from=list in the first two addresses is dropped.
            Assert.Equal("http://mob.weeklymagazine.example/api/focus_article_content_api/?id=12", focus.GetContentUrl());
            Assert.Equal("http://mob.weeklymagazine.example/api/column_article_content_api/?id=34", column.GetContentUrl());
            // An entry with no url is built from its id on the star_detail_api path.
            Assert.Equal("http://mob.weeklymagazine.example/api/star_detail_api/?id=56", star.GetContentUrl());
            Assert.Equal("焦點", focus.description);
            Assert.Equal("專欄", column.description);
            // For such an entry, description gives the date, not the stored description.
            Assert.Equal("01/02/12", star.description);
        }

        [Fact]
        public void StarPictureListBecomesImagesWithCaptions()
        {
            Detail detail = new Detail { Type = Detail.ResultType.Lists };
            detail.Body = "{\"has_more\":false,\"list\":[{\"image\":\"http://img.example/1.jpg\",\"caption\":\"一\"},{\"image\":\"http://img.example/2.jpg\",\"caption\":\"二\"}]}";
            // Each list entry becomes a centred image at 95% width followed by its caption, and
            // four line breaks end the body.
            detail.FormatBodyUrl();

            Assert.Equal(
                "<center><img style='width:95%' src=\"http://img.example/1.jpg\"/></center><p>一</p>" +
                "<center><img style='width:95%' src=\"http://img.example/2.jpg\"/></center><p>二</p><br><br><br><br>",
                detail.Body);
        }

        [Fact]
        public void ArticleGetsAVideoLinkAndLosesAlbumImageAnchors()
        {
            Detail detail = new Detail { Type = Detail.ResultType.String };
            detail.Body = "<p>文</p><object width=\"425\"><param name=\"movie\" value=\"x\"/><embed src=\"http://www.youtube.com/v/AbC_123?fs=1\"></embed></object>" +
                          "<a href=\"http://img.example/album_image/9.jpg\">圖</a>";
            detail.FormatBodyUrl();

            // The whole object element is replaced by two spaces and a watch link built from the
            // id between /v/ and the query. An anchor whose href holds album_image loses its href
            // but keeps its text.
            Assert.Equal("<p>文</p>&nbsp;&nbsp;<a href='http://www.youtube.com/watch?v=AbC_123'>查看視頻</a><a>圖</a>", detail.Body);
        }
    }
}
