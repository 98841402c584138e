/*
 * Checks that the registrar returns styles and scripts in registration order with duplicates kept,
 * and that a script added through RequireScript with AtFooter lands in the same script list.
 */
using Microsoft.AspNetCore.Http;
using Narwhal.Ui.Core.Helpers;

namespace Narwhal.Ui.Core.Tests;

public class ResourceRegistrarTests {
    [Fact]
    public void ListsKeepOrderAndDuplicates() {
        // An accessor holding a bare context is all the registrar needs to be built outside a
        // request.
        var registrar = new ResourceRegistrar(new HttpContextAccessor { HttpContext = new DefaultHttpContext() });

        Assert.Empty(registrar.GetRequireStyles());
        Assert.Empty(registrar.GetRequireScripts());

        registrar.RegisStyle("a.css");
        registrar.RegisStyles(new List<string> { "b.css", "a.css" });
        registrar.RegisScript("a.js");
        registrar.RequireScript("b.js").AtFooter();
        registrar.RegisScripts(new List<string> { "a.js" });

        Assert.Equal(new[] { "a.css", "b.css", "a.css" }, registrar.GetRequireStyles());
        Assert.Equal(new[] { "a.js", "b.js", "a.js" }, registrar.GetRequireScripts());
    }
}
