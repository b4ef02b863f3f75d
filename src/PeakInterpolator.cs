/*
 * Finds a peak to sub-pixel precision by fitting z = a + b·x + c·y + d·(x² + y²) by least squares
 * to the samples around a given pixel. Interpolate walks a window that wraps at the buffer edges
 * and passes each sample to Add, which updates running sums. interpolateFromSums builds the 4×4
 * normal equations from those sums, solves them with gaussj and returns the vertex of the fit.
 * Nothing resets the sums, so a second fit on the same instance also includes the earlier samples.
 */
namespace BraroTec.Peldarel.CommonImaging
{
  using System;
  using System.Drawing;

  public class PeakInterpolator
  {
    /// <summary>
    /// Running sums kept by Add: the sample count, the products of the terms 1, x, y and s = x² +
    /// y² with one another, and each term times z. Together they are the entries of the normal
    /// equations.
    /// </summary>
    private double m_s1;
    private double m_sx;
    private double m_sy;
    private double m_sx2py2;
    private double m_sx2;
    private double m_sxy;
    private double m_sy2;
    private double m_sx2ypy3;
    private double m_sx3pxy2;
    private double m_sx2py22;
    private double m_sz;
    private double m_sxz;
    private double m_syz;
    private double m_sx2py2z;

    public PeakInterpolator()
    {
    }

    private void swap(ref double a, ref double b)
    {
      double tmp = a;
      a = b;
      b = tmp;
    }

    // gaussj
    private void gaussj(ref double[,] a, ref double[,] b)
    {
      // Gauss-Jordan elimination with full pivoting: on return, a holds its inverse and b holds
      // the solution. ipiv marks the columns already used as pivots. Each step picks the largest
      // remaining element, and on a tie it takes the later one.
      int n = a.GetLength(1);
      int m2 = b.GetLength(1);
      int[] indxc = new int[n];
      int[] indxr = new int[n];
      int[] ipiv = new int[n];

      for (int index = 0; index < n; index++)
      {
        indxc[index] = 0;
        indxr[index] = 0;
        ipiv[index] = 0;
      }

      for (int i = 0; i < n; i++)
      {
        int icol = 0;
        int irow = 0;
        double big = 0.0;
        double pivinv;

        for (int j = 0; j < n; j++)
        {
          if (ipiv[j] != 1)
          {
            for (int k = 0; k < n; k++)
            {
              if (ipiv[k] == 0 && Math.Abs(a[j, k]) >= big)
              {
                big = Math.Abs(a[j, k]);
                irow = j;
                icol = k;
              }
            }
          }
        }

        ++(ipiv[icol]);

        if (irow != icol)
        {
          for (int jj = 0; jj < n; jj++)
          {
            swap(ref a[irow, jj], ref a[icol, jj]);
          }

          for (int jj = 0; jj < m2; jj++)
          {
            swap(ref b[irow, jj], ref b[icol, jj]);
          }
        }

        indxr[i] = irow;
        indxc[i] = icol;

        // A zero pivot means the matrix is singular. The method then returns early, leaving a and
        // b only partly reduced.
        if (a[icol, icol] == 0.0)
        {
          return;
        }

        pivinv = 1.0 / a[icol, icol];
        a[icol, icol] = 1.0;

        for (int jj = 0; jj < n; jj++)
        {
          a[icol, jj] *= pivinv;
        }

        for (int jj = 0; jj < m2; jj++)
        {
          b[icol, jj] *= pivinv;
        }

        for (int ll = 0; ll < n; ll++)
        {
          if (ll != icol)
          {
            double dum = a[ll, icol];
            a[ll, icol] = 0.0;

            for (int jj = 0; jj < n; jj++)
            {
              a[ll, jj] -= a[icol, jj] * dum;
            }

            for (int jj = 0; jj < m2; jj++)
            {
              b[ll, jj] -= b[icol, jj] * dum;
            }
          }
        }
      }

      // Row swaps were applied to b as they happened, so only the inverse in a needs its columns
      // swapped back, in reverse order.
      for (int i = (n - 1); i >= 0; i--)
      {
        if (indxr[i] != indxc[i])
        {
          for (int k = 0; k < n; k++)
          {
            swap(ref a[k, indxr[i]], ref a[k, indxc[i]]);
          }
        }
      }
    }

    /// <summary>
    /// Adds one sample at (x, y) with value z to every sum; p2 + q2 is the s term of the fit.
    /// </summary>
    public void Add(double x, double y, double z, int radius)
    {
      var p2 = x * x;
      var q2 = y * y;

      m_s1++;
      m_sx += x;
      m_sy += y;
      m_sx2py2 += p2 + q2;
      m_sx2 += x * x;
      m_sy2 += y * y;
      m_sxy += x * y;
      m_sx2ypy3 += y * (p2 + q2);
      m_sx3pxy2 += x * (p2 + q2);
      m_sx2py22 += (p2 + q2) * (p2 + q2);
      m_sz += z;
      m_sxz += x * z;
      m_syz += y * z;
      m_sx2py2z += (p2 + q2) * z;
    }

    /// <summary>
    /// pSrc must point to width × height pairs of floats stored row by row, and only the first
    /// float of each pair is fitted. Positions are fed as signed offsets so that the window wraps
    /// at the edges. With width 64 and radius 2: for x0 = 1, columns 0..3 are fed as 0..3 and
    /// column 63 as -1; for x0 = 62, columns 60..63 become -4..-1 and column 0 stays 0. Rows follow
    /// the same rule, and the result is in these signed coordinates. Any exception gives (0, 0).
    /// </summary>
    public unsafe System.Drawing.PointF Interpolate(
            void* pSrc, int x0, int y0, int width, int height, int radius)
    {
      try
      {
        complex* pMagSrc = (complex*)pSrc;
        int xIndex1 = 0;
        int xLimit1 = 0;
        int xIndex2 = 0;
        int xLimit2 = 0;

        if (x0 < width / 2)
        {
          xIndex1 = Math.Max(0, x0 - radius);
          xLimit1 = x0 + radius + 1;
          xIndex2 = width + Math.Min(0, x0 - radius);
          xLimit2 = width;
        }
        else
        {
          xIndex1 = 0;
          xLimit1 = Math.Max((x0 + radius) - width + 1, 0);
          xIndex2 = x0 - radius;
          xLimit2 = Math.Min(width, x0 + radius + 1);
        }

        int yIndex1 = 0;
        int yIndex2 = 0;
        int yLimit1 = 0;
        int yLimit2 = 0;

        if (y0 < height / 2)
        {
          yIndex1 = Math.Max(0, y0 - radius);
          yLimit1 = y0 + radius + 1;
          yIndex2 = height + Math.Min(0, y0 - radius);
          yLimit2 = height;
        }
        else
        {
          yIndex1 = 0;
          yLimit1 = Math.Max((y0 + radius) - height + 1, 0);
          yIndex2 = y0 - radius;
          yLimit2 = Math.Min(height, y0 + radius + 1);
        }

        for (int y = yIndex1; y < yLimit1; y++)
        {
          int offset = y * width;

          for (int x = xIndex1; x < xLimit1; x++)
          {
            Add(x, y, pMagSrc[x + offset].x, radius);
          }

          for (int x = xIndex2; x < xLimit2; x++)
          {
            Add(x - width, y, pMagSrc[x + offset].x, radius);
          }
        }

        for (int y = yIndex2; y < yLimit2; y++)
        {
          int offset = y * width;

          for (int x = xIndex1; x < xLimit1; x++)
          {
            Add(x, y - height, pMagSrc[x + offset].x, radius);
          }

          for (int x = xIndex2; x < xLimit2; x++)
          {
            Add(x - width, y - height, pMagSrc[x + offset].x, radius);
          }
        }

        return interpolateFromSums();
      }
      catch (Exception e)
      {
        Console.WriteLine("Interpolate Exception:" + e.Message);
      }

      return new PointF(0, 0);
    }

    private PointF interpolateFromSums()
    {
      double[,] normalMatrix = new double[4, 4];
      double[,] F = new double[4, 1];

      normalMatrix[0, 0] = m_s1;
      normalMatrix[1, 0] = m_sx;
      normalMatrix[2, 0] = m_sy;
      normalMatrix[3, 0] = m_sx2py2;
      F[0, 0] = m_sz;

      normalMatrix[0, 1] = m_sx;
      normalMatrix[1, 1] = m_sx2;
      normalMatrix[2, 1] = m_sxy;
      normalMatrix[3, 1] = m_sx3pxy2;
      F[1, 0] = m_sxz;

      normalMatrix[0, 2] = m_sy;
      normalMatrix[1, 2] = m_sxy;
      normalMatrix[2, 2] = m_sy2;
      normalMatrix[3, 2] = m_sx2ypy3;
      F[2, 0] = m_syz;

      normalMatrix[0, 3] = m_sx2py2;
      normalMatrix[1, 3] = m_sx3pxy2;
      normalMatrix[2, 3] = m_sx2ypy3;
      normalMatrix[3, 3] = m_sx2py22;
      F[3, 0] = m_sx2py2z;

      gaussj(ref normalMatrix, ref F);

      // The vertex is where the gradient (b + 2d·x, c + 2d·y) is zero, which gives x = -b / 2d and
      // y = -c / 2d. When |d| is 1e-12 or less, the fit has too little curvature and (0, 0) is
      // returned.
      if (Math.Abs(F[3, 0]) > 1e-12)
      {
        return new PointF(
                (float)(-0.5 * F[1, 0] / F[3, 0]),      // dx
                (float)(-0.5 * F[2, 0] / F[3, 0]));     // dy
      }

      return new PointF(0, 0);
    }

    /// <summary>
    /// Has the same two-float layout as the namespace-level complex and stands in for it in the
    /// pointer cast above.
    /// </summary>
    private struct complex
    {
      public float x;
      public float y;
      public complex(float xx, float yy)
      {
        x = xx;
        y = yy;
      }
    }
  }
}
