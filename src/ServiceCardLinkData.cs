/*
 * Pairs a card ID with a link type string, filled through the two-argument constructor or the
 * setters, and formats both in ToString.
 */
using System;
using DorvaDex.Data;

public class ServiceCardLinkData : ServiceData {

    public ServiceCardLinkData()
    {}

    public ServiceCardLinkData(int CardID, string Type)
    {
        this.CardID = CardID;
        this.Type = Type;
    }

    public ServiceCardLinkData(JSONObject json)
   {
   }
    
   public int CardID {get; set;}
   public string Type {get; set;}

   public override string ToString ()
   {
      return string.Format ("[ServiceCardLinkData: CardID={0}, Type={1}]", CardID, Type);
   }
}
