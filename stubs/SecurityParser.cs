// Stand-in for Mono.Xml.SecurityParser (part of Unity's Mono runtime): parses XML text into a
// System.Security.SecurityElement tree with the framework's XML reader.
using System.Security;
using System.Xml.Linq;

namespace Mono.Xml
{
    public class SecurityParser
    {
        private SecurityElement m_root;

        public void LoadXml(string xml)
        {
            m_root = ToElement(XElement.Parse(xml));
        }

        public SecurityElement ToXml()
        {
            return m_root;
        }

        private static SecurityElement ToElement(XElement element)
        {
            SecurityElement result = new SecurityElement(element.Name.LocalName);
            foreach (XAttribute attribute in element.Attributes())
            {
                result.AddAttribute(attribute.Name.LocalName, SecurityElement.Escape(attribute.Value));
            }
            foreach (XElement child in element.Elements())
            {
                result.AddChild(ToElement(child));
            }
            return result;
        }
    }
}
