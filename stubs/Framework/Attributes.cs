// Stand-in for the host framework's parameters model (ParametersManager): an attribute kept in the model file.
using System;
using System.Xml.Linq;

namespace ParametersManager.Valorizations.Attributes
{
    public interface IAttribute
    {
        string AsString();
        byte[] AsBytes();
        void ChangeFrom(object sender, object value);
        void ChangeFromString(object sender, string strValue);
    }

    public interface IExtendedAttribute : IAttribute
    {
    }

    //############################################################################
    // Class Attribute : la valeur est celle de l'attribut XML du modèle
    //############################################################################
    public class Attribute : IExtendedAttribute
    {
        private readonly XAttribute m_XmlAttribute;

        public Attribute(XAttribute XmlAttribute)
        {
            m_XmlAttribute = XmlAttribute;
        }

        public string AsString()
        {
            return m_XmlAttribute.Value;
        }

        /// <summary>
        /// Octets little-endian du nombre que tient l'attribut.
        /// </summary>
        public byte[] AsBytes()
        {
            return BitConverter.GetBytes(Int64.Parse(m_XmlAttribute.Value));
        }

        public void ChangeFrom(object sender, object value)
        {
            m_XmlAttribute.Value = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public void ChangeFromString(object sender, string strValue)
        {
            m_XmlAttribute.Value = strValue;
        }
    }
}
