/*
 * Renders the error page, rebuilding its model from the JSON in the query or starting empty, then
 * stamps it with the current trace id.
 */
using System.Diagnostics;
using Microsoft.AspNetCore.Mvc;
using Narwhal.Ui.Core.ViewModels;
using Newtonsoft.Json;

namespace Narwhal.Ui.Core.Controllers;

public class HomeController : Controller {
    /// <summary>
    /// Shows the messages that GlobalErrorHandlingMiddleware sends as JSON in messsagesJson.
    /// </summary>
    public IActionResult Error(string messsagesJson) {
        // A missing or empty value gives an empty model; any other value must parse as JSON, or
        // this call throws.
        var errorViewModel = string.IsNullOrEmpty(messsagesJson)
            ? new ErrorViewModel()
            : JsonConvert.DeserializeObject<ErrorViewModel>(messsagesJson);

        errorViewModel.RequestId = Activity.Current?.Id ?? HttpContext.TraceIdentifier;

        return View(errorViewModel);
    }
}
