// Stand-in for the host framework's parameters model (ParametersManager): models, configurations and
// parameters read from a model file: each parameter's XML attributes are its attributes, Name its name.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations.Parameters
{
    public interface IParameter
    {
        IExtendedAttribute GetAttribute(string strName);
    }

    public class Parameter : IParameter
    {
        private readonly XElement m_XmlParameter;

        public Parameter(XElement XmlParameter)
        {
            m_XmlParameter = XmlParameter;
        }

        public string Name
        {
            get { return (string)m_XmlParameter.Attribute("Name"); }
        }

        /// <summary>
        /// Null quand le paramètre n'a pas cet attribut.
        /// </summary>
        public IExtendedAttribute GetAttribute(string strName)
        {
            XAttribute oXmlAttribute = m_XmlParameter.Attribute(strName);

            return oXmlAttribute == null ? null : new Attribute(oXmlAttribute);
        }
    }
}

namespace ParametersManager.Valorizations.Configurations
{
    public interface IConfiguration
    {
        IList<IParameter> GetParameters();
        IParameter GetParameter(string strName);
    }

    public class Configuration : IConfiguration
    {
        private readonly List<Parameter> m_ListParameters;

        public Configuration(XElement XmlConfiguration)
        {
            m_ListParameters = XmlConfiguration.Elements("Parameter").Select(oXml => new Parameter(oXml)).ToList();
        }

        public IList<IParameter> GetParameters()
        {
            return m_ListParameters.ToList<IParameter>();
        }

        /// <summary>
        /// Null quand la configuration n'a pas ce paramètre.
        /// </summary>
        public IParameter GetParameter(string strName)
        {
            return m_ListParameters.FirstOrDefault(oParam => oParam.Name == strName);
        }
    }
}

namespace ParametersManager.Valorizations.Model
{
    public interface IModel
    {
        string Id { get; }
        IConfiguration GetConfiguration(string strName);
    }

    public class Model : IModel
    {
        private readonly Dictionary<string, Configuration> m_DicConfigurations;

        public Model(XElement XmlModel)
        {
            XmlData = XmlModel;
            m_DicConfigurations = XmlModel.Elements("Configuration").ToDictionary(oXml => (string)oXml.Attribute("Name"), oXml => new Configuration(oXml));
        }

        public XElement XmlData { get; }

        public string Id
        {
            get { return (string)XmlData.Attribute("Id"); }
        }

        /// <summary>
        /// Null quand le modèle n'a pas cette configuration.
        /// </summary>
        public IConfiguration GetConfiguration(string strName)
        {
            return m_DicConfigurations.GetValueOrDefault(strName);
        }
    }
}

namespace ParametersManager
{
    //############################################################################
    // Class ModelManager : charge un fichier de modèles, sauve un modèle dans un dossier
    //############################################################################
    public class ModelManager
    {
        private readonly List<Model> m_ListModels;
        private readonly string m_strSaveFolder;

        public ModelManager(string strModelFile, string strSaveFolder)
        {
            m_ListModels = XDocument.Load(strModelFile).Root.Elements("Model").Select(oXml => new Model(oXml)).ToList();
            m_strSaveFolder = strSaveFolder;
        }

        public IList<IModel> GetModels()
        {
            return m_ListModels.ToList<IModel>();
        }

        /// <summary>
        /// Ecrit le modèle avec ses valeurs courantes dans strSaveFolder/Id.xml, au format du fichier lu.
        /// </summary>
        public void SaveModelData(string strId)
        {
            Model oModel = m_ListModels.First(oMdl => oMdl.Id == strId);

            new XDocument(new XElement("Models", oModel.XmlData)).Save(Path.Combine(m_strSaveFolder, strId + ".xml"));
        }
    }
}
