/*
 * Exchange Server releases listed newest first, so Exchange_Server_2016 is 0 and the default
 * value.
 */
namespace MailMigrationWizard
{
    public enum ExchangeVer
    {
        Exchange_Server_2016,
        Exchange_Server_2013,
        Exchange_Server_2010,
        Exchange_Server_2007,
        Exchange_Server_2003
    }
}
