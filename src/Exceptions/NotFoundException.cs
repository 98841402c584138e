/*
 * Signals a missing resource; API requests get 404, but subclasses of it fall to 500.
 */
namespace Narwhal.Ui.Core.Exceptions;

public class NotFoundException : Exception {
    public NotFoundException(string message) : base(message) {
    }
}
