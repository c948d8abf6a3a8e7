/*
 * Holds a task read from the source store, with its status, priority, work figures and optional
 * recurrence.
 */
using System;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class TaskItem : GenericMessageItem
    {
        public ItemID Task_ID { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime CommonStart { get; set; }
        public DateTime CommonEnd { get; set; }
        public DateTime DateCompleted { get; set; }
        public Status Status { get; set; }
        /// <summary>-1 low, 0 normal, 1 high.</summary>
        public int Priority { get; set; }
        public int PercentComplete { get; set; }
        public int ActualWork { get; set; }
        public int TotalWork { get; set; }
        public string Owner { get; set; }
        public bool TeamTask { get; set; }
        public string BillingInformation { get; set; }
        public string Mileage { get; set; }
        public bool IsRecurring { get; set; }
        /// <summary>
        /// IsRecurring and ObjectRecurrence are not set by name in Exchange2003Writer; they reach
        /// the store only if its copy step finds matching names and types.
        /// </summary>
        public Recurrence ObjectRecurrence { get; set; }
    }

    /// <summary>
    /// Exchange2003Writer casts Status to the store's task status by number, NotStarted 0 to
    /// Deferred 4, so reordering these members changes the status each task gets.
    /// </summary>
    public enum Status
    {
        NotStarted, InProgress, Completed, Waiting, Deferred
    }
}
