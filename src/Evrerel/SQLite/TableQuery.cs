/*
 * Builds a new wrapper for each operator call. The public constructor starts a query on the
 * connection's library connection. Where, OrderBy, Skip and Take pass their expression trees to
 * the library query, so they become SQL. Join and Select instead compile their expressions and
 * enumerate this query's rows in .NET.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;

namespace Evrerel.SQLite
{
  /// <summary>
  /// Wraps a sqlite-net table query. Each operator returns a new wrapper around the library's
  /// result (Join and Select an in-memory query over the rows read), so queries chain without
  /// exposing library types.
  /// </summary>
  internal class TableQuery<T> : global::SQLite.BaseTableQuery, ITableQuery<T>
  {
    /// <summary>
    /// Used only by the operators, to wrap the library query that each of them returns.
    /// </summary>
    private TableQuery(global::SQLite.TableQuery<T> query)
    {
      InternalObj = query;
    }

    public TableQuery(SQLiteConnection conn)
    {
      InternalObj = new global::SQLite.TableQuery<T>(conn.InternalObj);
    }

    /// <summary>
    /// The non-generic enumerator reuses the typed one, so both read the same library query.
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
      // sqlite-net 1.11 has no SQL join: both queries are read and joined in memory.
      return new ListTableQuery<TResult>(Enumerable.Join(this, inner, outerKeySelector.Compile(), innerKeySelector.Compile(), resultSelector.Compile()));
    }
    public ITableQuery<T> OrderBy<U>(Expression<Func<T, U>> orderExpr)
    {
      return new TableQuery<T>(InternalObj.OrderBy(orderExpr));
    }
    public ITableQuery<T> OrderByDescending<U>(Expression<Func<T, U>> orderExpr)
    {
      return new TableQuery<T>(InternalObj.OrderByDescending(orderExpr));
    }
    /// <summary>
    /// Enumerable.Select enumerates this through GetEnumerator. Any Where, OrderBy, Skip or Take
    /// applied earlier therefore runs in SQL, and the compiled selector then runs on each returned
    /// row.
    /// </summary>
    public ITableQuery<TResult> Select<TResult>(Expression<Func<T, TResult>> selector)
    {
      return new ListTableQuery<TResult>(Enumerable.Select(this, selector.Compile()));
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
    /// Enumeration is where the library query is actually executed.
    /// </summary>
    public IEnumerator<T> GetEnumerator()
    {
      return InternalObj.GetEnumerator();
    }
    #endregion
  }
}
