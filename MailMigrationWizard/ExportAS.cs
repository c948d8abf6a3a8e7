/*
 * Four export kinds in a different order from Target: PST is 0 here but 1 there.
 */
namespace MailMigrationWizard
{
    public enum ExportAS
    {
        PST,
        EXCHANGE,
        OFFICE365,
        MBOX
    }
}
