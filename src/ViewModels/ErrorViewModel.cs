/*
 * Carries error details to the error view. ShowRequestId is true only when RequestId is non-empty.
 */
namespace Narwhal.Ui.Core.ViewModels {
    public class ErrorViewModel {
        public string RequestId { get; set; }
        public bool ShowRequestId => !string.IsNullOrEmpty(RequestId);

        public string Path { get; set; }
        public List<string> ErrorMessages { get; set; }
    }
}
