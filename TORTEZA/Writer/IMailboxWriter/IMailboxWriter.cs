using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.Writer.IMailboxWriter
{
    /// <summary>
    /// Raised by a mailbox writer about the logon of its user.
    /// </summary>
    public delegate void UserAuthentication();

    /// <summary>
    /// A writer into a mailbox (Exchange, Office 365).
    /// </summary>
    public interface IMailboxWriter : IWriter
    {
    }

    /// <summary>
    /// A mailbox writer that can also report that its export is completed (Office365EWSWriter).
    /// </summary>
    public interface ImailBoxWriter2 : IMailboxWriter
    {
    }

    /// <summary>
    /// Raised by a mailbox writer when the items it kept back to retry are all exported.
    /// </summary>
    public delegate void ExportCompleted();

    /// <summary>
    /// Error codes of a mailbox writer (named by Office365EWSWriter).
    /// </summary>
    public enum Errors
    {
    }

    /// <summary>
    /// Creates and logs on a mailbox writer; WriterManager asks it for CreateInstance(params[0]).
    /// </summary>
    public abstract class IMailboxWriterFactory
    {
        /// <summary>
        /// WriterManager builds the factory with its public parameterless constructor and passes
        /// p_objParams[0] cast to this type, so a factory needs such a constructor.
        /// </summary>
        public abstract IMailboxWriter CreateInstance(CreateMailboxWriterParams p_objCreateParam);
    }
}
