using System;
using System.ComponentModel;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.MetadirectoryServices;

using System.Security;

namespace Microsoft.MetadirectoryServices
{
    /// <summary>
    /// Defines a configuration parameter that a management agent exposes for configuration.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public sealed class ConfigParameterDefinition
    {
        private string m_name;
        private ConfigParameterType m_parameterType;
        private string m_validation;
        private string m_text;
        private string m_defaultValue;
        private bool m_userExtensible;

        /// <summary>
        /// Used as the ArgumentNullException parameter name for the string[] drop-down overload.
        /// </summary>
        const string valuesParmeterName = "values";
        /// <summary>
        /// Check-box defaults are stored as "1" or "0" in the string DefaultValue.
        /// </summary>
        const string checkedDefault = "1";
        const string uncheckedDefault = "0";

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ConfigParameterDefinition()
        {
            m_name = string.Empty;
            m_parameterType = ConfigParameterType.String;
            m_text = string.Empty;
            m_validation = string.Empty;
            m_defaultValue = string.Empty;
        }

        /// <summary>
        /// Every public factory goes through this constructor. For drop-downs, the validation slot
        /// holds the value list.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private ConfigParameterDefinition(ConfigParameterType type, string name, string text, string validation, string defaultValue, bool userExtensible)
        {
            m_name = name;
            m_parameterType = type;
            m_text = text;
            m_validation = validation;
            m_defaultValue = defaultValue;
            m_userExtensible = userExtensible;
        }

        /// <summary>
        /// Identifies the name of the configuration parameter.
        /// </summary>
        public string Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// Identifies the type of configuration parameter.
        /// </summary>
        public ConfigParameterType Type
        {
            get { return m_parameterType; }
        }

        /// <summary>
        /// Identifies the text to display in the UI when the configuration parameter is a label.
        /// </summary>
        public string Text
        {
            get { return m_text; }
        }

        /// <summary>
        /// Identifies validation to be performed by the UI prior to setting the parameter.
        /// </summary>
        public string Validation
        {
            get { return m_validation; }
        }


        /// <summary>
        /// Identifies a default value for the parameter.
        /// </summary>
        public string DefaultValue
        {
            get { return this.m_defaultValue; }
        }

        /// <summary>
        /// Identifies the default value for a check box.
        /// </summary>
        /// <value></value>
        public bool CheckBoxDefault
        {
            // Only the exact string "1" counts as checked, so an empty default reads as unchecked.
            get { return (ConfigParameterDefinition.checkedDefault == m_defaultValue); }
        }

        /// <summary>
        /// Identifies whether a drop down should be extensible.
        /// </summary>
        /// <value></value>
        public bool DropDownExtensible
        {
            get { return m_userExtensible; }
        }

        /// <summary>
        /// Creates a configuration parameter definition for a string parameter.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="validation"></param>
        /// <returns></returns>
        public static ConfigParameterDefinition CreateStringParameter(string name, string validation)
        {
            return new ConfigParameterDefinition(ConfigParameterType.String, name, string.Empty, validation, string.Empty, false);
        }

        /// <summary>
        /// Creates a configuration parameter definition for a string parameter.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="validation"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static ConfigParameterDefinition CreateStringParameter(string name, string validation, string defaultValue)
        {
            return new ConfigParameterDefinition(ConfigParameterType.String, name, string.Empty, validation, defaultValue, false);
        }

        /// <summary>
        /// Creates a configuration parameter definition for an encrypted string parameter.
        /// </summary>
        /// <param name="name">Name of the parameter</param>
        /// <param name="validation">Validation expression</param>
        /// <returns>A new encrypted string configuration parameter definition.</returns>
        public static ConfigParameterDefinition CreateEncryptedStringParameter(string name, string validation)
        {
            return new ConfigParameterDefinition(ConfigParameterType.EncryptedString, name, string.Empty, validation, string.Empty, false);
        }

        /// <summary>
        /// Creates a configuration parameter definition for an encrypted string parameter.
        /// </summary>
        /// <param name="name">Name of the parameter</param>
        /// <param name="validation">Validation expression</param>
        /// <param name="defaultValue">Default value</param>
        /// <returns>A new encrypted string configuration parameter.</returns>
        public static ConfigParameterDefinition CreateEncryptedStringParameter(string name, string validation, string defaultValue)
        {
            return new ConfigParameterDefinition(ConfigParameterType.EncryptedString, name, string.Empty, validation, defaultValue, false);
        }

        /// <summary>
        /// Creates a configuration parameter label.  The UI will display the string as a label.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static ConfigParameterDefinition CreateLabelParameter(string text)
        {
            return new ConfigParameterDefinition(ConfigParameterType.Label, string.Empty, text, string.Empty, string.Empty, false);
        }

        /// <summary>
        /// Creates a configuration parameter for a text (multi-lined) box.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static ConfigParameterDefinition CreateTextParameter(string name)
        {
            return new ConfigParameterDefinition(ConfigParameterType.Text, name, string.Empty, string.Empty, string.Empty, false);
        }

        /// <summary>
        /// Creates a configuration parameter for a text (multi-lined) box.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static ConfigParameterDefinition CreateTextParameter(string name, string defaultValue)
        {
            return new ConfigParameterDefinition(ConfigParameterType.Text, name, string.Empty, string.Empty, defaultValue, false);
        }

        /// <summary>
        /// Creates a configuration parameter drop down.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="values"></param>
        /// <param name="extensible"></param>
        /// <returns></returns>   
        public static ConfigParameterDefinition CreateDropDownParameter(string name, string values, bool extensible)
        {
            return new ConfigParameterDefinition(ConfigParameterType.DropDown, name, string.Empty, values, string.Empty, extensible);
        }

        public static ConfigParameterDefinition CreateDropDownParameter(string name, string values, bool extensible, string defaultValue)
        {
            return new ConfigParameterDefinition(ConfigParameterType.DropDown, name, string.Empty, values, defaultValue, extensible);
        }

        /// <summary>
        /// The array form passes an empty string as the default.
        /// </summary>
        public static ConfigParameterDefinition CreateDropDownParameter(string name, string[] values, bool extensible)
        {
            return CreateDropDownParameter(name, values, extensible, string.Empty);
        }

        public static ConfigParameterDefinition CreateDropDownParameter(string name, string[] values, bool extensible, string defaultValue)
        {
            if (values == null)
                throw new ArgumentNullException(ConfigParameterDefinition.valuesParmeterName);

            // Commas inside values are escaped as "\," and each value is followed by a comma, so
            // {"a","b,c"} becomes "a,b\,c,". A null element throws NullReferenceException.
            StringBuilder csv = new StringBuilder();
            foreach (string val in values)
            {
                csv.Append(val.Replace(",", "\\,"));
                csv.Append(",");
            }
            return new ConfigParameterDefinition(ConfigParameterType.DropDown, name, string.Empty, csv.ToString(), defaultValue, extensible);
        }

        /// <summary>
        /// Creates a configuration parameter checkbox.  The UI defaults the checkbox to unchecked and the parameter value to "0".
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static ConfigParameterDefinition CreateCheckBoxParameter(string name)
        {
            return new ConfigParameterDefinition(ConfigParameterType.CheckBox, name, string.Empty, string.Empty, string.Empty, false);
        }

        /// <summary>
        /// Creates a configuration parameter checkbox.
        /// The value defaults to "0" for unchecked and "1"" for checked.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static ConfigParameterDefinition CreateCheckBoxParameter(string name, bool defaultValue)
        {
            // The bool maps to "1" when true and "0" when false. The single-argument overload
            // leaves the default empty instead.
            string defValue = defaultValue ? ConfigParameterDefinition.checkedDefault : ConfigParameterDefinition.uncheckedDefault;
            return new ConfigParameterDefinition(ConfigParameterType.CheckBox, name, string.Empty, string.Empty, defValue, false);
        }

        /// <summary>
        /// A divider carries no name, text or value.
        /// </summary>
        public static ConfigParameterDefinition CreateDividerParameter()
        {
            return new ConfigParameterDefinition(ConfigParameterType.Divider, string.Empty, string.Empty, string.Empty, string.Empty, false);
        }

        /// <summary>
        /// Creates a configuration parameter 'File'.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static ConfigParameterDefinition CreateFileParameter(string name)
        {
            return new ConfigParameterDefinition(ConfigParameterType.File, name, string.Empty, string.Empty, string.Empty, false);
        }

        /// <summary>
        /// Creates a configuration parameter 'File'.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static ConfigParameterDefinition CreateFileParameter(string name, string defaultValue)
        {
            return new ConfigParameterDefinition(ConfigParameterType.File, name, string.Empty, string.Empty, defaultValue, false);
        }
    }



}
