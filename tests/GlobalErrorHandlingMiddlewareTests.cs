/*
 * Runs the error middleware around a step that throws and reads what it leaves on the response.
 * API paths such as /V1/orders get a JSON error whose status is chosen by the exact exception
 * type, and unlisted types get 500 with a generic message. Other paths get a 302, with the
 * messages stored as JSON in Items under ErrorMessageJson.
 */
using System.Text;
using Microsoft.AspNetCore.Http;
using Narwhal.Ui.Core.Exceptions;
using Narwhal.Ui.Core.Middleware;
using Narwhal.Ui.Core.ViewModels;
using Newtonsoft.Json;

namespace Narwhal.Ui.Core.Tests;

public class GlobalErrorHandlingMiddlewareTests {
    /// <summary>
    /// Derives from NotFoundException only to show that the mapping checks the exact type and not
    /// inheritance.
    /// </summary>
    private class SubNotFoundException : NotFoundException {
        public SubNotFoundException(string message) : base(message) {
        }
    }

    private static async Task<DefaultHttpContext> InvokeAsync(string path, Exception exception) {
        var context = new DefaultHttpContext();
        context.Request.Path = path;
        // Replaces the default body, which discards writes, so the JSON written here can be read
        // back.
        context.Response.Body = new MemoryStream();

        await new GlobalErrorHandlingMiddleware(_ => throw exception).Invoke(context);

        return context;
    }

    [Theory]
    [InlineData(typeof(BadRequestException), 400, "boom")]
    [InlineData(typeof(InvalidOperationException), 400, "boom")]
    [InlineData(typeof(InvalidateModelException), 400, "boom")]
    [InlineData(typeof(NotFoundException), 404, "boom")]
    [InlineData(typeof(NotImplementedException), 501, "boom")]
    [InlineData(typeof(UnauthorizedAccessException), 401, "boom")]
    [InlineData(typeof(KeyNotFoundException), 404, "boom")]
    [InlineData(typeof(SubNotFoundException), 500, "An unexpected error occurred.")]
    [InlineData(typeof(ArgumentException), 500, "An unexpected error occurred.")]
    public async Task ApiExceptionTypeChoosesStatus(Type exceptionType, int status, string message) {
        var context = await InvokeAsync("/V1/orders", (Exception) Activator.CreateInstance(exceptionType, "boom"));

        Assert.Equal(status, context.Response.StatusCode);
        var body = Encoding.UTF8.GetString(((MemoryStream) context.Response.Body).ToArray());
        Assert.Contains($"\"Message\":\"{message}\"", body);
    }

    [Fact]
    public async Task AggregateExceptionListsEachInnerMessage() {
        // A non-API path, where each inner exception's message is expected in order instead of the
        // aggregate's own text.
        var context = await InvokeAsync("/orders", new AggregateException(new Exception("first"), new Exception("second")));

        Assert.Equal(302, context.Response.StatusCode);
        var errorViewModel = JsonConvert.DeserializeObject<ErrorViewModel>((string) context.Items["ErrorMessageJson"]);
        Assert.Equal(new[] { "first", "second" }, errorViewModel.ErrorMessages);
    }
}
