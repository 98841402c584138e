using Narwhal.Ui.Core.Helpers;
using Narwhal.Ui.Core.Middleware;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddControllersWithViews();
builder.Services.AddHttpContextAccessor();
builder.Services.AddScoped<IResourceRegistrarService, ResourceRegistrar>();

// One registration for each configured admin address; the rewrite middlewares take them all.
foreach (var setting in builder.Configuration.GetSection("FrontendSettings").Get<List<FrontendSetting>>() ?? new()) {
    builder.Services.AddSingleton<IFrontendSetting>(setting);
}

var app = builder.Build();

// First, so it reads the path before the rewrite changes it.
app.UseMiddleware<GlobalErrorHandlingMiddleware>();

if (app.Configuration.GetValue<bool>("UseAdminPanelUrlRewriteBak")) {
    app.UseMiddleware<AdminPanelUrlRewriteMiddlewareBak>();
} else {
    app.UseMiddleware<AdminPanelUrlRewriteMiddleware>();
}

// Routes on the rewritten path.
app.UseRouting();
app.MapDefaultControllerRoute();

app.Run();
