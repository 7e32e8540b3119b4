/*
 * Gives objects of type T: the whole list, or one found by integer ID.
 */
using System.Collections.Generic;

namespace DorvaDex.Data
{
  public interface IDataProvider<T>
  {
    List<T> SelectAll();
    T FindByID(int id);
  }
}
