// Stand-in for DNN's provider framework (DotNetNuke.Framework): the provider configuration read
// from the dotnetnuke/{type} section of web.config / app.config, and CreateObject for the default provider.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Xml;

namespace DotNetNuke.Framework
{
    public class Reflection
    {
        // Creates {ObjectNamespace}.{default provider name}, found among the loaded assemblies.
        public static object CreateObject(string ObjectProviderType, string ObjectNamespace, string ObjectAssemblyName)
        {
            var config = Providers.ProviderConfiguration.GetProviderConfiguration(ObjectProviderType);
            // This stub ignores ObjectAssemblyName and searches only the assemblies already
            // loaded; DNN's version uses the assembly name to load the type.
            string typeName = ObjectNamespace + "." + config.DefaultProvider;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(typeName);
                if (type != null) return Activator.CreateInstance(type);
            }
            throw new TypeLoadException("Provider type not found: " + typeName);
        }
    }
}

namespace DotNetNuke.Framework.Providers
{
    public class Provider
    {
        public Provider(XmlAttributeCollection attributes)
        {
            Attributes = new NameValueCollection();
            foreach (XmlAttribute attribute in attributes) Attributes.Add(attribute.Name, attribute.Value);
        }

        public NameValueCollection Attributes { get; private set; }
    }

    public class ProviderConfiguration
    {
        public string DefaultProvider { get; set; }
        public Hashtable Providers { get; } = new Hashtable();

        public static ProviderConfiguration GetProviderConfiguration(string strProvider)
        {
            return (ProviderConfiguration)ConfigurationManager.GetSection("dotnetnuke/" + strProvider);
        }
    }

    // Named in web.config's configSections for each dotnetnuke/* section.
    public class ProviderConfigurationHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object context, XmlNode section)
        {
            var config = new ProviderConfiguration();
            config.DefaultProvider = section.Attributes["defaultProvider"].Value;
            foreach (XmlNode node in section.SelectNodes("providers/*"))
            {
                if (node.Name == "add") config.Providers[node.Attributes["name"].Value] = new Provider(node.Attributes);
                else if (node.Name == "remove") config.Providers.Remove(node.Attributes["name"].Value);
                else if (node.Name == "clear") config.Providers.Clear();
            }
            return config;
        }
    }
}
