using SQLite;

namespace CalendarWidget.Repository;

public static class Constants
{
    /// <summary>
    /// Resolved on each access, so the path follows the platform's local app data folder.
    /// </summary>
    public static string DatabasePath =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                     DatabaseFilename);

    /// <summary>
    /// Renaming this file points the app at a new empty database, leaving existing data behind.
    /// </summary>
    public const string DatabaseFilename = "CalendarWidget.SQLite.db3";

    public const SQLiteOpenFlags Flags =
        // open the database in read/write mode
        SQLiteOpenFlags.ReadWrite |
        // create the database if it doesn't exist
        SQLiteOpenFlags.Create |
        // enable multi-threaded database access
        SQLiteOpenFlags.SharedCache;
}
