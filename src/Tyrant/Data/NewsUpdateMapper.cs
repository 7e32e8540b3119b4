/*
 * Maps each "update" element under the root to a NewsUpdate with ID, date text, title, picture and
 * body text. XML names are case-sensitive, so the picture is read only from a child named
 * "Picture".
 */
using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	public class NewsUpdateMapper : IDataMapper
	{
		public List<XmlObject> Map(XmlDocument doc)
		{
			var xmlObjects = new List<XmlObject>();
			
			foreach (XmlNode node in doc.DocumentElement.SelectNodes("update"))
			{
                xmlObjects.Add(Map(node as XmlElement) as NewsUpdate);
			}
			
			return xmlObjects;
		}

		public XmlObject Map(XmlElement element)
		{
			return new NewsUpdate
			{
				ID = element.NodeToInt("id"),
				Date = element.NodeToString("date"),
				Title = element.NodeToString("title"),
				Picture = element.NodeToString("Picture"),
				Text = element.NodeToString("text")
			};
		}
	}
}
