using UnityEngine;

namespace IxleNor.Common
{
    public static class MathHelper
    {
        /// <summary>
        /// The smallest Bounds holding all of them; bounds must not be empty.
        /// </summary>
        public static Bounds EncapsulateBounds(Bounds[] bounds)
        {
            Bounds result = bounds[0];
            foreach (Bounds b in bounds)
            {
                result.Encapsulate(b);
            }
            return result;
        }
    }
}
