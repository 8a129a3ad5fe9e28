/*
 * One stored usage event with its category, action, property and value, plus application and build
 * versions; identity and timestamps are inherited.
 */
namespace CalendarWidget.Repository.Entities;

public class ApplicationUsage : BaseEntity
{
	public string Class { get; set; }
	public ApplicationUsageActionType ActionType { get; set; }
	public string Action { get; set; }
	public string Property { get; set; }
	public string Value { get; set; }
	public string ApplicationVersion { get; set; }
	public string BuildVersion { get; set; }
}
