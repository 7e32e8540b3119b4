/*
 * Turns text or a Unity TextAsset into an XmlDocument, with newlines flattened to spaces before
 * parsing.
 */
using System;
using System.Xml;
using UnityEngine;

namespace DorvaDex.Data
{
  public static class XMLParser
  {
    public static XmlDocument ToXmlDoc(this TextAsset xml)
    {
      return xml.text.ToXmlDoc();
    }

    public static XmlDocument ToXmlDoc(this string xml)
    {
      var doc = new XmlDocument();
      doc.XmlResolver = null;
      doc.PreserveWhitespace = false;
      var srcData = xml.Replace(Environment.NewLine, " ");
      // Empty input returns an empty document instead of calling LoadXml.
      if (srcData.Length > 0)
        doc.LoadXml(srcData);

      return doc;
    }
  }
}
