/*
 * Common columns: a Guid primary key generated for each new object, plus creation and update
 * timestamps.
 */
using SQLite;

namespace CalendarWidget.Repository.Entities;

public class BaseEntity
{
    [PrimaryKey]
    public Guid Id { get; set; } = Guid.NewGuid();
    public DateTimeOffset CreatedOn { get; set; } = DateTimeOffset.Now;
    public DateTimeOffset UpdateOn { get; set; } = DateTimeOffset.Now;
}
