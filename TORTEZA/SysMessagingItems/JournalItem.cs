/*
 * Holds journal entries and notes read from the source store. Exchange2003Writer maps Start, End
 * and Private onto a store journal; a note gets only what its copy step and the shared body and
 * categories give.
 */
using System;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class JournalItem : GenericMessageItem
    {
        public ItemID Journal_ID { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        /// <summary>Minutes.</summary>
        public int Duration { get; set; }
        public string Type { get; set; }
        public string TypeDescription { get; set; }
        public string Contacts { get; set; }
        public bool Private { get; set; }
    }

    [Serializable]
    public class NoteItem : GenericMessageItem
    {
        /// <summary>0 yellow, 1 blue, 2 green, 3 pink, 4 orange.</summary>
        public int Color { get; set; }
    }
}
