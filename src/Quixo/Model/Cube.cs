/*
 * One square of a 5 by 5 grid with a 1-based position, the derived row and column, and an owning
 * player id. Position and coordinates are converted both ways with matching formulas, so either
 * constructor yields consistent values. Equality and hashing use all four fields, but ordering
 * uses position alone, so two cubes at one position with different ids compare as 0 yet are not
 * equal. CubeEqualityComparer applies the same field test for collections.
 */
using System;
using Const = QGame.Const;

namespace Quixo.Model
{
  public class Cube : System.IEquatable<Cube>, System.IComparable<Cube>, System.ICloneable
  {
    private const int size = 5;
    private int pos;
    private int row;
    private int col;
    private Const.PlayerId id;

    public static int Size
    {
      get
      {
        return size;
      }
    }

    public int Position
    {
      get
      {
        return pos;
      }
    }

    public int Row
    {
      get
      {
        return row;
      }
    }

    public int Col
    {
      get
      {
        return col;
      }
    }

    public Const.PlayerId Id
    {
      get
      {
        return id;
      }
      set
      {
        id = value;
      }
    }

    public static void CalculateCoordinates(int pos_, out int row_, out int col_)
    {
      // Position 1 maps to row 0, col 0, position 7 to row 1, col 1, and position 25 to row 4, col
      // 4.
      row_ = (pos_ - 1) / size;
      col_ = (pos_ - 1) % size;
    }

    private void calculateCoordinates(int pos_)
    {
      row = (pos_ - 1) / size;
      col = (pos_ - 1) % size;
    }
    
    private void calculatePosition(int r_, int c_)
    {
      // Inverse of the above: row 1, col 1 gives 1*5+1+1 = 7.
      pos = r_ * size + c_ + 1;
    }

    public Cube(int pos_, Const.PlayerId id_, bool selected_begin_pos_, bool selected_end_pos_)
    {
      pos = pos_;
      id = id_;
      calculateCoordinates(pos);
    }

    public Cube(int r_, int c_, Const.PlayerId id_,bool selected_begin_pos_, bool selected_end_pos_)
    {
      row = r_;
      col = c_;
      id = id_;
      calculatePosition(row,col);
    }

    public Cube(Cube b_)
    {
      pos = b_.pos;
      row = b_.row;
      col = b_.col;
      id = b_.id;
    }

    public virtual object Clone()
    {
      return new Cube(this);
    }

    public override bool Equals(object obj_)
    {
      if (Object.ReferenceEquals(obj_, null))
      {
        return false;
      }
      if (Object.ReferenceEquals(this, obj_))
      {
        return true;
      }
      if (this.GetType() != obj_.GetType())
      {
        return false;
      }
      return Equals(obj_ as Cube);
    }

    public bool Equals(Cube that_)
    {
      if (Object.ReferenceEquals(that_, null))
      {
        return false;
      }

      return ((pos == that_.pos) && (row == that_.row) && (col == that_.col) && (id == that_.id));
    }

    public override int GetHashCode()
    {
      // XOR of the fields, so equal cubes always hash alike.
      return (pos ^ row ^ col ^ (byte)id);
    }

    public int CompareTo(Cube that_)
    {
      if (Object.ReferenceEquals(that_, null))
      {
        // A null argument throws instead of being ordered.
        throw new System.ArgumentException("Compared object is null");
      }
      return pos == that_.pos ? 0 : pos < that_.pos ? -1 : 1;
    }
  }

  public class CubeEqualityComparer : System.Collections.Generic.IEqualityComparer<Cube>
  {
    public bool Equals(Cube c1, Cube c2)
    {
      return ((c1.Position == c2.Position) && (c1.Row == c2.Row) && (c1.Col == c2.Col) && (c1.Id == c2.Id));
    }

    public int GetHashCode(Cube c)
    {
      return (c.Position ^ c.Row ^ c.Col ^ (byte)c.Id);
    }
  }
}
