using System;

namespace Gateway.Common {
    /// <summary>
    /// Class for an action of a oActionType with a string param
    /// </summary>
    public class oAction
    {
        public oActionType Type;
        /// <summary>
        /// For Connect this holds the peer id; for Ping it is passed to OnPing.
        /// </summary>
        public string Param;

        /// <summary>
        /// Creates a new oAction for a specified oActionType and string param
        /// </summary>
        /// <param name="type"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static oAction Create(oActionType type, string param)
        {
            oAction action = new oAction();
            action.Type = type;
            action.Param = param;
            return action;
        }
    }
}
