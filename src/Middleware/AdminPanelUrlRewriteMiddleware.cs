/*
 * Rewrites admin page requests to the single /Admin/Index endpoint before passing them down the
 * pipeline. The matched frontend setting's UrlPath and QueryParams are carried in the query
 * string. Paths without "/admin", tabview paths and paths with no matching setting pass through
 * unchanged.
 */
using Microsoft.AspNetCore.Http;
using Narwhal.Ui.Core.Helpers;

namespace Narwhal.Ui.Core.Middleware;

public class AdminPanelUrlRewriteMiddleware {
    private readonly RequestDelegate _next;

    public AdminPanelUrlRewriteMiddleware(RequestDelegate next) {
        _next = next;
    }

    public async Task InvokeAsync(HttpContext context, IEnumerable<IFrontendSetting> frontendSettings) {
        var path = context.Request.Path.ToString();
        var queryString = context.Request.QueryString.ToString();
        // Turns the incoming query into an &-prefixed tail so it can follow url=...; for example
        // ?page=2 becomes &page=2, and an empty query stays empty.
        queryString = queryString.StartsWith("?") ? "&" + queryString.Substring(1) : queryString;

        // check if path contains “admin”
        if (path.ToLower().Contains("/admin") == false || path.ToLower().Contains("/admin/tabview")) {
            await _next(context);
            return;
        }

        // A bare /admin, in any case, is looked up as /admin/home.
        if (path.ToLower().Equals("/admin")) {
            path = "/admin/home";
        }

        var frontend = FrontendSettingHelpers.FindFrontendSetting(path, frontendSettings);

        if (frontend == null) {
            await _next(context);
            return;
        }

        context.Request.Path = "/Admin/Index";

        if (frontend.QueryParams.Any()) {
            // With QueryParams ["a","b"] and an incoming ?page=2, queryString becomes
            // "&page=2&type=a&b".
            queryString = queryString + "&type=" + string.Join("&", frontend.QueryParams);
        }

        // The result is ?url=<UrlPath> followed by that tail, e.g. ?url=<UrlPath>&page=2&type=a&b.
        context.Request.QueryString = new QueryString("?url=" + frontend.UrlPath + queryString);

        await _next(context);
    }
}
