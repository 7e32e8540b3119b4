/*
 * Maps "tutorial" elements to Tutorial objects. Each tutorial gets a completion list of flag
 * requirements read from its completion child and an ordered list of steps, each with its own flag
 * requirements, arrows and highlights, all read from attributes of the nested nodes.
 */
using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
    public class TutorialMapper : IDataMapper
	{
        #region IDataMapper implementation

		public List<XmlObject> Map (XmlDocument doc)
		{
			var xmlObjects = new List<XmlObject>();
			
			// A null document or one without a root yields an empty list instead of throwing,
			// unlike the other mappers here.
			if(doc == null || doc.DocumentElement == null)
			{
				return xmlObjects; //empty!
			}
			
			foreach(XmlNode node in doc.DocumentElement.SelectNodes("tutorial"))
			{
				xmlObjects.Add(Map(node as XmlElement) as Tutorial);
			}
			
			return xmlObjects;
		}

		public XmlObject Map (XmlElement element)
		{
			var tutorial = new Tutorial();
			
            tutorial.ID = element.NodeToInt("id");
			tutorial.Name = element.NodeToString("name");
			
			tutorial.Completion = new List<TutorialFlaqReq>();
			// Completion requirements come only from flagreq nodes inside the completion child;
			// step-level flagreq nodes are read separately below.
			foreach(XmlNode reqNode in element.SelectSingleNode("completion").SelectAllNodes("flagreq"))
			{
				var req = new TutorialFlaqReq()
				{
					ID = reqNode.OwnAttributeToString("id"),
					Key = reqNode.OwnAttributeToString("key"),
					Value = reqNode.OwnAttributeToString("value"),
					Popup = reqNode.OwnAttributeToString("popup")
				};
				
				tutorial.Completion.Add(req);
			}
			
			tutorial.Steps = new List<TutorialStep>();
			foreach(XmlNode stepNode in element.SelectAllNodes("step"))
			{
				var step = new TutorialStep();
				
				step.ID = stepNode.NodeToInt("step_id");
				step.Message = stepNode.NodeToString("message");
				step.MessageConfirmRequired = stepNode.NodeToBool("confirm");
				
				step.Requirements = new List<TutorialFlaqReq>();
				foreach(XmlNode reqNode in stepNode.SelectAllNodes("flagreq"))
				{
					var req = new TutorialFlaqReq()
					{
						ID = reqNode.OwnAttributeToString("id"),
						Key = reqNode.OwnAttributeToString("key"),
						Value = reqNode.OwnAttributeToString("value"),
						Popup = reqNode.OwnAttributeToString("popup")
					};
					
					step.Requirements.Add(req);
				}
				
				step.Arrows = new List<TutorialArrow>();
				// Arrows pair an arrow ID with a target ID, while highlights below carry only an
				// ID.
				foreach(XmlNode arrowNode in stepNode.SelectAllNodes("arrow"))
				{
					var arrow = new TutorialArrow()
					{
						ID = arrowNode.OwnAttributeToString("id"),
						TargetID = arrowNode.OwnAttributeToString("target_id")
					};
					
					step.Arrows.Add(arrow);
				}
				
				step.Highlights = new List<TutorialHighlight>();
				foreach(XmlNode highlightNode in stepNode.SelectAllNodes("highlight"))
				{
					var highlight = new TutorialHighlight()
					{
						ID = highlightNode.OwnAttributeToString("id")
					};
					
					step.Highlights.Add(highlight);
				}
				
				tutorial.Steps.Add(step);
			}
			
			return tutorial;
		}

		#endregion
	}
}
