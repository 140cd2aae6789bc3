/*
 * A List with a ToString that joins the non-null items with a separator, which is a newline by
 * default. Setting the separator to null or empty restores the newline.
 */
using System.Collections.Generic;

namespace IXVEVO.EnterpriseServices.Settings.Substitution
{
  public class ObjectList<T> : List<T>, IObjectList<T>
  {
    protected string m_ToStringSeperator = "\n";

    public ObjectList()
      : base()
    {
    }

    public ObjectList(IEnumerable<T> collection)
      : base(collection)
    {
    }

    public ObjectList(int initialSize)
      : base(initialSize)
    {
    }

    public virtual string ToStringSeperator
    {
      get
      {
        return m_ToStringSeperator;
      }
      set
      {
        m_ToStringSeperator = string.IsNullOrEmpty(value) ? "\n" : value;
      }
    }

    /// <summary>
    /// For example, "a", null, "b" gives "a\nb". An item whose text is empty adds no separator
    /// while the result is still empty, so "", "b" gives "b".
    /// </summary>
    public override string ToString()
    {
      var retval = string.Empty;
      foreach (var item in this)
      {
        if (item == null)
          continue;
        if (retval.Length > 0)
        {
          retval += ToStringSeperator;
        }
        if (item != null)
          retval += item.ToString();
      }
      return retval;
    }
  }
  
}
