/*
 * Generic create, read, update and delete operations over one SQLite table per entity type, all
 * going through the shared static connection, whose first access blocks until the tables have been
 * created.
 */
using CalendarWidget.Repository.Entities;
using SQLite;

namespace CalendarWidget.Repository;

public class BaseRepository<T> : IBaseRepository<T> where T : BaseEntity, new()
{
	private static SQLiteAsyncConnection Database => CalendarWidgetDatabase.Database;

	private static AsyncTableQuery<T> Table => Database.Table<T>();

	public async Task<IReadOnlyCollection<T>> GetItemsAsync()
	{
		return await Table.ToListAsync();
	}

	public async Task<T> GetItemAsync(Guid id)
	{
		return await Table.Where(i => i.Id == id).FirstOrDefaultAsync();
	}

	public async Task<int> SaveItemAsync(T item)
	{
		// Upsert by Id: an existing row gets a fresh UpdateOn and is updated, otherwise the item
		// is inserted with its own timestamps.
		if (await Table.CountAsync(i => i.Id == item.Id) > 0)
		{
			item.UpdateOn = DateTimeOffset.Now;
			return await Database.UpdateAsync(item);
		}

        return await Database.InsertAsync(item);
    }

	public async Task<int> DeleteItemAsync(Guid id)
	{
		return await Database.DeleteAsync<T>(id);
	}
}
