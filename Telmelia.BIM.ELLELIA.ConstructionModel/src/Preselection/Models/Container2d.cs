using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;

/// <summary>
///     Wraps a 2d array (rectangular, so the length of each second dimension has to be equal) to have a convenient way to create new arrays
/// </summary>
/// <typeparam name="T"></typeparam>
public sealed class Container2d<T> : ICloneable, IEnumerable<T> where T : class, ICloneable
{
    /// <summary>
    ///     A generic method to select an item and its position in a 2d array
    /// </summary>
    /// <typeparam name="TResult"></typeparam>
    /// <param name="row">The current row</param>
    /// <param name="column">The current column</param>
    /// <param name="item">The item in the array</param>
    /// <returns>The result of this item</returns>
    public delegate TResult ContainerSelector<out TResult>(int row, int column, T item);

    /// <summary>
    /// Always non-null; a zero-sized array is allowed, so Rows, Columns and enumeration can all be
    /// empty.
    /// </summary>
    private readonly T[,] _array2d;

    /// <summary>
    ///     Creates a new container which wraps a 2d array
    /// </summary>
    /// <param name="array2d"></param>
    /// <exception cref="ArgumentNullException">Thrown if the given array is <see langword="null"/></exception>
    public Container2d(T[,] array2d)
    {
        _array2d = array2d ?? throw new ArgumentNullException(nameof(array2d));
    }

    /// <summary>
    ///     Retrieves the item at the given row and column
    /// </summary>
    /// <param name="row"></param>
    /// <param name="column"></param>
    /// <returns>The retrieved item</returns>
    public T this[int row, int column]
        => _array2d[row, column];

    /// <summary>
    ///     The amount of rows
    /// </summary>
    public int Rows
        => _array2d.GetLength(0);

    /// <summary>
    ///     The amount of columns
    /// </summary>
    public int Columns
        => _array2d.GetLength(1);

    /// <inheritdoc/>
    public IEnumerator<T> GetEnumerator()
        => _array2d.Cast<T>().GetEnumerator();

    /// <summary>
    /// Needed for the non-generic interface; forwards to the typed enumerator so both walk the same
    /// order.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
        => GetEnumerator();

    /// <inheritdoc/>
    public object Clone()
        => this.SelectContainer((row, column, item) => (T?)item?.Clone());

    /// <summary>
    ///     Runs the 2d array and performs the given selector
    /// </summary>
    /// <typeparam name="TResult"></typeparam>
    /// <param name="selector"></param>
    /// <returns>The enumeration of the results (in column-major order)</returns>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="selector"/> is <see langword="null"/></exception>
    public IEnumerable<TResult> Select<TResult>(ContainerSelector<TResult> selector)
    {
        // Checked here, but as an iterator method the check only runs once enumeration starts, not
        // when Select is called.
        if (selector == null)
        {
            throw new ArgumentNullException(nameof(selector));
        }

        // Column-major: for a 2x3 array the order is (0,0),(1,0),(0,1),(1,1),(0,2),(1,2), unlike
        // the row-major order of GetEnumerator.
        for (var column = 0; column < Columns; column++)
        {
            for (var row = 0; row < Rows; row++)
            {
                yield return selector(row, column, _array2d[row, column]);
            }
        }
    }

    /// <summary>
    ///     Runs the 2d array and performs the given selector and creates a 2d array out of the results
    /// </summary>
    /// <typeparam name="TResult"></typeparam>
    /// <param name="selector"></param>
    /// <returns>A new container with the the enumeration of the results (in column-major order)</returns>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="selector"/> is <see langword="null"/></exception>
    public Container2d<TResult> SelectContainer<TResult>(ContainerSelector<TResult> selector) where TResult : class, ICloneable
    {
        if (selector == null)
        {
            throw new ArgumentNullException(nameof(selector));
        }

        return new Container2d<TResult>(SelectArray(selector));
    }

    /// <summary>
    ///     Runs the 2d array and performs the given selector and creates a 2d array out of the results
    /// </summary>
    /// <typeparam name="TResult"></typeparam>
    /// <param name="selector"></param>
    /// <returns>A new 2d array with the the enumeration of the results (in column-major order)</returns>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="selector"/> is <see langword="null"/></exception>
    public TResult[,] SelectArray<TResult>(ContainerSelector<TResult> selector)
    {
        if (selector == null)
        {
            throw new ArgumentNullException(nameof(selector));
        }

        // The result keeps the source dimensions, so positions match one to one; the loop order
        // only matters if the selector has side effects.
        var result = new TResult[Rows, Columns];
        for (var column = 0; column < Columns; column++)
        {
            for (var row = 0; row < Rows; row++)
            {
                result[row, column] = selector(row, column, _array2d[row, column]);
            }
        }

        return result;
    }
}
