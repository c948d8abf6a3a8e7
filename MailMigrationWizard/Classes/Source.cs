/*
 * Three source kinds; unassigned enum members number from zero, so OFFICE365 is 0 and NSF is 2.
 */
namespace MailMigrationWizard.Classes
{
    public enum Source
    {
        OFFICE365,
        PST,
        NSF
    }
}
