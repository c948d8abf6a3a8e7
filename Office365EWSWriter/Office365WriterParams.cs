using Microsoft.Exchange.WebServices.Data;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using Folder = TORTEZA.SysMessagingItems.Folder;

namespace Office365EWSWriter
{
    /// <summary>
    /// What one writing thread of Office365EWSWriter works with: the logged-on service, and the folder and item it writes.
    /// </summary>
    public class ThreadParams
    {
        public ExchangeService f_objExchangeService;
        /// <summary>
        /// Folder here is TORTEZA.SysMessagingItems.Folder through the using alias, not the EWS
        /// Folder type.
        /// </summary>
        public Folder f_Folder;
        public CreateParams f_objCreateParams;
        public bool IsProcessing;
    }

    /// <summary>
    /// An item that failed to be written, kept (serialized) to be written again on Resume, with its .eml / .ics bytes.
    /// </summary>
    [System.Serializable]
    public class SerializeParams
    {
        /// <summary>
        /// Every field type must be serializable as well, or serializing this [Serializable] class
        /// throws.
        /// </summary>
        public Folder SysFolderObj;
        public GenericMessageItem GenericMessageItem;
        public byte[] TempEmlBytes;
    }
}
