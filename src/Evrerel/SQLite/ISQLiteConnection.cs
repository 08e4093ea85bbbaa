/*
 * Declares the database operations the program uses: connection settings, typed queries, and
 * lookups by primary key or predicate. It also covers raw SQL execution, transactions with
 * savepoints, and inserting, updating and deleting objects. Table<T> hands back an ITableQuery<T>,
 * the query type that ListTableQuery implements in memory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Evrerel.SQLite
{
  /// <summary>
  /// A database connection as the program sees it, free of library types.
  /// </summary>
  public interface ISQLiteConnection : IDisposable
  {
    string DatabasePath { get; }
    bool TimeExecution { get; set; }
    bool Trace { get; set; }
    /// <summary>
    /// This property has no setter here; the factory's CreateConnection takes a flag of the same
    /// name.
    /// </summary>
    bool StoreDateTimeAsTicks { get; }
    TimeSpan BusyTimeout { get; set; }
    bool IsInTransaction { get; }

    void Close();
    int DropTable<T>();

    /// <summary>
    /// The new() constraint means every row type needs a public parameterless constructor.
    /// </summary>
    ITableQuery<T> Table<T>() where T : new();
    List<T> Query<T>(string query, params object[] args) where T : new();
    IEnumerable<T> DeferredQuery<T>(string query, params object[] args) where T : new();
    T Get<T>(object pk) where T : new();
    T Get<T>(Expression<Func<T, bool>> predicate) where T : new();
    T Find<T>(object pk) where T : new();
    T Find<T>(Expression<Func<T, bool>> predicate) where T : new();

    int Execute(string query, params object[] args);
    T ExecuteScalar<T>(string query, params object[] args);

    void BeginTransaction();
    /// <summary>
    /// The returned string is the name that RollbackTo and Release take to address this savepoint.
    /// </summary>
    string SaveTransactionPoint();
    void Rollback();
    void RollbackTo(string savepoint);
    void Release(string savepoint);
    void Commit();
    void RunInTransaction(Action action);

    int InsertAll(IEnumerable objects);
    int InsertAll(IEnumerable objects, string extra);
    int InsertAll(IEnumerable objects, Type objType);
    int Insert(object obj);
    int Insert(object obj, Type objType);
    int Insert(object obj, string extra);
    int Insert(object obj, string extra, Type objType);
    int InsertOrReplace(object obj);
    int InsertOrReplace(object obj, Type objType);

    int Update(object obj);
    int Update(object obj, Type objType);
    int UpdateAll(IEnumerable objects);
    int Delete(object objectToDelete);
    int Delete<T>(object primaryKey);
    int DeleteAll<T>();
  }
}
