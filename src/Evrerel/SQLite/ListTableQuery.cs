/*
 * Runs ITableQuery in memory over its own copy of the rows. Each expression argument is compiled
 * to a delegate and handed to the LINQ-to-Objects operator of the same name. Every operator builds
 * a new ListTableQuery, so each call in a chain copies the rows once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Evrerel.SQLite
{
  /// <summary>
  /// Rows already read, queried in memory. Holds the results of Join and Select, which sqlite-net
  /// 1.11 no longer runs in SQL.
  /// </summary>
  internal class ListTableQuery<T> : ITableQuery<T>
  {
    private readonly List<T> rows;

    public ListTableQuery(IEnumerable<T> rows)
    {
      // ToList copies and forces the source, so a lazy operator result runs here.
      this.rows = rows.ToList();
    }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    public IEnumerator<T> GetEnumerator() { return rows.GetEnumerator(); }
    /// <summary>
    /// Cast runs inside the constructor's ToList, so a row that is not a U throws here rather than
    /// on a later enumeration.
    /// </summary>
    public ITableQuery<U> Clone<U>() { return new ListTableQuery<U>(rows.Cast<U>()); }
    public int Count() { return rows.Count; }
    /// <summary>
    /// The rows are already in memory, so there is nothing to defer; the same instance is returned.
    /// </summary>
    public ITableQuery<T> Deferred() { return this; }
    /// <summary>
    /// An index out of range throws ArgumentOutOfRangeException.
    /// </summary>
    public T ElementAt(int index) { return rows[index]; }
    public T First() { return rows.First(); }
    public T FirstOrDefault() { return rows.FirstOrDefault(); }
    public ITableQuery<TResult> Join<TInner, TKey, TResult>(ITableQuery<TInner> inner, Expression<Func<T, TKey>> outerKeySelector, Expression<Func<TInner, TKey>> innerKeySelector, Expression<Func<T, TInner, TResult>> resultSelector)
    {
      return new ListTableQuery<TResult>(rows.Join(inner, outerKeySelector.Compile(), innerKeySelector.Compile(), resultSelector.Compile()));
    }
    public ITableQuery<T> OrderBy<U>(Expression<Func<T, U>> orderExpr) { return new ListTableQuery<T>(rows.OrderBy(orderExpr.Compile())); }
    public ITableQuery<T> OrderByDescending<U>(Expression<Func<T, U>> orderExpr) { return new ListTableQuery<T>(rows.OrderByDescending(orderExpr.Compile())); }
    public ITableQuery<TResult> Select<TResult>(Expression<Func<T, TResult>> selector) { return new ListTableQuery<TResult>(rows.Select(selector.Compile())); }
    public ITableQuery<T> Skip(int n) { return new ListTableQuery<T>(rows.Skip(n)); }
    public ITableQuery<T> Take(int n) { return new ListTableQuery<T>(rows.Take(n)); }
    public ITableQuery<T> Where(Expression<Func<T, bool>> predExpr) { return new ListTableQuery<T>(rows.Where(predExpr.Compile())); }
  }
}
