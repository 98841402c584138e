// Stand-in for SERP.Framework's response helpers: builds the error result that the API replies carry.
using SERP.Framework.Models;

namespace SERP.Framework.ApiUtils.Utils;

public record ErrorResult(Code Code, string Message, object Data);

public static class ResponseUtils {
    public static ErrorResult CreateErrorResult(Code code, string message, object data) {
        return new ErrorResult(code, message, data);
    }
}
