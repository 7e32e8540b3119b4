using System.Collections.Generic;
using System.Xml;

namespace DorvaDex.Data
{
  /// <summary>
  /// Turns a static data document into its data objects.
  /// </summary>
  public interface IDataMapper
  {
    List<XmlObject> Map(XmlDocument doc);
  }
}
