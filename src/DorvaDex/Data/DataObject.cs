using System.Collections.Generic;

namespace DorvaDex.Data
{
	public class DataObject 
	{
        /// <summary>
        /// Copies into a new list so that a list of a subtype can be passed where
        /// List&lt;DataObject&gt; is needed.
        /// </summary>
        public static List<DataObject> convertDataList<T> (List<T> dataList) where T : DataObject
		{
			List<DataObject> list = new List<DataObject>();
			foreach (DataObject d in dataList)
			{
				list.Add(d);
			}
			return list;
        }
        		
		/// <summary>
		/// Provides the cast to bool functionality (used for null checking on nullable types)
		/// </summary>
		/// <returns>nullCheck, true if instance is not null</returns>
		public static implicit operator bool (DataObject o)
		{
			return o != null?true:false;
		}
	}
}
