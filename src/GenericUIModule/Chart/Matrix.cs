using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace GenericUIModule.Chart;

/// <summary>
/// A matrix of doubles for transformations
/// </summary>
public class Matrix
{
    /// <summary>
    /// Stored as [column, row]: the first index runs along the width, the second along the height.
    /// </summary>
    private readonly double[,] value;

    #region Constructor

    /// <summary>
    /// Get a matrix with the provided size
    /// </summary>
    /// <param name="width">Count of collom</param>
    /// <param name="height">Count of rows</param>
    public Matrix(int width, int height)
    {
        this.value = new double[width, height];
    }

    #endregion

    /// <summary>
    /// Get the height of this matrix
    /// </summary>
    public int Height
    {
        get { return value.GetLength(1); }
    }

    /// <summary>
    /// Get the width of this matrix
    /// </summary>
    public int Width
    {
        get { return value.GetLength(0); }
    }

    /// <summary>
    /// Get or set the matrix value in and specified row and collom
    /// </summary>
    public double this[int x, int y]
    {
        // Indexer order is [x = column, y = row], matching the storage layout.
        get { return value[x, y]; }
        set { this.value[x, y] = value; }
    }

    /// <summary>
    /// Multiply this matrix by a double
    /// </summary>
    /// <param name="value">The value the multiply by</param>
    /// <returns>The result of the multiplication</returns>
    public Matrix Multiply(double value)
    {
        Matrix result = new Matrix(this.Width, this.Height);
        for (int i = 0; i < result.Width; i++)
        {
            for (int j = 0; j < result.Height; j++)
            {
                result[i, j] = this[i, j] * value;
            }
        }
        return result;
    }

    /// <summary>
    /// Get the multipliction of this matrix and an other
    /// </summary>
    /// <param name="other">The matrix to multiply with</param>
    /// <returns>The resulting matrix of the matrix multiplication</returns>
    public Matrix Multiply(Matrix other)
    {
        // Columns of this must equal rows of other; the product has other's width and this height.
        if (this.Width != other.Height)
        {
            throw new ArgumentException("other matrix has wrong size", "other");
        }

        Matrix result = new Matrix(other.Width, this.Height);

        for (int i = 0; i < result.Width; i++)
        {
            for (int j = 0; j < result.Height; j++)
            {
                result[i, j] = 0;
                for (int k = 0; k < this.Width; k++)
                {
                    // Row j of this times column i of other, with both read as [column, row].
                    result[i, j] += this[k, j] * other[i, k];
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Get the multiplication of this matrix with a point
    /// </summary>
    /// <param name="other">The point</param>
    /// <returns>The resulting point in homogen coordinates, z is removed</returns>
    public Point Multiply(Point other)
    {
        // Only 2x2 and 3x3 are accepted; a 3x3 is read as affine, its third row ignored.
        if ((this.Width != 2 || this.Height != 2) && (this.Width != 3 || this.Height != 3))
        {
            throw (new System.Exception("this matrix has wrong size"));
        }

        // In a 3x3 the translation sits in column 2, so CreateTranslate(5, 7) maps (1, 1) to (6,
        // 8).
        double translateX = this.Width == 3 ? this[2, 0] : 0;
        double translateY = this.Width == 3 ? this[2, 1] : 0;

        return (new Point
        {
            X = (this[0, 0] * other.X) + (this[1, 0] * other.Y) + translateX,
            Y = (this[0, 1] * other.X) + (this[1, 1] * other.Y) + translateY
        });
    }

    /// <summary>
    /// Get the multiplikation of this matrix with an enumeration of points
    /// </summary>
    /// <param name="others">The points to multiply with</param>
    /// <returns>The resulting points</returns>
    public IEnumerable<Point> Multiply(IEnumerable<Point> others)
    {
        // AsOrdered keeps output points in input order despite parallel evaluation; evaluation is
        // deferred until enumerated.
        return others.AsParallel().AsOrdered().Select(x => Multiply(x));
    }

    /// <summary>
    /// Get the determinant of this Matrix
    /// </summary>
    /// <returns>The determinant as double</returns>
    public double Determinant()
    {
        if (this.Width != this.Height)
        {
            throw (new System.Exception("this matrix has wrong size"));
        }

        // An empty matrix has determinant 1 by convention, so recursion ending here stays neutral.
        if (this.Width == 0) { return 1; }
        if (this.Width == 1) { return this[0, 0]; }

        if (this.Width == 2)
        {
            return (this[0, 0] * this[1, 1]) - (this[0, 1] * this[1, 0]);
        }

        // Laplace expansion along row 0 with alternating signs; cost grows factorially with size.
        double x = 0;

        Matrix submat = this.RemoveRow(0);

        for (int i = 0; i < this.Width; i++)
        {
            if (i % 2 == 0)
            {
                x += this[i, 0] * submat.RemoveCol(i).Determinant();
            }
            else
            {
                x -= this[i, 0] * submat.RemoveCol(i).Determinant();
            }
        }
        return x;
    }

    /// <summary>
    /// Get a matrix that has the specified row removed
    /// </summary>
    public Matrix RemoveRow(int r)
    {
        // Rows after r shift up by one; an r outside the range still drops the last row's slot,
        // leaving zeros.
        Matrix result = new Matrix(this.Width, this.Height - 1);
        for (int x = 0; x < this.Width; x++)
        {
            int j = 0;
            for (int y = 0; y < this.Height; y++)
            {
                if (y != r)
                {
                    result[x, j] = this[x, y];
                    j++;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Get a matrix that has the specified collom removed
    /// </summary>
    public Matrix RemoveCol(int c)
    {
        Matrix result = new Matrix(this.Width - 1, this.Height);
        int k = 0;
        for (int x = 0; x < this.Width; x++)
        {
            if (x != c)
            {
                for (int j = 0; j < this.Height; j++)
                {
                    result[k, j] = this[x, j];
                }
                k++;
            }
        }
        return result;
    }

    /// <summary>
    /// Get the transposed matrix
    /// </summary>
    public Matrix Transpose()
    {
        Matrix result = new Matrix(this.Height, this.Width);

        for (int i = 0; i < this.Width; i++)
        {
            for (int j = 0; j < this.Height; j++)
            {
                result[j, i] = this[i, j];
            }
        }

        return result;
    }

    /// <summary>
    /// Get the Adjungate matrix
    /// </summary>
    /// <returns></returns>
    public Matrix Adjugate()
    {
        // Cofactor of element (column j, row i), then transposed to give the adjugate.
        Matrix result = new Matrix(this.Width, this.Height);
        for (int j = 0; j < result.Width; j++)
        {
            Matrix temp = this.RemoveCol(j);
            for (int i = 0; i < result.Height; i++)
            {
                if ((i + j) % 2 == 0)
                {
                    result[j, i] = temp.RemoveRow(i).Determinant();
                }
                else
                {
                    result[j, i] = -1 * temp.RemoveRow(i).Determinant();
                }
            }
        }

        return result.Transpose();
    }

    /// <summary>
    /// Get the inverted matrix
    /// </summary>
    public Matrix Invert()
    {
        // Exact comparison with zero: a nearly singular matrix passes and yields huge entries.
        if (Determinant() == 0)
        {
            throw (new System.Exception("this matrix has no inversion"));
        }

        // Inverse equals adjugate divided by determinant; the determinant is computed twice.
        return Adjugate().Multiply(1 / Determinant());
    }

    /// <summary>
    /// Get a translation matrix 
    /// (mulitplied by this will translate input by the specified values)
    /// </summary>
    public static Matrix CreateTranslate(double x, double y)
    {
        return new Matrix(3, 3) { [0, 0] = 1, [0, 1] = 0, [0, 2] = 0, [1, 0] = 0, [1, 1] = 1, [1, 2] = 0, [2, 0] = x, [2, 1] = y, [2, 2] = 1 };
    }

    /// <summary>
    /// Get a matrix that scales the x and y axis seperately 
    /// (mulitplied by this will skale input by the specified values)
    /// </summary>
    public static Matrix CreateScale(double w, double h)
    {
        return new Matrix(3, 3) { [0, 0] = w, [0, 1] = 0, [0, 2] = 0, [1, 0] = 0, [1, 1] = h, [1, 2] = 0, [2, 0] = 0, [2, 1] = 0, [2, 2] = 1 };
    }

    /// <summary>
    /// Get a matrix the will project points orthogonally on the line in direction of the input vector 
    /// through the coordiante origin
    /// </summary>
    public static Matrix CreateOrthogonalProjection(double x, double y)
    {
        // A zero vector gives l = 0 and NaN entries.
        double l = Math.Sqrt(x * x + y * y);
        double xn = x / l;
        double yn = y / l;
        // Projection onto unit direction (xn, yn): entries are the outer product, e.g. (1,1) gives
        // 0.5 everywhere in the 2x2 part.
        return new Matrix(3, 3) { [0, 0] = xn * xn, [0, 1] = xn * yn, [0, 2] = 0, [1, 0] = xn * yn, [1, 1] = yn * yn, [1, 2] = 0, [2, 0] = 0, [2, 1] = 0, [2, 2] = 1 };
    }
}

public static class PointExtensions
{
    public static double Abs(this Point p)
    {
        return Math.Sqrt(p.X * p.X + p.Y * p.Y);
    }

    public static Point Multiply(this Point p, double a)
    {
        return new Point(p.X * a, p.Y * a);
    }
}
