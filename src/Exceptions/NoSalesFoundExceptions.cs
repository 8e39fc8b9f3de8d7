/*
 * An exception type that adds nothing beyond a message constructor.
 */
using System;

namespace DataTransferTool.Exceptions
{
    public class NoSalesFoundExceptions : Exception
    {
        public NoSalesFoundExceptions(string message) : base(message)
        {
        }
    }
}
