/*
 * An Exception subclass that can be created empty, or with a message and the exception that caused
 * it.
 */
using System;

namespace IxreVio.Tims.ViewModels
{
    public class PhysicalInventoryException : Exception
    {
        public PhysicalInventoryException()
        {
        }

        /// <summary>
        /// Hands both values to the base Exception, which exposes them as Message and
        /// InnerException.
        /// </summary>
        public PhysicalInventoryException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
