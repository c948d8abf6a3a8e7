/*
 * Four target kinds numbered from zero; EXCHANGE is 3, and OFFICE365 is the default value.
 */
namespace MailMigrationWizard.Classes
{
    public enum Target
    {
        OFFICE365,
        PST,
        MBOX,
        EXCHANGE
    }
}
