using System;

namespace IxleNor
{
    public static class Debug
    {
        /// <summary>
        /// Stops the caller with message when condition is false.
        /// </summary>
        public static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                throw new Exception(message);
            }
        }
    }
}
