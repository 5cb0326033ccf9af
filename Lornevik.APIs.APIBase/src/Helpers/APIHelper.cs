using System;
using System.Xml.Linq;

namespace Lornevik.APIs.APIBase.Helpers
{
    /// <summary>
    /// Helper functions for parsing Lornevik API responses.
    /// </summary>
    public static class APIHelper
    {
        /// <summary>
        /// Retrieves the string value for a given element
        /// </summary>
        /// <param name="element">The element from which to retrieve the string value</param>
        /// <returns>The string value for the given element, or an empty string if not found</returns>
        public static string GetStringValue(XElement element)
        {
            if (element == null)
                return String.Empty;
            // Value joins all descendant text, so an empty element and a missing one both return
            // "".
            return element.Value;
        }

        /// <summary>
        /// Retrieves the string value for a given sub element
        /// </summary>
        /// <param name="element">The parent element</param>
        /// <param name="subElement">The name of the sub element</param>
        /// <returns>The string value for the sub element, or an empty string if not found</returns>
        public static string GetStringValue(XElement element, string subElement)
        {
            // The string converts to an XName with no namespace, so a child in a namespace is not
            // found and gives an empty string.
            if (element == null || element.Element(subElement) == null)
                return String.Empty;
            return element.Element(subElement).Value;
        }

        /// <summary>
        /// Retrieves the string value of the given attribute
        /// </summary>
        /// <param name="attribute">The attribute from which to retrieve the value</param>
        /// <returns>The value for the given attribute, or an empty string if not found</returns>
        public static string GetStringValue(XAttribute attribute)
        {
            if (attribute == null)
                return String.Empty;
            return attribute.Value;
        }

        /// <summary>
        /// Retrieves the numeric value of the given element
        /// </summary>
        /// <param name="xElement">The element from which to retrieve the numeric value</param>
        /// <returns>An integer representing the value, or -1 if not found.</returns>
        public static int GetNumericValue(XElement xElement)
        {
            if (xElement != null)
                try { return Int32.Parse(xElement.Value); } catch (Exception) { }
            return -1;
        }

        /// <summary>
        /// Retrieves the numeric value of the given attribute
        /// </summary>
        /// <param name="xAttribute">The attribute from which to retrieve the numeric value</param>
        /// <returns>An integer representing the value, or -1 if not found.</returns>
        public static int GetNumericValue(XAttribute xAttribute)
        {
            if (xAttribute != null)
                try { return Int32.Parse(xAttribute.Value); } catch (Exception) { }
            return -1;
        }

        /// <summary>
        /// Retrieves the date/time value of the given element
        /// </summary>
        /// <param name="xElement">The element from which to retrieve the date/time value</param>
        /// <returns>The DateTime value of the given element, or the current date/time value if not found</returns>
        public static DateTime GetDateTimeValue(XElement xElement)
        {
            if (xElement != null)
                try { return DateTime.Parse(xElement.Value); } catch (Exception) { }
            return DateTime.Now;
        }

        /// <summary>
        /// Retrieves the date/time value of the given element
        /// </summary>
        /// <param name="xElement">The element from which to retrieve the date/time value</param>
        /// <returns>The DateTime value of the given element, or null if not found</returns>
        public static Nullable<DateTime> GetDateTimeOrNull(XElement xElement)
        {
            if (xElement == null)
                return null;
            // Only a missing element gives null here. There is no try/catch, so text
            // DateTime.Parse cannot read, including an empty element, throws instead of returning
            // null.
            return DateTime.Parse(xElement.Value);
        }
    }
}
