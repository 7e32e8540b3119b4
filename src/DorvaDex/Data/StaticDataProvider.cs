/*
 * Holds a list of models produced by running a DataMapper over an XML document. Both constructors
 * fill the list. The XmlDocument one keeps the document's OuterXml so that Refresh can later
 * re-parse it and replace the list.
 */
using System.Xml;
using System.Collections.Generic;
using System.Linq;

namespace DorvaDex.Data
{
  /// <summary>
  /// Static data provider.
  /// </summary>
  public class StaticDataProvider<DataModel, DataMapper> : IDataProvider<DataModel>
    where DataModel : XmlObject
    where DataMapper : IDataMapper, new()
  {
    private List<DataModel> _dataSource;
    private readonly string _xmlData;

    #region IDataProvider implementation
    public StaticDataProvider(string xmlData)
    {
      _xmlData = xmlData;
      this.Refresh();
    }

    public StaticDataProvider(XmlDocument doc)
    {
      _xmlData = doc.OuterXml;

      var dataMap = new DataMapper();
      // Cast throws InvalidCastException if the mapper yields objects that are not DataModel.
      _dataSource = dataMap.Map(doc).Cast<DataModel>().ToList();
    }

    public List<DataModel> SelectAll()
    {
      // Returns the internal list itself, so callers' changes affect later queries until Refresh
      // replaces it.
      return _dataSource;
    }

    public DataModel FindByID(int id)
    {
      // Returns default, null for these reference models, when no ID matches.
      return _dataSource.Find(o => o.ID == id);
    }

    #endregion

    public void Refresh()
    {
      var dataMap = new DataMapper();
      var xml = XMLParser.ToXmlDoc(_xmlData);
      _dataSource = dataMap.Map(xml).Cast<DataModel>().ToList();
    }
  }
}
