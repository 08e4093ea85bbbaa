/*
 * Creates an ISQLiteConnection for a path; ticks storage defaults to false.
 */
namespace Evrerel.SQLite
{
  public interface ISQLiteFactory
  {
    ISQLiteConnection CreateConnection(string databasePath, bool storeDateTimeAsTicks = false);
  }
}
