/*
 * Opens the one SQLite connection shared by all repositories and creates the Log and
 * ApplicationUsage tables before handing it out. The lazy initializer runs its factory once; the
 * Database getter blocks the calling thread on it, and callers get the connection only after table
 * creation has succeeded.
 */
using CalendarWidget.ApplicationManager;
using CalendarWidget.Logging.Abstractions;
using CalendarWidget.Repository.Entities;
using Microsoft.Extensions.DependencyInjection;
using SQLite;

namespace CalendarWidget.Repository;

internal class CalendarWidgetDatabase
{
    internal static readonly AsyncLazy<CalendarWidgetDatabase> InitiateDatabase = new(async () =>
    {
        try
        {
            var instance = new CalendarWidgetDatabase();
            await _initializingDb.CreateTableAsync<Log>();
            await _initializingDb.CreateTableAsync<ApplicationUsage>();

            // Published only after both tables exist, so the getter never returns a connection
            // whose tables are still being created.
            _database = _initializingDb;

            return instance;
        }
        catch (Exception ex)
        {
            ApplicationConstants.ServiceProvider.GetRequiredService<ILogger<CalendarWidgetDatabase>>()
                                 .LogError(ex.Message, ex, true);
            return null;
        }
    });

    public CalendarWidgetDatabase()
    {
        _initializingDb = new SQLiteAsyncConnection(Constants.DatabasePath, Constants.Flags, true);
    }

    private static SQLiteAsyncConnection _database;
    private static SQLiteAsyncConnection _initializingDb;

    internal static SQLiteAsyncConnection Database
    {
        get
        {
            if (_database == null) Task.Run(async () => await InitiateDatabase).Wait();

            return _database;
        }
    }
}
