/*
 * Copies the uploaded fields of an ApplicationUsage record, with ActionType turned into its enum
 * name, e.g. "Configuration" for ApplicationUsageActionType.Configuration. Versions travel
 * separately in ApplicationModel.
 */
using System;
using CalendarWidget.Repository.Entities;

namespace CalendarWidget.Logging.Sending
{
    internal class UsageLogModel
    {
        public Guid Id { get; }
        public string Class { get; }
        public string ActionType { get; }
        public string Action { get; }
        public string Property { get; set; }
        public string Value { get; }
        public DateTimeOffset CreatedOn { get; }

        public UsageLogModel(ApplicationUsage usage)
        {
            Id = usage.Id;
            Class = usage.Class;
            ActionType = usage.ActionType.ToString();
            Action = usage.Action;
            Value = usage.Value;
            Property = usage.Property;
            CreatedOn = usage.CreatedOn;
        }
    }
}
