namespace Narwhal.Ui.Core.Helpers;

/// <summary>
/// An admin address (Path) and the frontend that serves it.
/// </summary>
public interface IFrontendSetting {
    string Path { get; }
    string UrlPath { get; }
    List<string> QueryParams { get; }
}

public class FrontendSetting : IFrontendSetting {
    public string Path { get; set; }
    public string UrlPath { get; set; }
    public List<string> QueryParams { get; set; } = new();
}
