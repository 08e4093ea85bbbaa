/*
 * Adapts a sqlite-net connection to ISQLiteConnection. The constructor opens the library
 * connection, and each member then forwards to it, except Table, which hands this wrapper to a new
 * TableQuery. Transactions, savepoints and the timing and trace switches all live in that one
 * wrapped connection, so state set through one member is seen by the others.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using SQLite;

namespace Evrerel.SQLite
{
  internal class SQLiteConnection : IDisposable, ISQLiteConnection
  {
    /// <summary>
    /// The flag goes straight to the library and is fixed for the connection's life, because
    /// StoreDateTimeAsTicks has only a getter here.
    /// </summary>
    public SQLiteConnection(string databasePath, bool storeDateTimeAsTicks = false)
    {
      InternalObj = new global::SQLite.SQLiteConnection(databasePath, storeDateTimeAsTicks);
    }

    /// <summary>
    /// Internal so that TableQuery can build library queries on the same connection. It is set only
    /// in the constructor.
    /// </summary>
    internal global::SQLite.SQLiteConnection InternalObj { get; private set; }

    #region ISQLiteConnection
    public string DatabasePath
    {
      get { return InternalObj.DatabasePath; }
    }
    public bool TimeExecution
    {
      get { return InternalObj.TimeExecution; }
      set { InternalObj.TimeExecution = value; }
    }
    public bool Trace
    {
      get { return InternalObj.Trace; }
      set { InternalObj.Trace = value; }
    }
    public bool StoreDateTimeAsTicks
    {
      get { return InternalObj.StoreDateTimeAsTicks; }
    }
    public TimeSpan BusyTimeout
    {
      get { return InternalObj.BusyTimeout; }
      set { InternalObj.BusyTimeout = value; }
    }
    public void Close()
    {
      InternalObj.Close();
    }
    public void Dispose()
    {
      InternalObj.Dispose();
    }
    public int DropTable<T>()
    {
      return InternalObj.DropTable<T>();
    }
    /// <summary>
    /// Passes this rather than InternalObj, because TableQuery's constructor reads InternalObj
    /// itself. The new() constraint is needed because rows are materialised as T.
    /// </summary>
    public ITableQuery<T> Table<T>() where T : new()
    {
      return new TableQuery<T>(this);
    }
    public List<T> Query<T>(string query, params object[] args) where T : new()
    {
      return InternalObj.Query<T>(query, args);
    }
    /// <summary>
    /// Unlike Query, which returns a filled List, this returns the library's IEnumerable as it is.
    /// </summary>
    public IEnumerable<T> DeferredQuery<T>(string query, params object[] args) where T : new()
    {
      return InternalObj.DeferredQuery<T>(query, args);
    }
    public int Execute(string query, params object[] args)
    {
      return InternalObj.Execute(query, args);
    }
    public T ExecuteScalar<T>(string query, params object[] args)
    {
      return InternalObj.ExecuteScalar<T>(query, args);
    }
    /// <summary>
    /// In sqlite-net, Get throws when no row matches, whereas Find returns null instead.
    /// </summary>
    public T Get<T>(object pk) where T : new()
    {
      return InternalObj.Get<T>(pk);
    }
    public T Get<T>(Expression<Func<T, bool>> predicate) where T : new()
    {
      return InternalObj.Get(predicate);
    }
    public T Find<T>(object pk) where T : new()
    {
      return InternalObj.Find<T>(pk);
    }
    public T Find<T>(Expression<Func<T, bool>> predicate) where T : new()
    {
      return InternalObj.Find(predicate);
    }
    public bool IsInTransaction
    {
      get { return InternalObj.IsInTransaction; }
    }
    public void BeginTransaction()
    {
      InternalObj.BeginTransaction();
    }
    /// <summary>
    /// Returns the savepoint name that RollbackTo and Release later take.
    /// </summary>
    public string SaveTransactionPoint()
    {
      return InternalObj.SaveTransactionPoint();
    }
    public void Rollback()
    {
      InternalObj.Rollback();
    }
    public void RollbackTo(string savepoint)
    {
      InternalObj.RollbackTo(savepoint);
    }
    public void Release(string savepoint)
    {
      InternalObj.Release(savepoint);
    }
    public void Commit()
    {
      InternalObj.Commit();
    }
    public void RunInTransaction(Action action)
    {
      InternalObj.RunInTransaction(action);
    }
    /// <summary>
    /// Each InsertAll overload returns the library's count of rows inserted.
    /// </summary>
    public int InsertAll(IEnumerable objects)
    {
      return InternalObj.InsertAll(objects);
    }
    public int InsertAll(IEnumerable objects, string extra)
    {
      return InternalObj.InsertAll(objects, extra);
    }
    public int InsertAll(IEnumerable objects, Type objType)
    {
      return InternalObj.InsertAll(objects, objType);
    }
    public int Insert(object obj)
    {
      return InternalObj.Insert(obj);
    }
    public int InsertOrReplace(object obj)
    {
      return InternalObj.InsertOrReplace(obj);
    }
    public int Insert(object obj, Type objType)
    {
      return InternalObj.Insert(obj, objType);
    }
    public int InsertOrReplace(object obj, Type objType)
    {
      return InternalObj.InsertOrReplace(obj, objType);
    }
    public int Insert(object obj, string extra)
    {
      return InternalObj.Insert(obj, extra);
    }
    public int Insert(object obj, string extra, Type objType)
    {
      return InternalObj.Insert(obj, extra, objType);
    }
    public int Update(object obj)
    {
      return InternalObj.Update(obj);
    }
    public int Update(object obj, Type objType)
    {
      return InternalObj.Update(obj, objType);
    }
    public int UpdateAll(IEnumerable objects)
    {
      return InternalObj.UpdateAll(objects);
    }
    public int Delete(object objectToDelete)
    {
      return InternalObj.Delete(objectToDelete);
    }
    /// <summary>
    /// T names the table, since the key alone cannot.
    /// </summary>
    public int Delete<T>(object primaryKey)
    {
      return InternalObj.Delete<T>(primaryKey);
    }
    public int DeleteAll<T>()
    {
      return InternalObj.DeleteAll<T>();
    }
    #endregion
  }
}
