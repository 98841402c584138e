/*
 * Starts the whole app in memory with test settings and follows requests through rewrite,
 * controller, view and error handling. Redirects are not followed, so the error redirect itself
 * can be checked.
 */
using System.Net;
using Microsoft.AspNetCore.Mvc.Testing;

namespace Narwhal.Ui.Core.Tests;

// Each job through the program as Program.cs joins it, with settings of the test's own.
public class JobTests : IClassFixture<WebApplicationFactory<Program>> {
    private readonly WebApplicationFactory<Program> _factory;

    public JobTests(WebApplicationFactory<Program> factory) {
        _factory = factory;
    }

    /// <summary>
    /// Each call builds a separate host from the factory with its own flat configuration keys, so
    /// settings from one test never reach another.
    /// </summary>
    private HttpClient CreateClient(bool useBak = false) {
        return _factory.WithWebHostBuilder(builder => {
            builder.UseSetting("UseAdminPanelUrlRewriteBak", useBak.ToString());
            builder.UseSetting("FrontendSettings:1:Path", "/admin/orders");
            builder.UseSetting("FrontendSettings:1:UrlPath", "/apps/orders.js");
            builder.UseSetting("FrontendSettings:1:QueryParams:0", "a");
            builder.UseSetting("FrontendSettings:2:Path", "/admin/account/orders");
            builder.UseSetting("FrontendSettings:2:UrlPath", "/apps/account.js");
        }).CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
    }

    [Fact]
    public async Task AdminAddressServesEntryPageWithItsFrontend() {
        // Mixed case in the address still matches, and the page carries the frontend script and
        // the QueryParams as data-type.
        var page = await CreateClient().GetStringAsync("/ADMIN/Orders?page=2");

        Assert.Contains("<script src=\"/apps/orders.js\"></script>", page);
        Assert.Contains("data-type=\"a\"", page);
    }

    [Fact]
    public async Task BackupRewriteRewritesConfiguredAddressAndPassesExcludedOne() {
        var client = CreateClient(useBak: true);

        Assert.Contains("/apps/orders.js", await client.GetStringAsync("/admin/orders"));
        // This address is configured, but the backup rewrite excludes it, so no route answers and
        // the result is 404.
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync("/admin/account/orders")).StatusCode);
    }

    [Fact]
    public async Task RegisteredScriptsLastOneRequest() {
        var client = CreateClient();
        await client.GetStringAsync("/admin/orders");

        // The same client sends a new request, and the scoped registrar starts empty, so the
        // earlier frontend script is gone and only the home script appears.
        var page = await client.GetStringAsync("/admin");

        Assert.Contains("<script src=\"/admin-app/home.js\"></script>", page);
        Assert.DoesNotContain("/apps/orders.js", page);
    }

    [Fact]
    public async Task PageErrorRedirectsToErrorPageShowingItsMessage() {
        var client = CreateClient();

        // '%23' decodes to '#', which the Error action cannot parse, so the error page itself
        // throws and the middleware redirects back to it with the parser's message.
        var response = await client.GetAsync("/Home/Error/5?messsagesJson=%23");

        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        Assert.StartsWith("/Home/Error?messsagesJson=", response.Headers.Location.OriginalString);
        var page = await client.GetStringAsync(response.Headers.Location);
        Assert.Contains("<li>Unexpected character encountered while parsing value: #.", page);
    }

    [Fact]
    public async Task ApiErrorAnswersJson() {
        // An api segment in the path makes the same failure answer as JSON with 500 instead of a
        // redirect, since 'oops' is not valid JSON either.
        var response = await CreateClient().GetAsync("/Home/Error/api/?messsagesJson=oops");

        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        Assert.Equal("application/json", response.Content.Headers.ContentType.MediaType);
        Assert.Contains("\"Message\":\"An unexpected error occurred.\"", await response.Content.ReadAsStringAsync());
    }
}
