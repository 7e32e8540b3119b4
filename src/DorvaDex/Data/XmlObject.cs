/*
 * Abstract base for models mapped from XML, carrying ID, NodeID, Name and Desc. ToString reports
 * ID, Name and Desc only.
 */
namespace DorvaDex.Data
{
  public abstract class XmlObject : DataObject
  {
    protected XmlObject()
    {
    }

    [System.Obsolete("Starting with the idle game, we want to use strings for ID.")]
    public int ID { get; set; }

    public string NodeID { get; set; }

    public string Name { get; set; }

    public string Desc { get; set; }

    public override string ToString()
    {
      return string.Format("[XmlObject: ID={0}, Name={1}, Desc={2}]", ID, Name, Desc);
    }
  }
}
