using System;
using System.Text;
using System.Xml;

namespace NORMEMEX.Common.Helper
{
    public static class XmlHelper
    {
        /// <summary>
        /// Value of the first element named exactly i_sName (case-sensitive) in the document
        /// i_sXml: its inner markup when it has child elements, otherwise its text ("" when
        /// empty). Null when i_sXml is null, does not parse, or has no such element.
        /// </summary>
        public static string GetValue(string i_sXml, string i_sName)
        {
            XmlElement oElement = FindElement(i_sXml, i_sName);
            if (oElement == null)
            {
                return null;
            }
            foreach (XmlNode oChild in oElement.ChildNodes)
            {
                if (oChild.NodeType == XmlNodeType.Element)
                {
                    return oElement.InnerXml;
                }
            }
            return oElement.InnerText;
        }

        /// <summary>Same as GetValue(string, string); every caller passes false for the flag.</summary>
        public static string ExtractNodeValue(string i_sXml, string i_sName, bool i_bIncludeNode)
        {
            return GetValue(i_sXml, i_sName);
        }

        public static string GetValue(XmlNode i_oNode)
        {
            return i_oNode == null ? null : i_oNode.InnerText;
        }

        /// <summary>True when the node's text is "1" or "true" (any case, surrounding spaces ignored).</summary>
        public static bool GetValueBoolean(XmlNode i_oNode)
        {
            string sValue = GetValue(i_oNode);
            if (sValue == null)
            {
                return false;
            }
            sValue = sValue.Trim();
            return sValue == "1" || sValue.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        public static string GetAttributeValue(XmlNode i_oNode, string i_sAttribute)
        {
            XmlAttribute oAttribute = i_oNode == null || i_oNode.Attributes == null ? null : i_oNode.Attributes[i_sAttribute];
            return oAttribute == null ? null : oAttribute.Value;
        }

        /// <summary>Appends &lt;name&gt;&lt;![CDATA[value]]&gt;&lt;/name&gt;; a "]]&gt;" inside the value is split across two sections.</summary>
        public static void AddValueCData(StringBuilder i_sbXml, string i_sName, string i_sValue)
        {
            i_sbXml.Append("<").Append(i_sName).Append("><![CDATA[")
                .Append((i_sValue ?? "").Replace("]]>", "]]]]><![CDATA[>"))
                .Append("]]></").Append(i_sName).Append(">");
        }

        private static XmlElement FindElement(string i_sXml, string i_sName)
        {
            if (i_sXml == null || string.IsNullOrEmpty(i_sName))
            {
                return null;
            }
            try
            {
                XmlDocument oDoc = new XmlDocument();
                oDoc.XmlResolver = null;
                oDoc.LoadXml(i_sXml.TrimStart('\uFEFF', ' ', '\t', '\r', '\n'));
                return oDoc.GetElementsByTagName(i_sName)[0] as XmlElement;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
