/*
 * Performs the same admin rewrite to /Admin/Index, but applies more pass-through filters before
 * the frontend setting lookup. Requests pass on untouched for static-asset extensions, for any
 * other file extension and for fixed paths. Paths containing markers such as home/, account/,
 * swagger, api or v1/ also pass on. Only what survives every check is matched, and only a match is
 * rewritten.
 */
using Microsoft.AspNetCore.Http;
using Narwhal.Ui.Core.Helpers;

namespace Narwhal.Ui.Core.Middleware;

public class AdminPanelUrlRewriteMiddlewareBak {
    private readonly RequestDelegate _next;

    public AdminPanelUrlRewriteMiddlewareBak(RequestDelegate next) {
        _next = next;
    }

    public async Task InvokeAsync(HttpContext context, IEnumerable<IFrontendSetting> frontendSettings) {
        var path = context.Request.Path.ToString();
        var queryString = context.Request.QueryString.ToString();
        queryString = queryString.StartsWith("?") ? "&" + queryString.Substring(1) : queryString;

        // check if path contains “admin”
        if (path.ToLower().Contains("/admin") == false || path.ToLower().Contains("/admin/tabview")) {
            await _next(context);
            return;
        }

        // The extension list lookup is case-sensitive, so .PNG misses it here. It is still passed
        // on by the non-empty extension test further down.
        var fileExtension = Path.GetExtension(context.Request.Path.ToString());
        var notFileSupportExtensions = new List<string> { ".gif", ".png", ".js", ".css", ".woff", ".woff2", ".ttf" };

        if (notFileSupportExtensions.Contains(fileExtension)) {
            await _next(context);
            return;
        }

        var pathNoNeedCheck = new List<string>() { "/privacy", "/contact", "/about-us", "/admin/tabview", "/language/" };
        if (pathNoNeedCheck.Contains(path.ToLower())) {
            await _next(context);
            return;
        }

        // These markers match anywhere in the path, ignoring case. "api" is a plain substring, so
        // /admin/rapid-report passes on. /admin/home/x contains home/ and passes on, while
        // /admin/home does not.
        if (string.IsNullOrEmpty(path) ||
            path.Contains("home/", StringComparison.OrdinalIgnoreCase) ||
            path.Contains("language/", StringComparison.OrdinalIgnoreCase) ||
            path.Contains("account/", StringComparison.OrdinalIgnoreCase) ||
            path.Contains("swagger", StringComparison.OrdinalIgnoreCase) ||
            path.Contains("api", StringComparison.OrdinalIgnoreCase) ||
            path.Contains("v1/", StringComparison.OrdinalIgnoreCase) ||
            path == "/" ||
            !string.IsNullOrEmpty(fileExtension)) {
            await _next(context);
            return;
        }

        IFrontendSetting frontend = FrontendSettingHelpers.FindFrontendSetting(path, frontendSettings);

        if (frontend == null) {
            await _next(context);
            return;
        }

        context.Request.Path = "/Admin/Index";

        // As in the main rewrite, QueryParams ["a","b"] append "&type=a&b" after the original
        // query tail.
        if (frontend.QueryParams.Any()) {
            queryString = queryString + "&type=" + string.Join("&", frontend.QueryParams);
        }

        context.Request.QueryString = new QueryString("?url=" + frontend.UrlPath + queryString);

        await _next(context);
    }
}
