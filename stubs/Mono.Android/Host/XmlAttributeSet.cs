// Stand-in for the attribute set Android's inflater hands a view: the attributes of its element in the layout XML.
using System.Linq;
using System.Xml.Linq;
using Android.Util;

namespace Host
{
    public sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly XAttribute[] _Attributes;

        public XmlAttributeSet(XElement element)
        {
            _Attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToArray();
        }

        public int AttributeCount => _Attributes.Length;

        public string GetAttributeName(int index) => _Attributes[index].Name.LocalName;

        public string GetAttributeValue(int index) => _Attributes[index].Value;

        public string GetAttributeValue(string namespaceUri, string name)
        {
            foreach (var attribute in _Attributes)
            {
                // A res-auto lookup here also matches the name in any namespace but android's;
                // Android's parser compares the namespace exactly.
                if (attribute.Name.LocalName == name && (namespaceUri == null || attribute.Name.NamespaceName == namespaceUri
                    || (namespaceUri.StartsWith("http://schemas.android.com/apk/res-auto") && attribute.Name.NamespaceName != "http://schemas.android.com/apk/res/android")))
                {
                    return attribute.Value;
                }
            }
            return null;
        }
    }
}
