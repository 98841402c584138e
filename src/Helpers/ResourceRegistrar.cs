/*
 * Collects style and script paths for the current request in HttpContext.Items under the "styles"
 * and "scripts" keys, so code running later in the same request can read them back. The
 * single-path methods wrap the path in a list and delegate to the list versions. Paths keep their
 * registration order, and duplicates are kept.
 */
using Microsoft.AspNetCore.Http;

namespace Narwhal.Ui.Core.Helpers;

public class ResourceRegistrar : IResourceRegistrarService {
    private readonly IHttpContextAccessor _httpContextAccessor;

    public ResourceRegistrar(IHttpContextAccessor httpContextAccessor) {
        _httpContextAccessor = httpContextAccessor;
    }

    public void RegisStyle(string path) {
        RegisStyles(new List<string> { path });
    }

    public void RegisStyles(List<string> paths) {
        // A missing entry, or one that is not a List<string>, starts a new list. Writing it back
        // below is what stores a newly created list. HttpContext is used without a null check, so
        // this needs an active request.
        var listStyles = _httpContextAccessor.HttpContext.Items["styles"] as List<string> ?? new List<string>();

        listStyles.AddRange(paths);

        _httpContextAccessor.HttpContext.Items["styles"] = listStyles;
    }

    /// <summary>
    /// Returns the stored list itself, so changes by the caller reach it. When nothing was
    /// registered, the empty list returned is not stored.
    /// </summary>
    public List<string> GetRequireStyles() {
        return _httpContextAccessor.HttpContext.Items["styles"] as List<string> ?? new List<string>();
    }

    public void RegisScript(string path) {
        RegisScripts(new List<string> { path });
    }

    public void RegisScripts(List<string> paths) {
        var scripts = _httpContextAccessor.HttpContext.Items["scripts"] as List<string> ?? new List<string>();

        scripts.AddRange(paths);

        _httpContextAccessor.HttpContext.Items["scripts"] = scripts;
    }

    public List<string> GetRequireScripts() {
        return _httpContextAccessor.HttpContext.Items["scripts"] as List<string> ?? new List<string>();
    }

    /// <summary>
    /// Adds one path the same way as RegisScript, but returns this so calls can be chained.
    /// </summary>
    public ResourceRegistrar RequireScript(string path) {
        var scripts = _httpContextAccessor.HttpContext.Items["scripts"] as List<string> ?? new List<string>();
        scripts.Add(path);
        _httpContextAccessor.HttpContext.Items["scripts"] = scripts;

        return this;
    }

    public ResourceRegistrar AtHeader() {
        return this;
    }

    public ResourceRegistrar AtFooter() {
        return this;
    }
}
