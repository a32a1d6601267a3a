/*
 * Reads an element's text in the way the element loops in MapSourceXmlExtensions expect.
 */
using System.Xml;
using System;


namespace Elverex.AnyMap.Common.IO
{
    public static class XmlExtensions
    {
        #region --> Public Methods <--

        /// <summary>
        /// Starts on the element's start tag. For &lt;a&gt;x&lt;/a&gt; it returns "x" and stops on
        /// &lt;/a&gt;. &lt;a&gt;&lt;/a&gt; stops on &lt;/a&gt; and &lt;a/&gt; stays where it is,
        /// both returning an empty string, so for plain text the caller's next Read moves past the
        /// element.
        /// </summary>
        public static string GetElementText(this XmlReader reader)
        {
            string result;

            if (!reader.IsEmptyElement)
            {
                reader.Read();

                if (reader.NodeType != XmlNodeType.EndElement)
                {
                    result = reader.Value;
                    reader.Read();
                }
                else
                {
                    result = String.Empty;
                }
            }
            else
            {
                result = String.Empty;
            }

            return result;
        }

        #endregion
    }
}
