/*
 * Repository contract: list all rows, get one by Id, save as insert-or-update, delete by Id.
 */
using CalendarWidget.Repository.Entities;

namespace CalendarWidget.Repository;

public interface IBaseRepository<T>
    where T : BaseEntity
{
    Task<IReadOnlyCollection<T>> GetItemsAsync();

    Task<T> GetItemAsync(Guid id);

    Task<int> SaveItemAsync(T item);

    Task<int> DeleteItemAsync(Guid id);
}
