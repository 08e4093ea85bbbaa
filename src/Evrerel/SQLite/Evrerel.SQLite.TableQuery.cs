using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;

namespace Evrerel.SQLite
{
  /// <summary>
  /// Wraps a sqlite-net table query. Every operator returns a new wrapper around the library's
  /// result, so queries chain without exposing library types.
  /// </summary>
  internal class TableQuery<T> : global::SQLite.BaseTableQuery, ITableQuery<T>
  {
    /// <summary>
    /// Wraps a query produced by a chained operator.
    /// </summary>
    private TableQuery(global::SQLite.TableQuery<T> query)
    {
      InternalObj = query;
    }

    /// <summary>
    /// Builds the query on the same library connection that the wrapper holds.
    /// </summary>
    public TableQuery(SQLiteConnection conn)
    {
      InternalObj = new global::SQLite.TableQuery<T>(conn.InternalObj);
    }

    /// <summary>
    /// The non-generic enumerator forwards to the typed one, so both run the same SQL.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    internal global::SQLite.TableQuery<T> InternalObj { get; private set; }

    #region ITableQuery
    public ITableQuery<U> Clone<U>()
    {
      return new TableQuery<U>(InternalObj.Clone<U>());
    }
    public int Count()
    {
      return InternalObj.Count();
    }
    public ITableQuery<T> Deferred()
    {
      return new TableQuery<T>(InternalObj.Deferred());
    }
    public T ElementAt(int index)
    {
      return InternalObj.ElementAt(index);
    }
    public T First()
    {
      return InternalObj.First();
    }
    public T FirstOrDefault()
    {
      return InternalObj.FirstOrDefault();
    }
    public ITableQuery<TResult> Join<TInner, TKey, TResult>(ITableQuery<TInner> inner, Expression<Func<T, TKey>> outerKeySelector, Expression<Func<TInner, TKey>> innerKeySelector, Expression<Func<T, TInner, TResult>> resultSelector)
    {
      // The library can join only its own query objects, so the inner query must be this wrapper
      // type. Any other ITableQuery throws ArgumentException.
      var other = inner as TableQuery<TInner>;
      if (other != null)
      {
        return new TableQuery<TResult>(InternalObj.Join<TInner, TKey, TResult>(other.InternalObj, outerKeySelector, innerKeySelector, resultSelector));
      }
      else
      {
        throw new ArgumentException("Inner query must have the same type as this (" + GetType().FullName + "). ", "inner");
      }
    }
    public ITableQuery<T> OrderBy<U>(Expression<Func<T, U>> orderExpr)
    {
      return new TableQuery<T>(InternalObj.OrderBy(orderExpr));
    }
    public ITableQuery<T> OrderByDescending<U>(Expression<Func<T, U>> orderExpr)
    {
      return new TableQuery<T>(InternalObj.OrderByDescending(orderExpr));
    }
    public ITableQuery<TResult> Select<TResult>(Expression<Func<T, TResult>> selector)
    {
      return new TableQuery<TResult>(InternalObj.Select(selector));
    }
    public ITableQuery<T> Skip(int n)
    {
      return new TableQuery<T>(InternalObj.Skip(n));
    }
    public ITableQuery<T> Take(int n)
    {
      return new TableQuery<T>(InternalObj.Take(n));
    }

    public ITableQuery<T> Where(Expression<Func<T, bool>> predExpr)
    {
      return new TableQuery<T>(InternalObj.Where(predExpr));
    }

    /// <summary>
    /// The SQL runs on enumeration, not when the query is built.
    /// </summary>
    public IEnumerator<T> GetEnumerator()
    {
      return InternalObj.GetEnumerator();
    }
    #endregion
  }
}
