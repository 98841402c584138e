using Microsoft.AspNetCore.Mvc;

namespace Narwhal.Ui.Core.Controllers;

public class AdminController : Controller {
    /// <summary>
    /// The single entry page for rewritten admin addresses: url is the frontend to load.
    /// </summary>
    public IActionResult Index(string url, string type) {
        ViewData["Type"] = type;

        return View(model: url);
    }
}
