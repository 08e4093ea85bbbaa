/*
 * Hands out ISQLiteConnection objects. Instance creates one shared factory on its first read and
 * returns that same factory afterwards, though the public constructor still allows separate
 * factories.
 */
namespace Evrerel.SQLite
{
  public class SQLiteFactory : ISQLiteFactory
  {
    private static ISQLiteFactory instance;
    public SQLiteFactory()
    {
    }

    public static ISQLiteFactory Instance
    {
      get
      {
        if (instance == null)
        {
          instance = new SQLiteFactory();
        }
        return instance;
      }
    }

    #region ISQLiteFactory
    public ISQLiteConnection CreateConnection(string databasePath, bool storeDateTimeAsTicks = false)
    {
      return new SQLiteConnection(databasePath, storeDateTimeAsTicks);
    }
    #endregion
  }
}
