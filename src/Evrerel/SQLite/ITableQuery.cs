/*
 * Declares LINQ-style operators over a table of T. Each operator takes expression trees, so an
 * implementation can either translate them or compile and run them in memory, as ListTableQuery
 * does.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Evrerel.SQLite
{
  /// <summary>
  /// A query over one table; operators return new queries, and rows are read on enumeration.
  /// </summary>
  public interface ITableQuery<T> : IEnumerable<T>
  {
    /// <summary>
    /// Clone&lt;U&gt; changes the element type; ListTableQuery casts every row, so U must match the
    /// rows' runtime type.
    /// </summary>
    ITableQuery<U> Clone<U>();
    int Count();
    ITableQuery<T> Deferred();
    T ElementAt(int index);
    T First();
    T FirstOrDefault();
    ITableQuery<TResult> Join<TInner, TKey, TResult>(ITableQuery<TInner> inner, Expression<Func<T, TKey>> outerKeySelector, Expression<Func<TInner, TKey>> innerKeySelector, Expression<Func<T, TInner, TResult>> resultSelector);
    ITableQuery<T> OrderBy<U>(Expression<Func<T, U>> orderExpr);
    ITableQuery<T> OrderByDescending<U>(Expression<Func<T, U>> orderExpr);
    ITableQuery<TResult> Select<TResult>(Expression<Func<T, TResult>> selector);
    ITableQuery<T> Skip(int n);
    ITableQuery<T> Take(int n);
    ITableQuery<T> Where(Expression<Func<T, bool>> predExpr);
  }
}
