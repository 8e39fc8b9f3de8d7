using System;

namespace DataTransferTool.Helper
{
    public static class Util
    {
        /// <summary>
        /// Calls the action for each entry in order; with skipEmpty, null and blank entries are
        /// passed over.
        /// </summary>
        public static void LoopOverStringData(string[] data, Action<string> action, bool skipEmpty)
        {
            foreach (var item in data)
            {
                if (skipEmpty && string.IsNullOrWhiteSpace(item))
                    continue;
                action(item);
            }
        }
    }
}
