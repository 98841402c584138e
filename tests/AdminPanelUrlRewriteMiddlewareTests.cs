/*
 * Drives both rewrite middlewares directly on a bare HttpContext and checks the request they hand
 * to the next step. A matched admin address becomes /Admin/Index, with url, the original query and
 * type added to the query. Any other address, including prefixes and deeper paths, passes
 * untouched. The backup variant also skips a set of excluded addresses even when they are
 * configured.
 */
using Microsoft.AspNetCore.Http;
using Narwhal.Ui.Core.Helpers;
using Narwhal.Ui.Core.Middleware;

namespace Narwhal.Ui.Core.Tests;

public class AdminPanelUrlRewriteMiddlewareTests {
    private static readonly IFrontendSetting[] Settings = {
        new FrontendSetting { Path = "/admin/home", UrlPath = "/apps/home.js" },
        new FrontendSetting { Path = "/admin/tabview", UrlPath = "/apps/tabview.js" },
        new FrontendSetting { Path = "/admin/orders", UrlPath = "/apps/orders.js", QueryParams = new() { "a", "b" } }
    };

    private static async Task<HttpRequest> RewriteAsync(string pathAndQuery, IEnumerable<IFrontendSetting> settings, bool useBak = false) {
        var context = new DefaultHttpContext();
        // Parsing through Uri splits path and query the way a server would, and the query keeps
        // the leading question mark that QueryString requires.
        var uri = new Uri("http://localhost" + pathAndQuery);
        context.Request.Path = uri.AbsolutePath;
        context.Request.QueryString = new QueryString(uri.Query);
        RequestDelegate next = _ => Task.CompletedTask;

        if (useBak) {
            await new AdminPanelUrlRewriteMiddlewareBak(next).InvokeAsync(context, settings);
        } else {
            await new AdminPanelUrlRewriteMiddleware(next).InvokeAsync(context, settings);
        }

        return context.Request;
    }

    [Fact]
    public async Task MatchedAddressCarriesUrlPathOriginalQueryAndType() {
        var request = await RewriteAsync("/Admin/ORDERS?page=2", Settings);

        Assert.Equal("/Admin/Index", request.Path);
        // Expected order is url, then the original query, then type as the QueryParams joined with
        // '&'.
        Assert.Equal("?url=/apps/orders.js&page=2&type=a&b", request.QueryString.Value);
    }

    /// <summary>
    /// tabview is configured yet expected unchanged, so the main middleware skips it too; the
    /// trailing slash and the extra segment show that matching is on the whole path.
    /// </summary>
    [Theory]
    [InlineData("/admin/tabview")]
    [InlineData("/admin/missing")]
    [InlineData("/admin/")]
    [InlineData("/admin/orders/2")]
    public async Task UnmatchedAddressPassesUnchanged(string path) {
        var request = await RewriteAsync(path + "?page=2", Settings);

        Assert.Equal(path, request.Path);
        Assert.Equal("?page=2", request.QueryString.Value);
    }

    [Theory]
    [InlineData("/admin/tabview")]
    [InlineData("/admin/logo.PNG")]
    [InlineData("/admin/account/orders")]
    [InlineData("/admin/Swagger")]
    [InlineData("/admin/apikeys")]
    [InlineData("/admin/v1/orders")]
    [InlineData("/admin/home/orders")]
    [InlineData("/admin/language/en")]
    public async Task BackupPassesExcludedAddressUnchanged(string path) {
        // Each address is configured as a match, so an unchanged path comes from the exclusion
        // list and not from a missing setting.
        var request = await RewriteAsync(path, new[] { new FrontendSetting { Path = path, UrlPath = "/apps/x.js" } }, useBak: true);

        Assert.Equal(path, request.Path);
    }
}
