/*
 * Holds the fixed texts the wizard shows in alerts, file dialogs and reports, as compile-time
 * constants.
 */
namespace MailMigrationWizard
{
    /// <summary>
    /// Texts shown by the wizard.
    /// </summary>
    public static class ResourceFile
    {
        public const string APP_NAME = "Mail Migration Wizard";
        /// <summary>
        /// File dialog filter in label|pattern form: the pipe separates the shown label from the
        /// *.nsf pattern.
        /// </summary>
        public const string NSF_FILTER = "NSF Files (*.nsf)|*.nsf";
        public const string NSF_FILE_ALREADY_ADDED = "Selected NSF file(s) already added.";
        public const string TEMP_FOLDER_NAME = "Temp";
        public const string DEMO_VERSION_LIMITATION = "The demo version exports only the first 25 items of each folder. Please purchase the full version to export all items.";
        public const string MIGRATION_COMPLETED_SUCCESSFULLY = "Migration completed successfully.";
        public const string UNABLE_TO_EXPORT_NSF_FILES = "Unable to export the NSF file(s). Please see the report for details.";
        public const string STOP_EXPORTING_PROCESS = "Do you want to stop the export process?";
        /// <summary>
        /// Ends in a colon and a space, so callers append the reason text after it.
        /// </summary>
        public const string ADV_SETTINGS_NOT_APPLIED = "The advanced settings were not applied: ";
    }
}
