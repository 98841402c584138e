/*
 * Signals a bad request; on API paths the error middleware answers it with status 400.
 */
namespace Narwhal.Ui.Core.Exceptions;

public class BadRequestException : Exception {
    public BadRequestException(string message) : base(message) {
    }
}
