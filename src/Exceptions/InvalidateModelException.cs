/*
 * Signals an invalid model; on API paths the error middleware answers it with status 400.
 */
namespace Narwhal.Ui.Core.Exceptions;

public class InvalidateModelException : Exception {
    public InvalidateModelException(string message) : base(message) {
    }
}
