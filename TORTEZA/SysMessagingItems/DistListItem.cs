/*
 * Holds a distribution list's name and its members, each a display name and an e-mail address;
 * Exchange2003Writer treats a null Members as an empty list.
 */
using System;
using System.Collections.Generic;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class DistListItem : GenericMessageItem
    {
        public ItemID DistList_ID { get; set; }
        public string DLName { get; set; }
        public List<DistListEntry> Members { get; set; }
    }

    [Serializable]
    public class DistListEntry
    {
        public string Name { get; set; }
        public string EmailID { get; set; }
    }
}
