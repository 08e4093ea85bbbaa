/*
 * An exception that carries the SQLite3.Result code of a failure. Outside code creates it through
 * New.
 */
using System;

namespace SQLite
{
  public class SQLiteException : Exception
  {
    protected SQLiteException(SQLite3.Result r, string message) : base(message)
    {
      Result = r;
    }

    public SQLite3.Result Result { get; private set; }

    public static SQLiteException New(SQLite3.Result r, string message)
    {
      return new SQLiteException(r, message);
    }
  }
}
