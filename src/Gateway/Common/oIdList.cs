using System.Collections.Generic;

namespace Gateway.Common {
    /// <summary>
    /// Class for using a ID list
    /// </summary>
    public class oIdList
    {
        public List<string> List = new List<string>(); // contains string ids

        /// <summary>
        /// Return all the ids in a string with , as seperator
        /// </summary>
        /// <returns></returns>
        public string ToString()
        {
            // Hides rather than overrides object.ToString, so it only runs through an oIdList
            // reference; ids a, b give "a,b".
            string ret = string.Empty;
            foreach (string id in List)
            {
                if (ret != string.Empty)
                    ret += ",";
                ret += id;
            }
            return ret;
        }
    }
}
