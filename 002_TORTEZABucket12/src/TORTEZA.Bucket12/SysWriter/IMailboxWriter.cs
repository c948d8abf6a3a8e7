using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.Writer.IMailboxWriter
{
    /// <summary>
    /// A writer into a mailbox (Exchange, Office 365).
    /// </summary>
    public interface IMailboxWriter : IWriter
    {
    }

    /// <summary>
    /// Creates and logs on a mailbox writer; WriterManager asks it for CreateInstance(params[0]).
    /// </summary>
    public abstract class IMailboxWriterFactory
    {
        public abstract IMailboxWriter CreateInstance(CreateMailboxWriterParams p_objCreateParam);
    }
}
