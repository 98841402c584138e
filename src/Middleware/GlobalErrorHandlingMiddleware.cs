/*
 * Wraps the rest of the pipeline and turns any escaping exception into a response chosen by the
 * request path. Paths containing "api/" or "v1/" get a JSON error body, with a status code mapped
 * from the exception type. Other paths are redirected to /Home/Error with the messages serialized
 * into the query string. The path is read before calling next, so a rewrite of Request.Path
 * further down does not change which handler is used.
 */
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Narwhal.Ui.Core.Exceptions;
using Narwhal.Ui.Core.ViewModels;
using SERP.Framework.ApiUtils.Utils;
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using SERP.Framework.Models;

namespace Narwhal.Ui.Core.Middleware;

public class GlobalErrorHandlingMiddleware {
    private readonly RequestDelegate _next;

    public GlobalErrorHandlingMiddleware(RequestDelegate next) =>
        _next = next;

    public async Task Invoke(HttpContext context) {
        var urlPath = context.Request.Path.ToString();
        
        try {
            await _next(context);
        } catch (Exception ex) {

            if (urlPath.Contains("api/", StringComparison.OrdinalIgnoreCase) || urlPath.Contains("v1/", StringComparison.OrdinalIgnoreCase)) {
                await HandleApiExceptionAsync(context, ex);
            } else {
                await HandleMvcExceptionAsync(context, ex);
            }
        }

    }


    private async Task HandleMvcExceptionAsync(HttpContext context, Exception ex) {

        var requestPath = JsonConvert.SerializeObject(context.Request.Path);

        var errorViewModel = new ErrorViewModel() {
            Path = requestPath
        };


        // Each inner exception of an AggregateException gives its own message. A nested aggregate
        // contributes only its top message, not its inner ones.
        if (ex is AggregateException aggregateException) {
            var errorMessages = aggregateException.InnerExceptions.Select(e => e.Message).ToList();
            errorViewModel.ErrorMessages = errorMessages;
        } else {
            errorViewModel.ErrorMessages = new List<string>() { ex.Message };
        }

        var errorMessageJson = JsonConvert.SerializeObject(errorViewModel);
        // Items only reaches code still handling this request. The redirected request gets the
        // same JSON through the escaped messsagesJson query parameter.
        context.Items["ErrorMessageJson"] = errorMessageJson;

        var redirectUrl = "/Home/Error?messsagesJson=" + Uri.EscapeDataString(errorMessageJson);

        // Redirect(string) sends a temporary 302 redirect.
        context.Response.Redirect(redirectUrl);
    }

    private static Task HandleApiExceptionAsync(HttpContext context, Exception exception) {
        var code = System.Net.HttpStatusCode.InternalServerError;

        string stackTrace = string.Empty;

        string message;

        var exceptionType = exception.GetType();
        // Matching uses the exact runtime type, so subclasses of these exceptions fall through to
        // 500. A NotFoundException wrapped in an AggregateException also becomes 500.
        if (exceptionType == typeof(BadRequestException) || exceptionType == typeof(InvalidOperationException) ||
            exceptionType == typeof(InvalidateModelException)) {
            message = exception.Message;
            code = System.Net.HttpStatusCode.BadRequest;
        } else if (exceptionType == typeof(NotFoundException)) {
            message = exception.Message;
            code = System.Net.HttpStatusCode.NotFound;
        } else if (exceptionType == typeof(NotImplementedException)) {
            code = System.Net.HttpStatusCode.NotImplemented;
            message = exception.Message;
        } else if (exceptionType == typeof(UnauthorizedAccessException)) {
            code = System.Net.HttpStatusCode.Unauthorized;
            message = exception.Message;
        } else if (exceptionType == typeof(KeyNotFoundException)) {
            code = System.Net.HttpStatusCode.NotFound;
            message = exception.Message;
        } else {
            // Unmapped exception types do not expose their message; the client sees a fixed text.
            code = System.Net.HttpStatusCode.InternalServerError;
            message = "An unexpected error occurred.";
        }
        
        var data = new Dictionary<string, string> {
            { "exception", message },
            { "stackTrace", stackTrace }
        };

        // The same status value is sent inside the body, cast to Code, and set on the response
        // below. The data entries repeat the message with an empty stackTrace.
        string result = System.Text.Json.JsonSerializer.Serialize(ResponseUtils.CreateErrorResult((Code) code, message, data));

        context.Response.ContentType = "application/json";
        context.Response.StatusCode = (int) code;
        return context.Response.WriteAsync(result);
    }
}
