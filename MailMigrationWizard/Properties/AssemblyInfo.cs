using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("Mail Migration Wizard")]
[assembly: AssemblyProduct("Mail Migration Wizard")]
[assembly: AssemblyVersion("5.0.0.0")]
[assembly: InternalsVisibleTo("MailMigrationWizard.Tests")]
// log4net reads its settings from the app config (MailMigrationWizard.exe.config).
[assembly: log4net.Config.XmlConfigurator]
