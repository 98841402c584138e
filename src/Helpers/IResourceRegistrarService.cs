/*
 * Per-request lists of style and script paths that pages register and layouts read back, in order
 * and with duplicates kept.
 */
namespace Narwhal.Ui.Core.Helpers;

public interface IResourceRegistrarService {
    void RegisStyle(string path);
    void RegisStyles(List<string> paths);
    List<string> GetRequireStyles();
    void RegisScript(string path);
    void RegisScripts(List<string> paths);
    List<string> GetRequireScripts();
}
