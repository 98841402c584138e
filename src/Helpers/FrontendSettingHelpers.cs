namespace Narwhal.Ui.Core.Helpers;

public static class FrontendSettingHelpers {
    // Whole-path match ignoring case; null when no setting answers for the path.
    public static IFrontendSetting FindFrontendSetting(string path, IEnumerable<IFrontendSetting> frontendSettings) {
        return frontendSettings.FirstOrDefault(s => string.Equals(s.Path, path, StringComparison.OrdinalIgnoreCase));
    }
}
