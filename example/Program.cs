// Start program: loads the request-logging module into the CMS host stand-in (stubs/) and runs it.
QuaraNo.Cms.CmsHost.Build<QuaraNo.Cms.RequestLogging.CmsRequestloggerStartup>(args).Run();
