/*
 * Data record holding a card number, a req value and a list of integer pairs that the constructor
 * starts empty rather than null.
 */
using System.Collections.Generic;
using DorvaDex.Data;

namespace Tyrant.Data
{
    public class Blueprint : XmlObject
    {
        public Blueprint() : base()
        {
            resources = new List<KeyValuePair<int, int>>();
        }

        public int card { get; set; }
        public int req { get; set; }
        public List<KeyValuePair<int, int>> resources { get; set; }
    }
}
